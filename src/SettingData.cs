using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Data container class for the settings data.
/// </summary>
[Serializable]
[XmlRoot("SettingData")]
public class SettingData
{
	/// <summary>
	/// These strings are the keys written to the XML file; renaming one makes existing saves fall
	/// back to the default.
	/// </summary>
	private const string MUSIC_VOLUME_KEY = "musicVol";
	private const string SFX_VOLUME_KEY = "sfxVol";
	private const string MURMUR_ENALBED_KEY = "murmursEnabled";
	private const string QUALITY_LEVEL_KEY = "qualityLevel";
	private const string DEFERRED_LIGHTING_ENABLED_KEY = "deferredLightingEnabled";
	private const string IS_FULLSCREEN_ENABLED_KEY = "isFullscreenEnabled";
	private const string RESOLUTION_KEY = "resolution";
	private const string IS_MAIN_STORY_COMPLETED_KEY = "mainStoryCompleted";
	private const string IS_BADGE_UNLOCKED = "badgeUnlocked";
	private const string BRIGHTNESS = "brightness";




	/// <summary>
	/// Defaults are returned only when a key is absent or holds another type; a getter never writes
	/// them back.
	/// </summary>
	private const int MUSIC_VOLUME_DEFAULT = 10;
	private const int SFX_VOLUME_DEFAULT = 10;
	private const bool MURMUR_ENABLED_DEFAULT = true;
	private const int BRIGHTNESS_DEFAULT = 1;

	private const int QUALITY_LEVEL_DEFAULT = 3;
	private const bool DEFERRED_LIGHTING_ENABLED_DEFAULT = true;
	private const bool IS_FULLSCREEN_ENALBED_DEFAULT = true;

	private const bool IS_MAIN_STORY_COMPLETED_DEFAULT = false;



	/// <summary>
	/// Set by every setter even when the value is unchanged; cleared only by FinalizeData.
	/// </summary>
	private bool isSettingDirty = false;

	/// <summary>
	/// XmlSerializer writes and reads only these public lists. They are filled between
	/// PrepareDataForSaving or deserialization and FinalizeData, and are empty otherwise; the
	/// dictionaries hold the live values.
	/// </summary>
	public List<SettingState> SavedSettings = new List<SettingState>();

	public List<SettingState> SavedAchievementsSettings = new List<SettingState>();

	private Dictionary<string, SettingState> savedSettingsDictionary = new Dictionary<string, SettingState>();

	/// <summary>
	/// Stores all of the achievements as a training wheels to first developing an achievements framework
	/// </summary>
	private Dictionary<string, SettingState> savedAchievementsSettingsDictionary = new Dictionary<string, SettingState>();

	public SettingData()
	{
	}

	/// <summary>
	/// Gets the music volume.
	/// </summary>
	/// <returns>The music volume.</returns>
	public int GetMusicVolume()
	{
		return GetValue(MUSIC_VOLUME_KEY, MUSIC_VOLUME_DEFAULT);
	}

	/// <summary>
	/// Sets the music volume.
	/// </summary>
	/// <param name="vol">Vol.</param>
	public void SetMusicVolume(int vol)
	{
		SetValue(MUSIC_VOLUME_KEY, vol);
	}

	/// <summary>
	/// Gets the sFX volume.
	/// </summary>
	/// <returns>The sFX volume.</returns>
	public int GetSFXVolume()
	{
		return GetValue(SFX_VOLUME_KEY, SFX_VOLUME_DEFAULT);
	}

	/// <summary>
	/// Sets the sFX volume.
	/// </summary>
	/// <param name="vol">Vol.</param>
	public void SetSFXVolume(int vol)
	{
		SetValue(SFX_VOLUME_KEY, vol);
	}

	/// <summary>
	/// True means unlocked; when the key is absent the badge reads as locked.
	/// </summary>
	public void SetBadgeLock(bool isUnlocked)
	{
		SetValue(IS_BADGE_UNLOCKED, isUnlocked);
	}

	public bool GetBadgeUnlocked()
	{
		return GetValue(IS_BADGE_UNLOCKED, false);
	}

	public int GetBrightnessInt()
	{
		return GetValue(BRIGHTNESS, BRIGHTNESS_DEFAULT);
	}
	
	public void SetBrightnessInt(int brightness)
	{
		SetValue(BRIGHTNESS, brightness);
		
	}

	/// <summary>
	/// Gets the murmurs enabled.
	/// </summary>
	/// <returns><c>true</c>, if if murmur is enabled, <c>false</c> otherwise.</returns>
	public bool GetMurmursEnabled()
	{
		return GetValue(MURMUR_ENALBED_KEY, MURMUR_ENABLED_DEFAULT);
	}

	/// <summary>
	/// Sets the murmurs enabled.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetMurmursEnabled(bool  enable)
	{
		SetValue(MURMUR_ENALBED_KEY, enable);
	}

