/*
 * Builds the main menu scene in code. It creates the camera, audio, settings and input objects,
 * and a MenuScreenManager that is handed every screen. It then fills those screens with buttons,
 * setting rows, postcards and survivor slots. Only the title screen starts active and is made
 * current. The others start inactive and are reached through button listeners: the title's buttons
 * call Hide on it and then Show on the next screen, while deeper buttons only call Show. Helpers
 * label each button with its own object name and fill component fields through chained Set calls.
 * The HUD hints are built last and point at the same manager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Play.SceneKit;

namespace Play
{
	/// <summary>
	/// The main menu: the suitcase title and its screens (passports, options, audio, controls, extras, credits,
	/// achievements, day rewind and its warning and unlock notice), the backer badge, the controller hints and
	/// the managers they use. Buttons are uGUI, wired as the inspector would, each to the methods a player reaches.
	/// </summary>
	public static class MainMenuSceneBuilder
	{
		public static void Build()
		{
			// Awake order: the camera for QualityManager.Init, AudioManager before SettingsLoader, the event
			// system before the screens (its move runs before DayRewindScreen's own stepping).
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			CameraHandyCamMotion camMotion = cam.AddComponent<CameraHandyCamMotion>();
			// GameMusicList and AudioManager share one object, and the manager is handed the list
			// directly. Here the list holds no tracks, unlike the one-track list that
			// SummarySceneBuilder.AddAudioManager builds.
			GameMusicList music = Add<GameMusicList>("AudioManager");
			music.musicList = new MusicInfoObject[0];
			music.gameObject.AddComponent<AudioManager>().gameMusicList = music;
			Add<SettingsLoader>("SettingsLoader");
			Add<InputManagerGlobal>("InputManagerGlobal");
			GameObject events = Obj("EventSystem");
			events.AddComponent<EventSystem>();
			// The input module is kept in a local so the screen manager can be given it below.
			StandaloneInputModuleDyscourse inputMod = events.AddComponent<StandaloneInputModuleDyscourse>();
			MenuSounds sounds = Add<MenuSounds>("MenuSounds");
			sounds.menuClick = Clip("menuClick");
			sounds.menuBack = Clip("menuBack");
			sounds.menuScroll = Clip("menuScroll");
			sounds.suitcaseSwingClosed = Clip("suitcaseSwingClosed");

			// MainMenuPrimary sits on the manager's object and is pointed back at it. The manager
			// also gets the input module, the camera motion and an empty suitcase object, whose
			// hinge child goes to the title screen.
			MenuScreenManager msm = Add<MenuScreenManager>("MenuScreenManager");
			msm.gameObject.AddComponent<MainMenuPrimary>().msm = msm;
			msm.inputMod = inputMod;
			msm.menuCameraMotion = camMotion;
			msm.suitcase = Obj("Suitcase");

			// Only the title screen is created active, and only it is made current below. The
			// title and credits screens pass a null heading, so they get no Text.
			TitleScreen title = AddScreen<TitleScreen>("TitleScreen", null, true);
			title.suitcaseHinge = Obj("SuitcaseHinge", msm.suitcase.transform).transform;
			// The title screen's HUD requirement is marked as unable to go back.
			title.hudRequirement.ableToGoBack = false;
			PassportsScreen passports = AddScreen<PassportsScreen>("PassportsScreen", "Choose a passport", false);
			HubScreen options = AddScreen<HubScreen>("OptionsScreen", "Options", false);
			AudioScreen audioScreen = AddScreen<AudioScreen>("AudioScreen", "Audio", false);
			ControlsScreen controls = AddScreen<ControlsScreen>("ControlsScreen",
				"Move: arrow keys or WASD / Action: Return or Space / Back: Escape", false);
			HubScreen extras = AddScreen<HubScreen>("ExtrasScreen", "Extras", false);
			CreditsScreen credits = AddScreen<CreditsScreen>("CreditsScreen", null, false);
			AchievementsScreen achievements = AddScreen<AchievementsScreen>("AchievementsScreen", "Achievements", false);
			DayRewindScreen dayRewind = AddScreen<DayRewindScreen>("DayRewindScreen", "Rewind to which day?", false);
			DayRewindWarningScreen warning = AddScreen<DayRewindWarningScreen>("DayRewindWarningScreen",
				"Rewind to this day? The days after it are lost.", false);
			DayRewindUnlockScreen unlock = AddScreen<DayRewindUnlockScreen>("DayRewindUnlockScreen",
				"Day rewind unlocked! Find it on the passports screen.", false);
			// The unlock notice is given the title screen through Set, not through the manager.
			unlock.Set("titleScreen", title);

			msm.currentScreen = title;
			msm.titleScreen = title;
			// The passports screen is stored in both the passportsScreen and passportScreen
			// fields.
			msm.passportsScreen = passports;
			msm.passportScreen = passports;
			msm.optionsScreen = options;
			msm.audioScreen = audioScreen;
			msm.controlsScreen = controls;
			msm.extrasScreen = extras;
			msm.creditsScreen = credits;
			msm.achievementsScreen = achievements;
			msm.dayRewindScreen = dayRewind;
			msm.dayRewindWarningScreen = warning;
			msm.dayRewindUnlockScreen = unlock;

			Transform t = title.transform;
			// Listeners run in the order passed, so each title button hides the title before
			// showing its target; for example, Play hides the title and then shows passports. The
			// y values 60, 20, -20 and -60 stack the four buttons from top to bottom.
			Btn("Play", t, 0, 60, true, () => title.Hide(msm), () => passports.Show(msm));
			Btn("Options", t, 0, 20, false, () => title.Hide(msm), () => options.Show(msm));
			Btn("Extras", t, 0, -20, false, () => title.Hide(msm), () => extras.Show(msm));
			// Quit has a single listener and hides nothing.
			Btn("Quit", t, 0, -60, false, title.QuitGame);

			t = passports.transform;
			// The story enum is cast to int for ChooseStory. Rita sits at x -60 and the island
			// story at x 60, on the same row.
			Btn("RitaStory", t, -60, 40, true, () => passports.ChooseStory((int)StoryManager.StoryTypes.RitaStory));
			Btn("IndieIslandStory", t, 60, 40, false, () => passports.ChooseStory((int)StoryManager.StoryTypes.IndieIslandStory));
			Btn("NewGame", t, 0, -20, false, msm.PlayGame);
			Btn("Continue", t, 0, -60, false, msm.ContinueGame);
			// The passports screen keeps the DayRewind button's GameObject, not the Button itself.
			passports.dayRewindButton = Btn("DayRewind", t, 0, -100, false, () => dayRewind.Show(msm)).gameObject;

			// Buttons under options only call Show; the options screen is not hidden first.
			Btn("Audio", options.transform, 0, 20, true, () => audioScreen.Show(msm));
			Btn("Controls", options.transform, 0, -20, false, () => controls.Show(msm));
			// Setting rows stack at y 40, 0 and -40, and music volume is the default selection.
			audioScreen.musicVolumeSettingField = Field("MusicVolume", audioScreen.transform, 40, true);
			audioScreen.sfxVolumeSettingField = Field("SfxVolume", audioScreen.transform, 0, false);
			audioScreen.voiceMurmurSettingField = Field("VoiceMurmurs", audioScreen.transform, -40, false);

			Btn("Credits", extras.transform, 0, 20, true, () => credits.Show(msm));
			Btn("Achievements", extras.transform, 0, -20, false, () => achievements.Show(msm));
			CreditsController scroller = Add<CreditsController>("CreditsScroller", credits.transform);
			scroller.gameObject.AddComponent<RectTransform>();
			// If no prefab loads from MainMenuPrefabs.CreditsSection, Resources.Load returns null
			// and GetComponent throws, which stops the build here.
			scroller.Set("creditsSectionContainerPrefab", Resources.Load<GameObject>(MainMenuPrefabs.CreditsSection).GetComponent<CreditsSectionContainer>())
				.Set("gameCompleteMessageGO", Label("GameComplete", "The end. Thank you for playing!", credits.transform));
			msm.creditsController = scroller;
			BuildAchievements(achievements.transform);

			// A container a survivor, named after its actor; a dead one is drawn with the material whose name starts with its own.
			Transform survivors = Obj("Survivors", dayRewind.transform).transform;
			// Materials are added in the same order as the survivor objects, so the material at
			// index i pairs with the survivor child at index i. A material that fails to load is
			// added as null.
			System.Collections.Generic.List<Material> deadMats = new System.Collections.Generic.List<Material>();
			foreach (string name in new[] { "Rita", "George", "Jolene", "Steve", "Teddy", "Garrett" })
			{
				Obj(name, survivors);
				deadMats.Add(Resources.Load<Material>("MainMenu/" + name + "_DeadTransparent"));
			}
			// Set returns the screen, so both fields are filled in one chain.
			dayRewind.Set("survivorContainer", survivors).Set("deadTransparentSurvivorsMats", deadMats);
			dayRewind.dayNumGroup = Obj("DayNumGroup", dayRewind.transform).transform;
			dayRewind.dayNumButton = Resources.Load<GameObject>(MainMenuPrefabs.DayNumButton);
			dayRewind.locationImage = Add<Image>("Location", dayRewind.transform);
			// The camp sprite comes before the beach sprite in this array.
			dayRewind.locationSprites = new[] { Resources.Load<Sprite>("MainMenu/location_camp"), Resources.Load<Sprite>("MainMenu/location_beach") };
			dayRewind.upButton = Resources.Load<Sprite>("MainMenu/day_up");
			dayRewind.downButton = Resources.Load<Sprite>("MainMenu/day_down");
			dayRewind.upButtonSelected = Resources.Load<Sprite>("MainMenu/day_up_selected");
			dayRewind.downButtonSelected = Resources.Load<Sprite>("MainMenu/day_down_selected");
			// Confirm and Cancel share the row at y -150. Cancel is the default button, and it
			// calls Back on the warning rather than Hide.
			Btn("Confirm", warning.transform, -40, -150, false, warning.ConfirmDayRewind);
			Btn("Cancel", warning.transform, 40, -150, true, () => warning.Back(msm));

			BackerBadge badge = Add<BackerBadge>("BackerBadge");
			badge.msm = msm;
			badge.gruntBirthday = Clip("gruntBirthday");
			// The particle system is added to the badge's own object.
			badge.particles = badge.gameObject.AddComponent<ParticleSystem>();
			badge.badge = Label("Badge", "Backer badge", badge.transform);
			// The badge label starts hidden.
			badge.badge.SetActive(false);

			// The HUD is built last and is given msm as its ScreenManager.
			BuildHud(msm);
		}

		private static AudioClip Clip(string name)
		{
			// Menu sounds load by name from Audio/Menu/; for example, menuClick loads from
			// Audio/Menu/menuClick. A missing clip loads as null.
			return Resources.Load<AudioClip>("Audio/Menu/" + name);
		}

		/// <summary>A screen object, showing its heading (if any) as a text on itself.</summary>
		private static T AddScreen<T>(string name, string heading, bool active) where T : MenuScreen
		{
			// The heading Text is added to the screen object itself, and the object is set active
			// or inactive only after that.
			T screen = Add<T>(name);
			if (heading != null)
			{
				screen.gameObject.AddComponent<Text>().text = heading;
			}
			screen.gameObject.SetActive(active);
			return screen;
		}

		private static GameObject Label(string name, string text, Transform parent)
		{
			// Returns the GameObject, which is what the credits' game-complete field and the
			// backer badge hold.
			Text label = Add<Text>(name, parent);
			label.text = text;
			return label.gameObject;
		}

		/// <summary>A button showing its name, at a distinct position for arrow navigation, calling the given methods in order.</summary>
		private static Button Btn(string name, Transform parent, float x, float y, bool isDefault, params UnityAction[] onClick)
		{
			Button button = Add<Button>(name, parent);
			button.gameObject.AddComponent<Text>().text = name;
			button.transform.localPosition = new Vector3(x, y, 0f);
			// UnityEvent calls listeners in the order they were added, which keeps the given
			// order. With no actions, as when called from Field, the button gets no listener.
			foreach (UnityAction call in onClick)
			{
				button.onClick.AddListener(call);
			}
			if (isDefault)
			{
				// In Build, each screen that has buttons passes true for exactly one of them, for
				// example Play on the title screen.
				button.gameObject.AddComponent<DefaultButton>();
			}
			return button;
		}

		/// <summary>An audio setting row: a selectable button whose select and deselect events reach its SettingChangeField.</summary>
		private static SettingChangeField Field(string name, Transform parent, float y, bool isDefault)
		{
			// The row is a Btn with no click actions, so the setting reacts only to select and
			// deselect.
			Button row = Btn(name, parent, 0f, y, isDefault);
			SettingChangeField field = row.gameObject.AddComponent<SettingChangeField>();
			// The arrows and the value text are children of the row.
			field.Set("leftArrow", Add<Image>("Left", row.transform))
				.Set("rightArrow", Add<Image>("Right", row.transform))
				.Set("resultText", Add<Text>(name + "Value", row.transform));
			EventTrigger trigger = row.gameObject.AddComponent<EventTrigger>();
			trigger.triggers.Add(Trigger(EventTriggerType.Select, field.Selected));
			trigger.triggers.Add(Trigger(EventTriggerType.Deselect, field.Deselected));
			return field;
		}

		private static EventTrigger.Entry Trigger(EventTriggerType id, UnityAction call)
		{
			EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
			// The event data is dropped, so the field's methods are called with no arguments.
			entry.callback.AddListener(data => call());
			return entry;
		}

		/// <summary>One postcard a story, holding a stamp named after each of its achievements' ids.</summary>
		private static void BuildAchievements(Transform screen)
		{
			// The AchievementController sits on the postcards object and is given that same object
			// as its stamp container.
			GameObject postcards = Obj("Postcards", screen);
			AchievementPostcardBackground rita = Postcard("RitaPostcard", postcards.transform);
			AchievementPostcardBackground island = Postcard("IslandPostcard", postcards.transform);
			// Each stamp is named by achievement id and shows its title. There are two on the Rita
			// postcard and one on the island postcard.
			Stamp("ACH_DAY2", "Another Sunrise", rita.transform);
			Stamp("ACH_HELPING_HAND", "A Helping Hand", rita.transform);
			Stamp("ACH_CASTAWAY", "Castaway", island.transform);
			postcards.AddComponent<AchievementController>()
				.Set("achievementStampContainer", postcards)
				.Set("achievementPostcardBackground", new[] { rita, island });
		}

		private static AchievementPostcardBackground Postcard(string name, Transform parent)
		{
			AchievementPostcardBackground postcard = Add<AchievementPostcardBackground>(name, parent);
			// Each postcard's background is an empty child named after it, for example
			// RitaPostcardBackground.
			postcard.Set("bgContainer", Obj(name + "Background", postcard.transform));
			return postcard;
		}

		private static void Stamp(string id, string title, Transform postcard)
		{
			// The stamp and its title Text share one object.
			Add<AchievementStamp>(id, postcard).gameObject.AddComponent<Text>().text = title;
		}

		/// <summary>The Back / Navigate / Select hints, taken from the current screen's HUD requirement.</summary>
		private static void BuildHud(ScreenManager sm)
		{
			ControllerHUDManager hud = Add<ControllerHUDManager>("ControllerHUD");
			hud.sm = sm;
			hud.leftLabel = Add<Text>("BackHint", hud.transform);
			hud.leftLabel.text = "Back";
			hud.midLabel = Add<Text>("NavigateHint", hud.transform);
			hud.midLabel.text = "Navigate";
			hud.rightLabel = Add<Text>("SelectHint", hud.transform);
			hud.rightLabel.text = "Select";
			// Each label's GameObject also serves as the content object for its hint position.
			hud.leftContent = hud.leftLabel.gameObject;
			hud.midContent = hud.midLabel.gameObject;
			hud.rightContent = hud.rightLabel.gameObject;
			// Only the back and select hints get an icon, placed as children of their content
			// objects. The navigate hint has none.
			hud.controllerIconLeft = Add<Image>("BackIcon", hud.leftContent.transform);
			hud.controllerIconRight = Add<Image>("SelectIcon", hud.rightContent.transform);
		}
	}
}
