/*
 * Metal detector weapon that sets its fixed ID on Awake. Beep and Detect each play their own
 * particle and then the same named clip through the 2D audio manager.
 */
using UnityEngine;
public class MetalDetectorWeapon : Weapon
{
	#region Fields

	private const string WEAPON_ID = "MetalDetector";

	public ParticleSystem beepParticle;
	public ParticleSystem detectParticle;
	
	#endregion

	#region MonoBehaviour Functions
	
	public override void Awake ()
	{
		base.Awake();
		ID = WEAPON_ID;
	}

	#endregion

	#region Custom Functions 

	public void Beep()
	{
		beepParticle.Play();
		AudioClip beepClip = GameSounds.Instance.GetAudioClipByName("detectorTeddyBeeps");
		// A missing clip skips only the sound, because the particle has already started.
		if(beepClip != null)
		    AudioManager.Instance.Play2D(beepClip, 1f);
	}

	public void Detect()
	{
		detectParticle.Play();
		AudioClip beepClip = GameSounds.Instance.GetAudioClipByName("detectorTeddyBeeps");
		if(beepClip != null)
		    AudioManager.Instance.Play2D(beepClip, 1f);
	}
	
	#endregion

}
