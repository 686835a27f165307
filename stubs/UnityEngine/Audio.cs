// Stand-in for the game engine's audio (UnityEngine). The clips' art is missing; playing logs `sound NAME VOLUME`.
using System.Globalization;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public float volume = 1f;

		public bool loop;

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			logPlay(oneShot, volumeScale);
		}

		public void Play()
		{
			logPlay(clip, volume);
		}

		public void Stop()
		{
		}

		private static void logPlay(AudioClip played, float playedVolume)
		{
			Debug.Log("sound " + played.name + " " + playedVolume.ToString(CultureInfo.InvariantCulture));
		}
	}

	public class AudioReverbFilter : Behaviour
	{
	}
}
