using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    public Light extraLight = null;
    private Light primaryLight = null;

    public float minBrightness = 0.5f;
    public float maxBrightness = 1.2f;

    public float jitterLevel = 10.0f;

    /// <summary>
    /// 
    /// The lens flare on the sun contributes to the overall brightness of the scene.
    /// Since we apply the flicker directly to the light, and it's not aware of the 
    /// other brightness contributions, and thus the scene brightness changes as it flickers on the monitors...
    /// which is visually wrong...
    /// 
    /// So set to little to zero, and it will cancel the other effects on the scene as well..
	/// </summary>
    public float extraLightBrightnessMultiplier = 1f;

    private void Awake()
    {
	
        primaryLight = GetComponent<Light>();
    }

    private void Update()
    {
		if (primaryLight)
		{	
			// Adds the overall brightness setting and doubles the effect
			primaryLight.intensity = ((Mathf.Lerp(primaryLight.intensity * 0.5f, 
			                                     Random.Range(minBrightness, maxBrightness), 
			                                    Time.deltaTime * jitterLevel)) + Mathf.Clamp(QualityManager.GetBrightnessFloat()/3f,0f,float.MaxValue)) * 2;
			
			if (extraLight)
			{
			    // Follows the primary light scaled by the multiplier; 0 keeps the extra light
			    // dark.
			    extraLight.intensity = primaryLight.intensity * extraLightBrightnessMultiplier;
			}
		}
    }
}
