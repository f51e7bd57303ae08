// stand-in of UnityEngine.AudioSource and AudioClip: what is played goes to UnityHost.Played
namespace UnityEngine
{
	/// <summary>
	/// No sound is output: a played clip's name only goes to UnityHost.Played, and a clip lasts its
	/// settable length, one second unless set.
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		float fStart = float.NegativeInfinity;
		bool bPlaying;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		public bool isPlaying { get { return bPlaying && clip != null && (loop || Time.time < fStart + clip.length); } }

		bool Audible(AudioClip c, float scale) { return c != null && enabled && gameObject.activeInHierarchy && volume * scale > 0f; }

		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
			bPlaying = true;
			fStart = Time.time;
			if (Audible(clip, 1f)) UnityHost.Played.Add(clip.name);
		}

		public void Stop() { bPlaying = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (Audible(clip, volumeScale)) UnityHost.Played.Add(clip.name);
		}
	}
}
