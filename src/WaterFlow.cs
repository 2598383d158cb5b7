using UnityEngine;

public class WaterFlow : MonoBehaviour
{
    private Vector2 v;
    public float m_SpeedU = -0.025f;
    public float m_SpeedV = -0.025f;
    void Update()
    {
        // Offset grows with game time without wrapping, so the texture must repeat.
        v.x = Time.time * m_SpeedU;
        v.y = Time.time * m_SpeedV;
        if (renderer)
        {
            renderer.material.mainTextureOffset = v;
        }
    }
}
