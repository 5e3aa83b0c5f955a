// Stands in for Unity's AudioClip and AudioSource: they hold their settings and track play time by Time.realtimeSinceStartup; no sound is made.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		// A blank placeholder: one second of silence.
		public AudioClip() { name = ""; samples = 44100; frequency = 44100; channels = 1; }

		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.channels = channels;
			c.frequency = frequency;
			return c;
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float started, pausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
		public int priority { get; set; } = 128;

		static float now { get { return Time.realtimeSinceStartup; } }
		float elapsed { get { return System.Math.Max(0f, (paused ? pausedAt : now) - started) * System.Math.Abs(pitch); } }

		// Playing from Play until Stop, or until the clip has run out unless it loops.
		public bool isPlaying { get { return playing && !paused && clip != null && (loop || elapsed < clip.length); } }

		public float time
		{
			get { return (isPlaying || (playing && paused && clip != null)) && clip.length > 0f ? elapsed % clip.length : 0f; }
			set { started = (paused ? pausedAt : now) - value / System.Math.Max(System.Math.Abs(pitch), 1e-6f); }
		}

		// Play resumes a paused source and otherwise starts the clip from the beginning.
		public void Play() { if (playing && paused) { started += now - pausedAt; paused = false; } else PlayDelayed(0f); }
		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
		public void PlayDelayed(float delay) { playing = clip != null; paused = false; started = now + delay; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { if (!paused) { paused = true; pausedAt = now; } }
		// One-shots do not touch the source's own clip or state.
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
