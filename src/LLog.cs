/*
 * Passes each message straight to Debug.Log.
 */
using UnityEngine;

namespace LUtilty
{
	public static class LLog
	{
		public static void Log (object message)
		{
			Debug.Log (message);
		}
	}
}
