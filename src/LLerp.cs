using UnityEngine;

namespace LUtilty
{
	/// <summary>
	/// Moves curValue towards a target by at most speed units per second.
	/// </summary>
	[System.Serializable]
	public class LLerp
	{
		public float speed;
		public float curValue;

		public LLerp (float speed)
		{
			this.speed = speed;
		}

		public float Lerp (float deltaTime, float target)
		{
			float step = speed * deltaTime;
			if (Mathf.Abs (target - curValue) <= step) {
				curValue = target;
			} else {
				curValue += target > curValue ? step : -step;
			}
			return curValue;
		}
	}
}
