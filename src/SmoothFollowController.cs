using UnityEngine;

/// <summary>
/// Shakes the camera after a crash: its local position jitters by up to shakeDanmping, dying
/// away over shakeTime, then rests.
/// </summary>
public class SmoothFollowController : StateMachineBehaviourEx
{
	public enum SmothFollowControllerEnum
	{
		Rest,
		Shake
	}

	public static SmoothFollowController Instance;

	public float shakeDanmping;
	[SerializeField]
	private float shakeTime = 0.4f;
	private float m_shakingTime;
	private Vector3 m_restPosition;

	protected override void OnAwake ()
	{
		Instance = this;
		m_restPosition = transform.localPosition;
		currentState = SmothFollowControllerEnum.Rest;
	}

	void Rest_EnterState ()
	{
		transform.localPosition = m_restPosition;
	}

	void Shake_EnterState ()
	{
		m_shakingTime = 0;
	}

	void Shake_Update ()
	{
		m_shakingTime += Time.deltaTime;
		if (m_shakingTime >= shakeTime) {
			currentState = SmothFollowControllerEnum.Rest;
			return;
		}
		float range = shakeDanmping * (1 - m_shakingTime / shakeTime);
		transform.localPosition = m_restPosition + new Vector3 (Random.Range (-range, range), Random.Range (-range, range), 0);
	}
}
