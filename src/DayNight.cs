using UnityEngine;

//Changes the lighting at certain times
public class DayNight : MonoBehaviour 
{
	//The light types
	public Light dayLight;
	public Light duskLight;
	public Light nightLight;
	public Light fireLight;

	Light masterLight;

	LightSetting dayLightSetting;
	LightSetting nightLightSetting;
	LightSetting duskLightSetting;

	//Ambient light values
	public Color dayAmbientLight;
	public Color duskAmbientLight;
	public Color nightAmbientLight;

	public Color dayFogColour;
	public Color duskFogColour;
	public Color nightFogColour;

	public bool freezeLightingSettings = false;
	
	//Setup initial settings
	void Start () 
	{
		// Presets are taken from the scene lights' values at Start; later edits to those lights
		// are not picked up.
		dayLightSetting = new LightSetting(dayLight, dayLight.intensity, dayLight.transform.eulerAngles, dayLight.color, dayAmbientLight, dayFogColour );
		duskLightSetting = new LightSetting(duskLight, duskLight.intensity, duskLight.transform.eulerAngles, duskLight.color, duskAmbientLight, duskFogColour );
		nightLightSetting = new LightSetting(nightLight, nightLight.intensity, nightLight.transform.eulerAngles, nightLight.color, nightAmbientLight, nightFogColour );

		SetupMasterLight();
		// The scene lights are turned off; the master light created above does the actual
		// lighting.
		DisableLights();
	}

	void SetupMasterLight()
	{
		GameObject masterLightGO = new GameObject("Lighting_master");

		masterLight = masterLightGO.AddComponent<Light>();
		masterLight.type = LightType.Directional;
		
		//duplicate render settings
		masterLight.shadows = dayLight.shadows;
		masterLight.shadowStrength = dayLight.shadowStrength;
		masterLight.shadowBias = dayLight.shadowBias;
	}
	
	//Position the sun and moon according to what day and time it is in the game
	void Update () 
	{
		PositionSunAndMoon();
	}

	//Position the lights
	public void PositionSunAndMoon()
	{
		//Get the percentage through the day.
		float percentPhaseComplete = GameTimeManager.PercentageThroughDayPhase; //Calculate the percentage.

		Debug.Log("Time Of Day:" + percentPhaseComplete + "," + GameTimeManager.GameTimeElapsed.Hours);

		//If it is not day we reverse the percentage so we go from 1 down to zero instead of 0 - 1
		if (GameTimeManager.DayPhase != GameTimeManager.DayPhases.Day)
			percentPhaseComplete = 1 - GameTimeManager.PercentageThroughDayPhase;

		float mid = 0.7f;

		// With mid 0.7, phase1 maps 0 to 0.7 onto 0 to 1 and phase2 maps 0.7 to 1 onto 0 to 1. At
		// 0.85, phase2 is 0.5 and phase1 is about 1.21.
		float phase1Percent = (percentPhaseComplete) * (1f / mid);
		float phase2Percent = 1 - (1f - percentPhaseComplete) / (1 - mid);

		// Checked after the values are computed; while frozen, nothing is written, leaving
		// SetNightPermanent's state in place.
		if (freezeLightingSettings == true)
			return;

		if (percentPhaseComplete < mid)
		{
			DoLerp(dayLightSetting, duskLightSetting, phase1Percent, phase1Percent);
		}
		else
		{
			DoLerp(duskLightSetting, nightLightSetting, phase2Percent, phase1Percent);
		}
	}

		void DoLerp(LightSetting start, LightSetting end, float t, float dayT)
		{
			float westLocation = 40;
			
			float rotYStart = -50; //so we don't look into the sun
			float rotYEnd = 360;
			// The yaw goes from 50 at dayT 0 down by 60 per unit of dayT and is clamped at -50.
			// That limit is reached near dayT 1.67, which is past the 1.43 that phase1 reaches
			// when progress is 1.
			float rotY = -dayT * rotYEnd * 1 / 6 + 50;
			
			rotY = Mathf.Clamp(rotY, rotYStart, rotYEnd);
			
			masterLight.transform.eulerAngles = new Vector3(westLocation, rotY, 0); //x is angle, y is North, South, etc. Going South is 90
			
			RenderSettings.fogColor = Color.Lerp(start.fogColor, end.fogColor, t);
			
			masterLight.color = Color.Lerp(start.color, end.color, t);
			masterLight.intensity = Mathf.Lerp(start.intensity, end.intensity, t);
			RenderSettings.ambientLight = Color.Lerp(start.ambient, end.ambient, t);
		}

	//Set the lighting settings for day
	public void SetDay()
	{
		DisableLights();
		dayLight.enabled = true;

		RenderSettings.ambientLight = dayAmbientLight;
		
		fireLight.enabled = false;
	}

	//Set the lighting settings for dusk
	public void SetDusk()
	{
		DisableLights();
		duskLight.enabled = true;

		RenderSettings.ambientLight = duskAmbientLight;
		
		fireLight.enabled = true;
	}

	//Set the lighting settings for Night
	public void SetNight()
	{
		DisableLights();
		nightLight.enabled = true;

		RenderSettings.ambientLight = nightAmbientLight;
		
		fireLight.enabled = true;
	}

	public void SetNightPermanent()
	{
		freezeLightingSettings = true;
		
		DisableLights();
		// The master light is also turned off so only the night light shows.
		masterLight.enabled = false;

		nightLight.enabled = true;

		RenderSettings.ambientLight = nightAmbientLight;
		
		fireLight.enabled = true;
	}


	//Disable all lights
	void DisableLights()
	{
		dayLight.enabled = false;
		nightLight.enabled = false;
		duskLight.enabled = false;
	}
}
