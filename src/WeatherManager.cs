/*
 * Holds the current weather in a static field and, on each change, toggles rain effects, drives
 * lightning and thunder, switches the looping weather audio and raises the static OnWeatherChange
 * event. It only stays alive under an object named GameContainer. Each frame it moves the weather
 * effects toward a point in front of the main camera once that camera can be found. Because the
 * weather type is static, it survives this object, and a set call does nothing when the type is
 * unchanged.
 */
using UnityEngine;
using System;

public class WeatherManager : MonoBehaviour {

    #region Serialized Variables - Public


    public AudioClip rainLoopingAudioClip;
    public AudioClip stormLoopingAudioClip;

    #endregion

    #region Serialized Variables - Public



    // PUBLIC
    #region - Public Variables
    public Transform weatherTransform;
    public Transform rainTransform;
    public Transform stormRainTransform;
    public Light lightningLight;
	public AudioClip[] thunderAudioClips;
	#endregion
	#endregion
	
	#region Non-Serialized Variables
	
	// PRIVATE
	#region - Private Variables
	
	private Transform cameraTransform;
	
	/// <summary>
	/// Static, so every reader sees the same weather without a reference to this object.
	/// </summary>
	private static WeatherTypes weatherType = WeatherTypes.Normal;
	public static WeatherTypes WeatherType
	{
		get { return weatherType; }
	}

	private AudioSourceHelper audioSrcHelper;
	
	#endregion
	
	#region - Static Variables
	
	// delegates
	public static Action<WeatherTypes> OnWeatherChange;
	
	#endregion
	
	#region - Thunder Variables
	
	/// <summary>
	/// Lets DoLightning cancel the repeating thunder before it sets up new lightning.
	/// </summary>
	private bool isThunderClapInProgress = false;
	#endregion
	
	#endregion
	
	#region MonoBehavior Methods
	void Awake() {
		// if we are not in the main scene disable this
		if(transform.parent.gameObject.name != "GameContainer") {
			// Destroy takes effect at the end of the frame, so the audio components below are
			// still added to this object.
			Destroy(gameObject);
		}

		gameObject.AddComponent<AudioSource>();
		this.audioSrcHelper = gameObject.AddComponent<AudioSourceHelper>();

	}
	
	void Start() {
		// Does nothing if the static weather is already Normal, since only a different type
		// triggers an update.
		SetWeatherType(WeatherTypes.Normal);
	}
	
	void Update() {
		// The camera is looked up until found, checking every link of the chain for null; after
		// that, the weather effects follow it.
		if(cameraTransform == null) {
			if(GlobalStorage.Instance != null) {
				if(GlobalStorage.Instance.WorldData != null) {
					if(GlobalStorage.Instance.WorldData.MainCameraController != null) {
						Camera cam = GlobalStorage.Instance.WorldData.MainCameraController.Cam;
						if(cam != null) {
							cameraTransform = cam.transform;
						}
					}
				}
			}
		}
		else {
			Vector3 newPos = cameraTransform.position;
			newPos.y = 2;
			newPos.z += 12; // 7 near is pretty good
			// Moves the effects halfway to the target point each frame, at a fixed height of 2 and
			// 12 units ahead on z.
			weatherTransform.position = Vector3.Lerp(weatherTransform.position, newPos, 0.5f);
		}
	}
	
