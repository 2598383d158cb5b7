/// <summary>
/// One car's values.
/// </summary>
[System.Serializable]
public class CarData
{
	public enum PropertyType
	{
		Speed,
		Acceleration
	}

	public enum SpecialPropertyType
	{
		B_LossLessSpeed,
		D_NotSlowDownOnBeach
	}

	public string name;
	/// <summary>
	/// By PropertyType: the base speed, then the road acceleration.
	/// </summary>
	public float[] properties = {10, 5};
	/// <summary>
	/// By SpecialPropertyType: the share of a crash's speed loss that the car takes (1: all of
	/// it), then above 0 for a car that does not slow down on the beach.
	/// </summary>
	public float[] specialProperties = {1, 0};
}
