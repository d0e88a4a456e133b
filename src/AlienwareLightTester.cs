using UnityEngine;
using Alienware;
using System.Collections.Generic;

//Testing class for Alienware Lights

public class AlienwareLightTester : MonoBehaviour
{
	/// <summary>
	/// Filled on enable, or on the first SetColor call if still null, with every light AlienFX
	/// reports.
	/// </summary>
	private List<FXLight> lights;

	Color color = Color.black;

	/// <summary>
	/// Text-field contents in the 0–255 range, one per channel, kept between OnGUI passes.
	/// </summary>
	string rFieldStr = string.Empty;
	string bFieldStr = string.Empty;
	string gFieldStr = string.Empty;
	/// <summary>
	/// Creates the light tester.
	/// </summary>
	public AlienwareLightTester()
	{
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// Reads the current light color when enabled.
	/// </summary>
	private void OnEnable()
	{
		if (AlienFX.isLoaded)
		{
			lights = AlienFX.GetLightsByPosition(AlienFXManagedWrapper.LFX_Position.LFX_ALL);

			// Only the first light's colour seeds the fields; the others are assumed to match it.
			color = lights[0].color;
			// Shown as 0–255, e.g. r = 0.5 displays as 127.5.
			rFieldStr = (color.r * 255f).ToString();
			bFieldStr = (color.b * 255f).ToString();
			gFieldStr = (color.g * 255f).ToString();
			
		}

	}

	/// <summary>
	/// Draws the color fields.
	/// </summary>
	private void OnGUI()
	{
		if (AlienFX.isLoaded)
		{
			GUILayout.Label("AlienwareFX light tester");

			//get color values to tweak
			float newRedColor = color.r * 255f;
			float newGreenColor = color.g * 255f; 
			float newBlueColor = color.b * 255f;

			// The strings are captured before this pass's TextField edits, so a typed value is
			// applied on the next OnGUI pass.
			string rColor = rFieldStr;
			string gColor = gFieldStr;
			string bColor = bFieldStr;

			rFieldStr = GUILayout.TextField(rFieldStr);
			gFieldStr = GUILayout.TextField(gFieldStr);
			bFieldStr = GUILayout.TextField(bFieldStr);

			//convert the string values to float then normalize them back

			float.TryParse(rColor, out newRedColor);
			// TryParse writes 0 when the text is not a number, so a blank or invalid field drives
			// that channel to 0.
			float.TryParse(gColor, out newGreenColor);
			float.TryParse(bColor, out newBlueColor);

			// Compares in the normalised 0–1 range; e.g. "128" becomes 128/255 ≈ 0.502. The lights
			// are only pushed when a channel differs.
			if (color.r != newRedColor / 255f || color.g != newGreenColor / 255f || color.b != newBlueColor / 255f) 
			{
				//normalize
				color.r = (newRedColor / 255f);
				color.g = (newGreenColor / 255f);
				color.b = (newBlueColor / 255f);

				SetColor(color);
			}

			
		}
		else
		{
			GUILayout.Label("AlienwareFX is loading...");
		}
	}

	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <param name="c">C.</param>
	private void SetColor(Color c)
	{
		// Does nothing until the AlienFX library has loaded.
		if (AlienFX.isLoaded)
		{
			if (lights == null)
			{
				lights = AlienFX.GetLightsByPosition(AlienFXManagedWrapper.LFX_Position.LFX_ALL);
			}

			// Applies the same colour to every light.
			foreach (FXLight light in lights)
			{
				light.color = c;
			}

			Debug.Log("I changed color to: " + c);
		}
	}
}
