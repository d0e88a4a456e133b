// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): no sound; a played source stays playing for its clip's length.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] private int m_Samples;
		[SerializeField] private int m_Frequency = 44100;
		[SerializeField] private int m_Channels = 1;

		internal AudioClip() { }

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public int frequency { get { return m_Frequency; } }

		/// <summary>
		/// The stream flag is ignored and the clip holds no sample data, while a clip Unity makes
		/// here holds its samples.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_Samples = lengthSamples;
			c.m_Channels = channels;
			c.m_Frequency = frequency;
			return c;
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float spatialBlend;
		public bool ignoreListenerPause;
		[NonSerialized] private bool playing, paused, started;
		[NonSerialized] private float delay;
		[NonSerialized] public float time;

		public bool isPlaying { get { return playing && !paused; } }

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (clip == null)
				return;
			playing = true;
			paused = false;
			this.delay = delay;
			time = 0f;
		}

		public void Stop()
		{
			playing = paused = false;
			time = 0f;
		}

		public void Pause() { paused = playing; }
		public void UnPause() { paused = false; }

		// Audio runs on real time, slowed or sped up by the pitch.
		internal override void EngineUpdate()
		{
			if (!started)
			{
				started = true;
				if (playOnAwake && !playing)
					Play();
			}
			if (!playing || paused || (AudioListener.pause && !ignoreListenerPause))
				return;
			float dt = Time.unscaledDeltaTime;
			if (delay > 0f)
			{
				delay -= dt;
				return;
			}
			time += dt * Math.Abs(pitch);
			float length = clip != null ? clip.length : 0f;
			if (time < length)
				return;
			if (loop && length > 0f)
				time %= length;
			else if (!loop)
				Stop();
		}
	}
}
