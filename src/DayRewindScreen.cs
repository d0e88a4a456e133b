/*
 * Lets the player pick a saved day of the RitaStory story to rewind to. It loads the save data,
 * spawns survivor models with their injuries, and lays out one button per day. Whenever the
 * selection changes, it restores that day's variables into the world's variable system. Show only
 * activates the object; OnEnable waits a frame before Setup, and later steps wait further frames
 * before touching renderers. Left/right presses or a button click change the day, a click opens
 * the warning screen, and Hide destroys everything Setup spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DayRewindScreen : MenuScreen 
{
	[SerializeField]
	private Transform survivorContainer;

	private List<InjuryController> injuryControllers;

	private SaveStateData data;

	/// <summary>
	/// Index 0 is the new-game entry (day 1), and indices 1 to SavedDays.Count map to
	/// SavedDays[index - 1]. After setup it points at the latest saved day.
	/// </summary>
	private int dayNumIndex;

	public Sprite upButton;
	public Sprite downButton;
	public Sprite upButtonSelected;
	public Sprite downButtonSelected;

	public Transform dayNumGroup;
	public GameObject dayNumButton;

	public Image locationImage;
	public Sprite[] locationSprites;

	private List<GameObject> dayNumButtons;

	private ScreenManager storedScreenManager;

	/// <summary>
	/// Recorded in Awake because SetupDayButtons shifts the group left to center it; Clear puts it
	/// back, so the next setup centers from the same start.
	/// </summary>
	private Vector3 startingDayNumGroupPos;

	private List<Material> survivorMats;
	[SerializeField]
	private List<Material> deadTransparentSurvivorsMats;

	private void Awake()
	{
		startingDayNumGroupPos = dayNumGroup.transform.localPosition;
	}

	public override void Show(ScreenManager s)
	{		
		// A repeat Show while already active only reselects the current day's button instead of
		// rebuilding the screen.
		if (isScreenActive)
		{
			storedScreenManager.inputMod.SelectButton(dayNumButtons[dayNumIndex]);
			return;
		}

		// Stored before activation, because SetActive(true) triggers OnEnable, whose delayed Setup
		// reads this field.
		storedScreenManager = s;

		base.Show (s);
		s.SetCurrentScreen(this, s);
		s.dayRewindScreen.gameObject.SetActive(true);
		s.passportScreen.gameObject.SetActive(false);
	}

	public override void OnEnable()
	{
		base.OnEnable();

		StartCoroutine(YieldAndSetupScreen());
	}

	private IEnumerator YieldAndSetupScreen()
	{
		yield return null;

		Setup(storedScreenManager);
	}

	private void Setup(ScreenManager s)
	{
		StoryManager.StoryTypes storyType = StoryManager.StoryTypes.RitaStory;

		// Order matters here. SetupDayButtons and RestoreDayVariables read the save data loaded by
		// SetupPrevDayStats. The survivors must also exist before RestoreDayVariables queues the
		// death-state refresh.
		dayNumButtons = new List<GameObject>();
		// Load the latest day data for core

		SetupPrevDayStats(storyType);

		float setupSurvivorTime = Time.realtimeSinceStartup;
		SetupSurvivors(storyType);
		Debug.Log("Setup Survivors Total:" + (Time.realtimeSinceStartup - setupSurvivorTime));

		// Setup day numbers with saved state
		setupSurvivorTime = Time.realtimeSinceStartup; 
		SetupDayButtons();
		
		RestoreDayVariables(dayNumIndex);
		
		ChangeLocationImage();

		// Survivors stay hidden until YieldRefreshAndShowSurvivor shows them two frames later,
		// with death states applied.
		ToggleAllSurvivorRenderers(false);

		StartCoroutine(YieldRefreshAndShowSurvivor());
	}

	private IEnumerator YieldRefreshAndShowSurvivor()
	{
		yield return null;
		yield return null;
		ToggleAllSurvivorRenderers(true);
		RefreshSurvivorDeathStates();
	}

	public override void Hide(ScreenManager s)
	{		
		base.Hide (s);
		s.dayRewindScreen.gameObject.SetActive(false);
		s.passportScreen.gameObject.SetActive(true);
		Clear();
	}
	
	public override void Back(ScreenManager s)
	{
		base.Back (s);

		Hide(s);
		s.passportScreen.Show(s);
	}

	private void Clear()
	{
		dayNumIndex = 0;
		// clear the data
		data = null;
		// Clear spawned survivors
		if (injuryControllers != null)
		{
			for (int i = 0; i < injuryControllers.Count; i++)
			{
				Destroy(injuryControllers[i].gameObject);
			}
		}
		injuryControllers = null;

		// Clear the no_instantiate_instance
		if (GlobalStorage.no_instantiate_instance != null)
		{
			Destroy(GlobalStorage.no_instantiate_instance.gameObject);
		}

		for (int i = 0; i < dayNumButtons.Count; i++)
		{
			Destroy(dayNumButtons[i]);
		}
		dayNumButtons = null;
        dayNumGroup.transform.localPosition = startingDayNumGroupPos;
    }

	private void SetupPrevDayStats(StoryManager.StoryTypes storyType)
	{
		// 1. Intialize vars via variable setup
		VariableSystem vs = new VariableSystem(storyType, false);
		// A new variable system replaces the world's one before the save is loaded, so restored
		// values go into a freshly built set.
		GlobalStorage.Instance.WorldData.SetVariableSystem(vs);

		data = SaveLoad.Load(storyType);
	}

	private void ChangeLocationImage()
	{
		// Sprite 1 is used only when the selected saved day's ActiveSituationName is "day2_start";
		// the new-game entry and every other location use sprite 0. If several entries share that
		// name, the last one wins.
		string currLocationStr = string.Empty;
		if (dayNumIndex == 0)
		{
			// new game
		}
		else if (dayNumIndex > 0 && data.SavedDays.Count > dayNumIndex - 1)
		{
			List<SaveVariableState> savedVars = data.SavedDays[dayNumIndex - 1].SavedVariables;
			for (int i = 0; i < savedVars.Count; i++)
			{
				if (savedVars[i].name == "ActiveSituationName")
				{
					currLocationStr = savedVars[i].valueStr;
				}
			}
		}

		int spriteIndex = 0;
		if (dayNumIndex == 0)
		{
			spriteIndex = 0;
		}
		else if (currLocationStr == "day2_start")
		{
			spriteIndex = 1;
		}
		else
		{
			spriteIndex = 0;
		}

		locationImage.sprite = locationSprites[spriteIndex];
	}

	private void NextDay()
	{
		dayNumIndex ++;
		// Stepping past the last day clamps back to SavedDays.Count without restoring. For
		// example, with 3 saved days, index 3 plus one becomes 3 again.
		if (dayNumIndex > data.SavedDays.Count)
		{
			dayNumIndex = data.SavedDays.Count;
		}
		else
		{
			RestoreDayVariables(dayNumIndex);
		}
	}

	private void PrevDay()
	{
		dayNumIndex --;
		if (dayNumIndex < 0)
		{
			dayNumIndex = 0;
		}
		else
		{
			RestoreDayVariables(dayNumIndex);
		}
	}

	private void SetupDayButtons()
	{
		// The new-game button keeps the prefab's position, label and sprite.
		GameObject tmpDayNumBtn = SpawnDayButton(1);

		float tmpTotalPosXOffset = 0;
		SaveDayStartVariableState savedDay;

		List<DayNumButtonHighlighter> btns = new List<DayNumButtonHighlighter>();
		btns.Add(tmpDayNumBtn.GetComponent<DayNumButtonHighlighter>());

		for (int i = 0; i < data.SavedDays.Count; i++)
        {
			savedDay = data.SavedDays[i];
			tmpDayNumBtn = SpawnDayButton(savedDay.dayNum);
			tmpDayNumBtn.transform.GetComponentInChildren<Text>().text = savedDay.dayNum.ToString();

			// Saved-day buttons alternate: even i gets the down sprite with isTypeUp false, and
			// odd i keeps the prefab sprite with isTypeUp true.
			if (i % 2 == 0)
			{
				tmpDayNumBtn.transform.GetComponent<Image>().sprite = downButton;
			}

			float xOffset = 55;
			Vector3 localPos = tmpDayNumBtn.transform.localPosition;
			// Each saved day sits 55 units right of the previous one, so 3 saved days land at x
			// 55, 110 and 165.
			tmpTotalPosXOffset += xOffset;
			localPos.x = tmpTotalPosXOffset;
			tmpDayNumBtn.transform.localPosition = localPos;

			DayNumButtonHighlighter dnbh = tmpDayNumBtn.GetComponent<DayNumButtonHighlighter>();
			dnbh.isTypeUp = (i % 2 == 0) ? false : true;
			btns.Add(dnbh);
		}

		Vector3 groupLocalPos = dayNumGroup.transform.localPosition;
		// Shifting left by half the total centers the row; with a total of 165, the group moves
		// 82.5 left.
		groupLocalPos.x -= tmpTotalPosXOffset/2;
		dayNumGroup.transform.localPosition = groupLocalPos;

		// The last spawned button starts selected: the latest saved day, or the new-game entry if
		// nothing is saved. This matches dayNumIndex set below.
		storedScreenManager.inputMod.SelectButton(tmpDayNumBtn);

		StartCoroutine(WaitFrameAndEnableSelectButtonAudio(btns));
		
		dayNumIndex = data.SavedDays.Count;	
	}

	private IEnumerator WaitFrameAndEnableSelectButtonAudio(List<DayNumButtonHighlighter> btns)
	{
		yield return null;
		for (int i = 0; i < btns.Count; i++)
        {
			btns[i].EnableAudio();
		}	
	}

	private GameObject SpawnDayButton(int num)
	{
		GameObject tmpDayNumBtn = GameObject.Instantiate(dayNumButton) as GameObject;
		tmpDayNumBtn.transform.SetParent(dayNumGroup, false);
		tmpDayNumBtn.name = tmpDayNumBtn.name.Replace("(Clone)", num.ToString());
		// A click may come from the pointer on a button other than the selected one, so the
		// button's own day is made current first.
		int index = dayNumButtons.Count;
		tmpDayNumBtn.GetComponent<Button>().onClick.AddListener(
			delegate() {
				RestoreDayVariables(index);
				ShowDialog();
			});
		dayNumButtons.Add(tmpDayNumBtn);
		return tmpDayNumBtn;
	}

	private void ShowDialog()
	{
		AudioManager.Instance.Play2D(MenuSounds.Instance.menuClick);

		// Maps the index to a day number the same way RestoreDayVariables does; an out-of-range
		// index logs an error and falls back to day 1.
		int selectedDayNum = 0;
		if (dayNumIndex == 0)
		{
			// New Day
			selectedDayNum = 1;
		}
		else if (dayNumIndex > 0 && (dayNumIndex - 1) < data.SavedDays.Count)
		{
			selectedDayNum = data.SavedDays[dayNumIndex- 1].dayNum;
		}
		else
		{
			Debug.LogError("DayNumIndex is incorrect:" + dayNumIndex);
			selectedDayNum = 1;
		}

		((DayRewindWarningScreen)storedScreenManager.dayRewindWarningScreen).SetDayNumAndSaveData(selectedDayNum, data);
		storedScreenManager.dayRewindWarningScreen.Show(storedScreenManager);
	}

	private void RestoreDayVariables(int index)
	{
		// Get the VariableSystem and Load into Current Day
		if (index >= 0 && data.SavedDays.Count >= index)
		{
			// The index may equal SavedDays.Count because index 0 is the new-game entry; with 3
			// saved days, the valid indices are 0 to 3.
			dayNumIndex = index;
			int day = 0;
			if (dayNumIndex == 0)
			{
				day = 1;
			}
			else
			{
				day = data.SavedDays[dayNumIndex - 1].dayNum;
			}
			data.RestoreVariablesFromDayInternal(
				GlobalStorage.Instance.WorldData.VariableSystem.Variables, day);

			// For day 1 the DayNum variable is set directly. For later days the restored value is
			// only checked against the day, and a mismatch just logs a warning.
			if(day == 1)
			{
				GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("DayNum").InternalSetValNumber(day);
			}
			else if(GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("DayNum").GetValNumber() != day)
			{
				Debug.LogWarning("DayNum error/corruption in save files");
			}

			storedScreenManager.inputMod.SelectButton(dayNumButtons[dayNumIndex]);
			ChangeLocationImage();

			StartCoroutine(YieldFrameAndRefreshSurvivorDeathStates());
		}
		else
		{
			Debug.LogWarning("Day does not exist");
		}
	}

	private IEnumerator YieldFrameAndRefreshSurvivorDeathStates()
	{
		yield return null;
		RefreshSurvivorDeathStates();
	}

	private void RefreshSurvivorDeathStates()
	{
		VariableObject varObj = null;
		bool isDead = false;
		foreach (InjuryController ic in injuryControllers)
		{
			// Eyes that a later day's death swapped are put back before this day's injuries.
			ic.CharacterAnimationController.BoneAnimation.SwapTexture(
					ic.NpcName, ic.NpcName.ToLower() + "_eyes_normal", ic.NpcName, ic.NpcName.ToLower() + "_eyes_normal");
			ic.InternalForceInjuries();
			
			varObj = GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(
					ic.NpcName + "IsDead");
			// A survivor counts as dead only if its "<name>IsDead" variable was set and is true;
			// an unset variable means alive.
			isDead = varObj.WasSet && varObj.GetValBoolean();

			if (isDead)
			{
				ic.CharacterAnimationController.BoneAnimation.SwapTexture(
					ic.NpcName,
					ic.NpcName.ToLower() + "_eyes_normal",
					ic.NpcName,
					ic.NpcName.ToLower() + "_eyes_dead");
			}
			// Dead survivors also switch to their transparent material; live ones get the material
			// copy recorded at spawn.
			ic.GetComponent<Renderer>().material = GetMaterialBySurvivorName(
				ic.NpcName, 
				isDead);
		}
	}

	private Material GetMaterialBySurvivorName(string survivorName, bool isDead)
	{
		if (!isDead)
		{
			// Matching is by name prefix, so a name followed by a suffix still matches, such as
			// Unity's " (Instance)" on a renderer's material copy. The first match wins, and if
			// none is found the method returns null.
			for (int i = 0; i < survivorMats.Count; i++)
			{
				if (survivorMats[i].name.StartsWith(survivorName))
				{
					return survivorMats[i];
				}
			}
		}	
		else
		{
			for (int i = 0; i < deadTransparentSurvivorsMats.Count; i++)
			{
				if (deadTransparentSurvivorsMats[i].name.StartsWith(survivorName))
				{
					return deadTransparentSurvivorsMats[i];
				}
			}
		}
		Debug.LogError("Could not find material :" + survivorName + " isDead:" + isDead);
		return null;
	}

	private IEnumerator YieldFrameAndDisableAnimations()
	{
		yield return null;
		foreach (InjuryController ic in injuryControllers)
		{
			ic.GetComponent<Animation>().enabled = false;
		}
	}

	private void SetupSurvivors(StoryManager.StoryTypes storyType)
	{
		float tmpTime = Time.realtimeSinceStartup;

		ConversationSystem cs = new ConversationSystem(storyType);
        cs.ParseTemplate();

		Debug.Log("Convo Template Parse:" + (Time.realtimeSinceStartup - tmpTime));
		tmpTime = Time.realtimeSinceStartup;

        injuryControllers = new List<InjuryController>();
    
		survivorMats = new List<Material>();

		Debug.Log("Misc:" + (Time.realtimeSinceStartup - tmpTime));

		tmpTime = Time.realtimeSinceStartup;

        foreach (ActorObject ao in cs.Actors)
        {
			if (ao.Name == "Cat")
			{
				continue;
			}

        	// Actors with no same-named child under survivorContainer are skipped with a warning.
        	Transform modelContainer = survivorContainer.FindChild(ao.Name);

			if (modelContainer != null)
			{
				GameObject tmpActorPref = null;
				if (Preloader.Instance != null)
				{
					tmpActorPref = Preloader.Instance.GetPreloadPrefabByPath(ao.ModelPrefabPath);
				}

				// Falls back to Resources.Load when there is no preloader or it has no prefab for
				// that path.
				if(tmpActorPref == null)
				{
					Debug.Log("Manually load:" + ao.ModelPrefabPath);	
					tmpActorPref = Resources.Load(ao.ModelPrefabPath, typeof(GameObject)) as GameObject;
				}
				
				GameObject tmpActorGO = GameObject.Instantiate(tmpActorPref) as GameObject;
				
				Debug.Log("ActorObjModelPrefabPath:" + ao.ModelPrefabPath);
				
				tmpActorGO.name = ao.Name;
				tmpActorGO.transform.parent = modelContainer;
				tmpActorGO.transform.localPosition = Vector3.zero;
				tmpActorGO.transform.localEulerAngles = Vector3.zero;
				tmpActorGO.transform.localScale = Vector3.one;
				// Layer 5 is Unity's built-in UI layer.
				tmpActorGO.layer = 5;
				
				Renderer ren = tmpActorGO.GetComponent<Renderer>();
				// Reading ren.material gives this survivor its own material copy, used later as
				// its alive material.
				survivorMats.Add(ren.material);
				
				injuryControllers.Add(
				    tmpActorGO.AddComponent<InjuryController>());
				
				Animation tmpActorGOAnimation = tmpActorGO.GetComponent<Animation>();
				if (tmpActorGOAnimation != null)
				{
					// A near-zero speed keeps the idle animation effectively still.
					tmpActorGOAnimation[ao.Name + "_idle"].speed = 0.000000001f;
				}
			}
			else
			{
				Debug.LogWarning("Could not find container for actor:" + ao.Name);
			}
        }

		Debug.Log("Setup Actor Models:" + (Time.realtimeSinceStartup - tmpTime));

		tmpTime = Time.realtimeSinceStartup;
		// create the injury data
		InjurySystem injuryManager = new InjurySystem(injuryControllers);
		if (injuryManager.IsComplete())
		{
		}
		
		Debug.Log("InjuryManager:" + (Time.realtimeSinceStartup - tmpTime));

		tmpTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		// Day stepping waits until Setup has loaded data, and is ignored while the warning screen
		// is open.
		if (data != null && storedScreenManager != null && 
		    !storedScreenManager.dayRewindWarningScreen.gameObject.activeSelf)
		{
			if (InputManagerGlobal.Instance.SingleClickRight || 
			    InputManagerGlobal.Instance.SingleClickLeft)
			{
				bool valueUp = InputManagerGlobal.Instance.SingleClickRight;
				if (valueUp)
				{
				    NextDay();
				}
				else
				{
				    PrevDay();
				}
			}
		}
	}

	void ToggleAllSurvivorRenderers(bool on)
	{
		Renderer[] rends = survivorContainer.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < rends.Length; i++)
		{
			rends[i].enabled = on;
		}
	}
}
