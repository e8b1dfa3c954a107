using System.Collections;
using UnityEngine;

namespace game
{
	/// <summary>
	/// The game's volumes. A sound plays on the caller's AudioSource at the sound volume; the
	/// cartoons' music plays on the AudioSource of the persistent "Music" object, at the music
	/// volume, or at half of it while soft.
	/// </summary>
	public static class CSoundManager {

		private const float softMusicShare = 0.5f;

		private static float musicVolume = 1;
		private static float soundVolume = 1;
		private static bool isCartuneSoft;
		private static AudioSource music;

		public static void SetMusicVolume(float volume)
		{
			musicVolume = volume;
			updateMusicVolume();
		}

		public static void SetSoundVolume(float volume)
		{
			soundVolume = volume;
		}

		/// <summary>
		/// Pauses, or lets go on, every AudioSource there is.
		/// </summary>
		public static void SetAllSoundPause(bool isPause)
		{
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
			{
				if (isPause)
					source.Pause();
				else
					source.UnPause();
			}
		}

		/// <summary>
		/// Plays the clip on the source after the delay (in game time), as a coroutine of the caller.
		/// </summary>
		public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float delay = 0)
		{
			owner.StartCoroutine(playSound(source, clip, delay));
		}

		private static IEnumerator playSound(AudioSource source, AudioClip clip, float delay)
		{
			if (delay > 0)
				yield return new WaitForSeconds(delay);
			source.clip = clip;
			source.volume = soundVolume;
			source.Play();
		}

		public static void StartCartuneSoftPlay(bool isSoft)
		{
			if (!music)
				music = GameObject.Find("Music").GetComponent<AudioSource>();
			SetCartuneSoftPlay(isSoft);
			music.Play();
		}

		public static void SetCartuneSoftPlay(bool isSoft)
		{
			isCartuneSoft = isSoft;
			updateMusicVolume();
		}

		private static void updateMusicVolume()
		{
			if (music)
				music.volume = isCartuneSoft ? musicVolume * softMusicShare : musicVolume;
		}
	}
}
