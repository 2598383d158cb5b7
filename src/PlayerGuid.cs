/*
 * Keeps whether each guide has been seen as a PlayerPrefs int under its Flag's key; a Flag
 * converts explicitly to bool by reading Data.
 */
using UnityEngine;

/// <summary>
/// The guides the player has seen, saved in PlayerPrefs.
/// </summary>
public class PlayerGuid
{
	public class Flag
	{
		private readonly string key;

		public Flag (string key)
		{
			this.key = key;
		}

		public bool Data {
			// A key never set reads as 0, so a guide not yet marked counts as unseen.
			get { return PlayerPrefs.GetInt (key) == 1; }
			set { PlayerPrefs.SetInt (key, value ? 1 : 0); }
		}

		public static explicit operator bool (Flag flag)
		{
			return flag.Data;
		}
	}

	public static Flag guidEndLine = new Flag ("guidEndLine");
	public static Flag guidN2O = new Flag ("guidN2O");
	public static bool endLineToastAfterOilOver;
}
