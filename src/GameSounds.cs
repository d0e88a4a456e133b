using UnityEngine;

public class GameSounds : MonoBehaviour
{
	public AudioClip choiceDialog;
	public AudioClip playerChoice;
	public AudioClip playerChoiceScroll;
	public AudioClip bubbleClose;
	public AudioClip pickupItem;
	public AudioClip slowMoEnter;

	// Clips that situations and items ask for by name.
	public AudioClip[] namedClips;

	public static GameSounds Instance;
	void Awake()
	{
		// The most recently awakened instance wins.
		Instance = this;
	}

	/// <summary>
	/// Returns null when no clip in namedClips has that name.
	/// </summary>
	public AudioClip GetAudioClipByName(string clipName)
	{
		for (int i = 0; i < namedClips.Length; i++)
		{
			if (namedClips[i] != null && namedClips[i].name == clipName)
			{
				return namedClips[i];
			}
		}
		return null;
	}
}
