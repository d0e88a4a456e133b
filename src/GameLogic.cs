/*
 * Runs one play session of the game scene. Awake builds the variable, conversation and situation
 * systems in GlobalStorage, restoring a save or a testing save when the static load flags ask for
 * it, and spawns one survivor per conversation actor. OnEnable connects the dialog UI and
 * controller events back to this object, and Start begins the first situation two frames later.
 * Static fields carry the start type, the chosen story, the load flags and the pause state across
 * scene loads, because restarts and save restores reload the scene. Leaving the session goes
 * through ClearGame or the two-step summary teardown, which destroy the persistent objects this
 * class kept alive.
 */
using UnityEngine;
using InControl;

using System.Collections;
using System.Collections.Generic;

using PlayerPrefs = UnityEngine.PlayerPrefs;

public class GameLogic : MonoBehaviour
{
    public const string SUMMARY_SITUATION_NAME = "Summary";

    public const string IS_FIRST_SITUATION_VARIABLE_NAME = "IsFirstSituation";

    public GameLoader gameLoader;
    public UIManager uiManager;
    public SurvivorController npcPrefab;
    public CameraController mainCameraController;

    [SerializeField]
    private tk2dUICamera uiCam;

    [SerializeField]
    private GameObject survivorContainer;

    /// <summary>
    /// Static, so a value set before a scene reload is still there when the next Awake runs
    /// StateAndVariableLoading; a start from the main menu overwrites both flags there.
    /// </summary>
    public static bool loadFromSaveData = false;
    public static bool loadFromTestingSaveData = false;

    /// <summary>
    /// Polled in LateUpdate; setting either flag schedules one reload after this frame's updates,
    /// and the flag is cleared before the reload begins.
    /// </summary>
    public bool reloadFromTestingSaveStateOnLateUpdate = false;
    public bool reloadFromSaveStateOnLateUpdate = false;

    /// <summary>
    /// The survivor whose message bubble is showing. DialogBubbleClicked only advances a
    /// conversation while this is set, and both it and CloseDialogBubble tell the survivor its line
    /// finished and then clear it.
    /// </summary>
    private SurvivorController lastSpeakingSurvivor = null;

    public ServerStats serverStats;

    private float realTimeOfEnding = 0;

    private int updateFramesPassed = 0;

    /// <summary>
    /// Phase started when neither the command line nor a saved ActiveSituationName names another
    /// one. StartSituationController also compares against it to decide whether a direct testing
    /// start counts as starting from the beginning.
    /// </summary>
    private string startingGamePhaseID = "day1_start";

    /// <summary>
    /// Set once Shift+Escape triggers a restart, so the held keys cannot call RestartGame again on
    /// the frames before the new scene loads.
    /// </summary>
    private bool goBackToStart = false;
    public static readonly bool SEND_COMPLETED_STATES_TO_SERVER = true;
    public static readonly bool USE_TEXT_MESH_PRO = true;

    [SerializeField]
    private WeatherManager weatherManager;

    public static readonly bool IS_PAX_BUILD = false;

    [SerializeField]
    private List<Material> survivorFrozenMaterials = new List<Material>();

    public static bool wasGameStartedFromBeginning = false;
    public TrelloDisplay bugReportingDisplay;
    public TrelloBugReporterPlayerDisplay bugReportingDisplayPlayerFacing;

    /// <summary>
    /// Static, so the pause state is shared by every instance and persists across scene loads.
    /// TogglePauseGame sets it at once, but after an unpause request it is cleared only in
    /// LateUpdate.
    /// </summary>
    private static bool isGamePaused = false;
    public static bool IsGamePaused {
        get { return isGamePaused; }
    }
    private static bool unpauseOnLateUpdate = false;
    /// <summary>
    /// Time scale saved on pause so unpausing can restore it; for example, a slowed scale of 0.5
    /// comes back as 0.5 rather than 1.
    /// </summary>
    private static float timeScaleBeforePause = 1;

    private static StoryManager.StoryTypes activeGameStory = StoryManager.StoryTypes.Unset;
    public static StoryManager.StoryTypes ActiveGameStory {
        get { return activeGameStory; }
    }

    private static GameLoadTypes activeGameStartType = GameLoadTypes.TestingDirect;
    public enum GameLoadTypes
    {
        TestingDirect,// if we are calling the scene directly instead of starting from mainmenu
        NewGameFromMenu,
        ContinueGameFromMenu,
    }

    /// <summary>
    /// Call this before the game scene loads. The statics it sets survive the load and are read by
    /// StateAndVariableLoading and StartSituationController in the new scene.
    /// </summary>
    public static void SetupFromMainMenu(GameLoadTypes gameStartType, StoryManager.StoryTypes story)
    {
        activeGameStartType = gameStartType;
        activeGameStory = story;
    }

