using UnityEngine;

/// <summary>
/// Drives the AudioSource beside it: plays a clip at a volume scaled by its group's master volume,
/// pauses and resumes it, and for the one-shot sources AudioManager creates, destroys itself once
/// the clip has played out or is stopped.
/// </summary>
public class AudioSourceHelper : MonoBehaviour
{
	public enum AudioGroupType
	{
		Music,
		Sfx
	}

	public AudioGroupType audioGroupType = AudioGroupType.Sfx;
	public bool destroyWhenDone;

	private AudioSource audioSrc;
	private float volume = 1f;
	private bool isPaused;

	public AudioClip Clip
	{
		get { return audioSrc.clip; }
	}

	void Awake()
	{
		audioSrc = GetComponent<AudioSource>();
	}

	public void Play(AudioClip clip, float volume, float pitch, bool loop)
	{
		this.volume = volume;
		audioSrc.clip = clip;
		audioSrc.pitch = pitch;
		audioSrc.loop = loop;
		RefreshVolume();
		audioSrc.Play();
		isPaused = false;
	}

	public void Stop()
	{
		audioSrc.Stop();
		isPaused = false;
		if (destroyWhenDone)
		{
			Destroy(gameObject);
		}
	}

	public void Pause()
	{
		if (!isPaused)
		{
			audioSrc.Pause();
			isPaused = true;
		}
	}

	public void UnPause()
	{
		if (isPaused)
		{
			audioSrc.UnPause();
			isPaused = false;
		}
	}

	public void RefreshVolume()
	{
		audioSrc.volume = volume * AudioManager.GetMasterVolumePercentage(audioGroupType);
	}

	void Update()
	{
		if (destroyWhenDone && !isPaused && !audioSrc.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
