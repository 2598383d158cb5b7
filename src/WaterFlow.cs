/*
 * Scrolls the main texture offset linearly with Time.time. For example, with the default speeds
 * the offset is (-1, -1) at 40 s. Reading renderer.material gives this object its own material
 * instance.
 */
using UnityEngine;

public class WaterFlow : MonoBehaviour
{
    private Vector2 offset;
    public float m_SpeedU = -0.025f;
    public float m_SpeedV = -0.025f;
    void Update()
    {
        offset.x = Time.time * m_SpeedU;
        offset.y = Time.time * m_SpeedV;
        if (renderer)
        {
            renderer.material.mainTextureOffset = offset;
        }
    }
}
