using UnityEngine;

/// <summary>
/// Settings loader is a basic interface on top of settings manager.
/// It should be put on any object which needs to use the settings for initialization
/// </summary>
public class SettingsLoader : MonoBehaviour 
{
	void Awake()
	{
		Debug.Log ("Use Setting Loader");
		// Loads settings in Awake, before QualityManager and AudioSettingManager initialise.
		SettingsManager.LoadIfNotLoaded ();

		QualityManager.Init ();

		
		AudioSettingManager.Init ();
	}
}