    /// <summary>
    /// True until the situation controller first raises OnExecuteBaseSituation. OnDisable reads it
    /// to know whether that handler is still subscribed.
    /// </summary>
    private bool isWaitingOnFirstBaseSituationToBegin = true;

    public PauseScreenManager pauseScreenManager;

    [SerializeField]
    private UnityEngine.EventSystems.EventSystem eventSystem;

    /// <summary>
    /// Filled by LoadSummary with a grayscale capture of the final view. It is static, so it
    /// remains after this object and its scene are destroyed.
    /// </summary>
    public static RenderTexture newspaperClippingEndingCapture;

    /// <summary>
    /// The order in Awake matters. The variable system must exist before the custom variable is
    /// added to it. The conversation system must be stored in WorldData before CreateSurvivors
    /// reads its actors. The controllers must be stored before OnEnable, which Unity runs right
    /// after Awake on this object, subscribes to them.
    /// </summary>
    void Awake()
    {
        InputControl.isCustomMenuJoystickConfig = false;

        BasicSetup();
        StateAndVariableLoading();

        AchievementManager.LoadIfNotLoaded();
        // VariableSystem
        {
            // Registers IsFirstSituation, starting at false, on whichever variable system
            // StateAndVariableLoading installed, whether new or restored.
            GlobalStorage.Instance.WorldData.VariableSystem.AddCustomVariable(new VariableObject(VariableObject.VariableType.Boolean, IS_FIRST_SITUATION_VARIABLE_NAME, false, false));
        }

        // ConversationSystem
        {
            ConversationSystem conSystem = new ConversationSystem(ActiveGameStory);
            conSystem.Parse();

            GlobalStorage.Instance.WorldData.SetConversationSystem(conSystem);

            ConversationController conController = new ConversationController(conSystem);
            GlobalStorage.Instance.SetConversationController(conController);
		
            // A second controller over the same parsed conversations lets pickup dialogs run apart
            // from the main conversation; the dialog handlers below check it first.
            ConversationController conControllerForPickups = new ConversationController(conSystem);
            GlobalStorage.Instance.SetPickupsConversationController(conControllerForPickups);
        }

        // SituationSystem
        {
            SituationSystem situationSystem = new SituationSystem(ActiveGameStory);
            SituationController situationController = new SituationController(situationSystem, GlobalStorage.Instance.WorldData);
            GlobalStorage.Instance.SetSitutationController(situationController);

            GlobalStorage.Instance.WorldData.SetSituationSystem(situationSystem);

            // ExecuteBaseSituationComplete clears this flag and unsubscribes itself, so the
            // handler fires only once.
            isWaitingOnFirstBaseSituationToBegin = true;
            situationController.OnExecuteBaseSituation += ExecuteBaseSituationComplete;
        }

        GlobalStorage.Instance.WorldData.SetWeatherManager(weatherManager);

        CreateSurvivors();

        TimeManager.Init();
        GameTimeManager.Init();

        mainCameraController.gameObject.GetComponent<UniqueWorldElement>().ManuallySetID(mainCameraController.name);
        mainCameraController.gameObject.GetComponent<UniqueWorldElement>().ManualAddToList();
        GlobalStorage.Instance.WorldData.SetMainCameraController(mainCameraController);
    }

    private void BasicSetup()
    {
        // Keeps the parent object, and with it this component and its coroutines, alive across
        // scene loads. For that reason ClearGame and FinishClearGameToSummary destroy the parent
        // explicitly.
        DontDestroyOnLoad(this.transform.parent.gameObject);

        SituationEditorDebug.NotReadyForSituationEditor();
        SituationEditorDebug.CleanupSituationEditor();

        if (Platforms.IsiOS)
            startingGamePhaseID = "day1_start";
    }

