/*
 * A barrel that spins about world x and moves its parent along the parent's local -z at moveSpeed
 * per scaled second. Setting crashed halts both motions, and each enable clears the flag.
 */
using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class SuperTong : MonoBehaviour
{
    private TimeScaleNode m_tsn;

    public bool crashed;
    public float moveSpeed = 1;
    public float rotateSpeed = 180;

    void OnEnable()
    {
        if (!m_tsn)
        {
            // The TimeScaleNode is fetched on the first enable only, then reused.
            m_tsn = GetComponent<TimeScaleNode>();
        }
        crashed = false;
    }



    void FixedUpdate()
    {
        if (crashed)
        {
            return;
        }
        transform.Rotate(Vector3.right, rotateSpeed * m_tsn.DeltaTime, Space.World);
        transform.parent.Translate(new Vector3(0, 0, -moveSpeed * m_tsn.DeltaTime));
    }

}
