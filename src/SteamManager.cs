using System;
using System.Text;
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
class SteamManager : MonoBehaviour
{
	private const uint STEAM_APP_ID = 0u;

	private static SteamManager s_instance; // keeps only one instance of this object

	private static readonly bool s_SteamEnabled = true;  // disables steam functionality if set to false
	public static SteamManager Instance
	{
		get
		{
			// Reading Instance, Initialized or StatsAndAchievements creates the manager on demand;
			// Awake runs inside AddComponent and registers it as s_instance.
			return s_instance ?? new GameObject("SteamManager").AddComponent<SteamManager>();
		}
	}

	// monitors auto connect state
	private bool m_bInitialized = false;
	public static bool Initialized
	{
		get
		{
			return Instance.m_bInitialized;
		}
	}

	private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

	// text callback for Steamworks.NET, this outputs the in game console warning messages
	private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
	{
		Debug.LogWarning(pchDebugText);
	}

	#region Overrides
	private void Awake()
	{
		// destroys this object if steam is disabled
		if (!s_SteamEnabled)
		{
			Destroy(this.gameObject);
			return;
		}

		// destroys the object if it already exists
		if (s_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		s_instance = this;
		// protects the object so that only one peice of data is maintained between scenes
		DontDestroyOnLoad(gameObject);

		if (!Packsize.Test())
		{
			// warning to broadcast if Packsize fails
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test())
		{
			// if the wrong DLL is being used, notifies user
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try {
			// if Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
			// Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
			// This function returns true if the game process should be shutdown, so you might "quit" right after that.
			if (SteamAPI.RestartAppIfNecessary(new AppId_t(STEAM_APP_ID)))
			{
				Application.Quit();
				return;
			}
		}
		catch (System.DllNotFoundException e)
		{ // We catch this exception here becase it would throw an error before the "if" statement
		  // Displays a message if StreamAPI.dll cannot be detected
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
			Application.Quit();
			return;
		}

		// Initializes Steamworks
		m_StatsAndAchievements = gameObject.AddComponent<SteamStatsAndAchievements>();

		// On failure, Update, OnEnable and every call guarded by Initialized do nothing for the
		// rest of the session.
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
		{
			// Keeps status of steam connection
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

			return;
		}
	}

	// refreshes steam callbacks
	private void OnEnable()
	{
		// Runs right after Awake, so m_bInitialized already holds Init's result; the stats
		// component's callbacks are registered here.
		if (s_instance == null)
		{
			s_instance = this;
		}

		if (!m_bInitialized)
		{
			return;
		}

		// registers a text back function.
		if (m_SteamAPIWarningMessageHook == null)
		{
			// Kept in a field so the delegate is not collected while Steam still calls it.
			m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
		}

		if (m_StatsAndAchievements != null){

			m_StatsAndAchievements.Init();
		}
	}

	// shuts down steam instance, removes single instance connection with the game
	private void OnDestroy()
	{
		// Only the registered instance shuts Steam down; destroyed duplicates leave it running.
		if (s_instance != this)
		{
			return;
		}

		s_instance = null;

		if (!m_bInitialized)
		{
			return;
		}
		SteamAPI.Shutdown();
	}

	// runs steam callbacks
	private void Update()
	{
		if (!m_bInitialized)
		{
			return;
		}

		// Steam callbacks, including those in SteamStatsAndAchievements, are only dispatched from
		// here, once per frame.
		SteamAPI.RunCallbacks();
	}
	#endregion


	private SteamStatsAndAchievements m_StatsAndAchievements;
	// StatsAndAchievements will be null on platforms other than Windows, MacOS and Linux.
	public static SteamStatsAndAchievements StatsAndAchievements
	{
		get
		{
			return Instance.m_StatsAndAchievements;
		}
	}


	//-----------------------overlay functions

	// adds a screenshot to the steam screenshot library
	public void AddScreenshotToLibrary(string path, int width, int height)
	{
		if (!Initialized)
		{
			return;
		}

		string thumbnailPath = null;
		SteamScreenshots.AddScreenshotToLibrary(path, thumbnailPath, width, height);
	}

	// opens the achievements tab on the steam overlay
	public void OpenOverlayToAchievements()
	{
		ActivateGameOverlay("Achievements");
	}
	
	// finds the pages for steam's direct overlay commands
	private void ActivateGameOverlay(string page)
	{
		if (Initialized)
		{
			if (SteamUtils.IsOverlayEnabled())
			{
				SteamFriends.ActivateGameOverlay(page);
				return;
			}
		}
		else
		{
			Debug.LogError("ActivateGameOverlay called when SteamManager was not Initialized.");
		}

		// no Steam support - use a browser instead.
		Application.OpenURL(page);
	}

	// sends to overlay in browser mode
	private void OpenWebpage(string page)
	{
		if (Initialized)
		{
			if (SteamUtils.IsOverlayEnabled())
			{
				SteamFriends.ActivateGameOverlayToWebPage(page);
				return;
			}
		}
		else
		{
			Debug.LogError("OpenWebpage called when SteamManager was not Initialized.");
		}

		// no Steam support - use a browser instead.
		Application.OpenURL(page);
	}
}