    /// <summary>
    /// Decides how the variable system is obtained, then reconciles the active story with the
    /// ActiveStoryIndex variable. A direct testing start keeps whatever the static flags already
    /// hold, such as the flags ReloadFromSaveState sets before it reloads the scene.
    /// </summary>
    private void StateAndVariableLoading()
    {
        // A menu start resets both load flags and sets loadFromSaveData only for Continue, so New
        // always builds fresh variables.
        if (activeGameStartType != GameLoadTypes.TestingDirect) {
            loadFromSaveData = false;
            loadFromTestingSaveData = false;
            if (activeGameStartType == GameLoadTypes.ContinueGameFromMenu) {
                loadFromSaveData = true;
            }
        }

        // Save data takes precedence when both flags are set.
        if (loadFromSaveData) {
            Debug.Log("LOAD FROM SAVE STATE!");
            LoadSaveState(activeGameStory);
        }
        else if (loadFromTestingSaveData) {
            Debug.Log("Load from testing save");
            LoadTestingSaveState();
        }
        else {
            // A fresh start with no story chosen, for example when the scene is run directly,
            // falls back to a fixed default story.
            if (activeGameStory == StoryManager.StoryTypes.Unset) {
                Debug.LogWarning("Active Story was unset, defaulting to Rita Story");
                activeGameStory = StoryManager.StoryTypes.RitaStory;
            }
            VariableSystem variableSystem = new VariableSystem(activeGameStory, true);
            GlobalStorage.Instance.WorldData.SetVariableSystem(variableSystem);

            variableSystem.SetupConditionalListeners();
        }

        // ActiveStory index may have changed from a save or from a testing save state. Override what ActiveGameStory was set in the editor to the real saved value
        {
            VariableObject activeStoryIndexVarObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("ActiveStoryIndex");
            // For a testing save the story comes from the restored variable rather than from the
            // static, with the default story used when the variable is missing.
            if (loadFromTestingSaveData) {
                if (activeStoryIndexVarObj == null) {
                    Debug.LogWarning("Testing Save did not contain active story data, falling back to RitaStory");
                    activeGameStory = StoryManager.StoryTypes.RitaStory;
                }
                else {
                    activeGameStory = (StoryManager.StoryTypes)activeStoryIndexVarObj.GetValNumber();
                }
            }
            if (activeStoryIndexVarObj == null) {
                Debug.LogError("Active Story Var Obj was not found");
            }
            else {
                StoryManager.StoryTypes activeStoryIndex = (StoryManager.StoryTypes)activeStoryIndexVarObj.GetValNumber();
                // An unset variable, as on a new game, takes the current story. For example, a new
                // game begun with story S writes S into ActiveStoryIndex, so the comparison below
                // then matches.
                if (activeStoryIndex == StoryManager.StoryTypes.Unset) {
                    activeStoryIndex = activeGameStory;
                    activeStoryIndexVarObj.SetValNumber((int)activeGameStory);
                }
                // A mismatch is only logged; activeGameStory keeps its value.
                if (activeGameStory != activeStoryIndex) {
                    Debug.LogError("Active Game Story Story is not equal to what the variable is set as," + activeGameStory + "vs" + activeStoryIndex);
                }
            }
        }

    }

    void Start()
    {
        tk2dUIManager.RegisterCamera(uiCam);
        tk2dUIManager.RegisterCamera(mainCameraController.Cam.GetComponent<tk2dUICamera>());

        // The situation starts one frame after Start, and StartSituationController waits one more
        // frame. By then Start has run on the other objects present in the scene.
        StartCoroutine(WaitFrameAndStartSituation());

        StartCoroutine(DestroyCamLater());
    }

    IEnumerator WaitFrameAndStartSituation()
    {
        yield return null;

        StartSituation();
    }

    IEnumerator DestroyCamLater()
    {
        yield return new WaitForSeconds(0.5f);

        // A camera named MenuCamera, if one exists, is disabled at once and destroyed one second
        // later; if none exists, nothing happens.
        GameObject menuCamGO = GameObject.Find("MenuCamera");
        if(menuCamGO != null)
        {
            menuCamGO.GetComponent<Camera>().enabled = false;
            Destroy(menuCamGO, 1f);
        }
    }

    private void StartSituation()
    {
        StartCoroutine(StartSituationController());
    }

    void OnEnable()
    {
        // Handlers are attached here and removed in OnDisable. Both conversation controllers feed
        // the same handlers, so dialog from either one uses the same bubbles.
        uiManager.WorldUIOverlayManager.OnDialogBubbleClicked += DialogBubbleClicked;
        uiManager.WorldUIOverlayManager.OnDialogChoiceSelected += DialogChoiceSelected;

        ConversationController conController = GlobalStorage.Instance.ConversationController;
        conController.OnDialogMessage += SpawnDialogMessage;
        conController.OnDialogChoiceMessage += SpawnDialogChoiceMessage;
        conController.OnConversationComplete += ConversationCompleted;
        conController.OnChoiceAuto += ChoiceAutoComplete;
        conController.OnCloseDialogBubble += CloseDialogBubble;

        ConversationController conControllerForPickups = GlobalStorage.Instance.PickupsConversationController;
        conControllerForPickups.OnDialogMessage += SpawnDialogMessage;
        conControllerForPickups.OnDialogChoiceMessage += SpawnDialogChoiceMessage;
        conControllerForPickups.OnConversationComplete += ConversationCompleted;
        conControllerForPickups.OnChoiceAuto += ChoiceAutoComplete;
        conControllerForPickups.OnCloseDialogBubble += CloseDialogBubble;

        SituationController situationController = GlobalStorage.Instance.SitutationController;
        situationController.OnWaitingOnInputs += WaitingOnInputs;
    }

