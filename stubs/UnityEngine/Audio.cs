// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity engine): no sound is made;
// a source counts as playing from Play until Stop or the end of its clip (real time).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; a clip loaded from Resources is blank, so 0.
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float panLevel = 1f;
		bool playing;
		float startTime;

		public void Play()
		{
			playing = clip != null;
			startTime = Time.realtimeSinceStartup;
		}
		public void Stop() { playing = false; }

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startTime < clip.length); }
		}

		internal override string Describe()
		{
			return isPlaying ? "audio " + clip.name + " playing at " + volume.ToString("0.00") : null;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
