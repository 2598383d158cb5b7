namespace LUtilty
{
	/// <summary>
	/// Counts time added to it until stopped.
	/// </summary>
	[System.Serializable]
	public class Clock
	{
		public float time;

		public void Stop ()
		{
			time = 0;
		}

		public void AddTime (float deltaTime)
		{
			time += deltaTime;
		}
	}
}