    void OnDisable()
    {
        uiManager.WorldUIOverlayManager.OnDialogBubbleClicked -= DialogBubbleClicked;
        uiManager.WorldUIOverlayManager.OnDialogChoiceSelected -= DialogChoiceSelected;

        if (GlobalStorage.no_instantiate_instance != null) {	// reset before UIOverlayManager got destroyed
            ConversationController conController = GlobalStorage.Instance.ConversationController;
            conController.OnDialogMessage -= SpawnDialogMessage;
            conController.OnDialogChoiceMessage -= SpawnDialogChoiceMessage;
            conController.OnConversationComplete -= ConversationCompleted;
            conController.OnChoiceAuto -= ChoiceAutoComplete;
            conController.OnCloseDialogBubble -= CloseDialogBubble;

            ConversationController conControllerForPickups = GlobalStorage.Instance.PickupsConversationController;
            conControllerForPickups.OnDialogMessage -= SpawnDialogMessage;
            conControllerForPickups.OnDialogChoiceMessage -= SpawnDialogChoiceMessage;
            conControllerForPickups.OnConversationComplete -= ConversationCompleted;
            conControllerForPickups.OnChoiceAuto -= ChoiceAutoComplete;
            conControllerForPickups.OnCloseDialogBubble -= CloseDialogBubble;

            SituationController situationController = GlobalStorage.Instance.SitutationController;
            situationController.OnWaitingOnInputs -= WaitingOnInputs;

            // ExecuteBaseSituationComplete removes this handler itself once the first base
            // situation has begun, so it is removed here only while still waiting.
            if (isWaitingOnFirstBaseSituationToBegin) {
                situationController.OnExecuteBaseSituation -= ExecuteBaseSituationComplete;
            }
        }
    }

    /// <summary>
    /// Chooses the phase to start, in rising precedence: startingGamePhaseID, then the command-line
    /// situation for a direct testing start, then a non-empty saved ActiveSituationName. For
    /// example, a direct testing start that names a situation on the command line but loads a
    /// testing save holding ActiveSituationName starts the saved situation.
    /// </summary>
    IEnumerator StartSituationController()
    {
        string realString = startingGamePhaseID;

        if (activeGameStartType == GameLoadTypes.TestingDirect && CommandLineManager.LoadSituationDirect != string.Empty) {
            realString = CommandLineManager.LoadSituationDirect;
        }

        VariableObject situationVar = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("ActiveSituationName");
        if (situationVar != null && situationVar.WasSet && situationVar.GetValText() != string.Empty) {
            realString = situationVar.GetValText();
        }

        yield return null;

        {
            // Every menu start, new or continued, counts as starting from the beginning. A direct
            // testing start counts only when nothing was loaded and the chosen phase is the
            // default one.
            if (activeGameStartType == GameLoadTypes.TestingDirect) {
                if (!loadFromSaveData && !loadFromTestingSaveData && realString == startingGamePhaseID) {
                    wasGameStartedFromBeginning = true;
                }
            }
            else {
                wasGameStartedFromBeginning = true;
            }
        }

        {
            // Written only when unset or empty, so a value already present from a restored save
            // stays as it was.
            VariableObject startingBuildNumVarObj = GlobalStorage.Instance.WorldData.VariableSystem.Variables["StartingBuildNumber"];
            if (!startingBuildNumVarObj.WasSet || startingBuildNumVarObj.GetValText() == string.Empty) {
                startingBuildNumVarObj.SetValText(VersionInfoStorage.LoadVersionInfoStorageFromResources().GetBuildNumber());
            }
        }

        // Read again after the frame wait. When ActiveSituationName holds the summary name, as
        // GameEnd sets it, the summary is loaded without a new screenshot instead of a situation
        // being started.
        situationVar = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("ActiveSituationName");
        if (situationVar != null && situationVar.WasSet && situationVar.GetValText() == SUMMARY_SITUATION_NAME) {
            StartCoroutine(LoadSummary(false));
        } else {
            const bool playIntroInfo = true;
            SituationController situationController = GlobalStorage.Instance.SitutationController;

            situationController.StartSituation(realString, playIntroInfo);
        }
    }

    private void ExecuteBaseSituationComplete()
    {
        Debug.Log("Execute Base Situation Complete");

        // Unsubscribes itself so it runs only for the first base situation.
        GlobalStorage.Instance.SitutationController.OnExecuteBaseSituation -= ExecuteBaseSituationComplete;

        isWaitingOnFirstBaseSituationToBegin = false;

        InjurySystem injurySystem = new InjurySystem(null);
        if (injurySystem.IsComplete()) {
        }
    }

    /// <summary>
    /// Reuses the overlay component if present or adds one, gives it the situation object that is
    /// waiting, and freezes scaled time by setting the time scale to 0.
    /// </summary>
    private void WaitingOnInputs(SituationPrimaryObject situationPrimaryObj)
    {
        GUITestInputOverlay testOverlay = gameObject.GetComponent<GUITestInputOverlay>();
        if (testOverlay == null) {
            testOverlay = gameObject.AddComponent<GUITestInputOverlay>();
        }
        testOverlay.SetSituationPrimaryObj(situationPrimaryObj);
        testOverlay.enabled = true;

        Time.timeScale = 0;
    }

