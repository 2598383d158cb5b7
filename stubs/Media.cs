// Stand-in for the Unity engine: renderers, meshes, cameras, particles and audio, as state only.
using System.Linq;

namespace UnityEngine
{
	public class Material
	{
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		/// <summary>As in Unity, reading gives a copy.</summary>
		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
		public int vertexCount { get { return vertexArray.Length; } }

		public void Clear()
		{
			vertexArray = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Host.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		/// <summary>Orthographic: pixels within this camera's rect of the screen; z is the depth before the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			// Always projects orthographically here, with no projection mode; Unity cameras
			// default to perspective.
			Vector3 p = transform.InverseTransformPoint(position);
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			float halfWidth = orthographicSize * w / h;
			return new Vector3(rect.x * Screen.width + (p.x / halfWidth + 1) * 0.5f * w,
				rect.y * Screen.height + (p.y / orthographicSize + 1) * 0.5f * h, p.z);
		}
	}

	public class ParticleSystem : Component
	{
		public float playbackSpeed = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets the flag; no particles are emitted.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop here; Unity clears it when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { isPlaying = true; }
	}
}
