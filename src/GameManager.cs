using UnityEngine;

/// <summary>
/// Starts the run when the scene starts, and pauses the game.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		GameRunContainer.InitGameRun ();
	}

	public void PauseGame ()
	{
		TimeScaleNodeHead.Instance.TimeScale = 0;
	}
}
