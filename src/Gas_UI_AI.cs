using UnityEngine;

/// <summary>
/// The fuel held, up to fullOil.
/// </summary>
public class Gas_UI_AI : MonoBehaviour
{
	public static Gas_UI_AI Instance;

	public float fullOil = 100;
	public float oil = 100;

	void Awake ()
	{
		Instance = this;
	}

	public void AddSpoiliageTime (float value)
	{
		oil = Mathf.Clamp (oil + value, 0, fullOil);
	}

	public void AddOilFull ()
	{
		oil = fullOil;
	}
}
