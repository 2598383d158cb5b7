/*
 * Spins this transform about world z at 180 degrees per second of TimeScaleNode DeltaTime, so the
 * spin slows or stops with that node.
 */
using UnityEngine;

[RequireComponent(typeof(TimeScaleNode))]
public class QuanAIIn : MyMono {


    private TimeScaleNode m_tsn;

    private Transform mTrans;

    void Awake()
    {
        mTrans = transform;
        m_tsn = GetComponent<TimeScaleNode>();
    }

	private float rotateSpeed = 180;
	void Update () 
	{
        mTrans.Rotate(Vector3.forward, rotateSpeed * m_tsn.DeltaTime, Space.World);
	}
}