    /// <summary>
    /// Reads a ':'-separated list from the PlayerPrefs key for the given phase, with each entry
    /// shaped Name=Value. For example, Day=2:Alarm=true sets variable Day from "2" and Alarm from
    /// "true", each converted using the variable's existing type. An entry like
    /// Actor["Guard"].Mood=5 is parsed into actor name Guard and the split Mood / 5.
    /// </summary>
    private void LoadCustomGameSettings(string realString)
    {
        string loadSpecificInProgress = PlayerPrefs.GetString("LoadSpecificInProgressGameSettings_" + realString);
        Debug.Log("Load Custom Settings:" + loadSpecificInProgress);
        string[] customSettings = loadSpecificInProgress.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string cusSetting in customSettings) {
            string[] varSplit;
            if (cusSetting.StartsWith("Actor")) {
                string realSetting = cusSetting.Substring("Actor[".Length);
                string actorName = realSetting.Substring(0, realSetting.IndexOf("]")).Replace("\"", string.Empty);
                Debug.Log("ActorName:" + actorName);
                realSetting = realSetting.Substring(realSetting.IndexOf("].") + 2);
                Debug.Log("New Modified:" + realSetting);
                varSplit = realSetting.Split(new char[] { '=' });
                Debug.LogWarning("Remove this for now");
            }
            else {
                varSplit = cusSetting.Split(new char[] { '=' });
                VariableObject v1 = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(varSplit[0]);
                v1.SetValUsingExistingObjectType(varSplit[1]);
            }
        }