	/// <summary>
	/// Gets the quality level.
	/// </summary>
	/// <returns>The quality level.</returns>
	public int GetQualityLevel()
	{
		return GetValue(QUALITY_LEVEL_KEY, QUALITY_LEVEL_DEFAULT);
	}

	/// <summary>
	/// Sets the quality level.
	/// </summary>
	/// <param name="qualityLevel">Quality level.</param>
	public void SetQualityLevel(int qualityLevel)
	{
		SetValue(QUALITY_LEVEL_KEY, qualityLevel);
	}

	public bool GetDeferredLightingEnabled()
	{
		return GetValue(DEFERRED_LIGHTING_ENABLED_KEY, DEFERRED_LIGHTING_ENABLED_DEFAULT);
	}

	public void SetDeferredLightingEnabled(bool enable)
	{
		SetValue(DEFERRED_LIGHTING_ENABLED_KEY, enable);
	}

	public bool GetIsFullscreenEnabled()
	{
		return GetValue(IS_FULLSCREEN_ENABLED_KEY, IS_FULLSCREEN_ENALBED_DEFAULT);
	}

	public void SetIsFullscreenEnabled(bool enable)
	{
		SetValue(IS_FULLSCREEN_ENABLED_KEY, enable);
	}

	public bool GetIsMainStoryCompleted()
	{
		return GetValue(IS_MAIN_STORY_COMPLETED_KEY, IS_MAIN_STORY_COMPLETED_DEFAULT);
	}

	public void SetIsMainStoryComplete(bool isMainStoryComplete)
	{
		SetValue(IS_MAIN_STORY_COMPLETED_KEY, isMainStoryComplete);
	}


	public Resolution GetResolution(Resolution defaultResolution)
	{
		// The default is formatted so it goes through the same parser: a stored "1920x1080" gives
		// width 1920, height 1080. Refresh rate is not stored and stays 0.
		return ConvertFormattedResolutionStringToResolution(GetValue(RESOLUTION_KEY, ConvertResolutionToFormatted(defaultResolution)));
	}

	public void SetResolution(Resolution resolution)
	{
		SetValue(RESOLUTION_KEY, ConvertResolutionToFormatted(resolution));
	}

	/// <summary>
	/// Gets the achievement state by I.
	/// Return AchievementObject.StateTypes.Unknown if there was a parsing error
	/// </summary>
	/// <returns>The achievement state by I.</returns>
	/// <param name="achievementID">Achievement I.</param>
	public AchievementObject.StateTypes GetAchievementStateByID(string achievementID)
	{ 
		// An ID never stored reads as NotAchieved; Unknown only comes from a stored value that is
		// not an int.
		AchievementObject.StateTypes achievementState = AchievementObject.StateTypes.NotAchieved;

		if(savedAchievementsSettingsDictionary.ContainsKey (achievementID))
		{
			SettingState lSettingState;

			if(savedAchievementsSettingsDictionary.TryGetValue (achievementID, out lSettingState))
			{
				if(lSettingState.GetValue() is int)
				{
					// The cast does not check that the int names a defined state.
					return (AchievementObject.StateTypes)((int)lSettingState.GetValue ());	
				}
				else
				{
					achievementState = AchievementObject.StateTypes.Unknown;

					Debug.LogError("Could not convert setting value to int:" + achievementID);
				}
			}
			else
			{	
				achievementState = AchievementObject.StateTypes.Unknown;

				Debug.LogWarning("Parsing error of achievement:" + achievementID);
			}

		}

		return achievementState;
	}

	/// <summary>
	/// Sets the achievement state by I.
	/// </summary>
	/// <param name="achievementID">Achievement I.</param>
	/// <param name="achievementState">Achievement state.</param>
	public void SetAchievementStateByID(string achievementID, AchievementObject.StateTypes achievementState)
	{
		// Stored as the enum's number, so StateTypes members must keep their numeric values for
		// old saves to read correctly.
		int achievementStateNumberValue = (int)achievementState;

		if (savedAchievementsSettingsDictionary.ContainsKey (achievementID)) 
		{
			savedAchievementsSettingsDictionary [achievementID].SetValue (achievementStateNumberValue);
		}
		else
		{
			SettingState lNewAchievement = new SettingState();
			lNewAchievement.key = achievementID;
			lNewAchievement.SetValue (achievementStateNumberValue);
			savedAchievementsSettingsDictionary.Add (achievementID, lNewAchievement);
		}

		isSettingDirty = true;
	}

	public static string ConvertResolutionToFormatted(Resolution resolution)
	{
		return resolution.width + "x" + resolution.height;
	}

