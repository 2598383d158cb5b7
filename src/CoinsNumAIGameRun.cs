/*
 * Counts the coins taken during a run. The component registers itself with GameRunContainer on
 * Awake, so each InitGameRun resets the count to 0.
 */
using UnityEngine;

/// <summary>
/// The coins eaten in this run.
/// </summary>
public class CoinsNumAIGameRun : MonoBehaviour, IGameRun
{
	public static CoinsNumAIGameRun Instance;

	public int coins;

	void Awake ()
	{
		Instance = this;
		Add ();
	}

	public void EatCoin (int num)
	{
		coins += num;
	}

	public void InitGameRun ()
	{
		coins = 0;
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
