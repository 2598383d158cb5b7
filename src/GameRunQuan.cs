/*
 * Counts the rings passed in a run. The component registers itself with GameRunContainer on Awake,
 * so every InitGameRun sets the count back to 0.
 */
using UnityEngine;

/// <summary>
/// The rings passed in this run.
/// </summary>
public class GameRunQuan : MonoBehaviour, IGameRun
{
	public static GameRunQuan Instance;

	public int quanNum;

	void Awake ()
	{
		Instance = this;
		Add ();
	}

	public void AddOne ()
	{
		quanNum++;
	}

	public void InitGameRun ()
	{
		quanNum = 0;
	}

	public void Add ()
	{
		GameRunContainer.Add (this);
	}

	public void Remove ()
	{
		GameRunContainer.Remove (this);
	}
}
