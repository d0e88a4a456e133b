/*
 * Plays footstep sounds only for the player's survivor, from one second after level load. Volume
 * and pitch both follow walking speed, and volume is scaled by the SFX master percentage. Playback
 * starts when the survivor moves and audio isn't paused, and pauses when speed reaches zero.
 */
using UnityEngine;

public class FootstepAudio : MonoBehaviour {
    
    public SurvivorController survivor;
    public AudioSource footstepSrc;
    private float desiredVolume;
    /// <summary>
    /// Tracks the source's playing state so Play runs only once per burst of movement.
    /// </summary>
    private bool isFootstepsPlaying = false;

    private void LateUpdate()
    {
        // only play footsteps for the player
        if (!survivor.IsPlayer)
        {
            return;
        }

        // if the game is just starting, don't play footsteps
        if (Time.timeSinceLevelLoad < 1f)
        {
            return;
        }

        // A speed of 2 gives 0.52, and speeds from about 3.85 up clamp to 1.
        float volume = Mathf.Clamp(survivor.CurrWalkingSpeed * 0.26f, 0f, 1f);
        float pitch  = Mathf.Clamp(survivor.CurrWalkingSpeed * 0.26f, 0f, 1f);

        desiredVolume = volume;

        if (desiredVolume != 0f)
        {
            if (!isFootstepsPlaying && !AudioManager.Instance.IsAudioPaused)
            {
                isFootstepsPlaying = true;
                footstepSrc.Play();
            }

            footstepSrc.volume = desiredVolume * AudioManager.GetMasterVolumePercentage(AudioSourceHelper.AudioGroupType.Sfx);
            footstepSrc.pitch = pitch;
        }
        else if (isFootstepsPlaying)
        {
            footstepSrc.Pause();
            isFootstepsPlaying = false;
        }
    }
}
