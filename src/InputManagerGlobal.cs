/*
 * Keeps one persistent input object that merges keyboard keys, InControl device state and
 * externally set flags into query properties, and routes the escape key. Instance finds or creates
 * the object on first use, and Awake keeps the first copy across scene loads and destroys later
 * ones. Each frame, Update advances InControl, records the active device name and sends escape to
 * a menu, the pause screen or the pause toggle. Setting lockAllInput stops that work and makes
 * most properties return false.
 */
using UnityEngine;

public class InputManagerGlobal : MonoBehaviour
{
	#region statics
	private static InputManagerGlobal instance;
	/// <summary>
	/// Lazily resolves the instance: the scene is searched first, and only if none exists is a new
	/// GameObject created, whose Awake then registers it.
	/// </summary>
	public static InputManagerGlobal Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(InputManagerGlobal)) as InputManagerGlobal;

				if (instance == null)
				{
					instance = new GameObject("_InputManagerGlobal").AddComponent<InputManagerGlobal>();
				
				}
			}
			return instance;
		}
	}
	#endregion

	#region members
	public float m_distForRegisterMove = 20f;
	public float m_maxTimeForRegisterClick = 0.3f;

	/// <summary>
	/// These flags are never written in this class; they are ORed into the held-direction and
	/// action properties, so other code can drive movement without keys.
	/// </summary>
	public bool m_isMovingLeft;
	public bool m_isMovingRight;
	public bool m_isMovingUp;
	public bool m_isMovingDown;
	public bool m_isPressingSpace;

	public Vector2 m_startPos;
	public float m_startTime;

	public string currentControllerIdentifier = string.Empty;

	public bool lockAllInput;
	#endregion

	#region private methods
	void Awake()
	{
		// The getter may have stored this one already, found before its Awake ran.
		if (instance == null || instance == this)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// A second copy destroys its whole GameObject and returns before InControl setup, so
			// setup runs only for the kept instance.
			if (this != instance)
			{
				Destroy(gameObject);
				return;
			}
		}
		InControl.InputManager.Setup();
	}

	public void WakeUp()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Returning here also skips InControl.InputManager.Update, so device state is not advanced
		// while input is locked.
		if(lockAllInput) { return; }

		InControl.InputManager.Update();
		currentControllerIdentifier = InControl.InputManager.ActiveDevice.Name;

		// When a MenuScreenManager is present, only the menu flag counts. Otherwise a paused game
		// backs out of the pause screen on either flag, and an unpaused game toggles pause on the
		// game flag.
		if(IsEscapePressedMenu || IsEscapePressedGame) {
			bool doesMenuExist = FindObjectOfType<MenuScreenManager>();

			if(doesMenuExist) {
				if(IsEscapePressedMenu) {
					MenuScreen menuScreen = FindObjectOfType<MenuScreenManager>().GetCurrentScreen();

					// The back sound is skipped when the current screen is a TitleScreen, but Back
					// is still called.
					if(!(menuScreen as TitleScreen)) {
						AudioManager.Instance.Play2D(MenuSounds.Instance.menuBack);
					}

					menuScreen.Back(FindObjectOfType<MenuScreenManager>());
				}
			} else {
				if(GameLogic.IsGamePaused) {
					MenuScreen screen = FindObjectOfType<PauseScreenManager>().GetCurrentScreen();

					if(!(screen as TitleScreen)) {
						AudioManager.Instance.Play2D(MenuSounds.Instance.menuBack);
					}

					screen.Back(FindObjectOfType<PauseScreenManager>());
				} else {
					if(IsEscapePressedGame) {

						GameLogic logic = FindObjectOfType<GameLogic>();
						if(logic != null) {
							logic.TogglePauseGame(true, true);
						}
					}
				}
			}
		}
	}
	#endregion

	#region properties
	public bool IsLeftPressed
	{
		get
		{
			return !lockAllInput && (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || m_isMovingLeft);
		}
	}
	public bool IsRightPressed
	{
		get
		{
			return !lockAllInput && (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || m_isMovingRight);
		}
	}
	public bool IsUpPressed
	{
		get
		{
			return !lockAllInput && (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || m_isMovingUp);
		}
	}
	public bool SingleClickUp
	{
		get
		{
			// A stick counts only on the frame WasPressed reports, with the right sign and a
			// dominant axis: Y 0.8 with X 0.3 is up, while Y 0.5 with X 0.9 is not.
			return !lockAllInput && (
					Input.GetKeyDown(KeyCode.W) ||
					Input.GetKeyDown(KeyCode.UpArrow) ||
					InControl.InputManager.ActiveDevice.DPadUp.WasPressed ||
					(InControl.InputManager.ActiveDevice.LeftStickY.WasPressed
						       && InControl.InputManager.ActiveDevice.LeftStickY.Value > 0
						       && Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickY) >
					       Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickX))
			);
		}
	}
	public bool SingleClickDown
	{
		get
		{
			return !lockAllInput && (
				         Input.GetKeyDown(KeyCode.S) || 
				         Input.GetKeyDown(KeyCode.DownArrow) ||
				         InControl.InputManager.ActiveDevice.DPadDown.WasPressed ||
				         (InControl.InputManager.ActiveDevice.LeftStickY.WasPressed
					         && InControl.InputManager.ActiveDevice.LeftStickY.Value< 0
						     && Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickY) >
						     Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickX))
			);
		}
	}
	public bool SingleClickRight
	{
		get
		{
			return !lockAllInput && (
				         Input.GetKeyDown(KeyCode.D) ||
				         Input.GetKeyDown(KeyCode.RightArrow) ||
				         InControl.InputManager.ActiveDevice.DPadRight.WasPressed ||
				         (InControl.InputManager.ActiveDevice.LeftStickX.WasPressed
					         && InControl.InputManager.ActiveDevice.LeftStickX.Value > 0
						     && Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickX) >
						     Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickY))
			);
		}
	}
	public bool SingleClickLeft
	{
		get
		{
			return !lockAllInput && (
				         Input.GetKeyDown(KeyCode.A) || 
				         Input.GetKeyDown(KeyCode.LeftArrow) ||
				         Input.GetKeyDown(KeyCode.LeftArrow) ||
				         InControl.InputManager.ActiveDevice.DPadLeft.WasPressed ||
				         (InControl.InputManager.ActiveDevice.LeftStickX.WasPressed
					         && InControl.InputManager.ActiveDevice.LeftStickX.Value< 0
						     && Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickX) >
						     Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickY))
			);
		}
	}
	public bool IsDownPressed
	{
		get
		{
			return !lockAllInput && (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || m_isMovingDown);
		}
	}
	public bool IsActionPressed
	{
		get
		{
			// Keys use GetKeyDown, so they fire on one frame only, whereas m_isPressingSpace
			// counts for as long as it stays true.
			return !lockAllInput && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) ||
			                         InControl.InputManager.ActiveDevice.Action1.WasPressed ||
				                     m_isPressingSpace);
		}
	}
	public bool IsBubbleSpeedHackPressed
	{
		get
		{
			// These two shortcuts do not check lockAllInput.
			return (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.I)) ||
					(Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Q));
		}
	}
	public bool IsTimeSpeedHackPressed
	{
		get
		{
			return Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.O);
		}
	}
	public bool IsMusicDisablePressed
	{
		get
		{
			return !lockAllInput && (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.M));
		}
	}
	public bool IsEscapePressedMenu
	{
		get
		{
			// Keyboard Escape satisfies both escape properties; the menu one adds the device
			// Action2 button, the game one the device menu button.
			return !lockAllInput && (Input.GetKeyDown(KeyCode.Escape) || InControl.InputManager.ActiveDevice.Action2.WasPressed);
		}
	}
	public bool IsEscapePressedGame
	{
		get
		{
			return !lockAllInput && (Input.GetKeyDown(KeyCode.Escape) || InControl.InputManager.ActiveDevice.MenuWasPressed);
		}
	}
	#endregion
}
