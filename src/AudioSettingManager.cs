using UnityEngine;

/// <summary>
/// Maps integer setting steps (0..MAX) onto the 0..1 master percentages of AudioManager, and stores
/// the steps in SettingsManager.Settings.
/// </summary>
public class AudioSettingManager
{
    // NOTE: assumes consecutive numbers
    private const int MUSIC_VOLUME_MAX = 10;
    /// <summary>
    /// The Does*Exist checks assume each step is one unit, from 0 up to MAX inclusive.
    /// </summary>
    private const int SFX_VOLUME_MAX = 10;   
    
    /// <summary>
    /// Applies the stored settings without writing them back. SettingsManager.Settings and
    /// AudioManager.Instance must already exist.
    /// </summary>
    public static void Init()
    {
        // An out-of-range stored value is clamped when applied, but the stored value itself stays
        // unchanged.
        SetMusicVolumeInternal(SettingsManager.Settings.GetMusicVolume(), false);
        SetSfxVolumeInternal(SettingsManager.Settings.GetSFXVolume(), false);
        SetVoiceMurmurInternal(SettingsManager.Settings.GetMurmursEnabled(), false);
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Sets the volume of the music.
    /// </summary>
    /// <returns>Music volume used.</returns>
    /// <param name="musicVolume">Music volume.</param>
    public static int SetMusicVolume(int musicVolume)
    {
        // Returns the clamped value, which is the one to display. A request of 12 applies and
        // stores 10.
        return SetMusicVolumeInternal(musicVolume, true);
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Sets the music volume.
    /// </summary>
    /// <returns>Music volume used.</returns>
    private static int SetMusicVolumeInternal(int musicVolume, bool updateSettings)
    {
        // update wheel so its within range
        musicVolume = Mathf.Clamp(musicVolume, 0, MUSIC_VOLUME_MAX);

        // The float cast avoids integer division. Step 7 gives 7 / 10f = 0.7, but 7 / 10 would
        // give 0.
        AudioManager.Instance.SetMusicVolumeMasterPercentage(musicVolume / (float)MUSIC_VOLUME_MAX);

        if (updateSettings)
        {
            // Only the clamped value is stored.
            SettingsManager.Settings.SetMusicVolume(musicVolume);
        }

        return musicVolume;        
    }

    /// <summary>
    /// Gets the music volume.
    /// </summary>
    /// <returns>The music volume.</returns>
    public static int GetMusicVolume()
    {
        // This reads the stored value as is, so it can be out of range if the stored value was
        // never clamped by a Set call.
        return SettingsManager.Settings.GetMusicVolume();
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Returns true if the next music volume exists.
    /// </summary>
    /// <returns><c>true</c>, if next music volume exists was doesed, <c>false</c> otherwise.</returns>
    /// <param name="musicVolume">Music volume.</param>
    public static bool DoesNextMusicVolumeExist(int musicVolume)
    {
        // Any value at or above MAX reports no next step.
        return (musicVolume < MUSIC_VOLUME_MAX);
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Returns true if we can go to the previous music volume.
    /// </summary>
    /// <returns><c>true</c> if can go to prev music volume; otherwise, <c>false</c>.</returns>
    public static bool DoesPrevMusicVolumeExist(int musicVolume)
    {
        // Zero and negative values report no previous step.
        return (musicVolume > 0);
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Sets the volume of the SFX.
    /// </summary>
    /// <returns>SFX volume used.</returns>
    /// <param name="sfxVolume">SFX Volume.</param>
    public static int SetSfxVolume(int sfxVolume)
    {
        return SetSfxVolumeInternal(sfxVolume, true);
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Sets the SFX volume.
    /// </summary>
    /// <returns>SFX volume used.</returns>
    private static int SetSfxVolumeInternal(int sfxVolume, bool updateSettings)
    {
        // update wheel so its within range
        sfxVolume = Mathf.Clamp(sfxVolume, 0, SFX_VOLUME_MAX);

        AudioManager.Instance.SetSfxVolumeMasterPercentage(sfxVolume / (float)SFX_VOLUME_MAX);

        if (updateSettings)
        {
            SettingsManager.Settings.SetSFXVolume(sfxVolume);
        }

        return sfxVolume;        
    }

    /// <summary>
    /// Gets the SFX volume.
    /// </summary>
    /// <returns>The SFX volume.</returns>
    public static int GetSfxVolume()
    {
        // Like GetMusicVolume, this can return an unclamped stored value.
        return SettingsManager.Settings.GetSFXVolume();
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Returns true if the next SFX volume exists.
    /// </summary>
    /// <returns><c>true</c>, if next SFX volume exists was doesed, <c>false</c> otherwise.</returns>
    /// <param name="sfxVolume">SFX volume.</param>
    public static bool DoesNextSfxVolumeExist(int sfxVolume)
    {
        return (sfxVolume < SFX_VOLUME_MAX);
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Returns true if we can go to the previous SFX volume.
    /// </summary>
    /// <returns><c>true</c> if can go to prev SFX volume; otherwise, <c>false</c>.</returns>
    public static bool DoesPrevSfxVolumeExist(int sfxVolume)
    {
        return (sfxVolume > 0);
    }    

    /// <summary>
    /// Sets the voice murmur.
    /// </summary>
    /// <returns>The voice murmur.</returns>
    /// <param name="on">If set to <c>true</c> on.</param>
    public static bool SetVoiceMurmur(bool on)
    {
        return SetVoiceMurmurInternal(on, true);
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Sets the voice murmur.
    /// </summary>
    /// <returns>Voice murmur setting used.</returns>
    private static bool SetVoiceMurmurInternal(bool on, bool updateSettings)
    {
        AudioManager.Instance.SetVoiceMurmur(on);

        if (updateSettings)
        {
            SettingsManager.Settings.SetMurmursEnabled(on);
        }

        return on;
    }

    /// <summary>
    /// Gets the voice murmur.
    /// </summary>
    /// <returns><c>true</c>, if voice murmur was gotten, <c>false</c> otherwise.</returns>
    public static bool GetVoiceMurmur()
    {
        return SettingsManager.Settings.GetMurmursEnabled();
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Returns true if the next voice murmur exists.
    /// </summary>
    /// <returns><c>true</c>, if next voice murmur exists was doesed, <c>false</c> otherwise.</returns>
    /// <param name="on">voice murmur</param>
    public static bool DoesNextVoiceMurmurExist(bool on)
    {
        // Off has a next state (on), and on has a previous one (off), so a toggle can use the same
        // next/prev controls as the volumes.
        return !on;
    }

    //-----------------------------------------------------------
    /// <summary>
    /// Returns true if we can go to the previous voice murmur
    /// </summary>
    /// <returns><c>true</c> if can go to prev voice murmur; otherwise, <c>false</c>.</returns>
    public static bool DoesPrevVoiceMurmurExist(bool on)
    {
        return on;
    }
}
