/*
 * Camera weapon that replaces any serialized ID with a fixed ID on Awake and plays its assigned
 * flash particle when CameraFlash is called.
 */
using UnityEngine; 
public class CameraWeapon : Weapon
{
	#region Fields
	
	private const string WEAPON_ID = "Camera";
	
	public ParticleSystem cameraFlashParticle;
	
	#endregion
	
	#region MonoBehaviour Functions

	public override void Awake ()
	{
		base.Awake();
		ID = WEAPON_ID;
	}
	
	#endregion

	#region Custom Functions 

	public void CameraFlash()
	{
		cameraFlashParticle.Play();
	}
	
	#endregion
}
