using UnityEngine;

/// <summary>
/// The parent of the objects made while the game runs.
/// </summary>
public class RunTimeSpawnedObjectManager : MonoBehaviour
{
	public static RunTimeSpawnedObjectManager Instance;

	void Awake ()
	{
		Instance = this;
	}
}
