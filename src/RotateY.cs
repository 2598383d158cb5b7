/*
 * Spins about world up at rotateSpeed degrees per scaled second. The default 180 gives half a turn
 * per second at time scale 1.
 */
using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class RotateY : MonoBehaviour
{
    private TimeScaleNode m_tsn;

    private Transform mTrans;

    [SerializeField]
	private float rotateSpeed = 180;
    void Awake()
    {
        m_tsn = GetComponent<TimeScaleNode>();
        mTrans = GetComponent<Transform>();
    }

    void Update()
    {
        mTrans.Rotate(Vector3.up, rotateSpeed * m_tsn.DeltaTime, Space.World);
    }
}