	public static Resolution ConvertFormattedResolutionStringToResolution(string resolutionStr)
	{
		Resolution result;

		result = new Resolution();

		int lWidth;
		int lHeight;

		// Anything but exactly two integer parts, e.g. "1920x1080x60" or "abc", logs an error and
		// returns the current screen resolution.
		string[] lSplit = resolutionStr.Split ('x');

		if (lSplit.Length == 2 && int.TryParse (lSplit [0], out lWidth) && int.TryParse (lSplit [1], out lHeight)) 
		{
			result.width = lWidth;
			result.height = lHeight;

			return result;
		}
		else
		{
			Debug.LogError("Unable to convert resolution string to resolution:" + resolutionStr);

			return Screen.currentResolution;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is setting dirty.
	/// </summary>
	/// <value><c>true</c> if this instance is setting dirty; otherwise, <c>false</c>.</value>
	public bool IsSettingDirty
	{
		get{ return isSettingDirty; }
	}

	/// <summary>
	/// Finalizes the data from the xml.
	/// This need to be a weird work around because unity couldn't deserialize a dictionary
	/// </summary>
	public void FinalizeData()
	{
		// Rebuilds the lookup tables from the deserialized lists. Dictionary.Add throws
		// ArgumentException if the file holds the same key twice.
		savedSettingsDictionary.Clear ();

		for (int i = 0; i < SavedSettings.Count; i++) 
		{
			savedSettingsDictionary.Add (SavedSettings[i].key, SavedSettings[i]);
		}

		savedAchievementsSettingsDictionary.Clear ();

		for (int i = 0; i < SavedAchievementsSettings.Count; i++) 
		{
			savedAchievementsSettingsDictionary.Add (SavedAchievementsSettings[i].key, SavedAchievementsSettings[i]);
		}

		// Emptied so stale copies are never serialized; PrepareDataForSaving refills them from the
		// dictionaries.
		SavedSettings.Clear ();
		SavedAchievementsSettings.Clear ();


		// Freshly loaded or just-saved data counts as unchanged.
		isSettingDirty = false;
	}

	/// <summary>
	/// Must run right before serializing, since the dictionaries themselves are not written. List
	/// order follows dictionary enumeration.
	/// </summary>
	public void PrepareDataForSaving()
	{
		SavedSettings.Clear ();
				
		foreach (SettingState lSavedSetting in savedSettingsDictionary.Values) 
		{
			SavedSettings.Add (lSavedSetting);
		}

		SavedAchievementsSettings.Clear ();

		foreach (SettingState lSavedSetting in savedAchievementsSettingsDictionary.Values) 
		{
			SavedAchievementsSettings.Add (lSavedSetting);
		}
	}

	/// <summary>
	/// Gets a setting value where the type is unknown
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="key">Key.</param>
	/// <param name="defaultVal">Default value.</param>
	private System.Object GetValue(string key, System.Object defaultVal)
	{
		SettingState lSettingState;
				
		if (savedSettingsDictionary.TryGetValue (key, out lSettingState)) 
		{
			return lSettingState.GetValue ();
		}

		return null;
	}

	/// <summary>
	/// A stored value of another type, e.g. "10" saved as a string, logs an error and yields the
	/// default instead of converting.
	/// </summary>
	private int GetValue(string key, int defaultVal)
	{
		SettingState lSettingState;

		if (savedSettingsDictionary.TryGetValue (key, out lSettingState)) 
		{

			if (lSettingState.GetValue() is int) 
			{
				return (int)lSettingState.GetValue ();
			}
			else
			{
				Debug.LogError("Could not convert setting value to int:" + key);
				return defaultVal;
			}
		}

		return defaultVal;
	}

	private bool GetValue(string key, bool defaultVal)
	{
		SettingState lSettingState;
		
		if (savedSettingsDictionary.TryGetValue (key, out lSettingState)) 
		{
			if (lSettingState.GetValue() is bool) 
			{
				return (bool)lSettingState.GetValue ();
			}
			else
			{
				Debug.LogError("Could not convert setting value to bool:" + key);
				return defaultVal;
			}
		}
		
		return defaultVal;
	}

	private string GetValue(string key, string defaultVal)
	{
		SettingState lSettingState;
		
		if (savedSettingsDictionary.TryGetValue (key, out lSettingState)) 
		{
			if (lSettingState.GetValue() is string) 
			{
				return (string)lSettingState.GetValue ();
			}
			else
			{
				Debug.LogError("Could not convert setting value to string:" + key);
				return defaultVal;
			}
		}
		
		return defaultVal;
	}

	/// <summary>
	/// Replaces both the value and its recorded type, so writing a bool under an int key makes
	/// later int reads return the default.
	/// </summary>
	private void SetValue(string key, System.Object value)
	{
		if (savedSettingsDictionary.ContainsKey (key)) 
		{
			savedSettingsDictionary [key].SetValue (value);
		} 
		else
		{
			SettingState lNewSet = new SettingState();
			lNewSet.key = key;
			lNewSet.SetValue (value);
			savedSettingsDictionary.Add (key, lNewSet);
		}

		isSettingDirty = true;
	}
}
