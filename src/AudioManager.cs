/*
 * Each sound effect gets a new child GameObject carrying an AudioSource and an AudioSourceHelper.
 * The helper is listed in helpers, and 2D ones also in helpers2D, so that pause, unpause and SFX
 * volume changes reach it. Helpers destroy themselves when their clip ends, and the lists drop
 * those dead entries just before each walk over them. Music plays on one AudioSource added in
 * Awake, and its volume is always track volume × fade × music master. musicVersion lets a new
 * music call end a fade coroutine that is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays sound effects (2D, at a point, or following a transform) and the music of GameMusicList,
/// applying the master volumes that AudioSettingManager sets. One per scene; the latest Awake wins.
/// </summary>
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Half the pitch plays the track at half speed and an octave lower.
	/// </summary>
	private const float SLOW_MO_MUSIC_PITCH = 0.5f;

	public static AudioManager Instance;

	/// <summary>
	/// Static, so levels set in one scene carry over to the next scene's manager. They are
	/// multipliers, so 1 leaves a clip's own volume unchanged.
	/// </summary>
	private static float musicVolumeMaster = 1f;
	private static float sfxVolumeMaster = 1f;
	private static bool isVoiceMurmurOn = true;

	public GameMusicList gameMusicList;

	private AudioSource musicSrc;
	private MusicInfoObject currentMusic;
	private float musicVolume = 1f;
	/// <summary>
	/// Drops from 1 to 0 during FadeOutMusic and goes back to 1 when a new track starts.
	/// </summary>
	private float musicFade = 1f;
	// Raised by every music change, so a running fade-out stops touching the music source.
	private int musicVersion;

	private List<AudioSourceHelper> helpers = new List<AudioSourceHelper>();
	/// <summary>
	/// Holds only the 2D subset of helpers, so Stop2D never matches a positional sound that plays
	/// the same clip.
	/// </summary>
	private List<AudioSourceHelper> helpers2D = new List<AudioSourceHelper>();

	private bool isAudioPaused;

	public bool IsAudioPaused
	{
		get { return isAudioPaused; }
	}

	public static bool IsVoiceMurmurOn
	{
		get { return isVoiceMurmurOn; }
	}

	void Awake()
	{
		Instance = this;
		// The music source is not a helper, so neither PauseAllSounds nor the SFX master reach it.
		// Only RefreshMusicVolume sets its volume.
		musicSrc = gameObject.AddComponent<AudioSource>();
		musicSrc.playOnAwake = false;
	}

	void OnDestroy()
	{
		// A newer manager may already have set Instance in its Awake. Clearing the field only for
		// this manager keeps that reference intact.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public static float GetMasterVolumePercentage(AudioSourceHelper.AudioGroupType audioGroupType)
	{
		if (audioGroupType == AudioSourceHelper.AudioGroupType.Music)
		{
			return musicVolumeMaster;
		}
		return sfxVolumeMaster;
	}

	public void SetMusicVolumeMasterPercentage(float percentage)
	{
		musicVolumeMaster = percentage;
		RefreshMusicVolume();
	}

	public void SetSfxVolumeMasterPercentage(float percentage)
	{
		sfxVolumeMaster = percentage;
		// Pruning first means the loop never calls into a helper that has destroyed itself.
		RemoveFinishedHelpers();
		foreach (AudioSourceHelper helper in helpers)
		{
			helper.RefreshVolume();
		}
	}

	public void SetVoiceMurmur(bool on)
	{
		isVoiceMurmurOn = on;
	}

	public void Play(Vector3 position, AudioClip clip, float volume, float pitch, bool loop)
	{
		AudioSourceHelper helper = CreateHelper(transform, true);
		helper.transform.position = position;
		helper.Play(clip, volume, pitch, loop);
	}

	public void Play(Transform follow, AudioClip clip, float volume, float pitch, bool loop)
	{
		AudioSourceHelper helper = CreateHelper(follow, true);
		// Zero local offset puts the sound on the followed transform, and as a child it moves with
		// that transform.
		helper.transform.localPosition = Vector3.zero;
		helper.Play(clip, volume, pitch, loop);
	}

	public void Play2D(AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false)
	{
		AudioSourceHelper helper = CreateHelper(transform, false);
		helpers2D.Add(helper);
		helper.Play(clip, volume, pitch, loop);
	}

	public void Stop(Transform follow, AudioClip clip)
	{
		RemoveFinishedHelpers();
		foreach (AudioSourceHelper helper in helpers.ToArray())
		{
			// Every match stops, so two looping copies of one clip on the same transform both end.
			if (helper.transform.parent == follow && helper.Clip == clip)
			{
				helper.Stop();
			}
		}
	}

	public void Stop2D(AudioClip clip)
	{
		RemoveFinishedHelpers();
		foreach (AudioSourceHelper helper in helpers2D.ToArray())
		{
			if (helper.Clip == clip)
			{
				helper.Stop();
			}
		}
	}

	/// <summary>
	/// Plays on a helper that another object owns, which then follows pause and volume changes too.
	/// </summary>
	public void PlayWithAudioSrcHelper(AudioSourceHelper helper, AudioClip clip, float volume, float pitch, bool loop)
	{
		if (!helpers.Contains(helper))
		{
			helpers.Add(helper);
		}
		helper.Play(clip, volume, pitch, loop);
	}

	/// <summary>
	/// Pauses the sounds playing now; music and sounds started while paused keep playing.
	/// </summary>
	public void PauseAllSounds()
	{
		// Helpers created after this call start unpaused. The flag is only reported through
		// IsAudioPaused.
		isAudioPaused = true;
		RemoveFinishedHelpers();
		foreach (AudioSourceHelper helper in helpers)
		{
			helper.Pause();
		}
	}

	public void UnPauseAllSounds()
	{
		isAudioPaused = false;
		RemoveFinishedHelpers();
		foreach (AudioSourceHelper helper in helpers)
		{
			helper.UnPause();
		}
	}

	public void EnterSlowMo()
	{
		musicSrc.pitch = SLOW_MO_MUSIC_PITCH;
	}

	public void ExitSlowMo()
	{
		musicSrc.pitch = 1f;
	}

	/// <summary>
	/// Asking again for the track already playing leaves it playing; an unknown ID stops the music.
	/// </summary>
	public void PlayMusic(string musicID, bool loop)
	{
		MusicInfoObject info = gameMusicList.GetMusicInfoObjByID(musicID);
		if (info == null)
		{
			StopMusic();
			return;
		}
		if (info == currentMusic)
		{
			return;
		}

		PlayTransitionOut();
		// Raising the version ends any fade still running, so it cannot stop or fade the new
		// track.
		musicVersion++;
		currentMusic = info;
		musicVolume = info.Volume;
		// Resetting the fade keeps the new track from starting at the level of a half-finished
		// fade.
		musicFade = 1f;
		RefreshMusicVolume();
		musicSrc.clip = info.GetMusicAudioClipFromResources();
		musicSrc.loop = loop;
		musicSrc.Play();
		// TimeIn is the start point in samples.
		musicSrc.time = info.TimeIn / (float)musicSrc.clip.frequency;
	}

	public void StopMusic(float fadeTime = 0f)
	{
		if (currentMusic == null)
		{
			return;
		}

		PlayTransitionOut();
		currentMusic = null;
		// The coroutine captures this value, and any later PlayMusic or StopMusic call raises it
		// again and ends the fade.
		musicVersion++;
		if (fadeTime > 0f)
		{
			StartCoroutine(FadeOutMusic(fadeTime, musicVersion));
		}
		else
		{
			musicSrc.Stop();
		}
	}

	private IEnumerator FadeOutMusic(float fadeTime, int version)
	{
		float elapsed = 0f;
		while (elapsed < fadeTime && version == musicVersion)
		{
			// Unscaled time lets the fade continue while Time.timeScale is 0. Example: with
			// fadeTime 2, musicFade is 0.75 after 0.5 s.
			elapsed += Time.unscaledDeltaTime;
			musicFade = Mathf.Clamp(1f - elapsed / fadeTime, 0f, 1f);
			RefreshMusicVolume();
			yield return null;
		}
		// If a newer music call raised the version, the source now belongs to that call and is
		// left alone.
		if (version == musicVersion)
		{
			musicSrc.Stop();
		}
	}

	private void PlayTransitionOut()
	{
		if (currentMusic != null && currentMusic.HasTransitionOutEffect())
		{
			Play2D(currentMusic.GetTransitionOutAudioClipFromResources());
		}
	}

	private void RefreshMusicVolume()
	{
		// Example: track volume 0.8, fade 0.5 and master 0.5 give 0.2.
		musicSrc.volume = musicVolume * musicFade * musicVolumeMaster;
	}

	private AudioSourceHelper CreateHelper(Transform parent, bool is3D)
	{
		GameObject go = new GameObject("AudioSourceHelper");
		go.transform.parent = parent;
		AudioSource src = go.AddComponent<AudioSource>();
		src.playOnAwake = false;
		src.spatialBlend = is3D ? 1f : 0f;
		AudioSourceHelper helper = go.AddComponent<AudioSourceHelper>();
		// Once destroyed, the helper stays in the lists as a null entry until
		// RemoveFinishedHelpers runs.
		helper.destroyWhenDone = true;
		helpers.Add(helper);
		return helper;
	}

	private void RemoveFinishedHelpers()
	{
		// Destroyed helpers compare equal to null.
		helpers.RemoveAll(h => h == null);
		helpers2D.RemoveAll(h => h == null);
	}
}
