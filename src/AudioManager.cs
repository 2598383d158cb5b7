using UnityEngine;

/// <summary>
/// The game's sounds; each plays through its own AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
	[System.Serializable]
	public class Sound
	{
		public AudioClip clip;
		public float volume = 1;
		public AudioSource source;

		public void PlayOneShot ()
		{
			PlayOneShot (volume);
		}

		public void PlayOneShot (float volume)
		{
			source.PlayOneShot (clip, volume);
		}

		public void Play ()
		{
			source.clip = clip;
			source.Play ();
		}

		public void Stop ()
		{
			source.Stop ();
		}
	}

	/// <summary>
	/// The crash sound picked for the last obstacle hit.
	/// </summary>
	public static class AudioCrash
	{
		public static Sound cur;

		public static void TestCur (AIParent.BarrierType type)
		{
			cur = Instance.crashAudios [(int)type];
		}
	}

	public static AudioManager Instance;

	public Sound dropSandCarAudio;
	public Sound switchTrackAudio;
	public Sound motorAudio;
	public Sound n2oAudio;
	public Sound accAudio;
	public Sound dropAudio;
	public Sound jumpAudio;
	public Sound sharkAudio;
	public Sound coinAudio;
	public Sound diamondAudio;
	public Sound circleAudio;
	public Sound finishAudio;
	public Sound dropSandStoneAudio;
	/// <summary>
	/// One crash sound for each AIParent.BarrierType, in its order.
	/// </summary>
	public Sound[] crashAudios = new Sound[6];

	void Awake ()
	{
		Instance = this;
		Sound[] sounds = {dropSandCarAudio, switchTrackAudio, motorAudio, n2oAudio, accAudio, dropAudio, jumpAudio,
			sharkAudio, coinAudio, diamondAudio, circleAudio, finishAudio, dropSandStoneAudio};
		foreach (Sound sound in sounds) {
			sound.source = gameObject.AddComponent<AudioSource> ();
		}
		foreach (Sound sound in crashAudios) {
			sound.source = gameObject.AddComponent<AudioSource> ();
		}
	}
}
