using UnityEngine;

/// <summary>
/// Plays a survivor's murmur for the mood of each line, from the SurvivorMurmurSounds named after
/// its actor, while voice murmurs are turned on.
/// </summary>
public class SurvivorVoice : MonoBehaviour
{
	public SurvivorMurmurSounds[] murmurSoundsByActor;

	private SurvivorMurmurSounds murmurSounds;
	private AudioClip playingClip;

	public void SetUpSurvivorMurmur(string actorName)
	{
		murmurSounds = null;
		for (int i = 0; i < murmurSoundsByActor.Length; i++)
		{
			if (murmurSoundsByActor[i].name == actorName)
			{
				murmurSounds = murmurSoundsByActor[i];
			}
		}
	}

	public void PlayVoice(string moodLower)
	{
		StopVoice();
		if (murmurSounds == null || !AudioManager.IsVoiceMurmurOn)
		{
			return;
		}

		AudioClip[] clips = GetClipsByMood(moodLower);
		// An unknown mood, or one with no clips, falls back to the default voices.
		if (clips == null || clips.Length == 0)
		{
			clips = murmurSounds.defaultVoices;
		}
		if (clips == null || clips.Length == 0)
		{
			return;
		}

		playingClip = clips[Random.Range(0, clips.Length)];
		AudioManager.Instance.Play(transform, playingClip, 1f, 1f, false);
	}

	public void StopVoice()
	{
		if (playingClip != null)
		{
			AudioManager.Instance.Stop(transform, playingClip);
			playingClip = null;
		}
	}

	private AudioClip[] GetClipsByMood(string moodLower)
	{
		switch (moodLower)
		{
			case "angry":
				return murmurSounds.angryVoices;
			case "happy":
				return murmurSounds.happyVoices;
			case "sad":
				return murmurSounds.sadVoices;
			case "surprised":
				return murmurSounds.surprisedVoices;
			case "hit":
				return murmurSounds.hitVoices;
			default:
				return murmurSounds.defaultVoices;
		}
	}
}
