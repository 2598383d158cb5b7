using UnityEngine;

/// <summary>
/// One source of the car's forward speed. The sources share curSpeed; each active one moves it
/// towards its own TargetSpeed by at most acc per second when it is applied.
/// </summary>
[System.Serializable]
public class LSpeed
{
	/// <summary>
	/// Filled by ForwardSpeed.Reset; the last slot is publicSpeed.
	/// </summary>
	public static LSpeed[] speeds = new LSpeed[6];
	public static float curSpeed;
	public static float deltaTime;

	public float acc = 10;
	[SerializeField]
	private float targetSpeed;
	/// <summary>
	/// Turns this speed off once curSpeed reaches its target.
	/// </summary>
	public bool offOnReached;
	private bool isActive;

	public float TargetSpeed {
		get { return targetSpeed; }
		set { targetSpeed = value; }
	}

	public bool IsActive {
		get { return isActive; }
		set { isActive = value; }
	}

	/// <summary>
	/// The largest target among the active speeds, publicSpeed left out; 0 when none is active.
	/// </summary>
	public static float maxTargetSpeed {
		get {
			float max = 0;
			for (int i = 0; i < speeds.Length - 1; i++) {
				if (speeds [i] != null && speeds [i].IsActive && speeds [i].TargetSpeed > max) {
					max = speeds [i].TargetSpeed;
				}
			}
			return max;
		}
	}

	public static void ResetAllSpeed ()
	{
		foreach (LSpeed speed in speeds) {
			if (speed != null) {
				speed.IsActive = false;
			}
		}
	}

	/// <summary>
	/// Returns whether this speed was active.
	/// </summary>
	public bool Apply ()
	{
		if (!IsActive) {
			return false;
		}
		float step = acc * deltaTime;
		if (Mathf.Abs (TargetSpeed - curSpeed) <= step) {
			curSpeed = TargetSpeed;
			if (offOnReached) {
				IsActive = false;
			}
		} else {
			curSpeed += TargetSpeed > curSpeed ? step : -step;
		}
		return true;
	}

	/// <summary>
	/// Scales the target by weight and returns the speed taken off.
	/// </summary>
	public float DecreseSpeed (float weight)
	{
		float before = TargetSpeed;
		TargetSpeed *= weight;
		return before - TargetSpeed;
	}
}
