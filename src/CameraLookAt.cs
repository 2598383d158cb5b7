using UnityEngine;

/// <summary>
/// The point the car drives to in the Begin state.
/// </summary>
public class CameraLookAt : MonoBehaviour
{
	public static CameraLookAt Instance;

	void Awake ()
	{
		Instance = this;
	}
}
