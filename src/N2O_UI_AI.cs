using UnityEngine;

/// <summary>
/// The nitro held: while any is left the car is in N2O and the camera at high speed.
/// </summary>
[RequireComponent(typeof(TimeScaleNode))]
public class N2O_UI_AI : MonoBehaviour
{
	public static N2O_UI_AI Instance;
	public static bool invincibleKeep;

	/// <summary>
	/// Seconds of nitro left.
	/// </summary>
	public float n2oTime;
	private TimeScaleNode m_tsn;

	void Awake ()
	{
		Instance = this;
		m_tsn = GetComponent<TimeScaleNode> ();
	}

	public void AddSpoiliageTime (float value)
	{
		if (n2oTime <= 0) {
			CarController.Instance.BeginN2O ();
			CameraMoveTo.Instance.currentState = CameraMoveTo.CameraMoveToState.RunHighSpeed;
		}
		n2oTime += value;
	}

	void Update ()
	{
		if (n2oTime <= 0) {
			return;
		}
		n2oTime -= m_tsn.DeltaTime;
		if (n2oTime <= 0) {
			n2oTime = 0;
			CarController.Instance.EndN2O ();
			CameraMoveTo.Instance.currentState = CameraMoveTo.CameraMoveToState.RunNormal;
		}
	}
}
