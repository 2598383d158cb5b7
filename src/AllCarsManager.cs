using UnityEngine;

/// <summary>
/// The cars and the one that is driven.
/// </summary>
public class AllCarsManager : MonoBehaviour
{
	public static AllCarsManager Instance;

	public CarData[] cars = new CarData[1];
	public int curCar;

	void Awake ()
	{
		Instance = this;
	}

	public float GetCurCarPropValue (CarData.PropertyType type)
	{
		return cars [curCar].properties [(int)type];
	}

	public float GetCurCarSpePropValue (CarData.SpecialPropertyType type)
	{
		return cars [curCar].specialProperties [(int)type];
	}
}