        PlayerPrefs.SetInt("SkipEditorStart", 1);
    }

    private void LoadSaveState(StoryManager.StoryTypes story)
    {
        SaveStateController.Restore(story);
    }

    private void LoadTestingSaveState()
    {
        SaveStateController.RestoreTesting();
    }

    void Update()
    {
        // F1 toggles the player-facing bug report display. It is checked before the pause test, so
        // it works while paused.
        if (Input.GetKeyDown(KeyCode.F1)) {
            if (!bugReportingDisplayPlayerFacing.gameObject.activeSelf) {
                bugReportingDisplayPlayerFacing.Open();
            }
            else {
                bugReportingDisplayPlayerFacing.Close();
            }
        }

        if (!isGamePaused) {

            // The time managers are stepped manually only here, so they stop while the game is
            // paused.
            TimeManager.ManualUpdate();
            GameTimeManager.ManualUpdate();

            // With no bubble open, the action button interacts with the nearest arrow. With a
            // bubble open, it advances the dialog unless the bubble is taking its own input.
            if (InputManagerGlobal.Instance.IsActionPressed && !IsGamePaused) {
                if (!UIManager.instance.WorldUIOverlayManager.IsAnyBubbleActive()) {
                    uiManager.InteractWithClosestArrow();
                }
                else {
                    if (!UIManager.instance.WorldUIOverlayManager.IsTakingBubbleInput()) {
                        // Calls the parameterless overload, which keeps the ReadyForButton gate.
                        DialogBubbleClicked();
                    }
                }
            }

            #region Game End
            if (!goBackToStart) {
                if ((Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Escape))) {
                    goBackToStart = true;
                    RestartGame();
                }
            }
            #endregion

        }  // !isGamePaused

    }

    /// <summary>
    /// Tears down the persistent objects and loads the Game scene. The static load flags are left
    /// as they are, so a direct testing start reloads with the same flags.
    /// </summary>
    private void RestartGame()
    {
        Debug.Log("Restart Game");
        ClearGame();
        Application.LoadLevel("Game");
    }

    public void BackToMainMenu()
    {
        ClearGame();
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// First half of the summary teardown. Unlike ClearGame, it keeps GlobalStorage alive into the
    /// summary scene and also destroys the event system. It leaves the camera, the world scene and
    /// this object to FinishClearGameToSummary, which runs a frame after the summary load is
    /// started.
    /// </summary>
    private void ClearGameToSummary()
    {
        Debug.Log("Clear Game To Summary");
        Go.removeAllTweens();
        Go go = GameObject.FindObjectOfType<Go>();
        if (go != null) {
            Destroy(go.gameObject);
        }

        tk2dUIManager uiManager = GameObject.FindObjectOfType<tk2dUIManager>();
        if (uiManager != null) {
            uiManager.ClearAllCameras();
            Destroy(uiManager.gameObject);
        }

        AudioManager audioManager = GameObject.FindObjectOfType<AudioManager>();
        if (audioManager != null) {
            Destroy(audioManager.gameObject);
        }

        Destroy(eventSystem.gameObject);

        SituationController.currBaseSituation = null;
    }

    private void FinishClearGameToSummary()
    {
        if (mainCameraController != null) {
            Destroy(mainCameraController.gameObject);
        }

        WorldScene worldScene = GameObject.FindObjectOfType<WorldScene>();
        if (worldScene != null) {
            Destroy(worldScene.gameObject);
            worldScene = null;
        }
        Destroy(this.transform.parent.gameObject);
    }

    /// <summary>
    /// Destroys the tween runner, the UI manager, the audio manager, GlobalStorage, the world scene
    /// and the persistent parent, and clears the current base situation, so the next scene load
    /// builds a new session from Awake. Each lookup tolerates a missing object.
    /// </summary>
    private void ClearGame()
    {
        Debug.Log("Clear Game");
        Go.removeAllTweens();
        Go go = GameObject.FindObjectOfType<Go>();
        if (go != null) {
            Destroy(go.gameObject);
        }

        tk2dUIManager uiManager = GameObject.FindObjectOfType<tk2dUIManager>();
        if (uiManager != null) {
            uiManager.ClearAllCameras();
            Destroy(uiManager.gameObject);
        }

        AudioManager audioManager = GameObject.FindObjectOfType<AudioManager>();
        if (audioManager != null) {
            Destroy(audioManager.gameObject);
        }

        SituationController.currBaseSituation = null;

        GlobalStorage globalStorage = GameObject.FindObjectOfType<GlobalStorage>();
        if (globalStorage != null) {
            Destroy(globalStorage.gameObject);
            globalStorage = null;
        }

        WorldScene worldScene = GameObject.FindObjectOfType<WorldScene>();
        if (worldScene != null) {
            Destroy(worldScene.gameObject);
            worldScene = null;
        }
        Destroy(this.transform.parent.gameObject);
    }

    /// <summary>
    /// Runs after every Update, so a reload requested during the frame starts once all updates are
    /// done. The save flag is checked first, and only one reload starts per frame.
    /// </summary>
    void LateUpdate()
    {
        if (reloadFromSaveStateOnLateUpdate) {
            reloadFromSaveStateOnLateUpdate = false;
            ReloadFromSaveState();
        }
        else if (reloadFromTestingSaveStateOnLateUpdate) {
            reloadFromTestingSaveStateOnLateUpdate = false;
            ReloadFromSaveState(true);
        }

        if (unpauseOnLateUpdate) {
            unpauseOnLateUpdate = false;
            isGamePaused = false;
        }
    }

    /// <summary>
    /// Has the same effect as setting reloadFromTestingSaveStateOnLateUpdate, except the reload
    /// runs in the coroutine step of the next frame instead of this frame's LateUpdate.
    /// </summary>
    public void WaitFrameAndReloadFromTestingSaveState()
    {
        StartCoroutine(WaitFrameAndReloadFromTestingSaveStateInternal());
    }

    IEnumerator WaitFrameAndReloadFromTestingSaveStateInternal()
    {
        yield return null;
        ReloadFromSaveState(true);
    }

    /// <summary>
    /// Ends the running situation and closes any bubble while GlobalStorage still exists, since
    /// ClearGame destroys it. It then resets TimeManager and reloads the current scene, whose Awake
    /// restores from the save chosen by the flags.
    /// </summary>
    private void ReloadFromSaveState(bool isTestingState = false)
    {
        SituationEditorDebug.NotReadyForSituationEditor();

        // These statics outlive the scene reload below, so StateAndVariableLoading in the next
        // Awake picks the matching restore path. The reload is no menu start, so it keeps them.
        loadFromSaveData = !isTestingState;
        loadFromTestingSaveData = isTestingState;
        activeGameStartType = GameLoadTypes.TestingDirect;

        GlobalStorage.Instance.SitutationController.ForceEndSituation();

        CloseDialogBubble();

        ClearGame();
        TimeManager.Init();

        Debug.Log("Reload From Save State");
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Closes the bubble whether or not a survivor was speaking, without advancing any
    /// conversation. The controllers' close event uses it, and so does ReloadFromSaveState.
    /// </summary>
    private void CloseDialogBubble()
    {
        if (lastSpeakingSurvivor != null) {
            lastSpeakingSurvivor.DialogFinished();
            lastSpeakingSurvivor = null;
        }

        uiManager.WorldUIOverlayManager.CloseDialog();
    }

    // OnDialogBubbleClicked is a System.Action, which a method with an optional parameter does not fit.
    private void DialogBubbleClicked()
    {
        DialogBubbleClicked(false);
    }

    /// <summary>
    /// Unless bypassTimer is true, a click is ignored until UIManager reports ReadyForButton, and
    /// the click then consumes that readiness.
    /// </summary>
    private void DialogBubbleClicked(bool bypassTimer = false)
    {
        if (!bypassTimer) {
            if (!UIManager.instance.ReadyForButton) {
                return;
            }
            UIManager.instance.ReadyForButton = false;
        }

        // A click with no survivor speaking changes nothing, so it cannot advance a conversation
        // whose message is not on screen.
        if (lastSpeakingSurvivor != null) {
            lastSpeakingSurvivor.DialogFinished();
            lastSpeakingSurvivor = null;
        }
		else {
            return;
        }

        uiManager.WorldUIOverlayManager.CloseDialog();

        ConversationController conController = GlobalStorage.Instance.ConversationController;
        ConversationController pickupsConversationController = GlobalStorage.Instance.PickupsConversationController;
        // The pickup controller is checked first, so a pickup dialog active at the same time as a
        // main conversation gets the click. When neither controller has an active conversation,
        // the bubble is only closed.
        if (pickupsConversationController.GetActiveConversation() != null) {
            pickupsConversationController.DialogClicked();
        }
        else if (conController.GetActiveConversation() != null) {
            conController.DialogClicked();
        }
    }

    /// <summary>
    /// Clears ReadyForButton as a bubble click does. Unlike DialogBubbleClicked, this passes the
    /// choice to the main controller even when neither conversation is active.
    /// </summary>
    private void DialogChoiceSelected(DialogEntryObject dialogEntryObj)
    {
        UIManager.instance.ReadyForButton = false;
        ConversationController pickupsConversationController = GlobalStorage.Instance.PickupsConversationController;
        ConversationController conController = GlobalStorage.Instance.ConversationController;
        if (pickupsConversationController.GetActiveConversation() != null) {
            pickupsConversationController.NextChoice(dialogEntryObj);
        }
        else {
            conController.NextChoice(dialogEntryObj);
        }
    }

    /// <summary>
    /// Finds the actor data and the survivor for the message's actor ID, shows the bubble at that
    /// survivor's focus point, and remembers the survivor so the next click or close can tell it
    /// the line finished.
    /// </summary>
    private void SpawnDialogMessage(DialogEntryObject message)
    {
        ConversationSystem conSystem = GlobalStorage.Instance.WorldData.ConversationSystem;
        ActorObject actorObj = conSystem.GetActorByID(message.Actor);
        SurvivorController survivor = GlobalStorage.Instance.WorldData.GetSurvivorControllerByActorID(message.Actor);
		
        uiManager.WorldUIOverlayManager.PopDialog(message.GetDialogueTextFormatted(), actorObj, GetFocusPointFromSurvivorController(survivor), message.IsRoot, message.ForcedBubbleOrientation, message.IsActorNameVisible);
        survivor.DialogDisplayed(message);
        lastSpeakingSurvivor = survivor;
    }

    private void SpawnDialogChoiceMessage(List<DialogEntryObject> choices)
    {
        // Choice bubbles are anchored on the player survivor's focus point, whichever actor spoke
        // last.
        uiManager.WorldUIOverlayManager.PopChoiceDialog(choices, GetFocusPointFromSurvivorController(GlobalStorage.Instance.WorldData.PlayerSurvivor));
        AudioManager.Instance.Play2D(GameSounds.Instance.choiceDialog);
    }

    private Transform GetFocusPointFromSurvivorController(SurvivorController survivorController)
    {
        return survivorController.InteractableObj.focusPointTransform;
    }

    /// <summary>
    /// Spawns one survivor per actor in the conversation system, in actor order, all at the same
    /// start point (30, 0.1, 0) under the survivor container. The player flag and an optional model
    /// from Resources are set per actor. The conversation system must already be in WorldData,
    /// which Awake ensures before calling this.
    /// </summary>
    public void CreateSurvivors()
    {
        GlobalStorage.Instance.WorldData.SetSurvivorContainer(survivorContainer.transform);
        List<SurvivorController> survivors = new List<SurvivorController>();
        SurvivorController newSpawn = null;

        Vector3 pos = new Vector3(30, 0.1f, 0);
        ConversationSystem conSystem = GlobalStorage.Instance.WorldData.ConversationSystem;

        foreach (ActorObject actorObj in conSystem.Actors) {
            newSpawn = Instantiate(npcPrefab, pos, Quaternion.identity) as SurvivorController;
            survivors.Add(newSpawn);

            if (actorObj.IsPlayer) {
                newSpawn.SetAsPlayer();
            }
            // With an empty path no model is loaded for that actor.
            if (actorObj.ModelPrefabPath != string.Empty) {
                newSpawn.SetCharacterModelPrefab(Resources.Load(actorObj.ModelPrefabPath, typeof(GameObject)) as GameObject);
            }

            newSpawn.ActorObj = actorObj;
            newSpawn.transform.parent = survivorContainer.transform;
            newSpawn.SetName();
        }

        GlobalStorage.Instance.WorldData.SetSurvivors(survivors);
    }

    /// <summary>
    /// Subscribed to both controllers: whichever finishes a conversation closes every bubble and
    /// re-enables player movement.
    /// </summary>
    private void ConversationCompleted()
    {
        uiManager.WorldUIOverlayManager.CloseAllDialog();

        GlobalStorage.Instance.WorldData.PlayerSurvivor.IsMovementEnabled = true;
    }

    private void ChoiceAutoComplete(DialogEntryObject dialogEntryObj)
    {
        // An automatic choice goes to the action bubble or the options bubble, depending on
        // IsActionDialog.
        if (dialogEntryObj.IsActionDialog) {
            uiManager.WorldUIOverlayManager.actionBubble.ChoiceSelected(dialogEntryObj);
        }
        else {
            uiManager.WorldUIOverlayManager.optionsBubble.ChoiceSelected(dialogEntryObj);
        }
    }

    public void GameEnd()
    {
        // Records the summary as the active situation before leaving, so any later load that reads
        // ActiveSituationName goes straight to the summary.
        GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("ActiveSituationName").SetValText(SUMMARY_SITUATION_NAME);
        StartCoroutine(LoadSummary());
    }

    // Loads summary and grabs screen shot onto UI's newspaper image
    IEnumerator LoadSummary(bool withPicture = true)
    {
        Debug.Log("Load Summary");
        // Scaled time is frozen, yet yield null still resumes on the next frame.
        Time.timeScale = 0f;
        yield return null;

        if (withPicture) {
            // The camera is detached from its parent, rendered once in grayscale into a new
            // texture of its pixel size with no depth buffer (a 1920x1080 view gives a 1920x1080
            // texture), and then pointed back at the screen.
            mainCameraController.GrayscaleEffect(true);
            mainCameraController.transform.parent = null;
            newspaperClippingEndingCapture = new RenderTexture(mainCameraController.Cam.pixelWidth, mainCameraController.Cam.pixelHeight, 0);
            newspaperClippingEndingCapture.Create();
            mainCameraController.Cam.targetTexture = newspaperClippingEndingCapture;
            mainCameraController.Cam.Render();
            mainCameraController.GrayscaleEffect(false);
            mainCameraController.Cam.targetTexture = null;
        }

        // The camera survives the summary scene load; FinishClearGameToSummary destroys it a frame
        // later.
        DontDestroyOnLoad(mainCameraController.gameObject);

        OccludableManager occManager = (OccludableManager)GameObject.FindObjectOfType(typeof(OccludableManager));
        if (occManager != null) {
            occManager.enabled = false;
        }

        ClearGameToSummary();
        Application.LoadLevel(GameLogic.SUMMARY_SITUATION_NAME);
        // Started after LoadLevel. This object's parent is kept across loads, so the coroutine
        // survives and runs the second half of the teardown.
        StartCoroutine(WaitFrameAndFinishingClearGameToSummary());
    }

    IEnumerator WaitFrameAndFinishingClearGameToSummary()
    {
        yield return null;
        FinishClearGameToSummary();
    }

    public void TogglePauseGame(bool doPause, bool withPauseMenu = true)
    {
        // Repeat calls in the same direction do nothing, so a second pause cannot overwrite
        // timeScaleBeforePause with the 0 it would read.
        if (doPause) {
            if (!isGamePaused) {
                timeScaleBeforePause = Time.timeScale;
                Time.timeScale = 0;
                Time.fixedDeltaTime = 0;
                tk2dUIManager.Instance.InputEnabled = false;
                isGamePaused = true;
                AudioManager.Instance.PauseAllSounds();
                if (withPauseMenu) {
                    pauseScreenManager.TogglePauseScreen(doPause);
                }
            }
        }
        else {
            if (isGamePaused) {
                Time.timeScale = timeScaleBeforePause;
                // The fixed step scales with the restored time scale from a 0.02 base; for
                // example, a scale of 1 gives 0.02 and 0.5 gives 0.01.
                Time.fixedDeltaTime = 0.02f * Time.timeScale;
                tk2dUIManager.Instance.InputEnabled = true;
                // need to wait a frame until we unpause game incase the player clicks on something while unpasing
                unpauseOnLateUpdate = true;
                AudioManager.Instance.UnPauseAllSounds();
                if (withPauseMenu) {
                    pauseScreenManager.TogglePauseScreen(doPause);
                }
            }
        }
    }

    public void ToggleSurvivorContainer(bool on)
    {
        survivorContainer.SetActive(on);
    }

    /// <summary>
    /// Case-insensitive prefix match in list order, and the first hit wins. For example, "guard"
    /// matches both "Guard_Frozen" and "GuardTower", whichever is listed first. Returns null when
    /// nothing matches.
    /// </summary>
    public Material GetSurvivorFrozenMaterial(string name)
    {
        foreach (Material mat in survivorFrozenMaterials) {
            if (mat.name.ToLower().StartsWith(name.ToLower())) {
                return mat;
            }
        }

        return null;
    }
}
