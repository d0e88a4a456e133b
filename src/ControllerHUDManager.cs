/*
 * Shows the back, select and navigate prompts for the ScreenManager's current screen, with Xbox or
 * PS4 button icons. Update polls every frame, and a change of current screen or of the controller
 * identifier triggers RefreshButtons. RefreshButtons resets labels and icons to their defaults,
 * then applies the screen's HUDRequirement. Start records the label defaults first; on mobile the
 * object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerHUDManager : MonoBehaviour 
{
	public enum ControllerType
	{
		PS4,
		XBOne
	}

	public ScreenManager sm;

	public Sprite xboxA;
	public Sprite xboxB;
	public Sprite ps4A;
	public Sprite ps4B;

	public GameObject keyboardLeft;
	public GameObject keyboardRight;

	public Text leftLabel;
	public Text midLabel;
	public Text rightLabel;

	public Image controllerIconLeft;
	public Image controllerIconRight;

	public GameObject leftContent;
	public GameObject rightContent;
	public GameObject midContent;
	
	/// <summary>
	/// Set only for console runtimes; on consoles every refresh deactivates the keyboard prompt
	/// objects.
	/// </summary>
	private bool isConsole;

	private MenuScreen menuScreen;

	public ControllerType currentController = ControllerType.XBOne;
	/// <summary>
	/// Starts empty, so the first frame with a non-empty controller identifier runs detection and a
	/// refresh.
	/// </summary>
	private string controllerString = string.Empty;

	private string defaultLeftLabelText;
	private string defaultRightLabelText;
	private string defaultMidLabelText;

	void Start()
	{
		DeterminePlatform();

		// Must run before RefreshButtons, which begins by restoring these defaults before applying
		// per-screen overrides.
		GatherDefaults();

		RefreshButtons();
	}

	private void GatherDefaults()
	{
		defaultLeftLabelText = leftLabel.text;
		defaultRightLabelText = rightLabel.text;
		defaultMidLabelText = midLabel.text;
	}

	private void DeterminePlatform()
	{
		if (Application.platform == RuntimePlatform.PS4 ||
		    Application.platform == RuntimePlatform.XboxOne ||
		    Application.platform == RuntimePlatform.PSP2)
		{
			Debug.Log("Console build detected!");
			isConsole = true;
		}
		if(Platforms.IsiOS || Platforms.platform == Platform.Android)
		{
			Debug.Log ("Destroying controller HUD on mobile");
			// On iOS and Android the whole HUD object is destroyed, so no prompts show there.
			Destroy(this.gameObject);
		}
	}

	public void ForceRefreshButtons()
	{
		RefreshButtons();
	}

	private void RefreshButtons()
	{
		HUDRequirement hr = sm.currentScreen.hudRequirement;

		SetDefaultStates();

		if (isConsole)
		{
			HideKeyboard(false);
		}
		// An empty custom text keeps the default label recorded at Start.
		if (hr.customBackText != string.Empty)
		{
			leftLabel.text = hr.customBackText;
		}
		if (hr.customSelectText != string.Empty)
		{
			rightLabel.text = hr.customSelectText;
		}
		if (hr.customNavigateText != string.Empty)
		{
			midLabel.text = hr.customNavigateText;
		}

		leftContent.SetActive(sm.currentScreen.hudRequirement.ableToGoBack);
		rightContent.SetActive(sm.currentScreen.hudRequirement.ableToGoForward);
		midContent.SetActive(sm.currentScreen.hudRequirement.showMidNavigation);

		if (sm.currentScreen.hudRequirement.showMidNavigation && !sm.currentScreen.hudRequirement.ableToGoForward)
		{
		}

		if (currentController == ControllerType.PS4)
		{
			controllerIconLeft.sprite = ps4B;
			controllerIconRight.sprite = ps4A;
		}
		if (currentController == ControllerType.XBOne)
		{
			controllerIconLeft.sprite = xboxB;
			controllerIconRight.sprite = xboxA;
		}
	}

	private void SetDefaultStates()
	{
		leftLabel.text = defaultLeftLabelText;
		rightLabel.text = defaultRightLabelText;
		midLabel.text = defaultMidLabelText;

		// Xbox icons are the default; the PS4 pair replaces them at the end of RefreshButtons when
		// a PlayStation pad is detected.
		controllerIconLeft.sprite = xboxB;
		controllerIconRight.sprite = xboxA;
	}

	private void RepositionRectTransformXAnchor(GameObject go, float xAnchor)
	{
		RectTransform rt = go.GetComponent<RectTransform>();
		rt.anchorMin = new Vector2(xAnchor, 0f);
		rt.anchorMax = new Vector2(xAnchor, 0f);

		Vector3 newPos = rt.anchoredPosition3D;
		newPos.x = 0f;
		rt.anchoredPosition3D = newPos;
	}

	private void HideKeyboard(bool on)
	{
		keyboardLeft.SetActive(on);
		keyboardRight.SetActive(on);
	}

	void Update() 
	{
		MenuScreen curScreen = sm.currentScreen;
		// menuScreen starts null, so the first Update always refreshes for the current screen.
		if (menuScreen != curScreen)
		{
			menuScreen = curScreen;
			RefreshButtons();
		}

		string controllerStr = InputManagerGlobal.Instance.currentControllerIdentifier.ToUpper();
		if (controllerString != controllerStr)
		{
			controllerString = controllerStr;

			// Matching uses the upper-cased identifier. Any Sony or PlayStation name picks PS4
			// icons; anything else, including an unrecognised pad, falls back to Xbox icons.
			if (controllerString.Contains("PS4") || controllerString.Contains("PS3") || 
			    controllerString.Contains("SONY") || controllerString.Contains("PLAYSTATION"))
			{
				currentController = ControllerType.PS4;
			}
			else if (controllerString.Contains("XBOX") || controllerString.Contains("XBONE"))
			{
				currentController = ControllerType.XBOne;
			}
			else
			{
				currentController = ControllerType.XBOne;
			}

			RefreshButtons();
		}
	}
}

/// <summary>
/// Per-screen prompt settings, serialized so each screen can set them in the inspector. By default
/// back and select are shown, navigation is hidden, and empty texts keep the default labels.
/// </summary>
[System.Serializable]
public class HUDRequirement
{
	public bool showMidNavigation;
	
	public bool ableToGoBack = true;
	public bool ableToGoForward = true;

	public string customNavigateText = string.Empty;
	public string customSelectText = string.Empty;
	public string customBackText = string.Empty;
}
