/*
 * Eases mCur toward the value set through Target. The lerp fraction is the time elapsed since
 * Target was set, so once that passes 1 s, Mathf.Lerp returns the target exactly and updates stop.
 */
using UnityEngine;

public class LerpValue : MyMono 
{
    private float mCur;
    private float mTarget;
    public float time = 1;

    public bool ignoreTimeScaleNode = false;
    private float mCurTime;
    public int lerpTime;

    public int Target
    {
        set
        {
			mTarget = value;
            mCurTime = 0;
        }
    }


    private TimeScaleNode m_tsn;

    void Start()
    {
        m_tsn = GetComponent<TimeScaleNode>();
    }

	void Update () 
    {
        if (mCur == mTarget)
        {
            return;
        }

        // Lerp clamps the fraction to [0, 1]. The first frame after a new target uses 0 and leaves
        // mCur unchanged.
        mCur = Mathf.Lerp(mCur, mTarget, mCurTime);

        mCurTime += (ignoreTimeScaleNode ? Time.deltaTime : m_tsn.DeltaTime);
	}
}
