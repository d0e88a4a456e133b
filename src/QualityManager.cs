/*
 * Manages graphics quality level, rendering path, brightness level and screen resolution through
 * static methods, and stores the choices through SettingsManager.Settings. Init builds two
 * resolution lists once and applies the stored settings with updateSettings false; the public Set*
 * methods call the same Internal methods with true, so player changes are written back. A
 * resolution change is checked against the list for its mode, replaced by a fallback when it is
 * not listed, and applied with Screen.SetResolution. A coroutine on a helper
 * QualityManagerGameObject then checks two frames later whether the screen really took that size,
 * and switches a failed fullscreen request to a windowed fallback. The resolution methods index
 * into the lists, so Init must have run first; Clear undoes Init so it can run again.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualityManager
{
	// Qualities
	public enum Qualities
	{
		Lowest,
		ShadowsLow,
		ShadowsMedium,
		ShadowsHigh,
		ShadowsHighest
	};
	
	// Brightness levels
	public enum Brightnesses
	{
		Low,
		Default,
		High,
		Higher
	};

	/// <summary>
	/// Gates only the quality-level log line in SetQualityLevelInternal.
	/// </summary>
	static readonly bool DEBUGS_ON = false;

	/// <summary>
	/// Makes Init do its setup once, until Clear resets it.
	/// </summary>
	private static bool hasInit = false;

	/// <summary>
	/// Monitor modes whose width divided by height exceeds 1.5, in Screen.resolutions order;
	/// fullscreen requests are validated and stepped only against this list.
	/// </summary>
	private static List<CustomResolution> fullscreenOnlyResolution;
	/// <summary>
	/// Windowed choices: nine fixed sizes merged with the fullscreen modes, kept in ascending order
	/// by width and then height.
	/// </summary>
	private static List<CustomResolution> allResolutions;
	/// <summary>
	/// 1024x600; used when no listed size fits, and after a fullscreen change fails.
	/// </summary>
	private static CustomResolution defaultFallbackWindowedResolution;

	/// <summary>
	/// Both are written after every Screen.SetResolution, so WaitAndCheckSuccessOfResolution can
	/// compare the request with the actual Screen size.
	/// </summary>
	private static CustomResolution lastSetResolution;
	private static bool lastSetFullscreen;

	public static bool IsWaitForResolutionChangeInProgress
	{
		get { return isWaitForResolutionChangeInProgress; }
	}

	/// <summary>
	/// Host object for coroutines, because a static class cannot run them itself.
	/// </summary>
	private static QualityManagerGameObject qualityManagerGO;
	/// <summary>
	/// True from the start of WaitAndCheckSuccessOfResolution until it ends; SetResolutionInternal
	/// reads it to cancel a pending check before it starts a new one.
	/// </summary>
	private static bool isWaitForResolutionChangeInProgress = false;

	/// <summary>
	/// Nulls the lists so the next Init rebuilds them, and stops the helper's coroutines so a
	/// pending forced resize does not run against the nulled lists.
	/// </summary>
	public static void Clear()
	{
		// Whether or not you init everything.
		hasInit = false;
		fullscreenOnlyResolution = null;
		allResolutions = null;

		if(qualityManagerGO != null)
		{
			qualityManagerGO.StopAllCoroutines();
		}
		// The helper object itself is not destroyed; if it still exists, the next
		// SetupQualityManagerGO finds it again through FindObjectOfType.
		qualityManagerGO = null;
		isWaitForResolutionChangeInProgress = false;
	}
	
	// intialize quality
	public static void Init()
	{
		// Whether or not you init everything.

		if(!hasInit)
		{
			hasInit = true;

			// The helper must exist before SetResolutionInternal below, which starts its success
			// check only when qualityManagerGO is not null.
			SetupQualityManagerGO();

			if(allResolutions == null)
			{
				SetupResolutions();
			}
			
			// set out quality
			Debug.Log("Current Resolution:" + Screen.width + ", " + Screen.height);
			// updateSettings is false for all three calls, so applying the stored values does not
			// write them back.
			SetQualityLevelInternal(SettingsManager.Settings.GetQualityLevel(), false);
			SetRenderingPathInternal(SettingsManager.Settings.GetDeferredLightingEnabled(), false);		
			SetResolutionInternal(SettingsManager.Settings.GetResolution(Screen.currentResolution), SettingsManager.Settings.GetIsFullscreenEnabled(), false);		
		}
	}

	/// <summary>
	/// Reuses a QualityManagerGameObject already in the scene if there is one; otherwise it creates
	/// a named GameObject and adds the component to it.
	/// </summary>
	private static void SetupQualityManagerGO()
	{
		if(qualityManagerGO == null)
		{
			qualityManagerGO = Object.FindObjectOfType<QualityManagerGameObject>();

			if(qualityManagerGO == null)
			{
				GameObject go = new GameObject();
				go.name = "QualityManagerGameObject";
				qualityManagerGO = go.AddComponent<QualityManagerGameObject>();
			}
		}
	}

	private static void SetupResolutions()
	{
			fullscreenOnlyResolution = new List<CustomResolution>();

			float aspectRatio;
			for(int i=0; i < Screen.resolutions.Length; ++i)
			{
				aspectRatio = (float)Screen.resolutions[i].width/(float)Screen.resolutions[i].height;
				// Example: modes 1280x1024, 1920x1080 and 2560x1080 give ratios of 1.25, 1.78 and
				// 2.37, so only the last two are kept as fullscreen modes.
				if(aspectRatio > 1.5f)
				{
					fullscreenOnlyResolution.Add(new CustomResolution(Screen.resolutions[i]));
				}
			}

			allResolutions = new List<CustomResolution>();

			// These sizes are listed in ascending width and height order, which the insertion loop
			// below needs to keep the list sorted.
			defaultFallbackWindowedResolution = new CustomResolution(1024, 600);
			allResolutions.Add(new CustomResolution(1024, 600));
			allResolutions.Add(new CustomResolution(1280, 720));
			allResolutions.Add(new CustomResolution(1280, 800));
			allResolutions.Add(new CustomResolution(1360, 768));
			allResolutions.Add(new CustomResolution(1366, 768));
			allResolutions.Add(new CustomResolution(1440, 900));
			allResolutions.Add(new CustomResolution(1600, 900));
			allResolutions.Add(new CustomResolution(1680, 1050));
			allResolutions.Add(new CustomResolution(1920, 1080));

			CustomResolution tempResolution;
			bool hasInserted = false;

			// Each fullscreen mode that Contains does not find is placed before the first entry
			// that is wider, or equally wide but taller. Example: 1280x768 passes 1024x600 and
			// 1280x720, then goes before 1280x800.
			for(int i=0; i < fullscreenOnlyResolution.Count; ++i)
			{
				if(!allResolutions.Contains(fullscreenOnlyResolution[i]))
				{
					tempResolution = fullscreenOnlyResolution[i];
					hasInserted = false;

					for(int j=0; j < allResolutions.Count; ++j)
					{
						if(tempResolution.width < allResolutions[j].width)
						{
							allResolutions.Insert(j, tempResolution);
							hasInserted = true;
							break;
						}
						else if(tempResolution.width == allResolutions[j].width)
						{
							if(tempResolution.height < allResolutions[j].height)
							{
								allResolutions.Insert(j, tempResolution);
								hasInserted = true;
								break;
							}
						}
					}

					// The mode is wider than every entry (for example 2560x1080), so it goes at
					// the end.
					if(!hasInserted)
					{
						allResolutions.Add(tempResolution);
					}
				}
			}
		

			Debug.Log("All Resolutions:" + allResolutions.Count);
			for(int i=0; i < allResolutions.Count; ++i)
			{
				Debug.Log("Res:" + allResolutions[i].ToString());
			}
			Debug.Log("Fullscreen Only Resolutions:" + fullscreenOnlyResolution.Count);

			for(int i=0; i < fullscreenOnlyResolution.Count; ++i)
			{
				Debug.Log("Res:" + fullscreenOnlyResolution[i].ToString());
			}
	}

	// intialize quality
	public static void SetQualityLevel(int qualityLevel)
	{
		SetQualityLevelInternal(qualityLevel, true);
	}

	private static void SetQualityLevelInternal(int qualityLevel, bool updateSettings)
	{
		// The call is skipped when Unity is already at that level; the true argument makes Unity
		// apply the expensive changes at once.
		if(QualitySettings.GetQualityLevel() != qualityLevel)
		{
			QualitySettings.SetQualityLevel(qualityLevel, true);
		}

		// Fog is left as it is in the level named MainMenu; in any other level, fog is off at
		// level 0 (Lowest) and on at every higher level.
		if(Application.loadedLevelName != "MainMenu")
		{
			if(qualityLevel == (int)Qualities.Lowest)
			{
				RenderSettings.fog = false;
			}
			else
			{
				RenderSettings.fog= true;
			}
		}

		if(updateSettings)
		{
			SettingsManager.Settings.SetQualityLevel(qualityLevel);
		}
		if(DEBUGS_ON)
		{
			Debug.Log("Quality is set to: " + System.Enum.GetName(typeof(Qualities), qualityLevel));
		}
	}
	
	// Set whether or not you are using deferred lighting
	public static void SetRenderingPath(bool useDeferred)
	{
		SetRenderingPathInternal(useDeferred, true);
	}

	private static void SetRenderingPathInternal(bool useDeferred, bool updateSettings)
	{
		// Only Camera.main is changed, so a main camera must exist when this runs, Init included;
		// other cameras keep their path.
		if(useDeferred)
		{
			Camera.main.renderingPath = RenderingPath.DeferredShading;
		}
		else
		{
			Camera.main.renderingPath = RenderingPath.Forward;		
		}

		if(updateSettings)
		{
			SettingsManager.Settings.SetDeferredLightingEnabled(useDeferred);
		}
	}

	/// <summary>
	/// The label comes from the stored setting, not from the camera's actual rendering path.
	/// </summary>
	public static string GetRenderingPathName()
	{
		if(SettingsManager.Settings.GetDeferredLightingEnabled())
		{
			return "High Quality";
		}
		else
		{
			return "Low Quality";
		}
	}

	// Returns true if rendering mode is set to deferred. False if it is forward
	public static bool GetRenderingMode()
	{
		return SettingsManager.Settings.GetDeferredLightingEnabled();
	}
	/// <summary>
	/// The two paths act as an ordered pair, Forward then Deferred: a next path exists only while
	/// deferred is off, and a previous one only while it is on.
	/// </summary>
	public static bool DoesNextRenderingPathExist()
	{
		if(SettingsManager.Settings.GetDeferredLightingEnabled())
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	public static bool DoesPrevRenderingPathExist()
	{
		if(SettingsManager.Settings.GetDeferredLightingEnabled())
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Keeps the current window size and changes only the mode; if that size is not in the target
	/// mode's list, SetResolutionInternal puts a fallback in its place.
	/// </summary>
	public static void SetFullscreen(bool doFullscreen)
	{
		SetResolutionInternal(new CustomResolution(Screen.width, Screen.height).GetResolution(), doFullscreen, true);
	}
	
	public static bool GetFullscreen()
	{
		return Screen.fullScreen;
	}
	
	/// <summary>
	/// The fullscreen flag comes from the stored setting, not from Screen.fullScreen.
	/// </summary>
	public static void SetResolution(Resolution resolution)
	{
		SetResolutionInternal(resolution, SettingsManager.Settings.GetIsFullscreenEnabled(), true);
	}

	private static void SetResolutionInternal(Resolution resolution, bool isFullscreen, bool updateSettings)
	{
		Debug.Log("Set Resolution as:" + resolution.width + "x" + resolution.height);
		CustomResolution lowerRes;
		bool hasFound = false;

		// Fallback chain: the requested size, then the monitor's current resolution, then a
		// substitute for the mode. Fullscreen takes the last fullscreen entry. Windowed takes the
		// last allResolutions entry narrower than the current resolution; for example, 1024x768
		// finds none and gets 1024x600.
		if(!IsResolutionValid(resolution, isFullscreen))
		{			
			Debug.LogWarning("Resolution was not valid reverting to current");
			resolution = Screen.currentResolution;
			
			if(!IsResolutionValid(resolution, isFullscreen))
			{			
				if(isFullscreen)
				{
					if(fullscreenOnlyResolution.Count > 0)
					{
						lowerRes = fullscreenOnlyResolution[fullscreenOnlyResolution.Count - 1];
						resolution.width = lowerRes.width;
						resolution.height = lowerRes.height;
					}
					else
					{
						resolution.width = defaultFallbackWindowedResolution.width;
						resolution.height = defaultFallbackWindowedResolution.height;
						// An empty fullscreen list forces windowed mode, which overrides the
						// caller's request; false is also what gets stored when updateSettings is
						// true.
						isFullscreen = false;
					}
				}
				else
				{
					hasFound = false;
					// Only widths are compared, so an entry of the same width but smaller height
					// is never chosen.
					for(int i=allResolutions.Count-1; i >= 0; --i)
					{
						if(allResolutions[i].width < resolution.width)
						{
							resolution.width = allResolutions[i].width;
							resolution.height = allResolutions[i].height;
							hasFound = true;
							break;
						}
					}

					if(!hasFound)
					{
						resolution.width = defaultFallbackWindowedResolution.width;
						resolution.height = defaultFallbackWindowedResolution.height;
					}
				}
			}
			else
			{
				Debug.Log("Fall back correct resolution is correct:" + resolution.width + "x" + resolution.height);
			}
		}		
		else
		{
			Debug.Log("Valid resolution");
		}

		Debug.Log("Set Resolution:" + resolution.width + "x" + resolution.height + " isFullscreen:" + isFullscreen);


		// On the Windows player, leaving fullscreen starts a coroutine that later applies the
		// stored windowed size again.
		if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			if(Screen.fullScreen && !isFullscreen)
			{
				ForceResolutionAfterUnfullscreen();
			}
		}
		Screen.SetResolution(resolution.width, resolution.height, isFullscreen);


		// A new request cancels any pending check. StopAllCoroutines stops every coroutine on the
		// helper, including a forced resize started just above. When the helper is null, as after
		// Clear, no check runs.
		if(qualityManagerGO != null)
		{
			if(isWaitForResolutionChangeInProgress)
			{
				qualityManagerGO.StopAllCoroutines();
				isWaitForResolutionChangeInProgress = false;
			}
			qualityManagerGO.StartCoroutine(WaitAndCheckSuccessOfResolution(updateSettings));
			
		}

		// Settings are stored before the check runs; the check may overwrite them with the
		// fallback.
		if(updateSettings)
		{
			SettingsManager.Settings.SetIsFullscreenEnabled(isFullscreen);
			SettingsManager.Settings.SetResolution(resolution);
		}
		Utilities.SetCursorSettingsIsFullscreen(isFullscreen);

		// The coroutine started above reads these only after its yields, so it compares against
		// the values set here.
		lastSetFullscreen = isFullscreen;
		lastSetResolution = new CustomResolution(resolution);
	}

	/// <summary>
	/// Creates the helper if it is missing, so the forced resize can run even before Init.
	/// </summary>
	private static void ForceResolutionAfterUnfullscreen()
	{
		if(qualityManagerGO == null)
		{
			SetupQualityManagerGO();
		}
		qualityManagerGO.StartCoroutine(WaitAndForceResolutionAfterUnFullscreen());
	}

	
	/// <summary>
	/// Waits three frames, then for as long as Screen.fullScreen stays true, then one more frame
	/// and 2.2 seconds, before applying the stored resolution again. If fullscreen never ends, it
	/// waits until it is stopped.
	/// </summary>
	private static System.Collections.IEnumerator WaitAndForceResolutionAfterUnFullscreen()
	{
		yield return null;

		yield return null;
		yield return null;

		while(Screen.fullScreen)
		{
			yield return null;
		}

		yield return null;

		yield return new WaitForSeconds(2.2f);

		ForceCurrentResolutionOnUnfullscreen();
	}

	/// <summary>
	/// A two-frame wait, so that Screen.width and Screen.height reflect the last SetResolution
	/// before they are compared.
	/// </summary>
	public static System.Collections.IEnumerator WaitForResolutionToUpdate()
	{
		yield return null;
		yield return null;
	}

	private static System.Collections.IEnumerator WaitAndCheckSuccessOfResolution(bool updateSettings)
	{
		// Set as soon as StartCoroutine is called, because the code before the first yield runs at
		// once.
		isWaitForResolutionChangeInProgress = true;
		yield return qualityManagerGO.StartCoroutine(WaitForResolutionToUpdate());

		// A size mismatch after a fullscreen request switches to windowed 1024x600; after a
		// windowed request it is only logged. The fallback itself is not checked again.
		if(lastSetResolution.width != Screen.width || lastSetResolution.height != Screen.height)
		{
			Debug.Log("Failure to set resolution:" + lastSetResolution.width + "x" + lastSetResolution.height + ", is actually: " + Screen.width + "x" + Screen.height);

			if(lastSetFullscreen)
			{
				Resolution resolution = defaultFallbackWindowedResolution.GetResolution();
				bool isFullscreen = false;
				Screen.SetResolution(resolution.width, resolution.height, isFullscreen);

				if(updateSettings)
				{
					SettingsManager.Settings.SetIsFullscreenEnabled(isFullscreen);
					SettingsManager.Settings.SetResolution(resolution);
				}
				Utilities.SetCursorSettingsIsFullscreen(isFullscreen);

				lastSetFullscreen = isFullscreen;
				lastSetResolution = new CustomResolution(resolution);
			}
			else
			{
				Debug.LogError("Should not have failed on updating to non-fullscreen resolution:" + lastSetResolution.ToString());
			}
		}
		else
		{
			Debug.Log("Successfully set resolution");
		}
	
		// Not reached if the coroutine is stopped, which is why SetResolutionInternal and Clear
		// reset this flag themselves.
		isWaitForResolutionChangeInProgress = false;
	}

	public static int GetScreenWidth()
	{
		return Screen.width;
	}

	public static int GetScreenHeight()
	{
		return Screen.height;
	}

	
	// Gets the current quality as string   
	public string GetQualityLevelString()
	{
		// An instance method, unlike the rest; it returns the name Unity's quality settings give
		// the active level.
		return QualitySettings.names[QualitySettings.GetQualityLevel()];
	}
	
	//Get the translation string for the current shadow setting level
	public static string GetQualityLevelStringForShadowSettingsName()
	{
		// Level indexes 0 to 4 map through Qualities; any other index, such as a sixth configured
		// level, returns ERROR.
		switch(GetQualityLevelInt())
		{
			case (int)Qualities.Lowest:
				return "OFF";
			case (int)Qualities.ShadowsLow:
				return "LOW QUALITY";
			case (int)Qualities.ShadowsMedium:
				return "MID QUALITY";
			case (int)Qualities.ShadowsHigh:
				return "HIGH QUALITY";
			case (int)Qualities.ShadowsHighest:
				return "BEST QUALITY";
			default:
				return "ERROR";
		}
	}
	
	// Returns quality setting
	public static int GetQualityLevelInt()
	{
		return QualitySettings.GetQualityLevel();	
	}

	public static bool DoesNextQualityLevelExist()
	{
		// Bounded by the number of quality levels configured in Unity, not by the Qualities enum.
		if(GetQualityLevelInt() < QualitySettings.names.Length-1)
		{
			return true;
		}
		else
		{
			return false;	
		}

	}
	
	public static bool DoesPrevQualityLevelExist()
	{
		if(GetQualityLevelInt() > 0)
		{
			return true;
		}
		else
		{
			return false;	
		}
	}
	
	// Get brightness setting
	public static int GetBrightnessInt()
	{
		return SettingsManager.Settings.GetBrightnessInt();
	}
	
	public static float GetBrightnessFloat()
	{
		return ConvertBrightnessIntToFloat(GetBrightnessInt());
	}

	public static float ConvertBrightnessIntToFloat(int brightnessInt)
	{
		// Example: a stored 2 (High) gives 0.25. Values outside 0 to 3, such as 7, give 0, the
		// same as Default.
		switch(brightnessInt)
		{
			case (int)Brightnesses.Low:
				return -0.3f;
			case (int)Brightnesses.Default:
				return 0;
			case (int)Brightnesses.High:
		   		return 0.25f;
			case (int)Brightnesses.Higher:
				return 0.50f;	 
			default:
				return 0;
		}
	}
	
	//Get the translation string for the current brightness setting level
	public static string GetBrightnessLevelString()
	{
		switch(GetBrightnessInt())
		{
			case (int)Brightnesses.Low:
				return "LOW";
			case (int)Brightnesses.Default:
				return "DEFAULT";
			case (int)Brightnesses.High:
		   		return "HIGH";	
			case (int)Brightnesses.Higher:
				return "HIGHER";	  
			default:
				return "ERROR";
		}
	}
	
	// Checks to see if the previous value for brightness exists
	public static bool DoesPrevBrightnessLevelExist()
	{
		if(SettingsManager.Settings.GetBrightnessInt() > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	// Checks to see if the next value for brightness exists
	public static bool DoesNextBrightnessLevelExist()
	{
		if(SettingsManager.Settings.GetBrightnessInt() < (int)Brightnesses.Higher)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	// increments or decrements the value for the brightness
	public static void SetNextBrightnessLevel(bool up)
	{

		Debug.Log("setting next brightness");
	
		// Moves one step within 0 to 3 (Low to Higher); at either end nothing happens. Only the
		// stored setting changes; this method does not apply the brightness.
		if(up)
		{
			if(DoesNextBrightnessLevelExist())
			{
				SettingsManager.Settings.SetBrightnessInt(SettingsManager.Settings.GetBrightnessInt() + 1);
			}
		}
		else
		{
			if(DoesPrevBrightnessLevelExist())
			{
				SettingsManager.Settings.SetBrightnessInt(SettingsManager.Settings.GetBrightnessInt() - 1);
			}
		}
		
		
	}
	
	
	public static bool IsResolutionValid(Resolution resolution, bool isFullscreen)
	{
		// Needs an exact width and height match in the list for the mode; refresh rate is ignored.
		List<CustomResolution> resolutionList = allResolutions;

		if(isFullscreen)
		{
			resolutionList = fullscreenOnlyResolution;
		}

		CustomResolution tempResolution;
		for(int i=0; i < resolutionList.Count; ++i)
		{
			tempResolution = resolutionList[i];

			if(tempResolution.width == resolution.width && tempResolution.height == resolution.height)
			{
				return true;
			}
		}

		return false;
	}
	
	public static Resolution ChangeResolution(bool up, bool isFullscreen)
	{
		// The index is looked up in the list of the isFullscreen argument, the list it then steps
		// through.
		int index = GetResolutionArrayIndex(Screen.width, Screen.height, isFullscreen);
		Resolution outputResolution;

		List<CustomResolution> resolutionList;
		if(isFullscreen)
		{
			resolutionList = fullscreenOnlyResolution;
		}
		else
		{
			resolutionList = allResolutions;
		}

		// The index is clamped, so at either end the same resolution is applied again. Example:
		// windowed at index 2 of ten entries going up gives index 3.
		if(index >= 0)
		{
			if(up)
			{
				if(index < resolutionList.Count - 1)
				{
					index ++;
				}
			}
			else
			{
				if(index > 0)
				{
					index --;
				}
			}			

			outputResolution = resolutionList[index].GetResolution();
		}
		else
		{
			Debug.LogWarning("Current Resolution not found in list of valid resolutions:" + Screen.width + "," + Screen.height);

			// When the current size is not listed, this jumps to the smallest entry in the list, or
			// to the windowed fallback when the list is empty.
			outputResolution = (resolutionList.Count > 0) ? resolutionList[0].GetResolution() : defaultFallbackWindowedResolution.GetResolution();
		}

		// SetResolution uses the stored fullscreen flag rather than the isFullscreen argument, so
		// the chosen size is validated against that mode's list.
		SetResolution(outputResolution);
		return outputResolution;
	}


	public static void ForceCurrentResolutionOnUnfullscreen()
	{
		// Applies the stored resolution again if allResolutions lists it, and otherwise the first
		// entry, without writing settings. isFullscreen is false throughout this branch, so
		// allResolutions is the list in use.
		bool isFullscreen = Screen.fullScreen;

		if(!isFullscreen)
		{
			Resolution newResolution;

			Resolution prevResolution = SettingsManager.Settings.GetResolution(Screen.currentResolution);
			int index = GetResolutionArrayIndex(prevResolution.width, prevResolution.height, isFullscreen);

			List<CustomResolution> resolutionList;
			if(isFullscreen)
			{
				resolutionList = fullscreenOnlyResolution;
			}
			else
			{
				resolutionList = allResolutions;
			}

			if(index >= 0 && index < resolutionList.Count)
			{
				newResolution = resolutionList[index].GetResolution();
			}
			else
			{
				// After SetupResolutions, allResolutions holds at least the nine fixed sizes, so
				// index 0 exists.
				newResolution = resolutionList[0].GetResolution();
			}
			
			SetResolutionInternal(newResolution, isFullscreen, false);
		}
		else
		{
			Debug.LogWarning("Should never be forcing resolution on unfullscreen, if not curently unfullscreened, ignore force resolution");
		}
	}


	public static bool DoesNextResolutionExist(Resolution currRes)
	{
		// The list is chosen from the actual Screen.fullScreen. A size that is not listed gives
		// index -1 and so returns false.
		bool isFullscreen = Screen.fullScreen;
		int index = GetResolutionArrayIndex(currRes.width, currRes.height, isFullscreen);
		bool doesNextResolutionExist = false;

		List<CustomResolution> resolutionList;
		if(isFullscreen)
		{
			resolutionList = fullscreenOnlyResolution;
		}
		else
		{
			resolutionList = allResolutions;
		}

		if(index >= 0 && index < resolutionList.Count - 1)
		{
			doesNextResolutionExist = true;
		}

		return doesNextResolutionExist;
	}

	public static bool DoesPrevResolutionExist(Resolution currRes)
	{	
		bool isFullscreen = Screen.fullScreen;
		// An unlisted size gives -1, and the first entry gives 0; both return false.
		int index = GetResolutionArrayIndex(currRes.width, currRes.height, isFullscreen);
		return index > 0;	
	}
	
	private static int GetResolutionArrayIndex(int screenWidth, int screenHeight, bool isFullscreen)
	{
		// Returns the index of the first exact size match, or -1 when there is none.
		int index = -1;
	
		List<CustomResolution> resolutionList;
		if(isFullscreen)
		{
			resolutionList = fullscreenOnlyResolution;
		}
		else
		{
			resolutionList = allResolutions;
		}

		CustomResolution tempResolution;
		for(int i=0; i < resolutionList.Count; ++i)
		{
			tempResolution = resolutionList[i];
			if(screenHeight == tempResolution.height && screenWidth == tempResolution.width)
			{
				index = i;
				break;
			}
		}
		
		return index;
	}
	
	// Sets the next quality
	public static void SetNextQualityLevel(bool up)
	{
		// Steps within 0 to names.Length-1 and stores the result through SetQualityLevel; at
		// either end nothing changes.
		int qaulityInt = GetQualityLevelInt();
		if(up)
		{
			if(qaulityInt < QualitySettings.names.Length - 1)
			{
				SetQualityLevel(qaulityInt + 1);
			}
		}	
		else
		{
			if(qaulityInt > 0)
			{
				SetQualityLevel(qaulityInt - 1);
			}
		}
	}
}
