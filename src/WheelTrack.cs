/*
 * Draws a tyre track as a ring of amount quads in one mesh, with vertices in world coordinates.
 * Awake builds every quad collapsed at Vector3.down, with fixed UVs and unbounded bounds so the
 * mesh is never culled. While track is true, FixedUpdate adds a quad for each sizeLength the wheel
 * moves on the xz-plane and stretches the newest quad's front edge to the wheel, reusing the
 * oldest quads once the ring wraps. wheel must be assigned before track is set to true.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class WheelTrack : MonoBehaviour
{

    [HideInInspector]
    public Transform wheel;
    public float sizeWidth = 0.2f;
    public float sizeLength = 0.2f;
    public float positionY = 0.01f;

    public int amount = 64;

    private Mesh mesh;

    private Vector3 lastWheel;

    private int lastVertex = 0;

    private Vector3 localLeft;
    private Vector3 localRight;

    void Awake()
    {
        // Each quad has 4 vertices, so the default 64 quads give 256 vertices and 384 triangle
        // indices.
        Vector3[] vertices = new Vector3[amount * 4];
        Vector3[] normals = new Vector3[vertices.Length];
        Vector2[] uvs = new Vector2[vertices.Length];

        //Each Wheel trailer is a quad (poly).
        int[] tris = new int[amount * 6];

        Vector2[] cornerUvs = new Vector2[]{
            new Vector2(0, 1), new Vector2(1, 1), 
            new Vector2(1, 0), new Vector2(0, 0)
        };

        for (int i = 0; i < vertices.Length; i++)
        {
            // All four corners sit on the same point, so an unused quad has no area and is not
            // visible.
            vertices[i] = Vector3.down;
            normals[i] = Vector3.up;
            uvs[i] = cornerUvs[i % 4];
        }
        for (int i = 0; i < amount; i++)
        {
            // Each quad is drawn as two triangles, (0,1,3) and (1,2,3). Corners 0 and 1 are the
            // front edge (left, right), and corners 3 and 2 are the back edge (left, right).
            tris[6 * i] = 4 * i;
            tris[6 * i + 1] = 4 * i + 1;
            tris[6 * i + 2] = 4 * i + 3;
            tris[6 * i + 3] = 4 * i + 1;
            tris[6 * i + 4] = 4 * i + 2;
            tris[6 * i + 5] = 4 * i + 3;
        }

        if (mesh == null)
            mesh = new Mesh();
        mesh.Clear();
        mesh.name = "WheelTrack";
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = tris;

        mesh.bounds = new Bounds(Vector3.zero, new Vector3(float.MaxValue, float.MaxValue, float.MaxValue));

        this.gameObject.GetComponent<MeshFilter>().mesh = mesh;

        localLeft = new Vector3(-sizeWidth / 2, 0, 0);
        localRight = new Vector3(sizeWidth / 2, 0, 0);

        lastVertex = 0;
    }

    /// <summary>
    /// Clearing rebuilds the mesh, dropping all earlier tracks.
    /// </summary>
    public void Clear()
    {
        // Awake reuses the existing mesh, clears it and rebuilds every quad collapsed, and
        // lastVertex returns to 0.
        Awake();
    }

    private bool _track;

    public bool track
    {
        get { return _track; }
        set
        {
            this._track = value;
            // Switching tracking on pins the current quad's back edge to the wheel so a new track
            // does not join an old one. Switching it off leaves all quads in place.
            if (_track)
            {
                lastWheel = wheel.position;
                Vector3[] vertex = mesh.vertices;
                vertex[lastVertex + 3] = wheel.TransformPoint(localLeft);
                vertex[lastVertex + 3].y = positionY;
                vertex[lastVertex + 2] = wheel.TransformPoint(localRight);
                vertex[lastVertex + 2].y = positionY;

                mesh.vertices = vertex;

            }
        }
    }

    void FixedUpdate()
    {
        if (!_track)
        {
            return;
        }

        Vector3[] vertex = mesh.vertices;
        Vector3 direct = wheel.position - lastWheel;
        direct.y = 0;
        // Counts whole segments moved. For example, 0.5 units with sizeLength 0.2 gives 2, and
        // because lastWheel then jumps to the wheel, the remaining 0.1 is not carried over.
        int newTracksCount = (int)(direct.magnitude / sizeLength);
        direct = direct.normalized * sizeLength;
        if (newTracksCount > 0)
        {
            lastWheel = wheel.position;
        }
        while (newTracksCount > 0)
        {
            newTracksCount--;
            // The next quad wraps around the ring. With 256 vertices, lastVertex 252 is followed
            // by 0.
            int lastIndex = (lastVertex + 4) % mesh.vertexCount;
            // The new quad's back edge copies the previous front edge, and its front edge lies one
            // segment further along the move direction.
            vertex[lastIndex + 3] = vertex[lastVertex];
            vertex[lastIndex + 2] = vertex[lastVertex + 1];
            vertex[lastIndex] = vertex[lastIndex + 3] + direct;
            vertex[lastIndex + 1] = vertex[lastIndex + 2] + direct;
            lastVertex = lastIndex;
        }

        // The newest quad's front edge follows the wheel on every step, flattened to positionY.
        vertex[lastVertex] = wheel.TransformPoint(localLeft);
        vertex[lastVertex].y = positionY;
        vertex[lastVertex + 1] = wheel.TransformPoint(localRight);
        vertex[lastVertex + 1].y = positionY;

        mesh.vertices = vertex;
    }
}