	public void SetWeatherType(WeatherTypes type) {
		if(type != weatherType) {
			weatherType = type;
			
			if(rainTransform) {

				rainTransform.gameObject.SetActive(weatherType == WeatherTypes.Rain);
			}
			if(stormRainTransform) {
				stormRainTransform.gameObject.SetActive(weatherType == WeatherTypes.Storm);
			}
				

			// Lightning is set up and listeners are notified before the audio changes.
			DoLightning(weatherType);
			if (OnWeatherChange != null) {
				OnWeatherChange(weatherType);
			}
			if(weatherType != WeatherTypes.Normal && weatherType != WeatherTypes.Vog) {

				AudioClip storedAudioClip = null;
				float volume = 1f;
				
				// Rain plays at 0.7 and storm at 0.38. Either one heard from a cave drops to 0.08
				// and keeps its clip.
				if (weatherType == WeatherTypes.Rain || weatherType == WeatherTypes.InCaveRain) {
					volume = 0.7f;
					storedAudioClip = rainLoopingAudioClip;

				}
				else if (weatherType == WeatherTypes.Storm || weatherType == WeatherTypes.InCaveStorm) {

					volume = 0.38f;
					storedAudioClip = stormLoopingAudioClip;

				}


				if(weatherType == WeatherTypes.InCaveRain || weatherType == WeatherTypes.InCaveStorm)
				{
					volume = 0.08f;
				}

				if (storedAudioClip != null) {
					AudioManager.Instance.PlayWithAudioSrcHelper(audioSrcHelper, storedAudioClip, volume, 1.0f, true);
				}
			} else {

				// Normal and Vog silence the weather loop.
				audioSrcHelper.Stop();

			}
		}
	}
	
	public void DoLightning(WeatherTypes type) {
		if(lightningLight == null)
			return;
		
		if(isThunderClapInProgress) {
			// Stops any repeating thunder, so switching weather never leaves two thunder timers
			// running.
			CancelInvoke("ThunderClap");
			isThunderClapInProgress = false;
		}
		
		if(type == WeatherTypes.Normal) {
			lightningLight.GetComponent<Animation>().Stop();
			lightningLight.gameObject.SetActive(false);
		}
		else if (type == WeatherTypes.Vog) {
			lightningLight.GetComponent<Animation>().Stop();
			lightningLight.gameObject.SetActive(false);
		}
		else if (type ==  WeatherTypes.Rain) {

			lightningLight.gameObject.SetActive(true);
			lightningLight.GetComponent<Animation>().Play("rain_lightning");
		}
		else if(type == WeatherTypes.Storm) {
			// The integer Random.Range excludes its maximum, so the interval is 4, 5 or 6 seconds,
			// chosen once per change; the first clap fires immediately.
			InvokeRepeating("ThunderClap", 0, UnityEngine.Random.Range(4, 7));
			isThunderClapInProgress = true;
		}
		else if(type == WeatherTypes.InCaveStorm) {
			InvokeRepeating("ThunderClap", 0, UnityEngine.Random.Range(4, 7));
			isThunderClapInProgress = true;
		}
		else if (type == WeatherTypes.InCaveRain) {			
			lightningLight.GetComponent<Animation>().Stop();
			lightningLight.gameObject.SetActive(false);
		}
	}
	
	void ThunderClap() {
		lightningLight.gameObject.SetActive(true);
		lightningLight.GetComponent<Animation>().Play("storm_lightning");
		// Thunder sounds 0.5 to 2 seconds after the flash.
		Invoke("ThunderAudio", UnityEngine.Random.Range(0.5f, 2f));

	}
	
	void ThunderAudio() {

		float thunderVolume = 0f;

		if(WeatherType == WeatherTypes.InCaveRain || WeatherType == WeatherTypes.InCaveStorm)
		{
			thunderVolume = 0.08f;
		}
		else
		{
			thunderVolume = 0.5f;
		}

		// Picks one of the thunder clips at random; the volume is 0.08 in caves and 0.5 elsewhere.
		AudioManager.Instance.Play2D(thunderAudioClips[UnityEngine.Random.Range(0, thunderAudioClips.Length)], thunderVolume);
	}
	
	public void SetWeatherType(string type) {
		// Enum.Parse is case-sensitive here and throws on names that are not WeatherTypes members.
		SetWeatherType((WeatherTypes)Enum.Parse(typeof(WeatherTypes), type));
	}
	
	#endregion
	
	#region Enums
	public enum WeatherTypes {
        Normal,
		Rain,
		Storm,
		InCaveRain,
		InCaveStorm,
        Vog
	}
	#endregion
}
