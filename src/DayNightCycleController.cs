/*
 * Drives scene lighting from the game clock. The Animation clip's time is set to the elapsed game
 * hours and sampled. The component's light, ambient, fog and fire fields are then pushed into the
 * lights and RenderSettings in LateUpdate. Once time freezes, the clip is sampled once more and
 * then stopped, so the values hold. Weather then overrides the fog: rain and storm blend the fog
 * colour and start distance in over about two seconds and back out after, while vog sets fixed
 * values.
 */
using UnityEngine;

/// <summary>
/// Makes sure the GetComponent call in Awake finds an Animation.
/// </summary>
[RequireComponent(typeof(Animation))]
public class DayNightCycleController : MonoBehaviour {
	public Light mainLight;
	public Light ritaLight;
	public Light fireLight;
	public float fireIntensity;

	public Vector3 lightEulerAngles = new Vector3(40,12,195);
	public Color color = new Color(1, 0.6392157f, 0.5294118f, 0.4392157f);
	public float intensity = 1;
	
	LightShadows shadows = LightShadows.Hard;
	
	public float shadowStrength = 0.44f;

	public Color ambientLight;
	
	public Color fogColor = new Color(0.08235294f, 0.047058824f, 0.015686275f, 0);

	public float fireFlickerMinBrightness = 1.1f;
	public float fireFlickerMaxBrightness = 1.5f;
	public float fireFlickerJitterLevel = 5;
	public float fogStart;
	public float fogEnd;
	public float sceneSpecificFogEndMultiplier = 1;

	public bool useDayLighting = true;

	Animation lightAnimation = null;
	
	float sampledTime = 0;

	Color rainFogColor = new Color(141/255.0f, 189/255.0f, 246/255.0f, 0);
	Color stormFogColor = new Color(80/255.0f, 120/255.0f, 160/255.0f, 0);
	
	Color nightRainFogColor = new Color(37/255.0f, 53/255.0f, 71/255.0f, 0);
	Color nightStormFogColor = new Color(23/255.0f, 35/255.0f, 50/255.0f, 0);

	Color vogFogColor = new Color(182/255.0f, 167/255.0f, 0/255.0f);
	/// <summary>
	/// Tracks the rain state across frames so the start and end moments can be recorded for the fog
	/// blends.
	/// </summary>
	bool wasRaining = false;
	float rainTimeStart = 0;
	float rainTimeEnd = 0;
	bool wasTimeFrozen = false;

	// Use this for initialization
	void Awake () 
	{
		lightAnimation = GetComponent<Animation>();
		
		sampledTime = 0;

		if(sampledTime > 0)
		{

		}
		// Sampling in Awake makes the lighting match the clock before the first frame is drawn.
		SampleNewTime();
	}

