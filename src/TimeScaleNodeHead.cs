using UnityEngine;

/// <summary>
/// The top of the time scale tree; a TimeScale of 0 stops every TimeScaleNode.
/// </summary>
public class TimeScaleNodeHead : MonoBehaviour
{
	public static TimeScaleNodeHead Instance;

	[SerializeField]
	private float timeScale = 1;

	public float TimeScale {
		get { return timeScale; }
		set { timeScale = value; }
	}

	void Awake ()
	{
		Instance = this;
	}
}
