using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every registered IGameRun part; InitGameRun starts a run by initialising each of them in
/// the order they registered.
/// </summary>
public static class GameRunContainer
{
	private static readonly List<IGameRun> parts = new List<IGameRun> ();

	public static void Add (IGameRun part)
	{
		if (!parts.Contains (part)) {
			parts.Add (part);
		}
	}

	public static void Remove (IGameRun part)
	{
		parts.Remove (part);
	}

	public static void InitGameRun ()
	{
		// Parts of an unloaded scene compare equal to null and are dropped.
		parts.RemoveAll (part => !(part as Object));
		foreach (IGameRun part in parts.ToArray ()) {
			part.InitGameRun ();
		}
	}
}