	void SampleNewTime()
	{
		// The clip time is in hours.
		float time = GameTimeManager.GameTimeElapsed.Hours + GameTimeManager.GameTimeElapsed.Minutes / 60f + GameTimeManager.GameTimeElapsed.Seconds / 3600f;
		// For example, 6:30:00 gives a clip time of 6.5.
		lightAnimation[lightAnimation.clip.name].time = time;
		
		if(!lightAnimation.isPlaying)
		{
			lightAnimation.Play();
		}
		// Sample evaluates the clip at the time just set, so the values are ready in the same
		// frame.
		lightAnimation.Sample();
		
		sampledTime = time;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		
		if(!GameTimeManager.FreezeTimeElapsing)
		{
			SampleNewTime();
			wasTimeFrozen = false;
		}
		else
		{
			//	We need to sample the first frame of timeFreeze, in case we want to change rotation quickly
			if(!wasTimeFrozen)
			{
				SampleNewTime();
				wasTimeFrozen = true;
			}
			
			//	Holds the last position sampled, once we freeze the timer
			if(lightAnimation.isPlaying)
			{
				lightAnimation.Stop();
			}
		}
		
		float elapsedHours = GameTimeManager.GameTimeElapsed.Hours + GameTimeManager.GameTimeElapsed.Minutes / 60f + GameTimeManager.GameTimeElapsed.Seconds / 3600f;
		// Day lighting means strictly between 5 and 15 hours: 14.9 is day, while 15.0 and 5.0 are
		// not.
		useDayLighting = (elapsedHours > 5 && elapsedHours < 15);
		
		mainLight.transform.localEulerAngles = lightEulerAngles;
		mainLight.color = color;
		
		float gammaCorrectCalc = 1;
		
		//	Slam in the contrast modifier
		gammaCorrectCalc = 1 / intensity * 0.2f + 1;
		
		// With intensity 1, gammaCorrectCalc is 1.2. A brightness of 0.5 then gives (1 + 0.6) * 2
		// = 3.2.
		mainLight.intensity = (intensity + QualityManager.GetBrightnessFloat() * gammaCorrectCalc) * 2;
		mainLight.shadows = shadows;
		mainLight.shadowStrength = shadowStrength;


		//	No slam needed for ambient, auto handled
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogStartDistance = fogStart;

		float multiplier = 1;
		// The StormSurge situation doubles the fog end distance.
		if(SituationController.currBaseSituation!=null && SituationController.currBaseSituation.ID == "StormSurge")
			multiplier = 2;
		RenderSettings.fogEndDistance = fogEnd * sceneSpecificFogEndMultiplier * multiplier;

		RenderSettings.ambientLight = ambientLight;

		if (fireLight != null)
		{
			fireLight.intensity = fireIntensity * 2;
			// The fire light is on only when fireIntensity is positive.
			fireLight.enabled = fireIntensity > 0 ? true : false;

			if (fireLight.enabled == true)
			{
				//	Default level scaling for "natural" look
				float fireFlickerIntensityMin = fireFlickerMinBrightness;
				float fireFlickerIntensityMax = fireFlickerMaxBrightness;
				
				// Halving undoes the doubling above, so the lerp starts from fireIntensity. With
				// fireIntensity 1, 60 fps, jitter 5 and a random value of 1.3, t is 0.083, the
				// lerp gives 1.025, and with brightness 0 the result is 2.05.
				fireLight.intensity = ((Mathf.Lerp(fireLight.intensity * 0.5f, Random.Range(fireFlickerIntensityMin, fireFlickerIntensityMax), Time.deltaTime * fireFlickerJitterLevel) + QualityManager.GetBrightnessFloat()) * 2);
			}
		}


		bool isRaining = (WeatherManager.WeatherType == WeatherManager.WeatherTypes.Rain || WeatherManager.WeatherType == WeatherManager.WeatherTypes.Storm);
		
		float rainTransitionRate = 0.5f;
		
		Color rainyDayColor = (WeatherManager.WeatherType == WeatherManager.WeatherTypes.Storm)? stormFogColor : rainFogColor;
		Color rainyNightColor = (WeatherManager.WeatherType == WeatherManager.WeatherTypes.Storm)? nightStormFogColor : nightRainFogColor;
		// Storm picks the darker fog colours, and night picks the dimmer set of each pair.
		Color rainyCurrColor = (useDayLighting) ? rainyDayColor : rainyNightColor;
		
		float rainyFogStart = (WeatherManager.WeatherType == WeatherManager.WeatherTypes.Storm)? -25 : 0;
		rainyFogStart = 0;
		
		// Only transitions into or out of rain record a time. The blends below measure from these
		// moments in real time, unaffected by timeScale.
		if(isRaining == true && wasRaining == false)
		{
			rainTimeStart = Time.realtimeSinceStartup;
			wasRaining = true;
		}
		else if(isRaining == false && wasRaining == true)
		{
			rainTimeEnd = Time.realtimeSinceStartup;
			wasRaining = false;
		}
		
		// Vog comes before the rain blends, with a fixed colour and a fog start of 6.
		if(WeatherManager.WeatherType == WeatherManager.WeatherTypes.Vog)
		{
			rainyCurrColor = vogFogColor;
			RenderSettings.fogColor = rainyCurrColor;
			
			RenderSettings.fogStartDistance = 6;
		}
		else if(isRaining == true && wasRaining == true)
		{
			// The blend factor grows by 0.5 per real second and the Lerps clamp at 1, so the full
			// rainy fog arrives after 2 seconds.
			RenderSettings.fogColor = Color.Lerp(fogColor, rainyCurrColor, (Time.realtimeSinceStartup - rainTimeStart) * rainTransitionRate);
			//	Closer to fog for heavier storms
			RenderSettings.fogStartDistance = Mathf.Lerp(fogStart, rainyFogStart, (Time.realtimeSinceStartup - rainTimeStart) * rainTransitionRate);
		}
		else if(isRaining == false && wasRaining == false)
		{
			// When rain has never started, rainTimeEnd is 0 and the factor is already past 1, so
			// the fog equals fogColor at once.
			RenderSettings.fogColor = Color.Lerp(rainyCurrColor, fogColor, (Time.realtimeSinceStartup - rainTimeEnd) * rainTransitionRate);
			RenderSettings.fogStartDistance = Mathf.Lerp(rainyFogStart, fogStart, (Time.realtimeSinceStartup - rainTimeEnd) * rainTransitionRate);
		}

	}

	/// <summary>
	/// A bias curve that maps 0 to 0 and 1 to 1. For example, val 0.5 with bias 0.25 gives 0.5 / (2
	/// * 0.5 + 1) = 0.25, and a bias of 0.5 returns val unchanged.
	/// </summary>
	float GetBias (float val, float bias) 
	{
		return (val / ((((1.0f/bias) - 2.0f)*(1.0f - val))+1.0f));
	}

	/// <summary>
	/// Applies the bias curve to each half of the range, mirrored about 0.5. A gain of 0.5 returns
	/// val unchanged.
	/// </summary>
	float GetGain (float val, float gain) 
	{
		if (val < 0.5f) 
		{
			return GetBias(val * 2.0f,gain)/2.0f;
		}
		else 
		{
			return GetBias(val * 2.0f - 1.0f,1.0f - gain)/2.0f + 0.5f;
		}
	}

	void HandleFadeLightsDuringDay( Light myLight, float startingIntensity, float lowestLightVal )
	{
        float intensity = startingIntensity;

		float time = GameTimeManager.GameTimeElapsed.Hours + GameTimeManager.GameTimeElapsed.Minutes / 60f + GameTimeManager.GameTimeElapsed.Seconds / 3600f;

        // The factor is 1 at 5 hours or earlier and after 16. It is 0.6 in (5, 8) and (13, 16),
        // and lowestLightVal from 8 to 13 inclusive.
        if (time <= 5 || time > 16)
        {
            intensity = 1;
        }

        if (time > 5 && time < 16)
        {
            if (time > 5 && time < 8)
            {
                intensity = 0.6f;
            }
            else if (time > 13 && time < 16)
            {
                intensity = 0.6f;
            }
            else
                intensity = lowestLightVal;
        }

        // The factor scales startingIntensity. With a lowestLightVal of 0 the light is switched
        // off below.
        myLight.intensity = intensity * startingIntensity;

        if (myLight.intensity <= 0)
            myLight.enabled = false;
        else
            myLight.enabled = true;
	}
}
