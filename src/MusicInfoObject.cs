/*
 * Holds one music track entry set in the inspector: an ID, a clip file name, a start time, an
 * optional transition-out sound and a volume, all read-only from code. File names are joined to
 * the Audio/Music/ prefix and loaded as AudioClips through Resources.Load, which returns null when
 * no clip is at that path.
 */
using UnityEngine;
using System;

[Serializable]
public class MusicInfoObject
{
    public const string MUSIC_RESOURCES_PATH = "Audio/Music/";

    [SerializeField]
    private string musicID;

    [SerializeField]
    private string musicFileName;

    [Range(0, 30000000)]
    [SerializeField]
    private int timeIn;
    
    [SerializeField]
    private string transitionOutSoundFileName;

    [Range(0f, 1f)]
    [SerializeField]
    private float volume = .10f;

	public string TransitionOutSoundFileName 
    { 
        get 
        {
            return transitionOutSoundFileName;
        }
    }    

    public string MusicID
    {
        get
        {
            return musicID;
        }
    }    

    public int TimeIn
    {
        get
        {
            return timeIn;
        }
    }    

    public float Volume
    {
        get
        {
            return volume;
        }
    }

    /// <summary>
    /// For example, a file name of Theme gives Audio/Music/Theme.
    /// </summary>
    public string GetFullMusicPath()
    {
        return MUSIC_RESOURCES_PATH + musicFileName;
    }

    public bool HasTransitionOutEffect()
    {
        // A null or empty file name means the track has no transition-out sound.
        return ((transitionOutSoundFileName != null) && (transitionOutSoundFileName != string.Empty));
    }

    public string GetFullTransitionOutPath()
    {
        return MUSIC_RESOURCES_PATH + transitionOutSoundFileName;        
    }

    public AudioClip GetMusicAudioClipFromResources()
    {
        return (Resources.Load(GetFullMusicPath(), typeof(AudioClip)) as AudioClip);
    }    

    public AudioClip GetTransitionOutAudioClipFromResources()
    {
        return (Resources.Load(GetFullTransitionOutPath(), typeof(AudioClip)) as AudioClip);
    }    
}
