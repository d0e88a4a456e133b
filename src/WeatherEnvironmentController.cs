/*
 * Plays a weather-specific variant of an object's animation. Each variant is named as the default
 * clip plus a weather suffix, with a fallback to the default clip when no variant exists. It
 * listens to the static weather change event only while enabled. When enabled, it catches up with
 * the weather held by the weather manager. currSetWeather starts at the first enum value, Normal,
 * and is updated only after a clip has been chosen or stopped. A missing Animation component
 * leaves it unchanged, so the next change tries again.
 */
using UnityEngine;
public class WeatherEnvironmentController : MonoBehaviour {
	
	#region Const Variables
	const float NORMAL_ANIM_SPEED = 1;
	#endregion
	
	#region Serialized Variables
	
	// PUBLIC
	#region - Public Variables
	[SerializeField] float rainAnimSpeed = NORMAL_ANIM_SPEED;
	[SerializeField] float stormAnimSpeed = NORMAL_ANIM_SPEED;
	#endregion
	
	#endregion
	
	#region Non-Serialized Variables
	
	// PRIVATE
	#region - Private Variables
	Animation anim;
	
	WeatherManager.WeatherTypes currSetWeather;
	
	string defaultAnimName = string.Empty;
	/// <summary>
	/// Index 0 is the empty suffix for normal weather; suffix stripping skips it because every name
	/// ends with an empty string.
	/// </summary>
	string[] WEATHER_CLIP_NAME_SUFFIXES = new string[] {string.Empty, "_rain", "_storm" };
	#endregion
	
	#endregion
	
	#region MonoBehavior Methods
	
	void OnEnable() {
		// Catches up with weather changed before enabling or while disabled, Normal included.
		if(WeatherManager.WeatherType != currSetWeather) {
			ChangeWeather(WeatherManager.WeatherType);
		}
		
		WeatherManager.OnWeatherChange += ChangeWeather;
	}
	
	void OnDisable() {
		WeatherManager.OnWeatherChange -= ChangeWeather;
	}
	
	#endregion
	
	#region Custom Functions
	
	/// <summary>
	/// The Animation component and default clip name are resolved on the first real change and
	/// cached.
	/// </summary>
	void ChangeWeather(WeatherManager.WeatherTypes weatherType) {
		if(currSetWeather != weatherType) {
			if(anim == null)
			{
				anim = GetComponent<Animation>();
				if(anim == null)
				{
					Debug.LogWarning("Animation component could not be found:" + gameObject.name);
					return;
				}
				defaultAnimName = GetDefaultAnimationNameFromClip();
			}
			
			string animName = GetAnimationClipNameByWeatherType(weatherType);
			
			// When the weather clip is missing, the default clip is tried next. If neither exists,
			// the animation stops.
			AnimationState animationState = anim[animName];
			if(animationState == null && animName != defaultAnimName) { // try normal
				animName = defaultAnimName;
				animationState = anim[animName];
			}
			
			if(animationState != null) {
				animationState.speed = GetAnimationSpeedFromWeatherType(weatherType);
				anim.Play(animName);
			} else {
				anim.Stop();
			}
			currSetWeather = weatherType;
		}
	}
	
	/// <summary>
	/// Vog and unsupported types use the default clip; for example, a default of "sway" with Storm
	/// gives "sway_storm".
	/// </summary>
	string GetAnimationClipNameByWeatherType(WeatherManager.WeatherTypes weatherType) {
		
		string animName = string.Empty;
		
		switch(weatherType) {
		case WeatherManager.WeatherTypes.Normal: 
			animName = defaultAnimName;
			break;
		case WeatherManager.WeatherTypes.Rain: 
			animName = defaultAnimName + "_rain";
			break;
		case WeatherManager.WeatherTypes.Storm: 
			animName = defaultAnimName + "_storm";
			break;
		case WeatherManager.WeatherTypes.Vog: 
			animName = defaultAnimName;
			break;
		default: 
			Debug.LogWarning("Unsupported weather type:" + weatherType);
			animName = defaultAnimName;
			break;
		}
		
		return animName;
	}
	
	/// <summary>
	/// Strips a weather suffix only when the clip does not play automatically. For example, with
	/// that setting off, a clip named "sway_rain" yields the base name "sway".
	/// </summary>
	string GetDefaultAnimationNameFromClip()
	{
		string defaultAnimationName = string.Empty;
		if(anim.clip != null)
		{
			defaultAnimationName = anim.clip.name;
			if(!anim.playAutomatically)
			{
				for(int i = 1; i < WEATHER_CLIP_NAME_SUFFIXES.Length; i++)
				{
					if (defaultAnimationName.EndsWith(WEATHER_CLIP_NAME_SUFFIXES[i])) {
						defaultAnimationName = defaultAnimationName.Substring(0, defaultAnimationName.Length - WEATHER_CLIP_NAME_SUFFIXES[i].Length);
						break;
					}	
				}
			}
		}
		else
		{
			Debug.LogWarning("You need a animation clip added for weather to work");
		}
		return defaultAnimationName;
	}
	
	/// <summary>
	/// Only Rain and Storm use the serialized speeds; every other type plays at speed 1.
	/// </summary>
	float GetAnimationSpeedFromWeatherType(WeatherManager.WeatherTypes weatherType) {
		switch(weatherType) {
		case WeatherManager.WeatherTypes.Normal: 
			return NORMAL_ANIM_SPEED;
		case WeatherManager.WeatherTypes.Rain: 
			return rainAnimSpeed;
		case WeatherManager.WeatherTypes.Storm: 
			return stormAnimSpeed;
		case WeatherManager.WeatherTypes.Vog: 
			return NORMAL_ANIM_SPEED;
		default: 
			Debug.LogWarning("Unsupported weather type:" + weatherType);
			return NORMAL_ANIM_SPEED;
		}
	}
	
	#endregion
}
