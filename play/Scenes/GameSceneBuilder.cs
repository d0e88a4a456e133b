using UnityEngine;
using UnityEngine.EventSystems;
using static Play.SceneKit;

namespace Play
{
	/// <summary>
	/// The game scene: audio and input first, then "GameContainer" (kept across loads by GameLogic) holding the event
	/// system, the camera rig, the UI, the survivor container, the weather, the pause menu, the bug reporters and
	/// GameLogic, and last the world level with its areas.
	/// </summary>
	public static class GameSceneBuilder
	{
		public static void Build()
		{
			// Every sound goes through these, so they wake first.
			GameObject audio = Obj("Audio");
			GameMusicList music = audio.AddComponent<GameMusicList>();
			music.musicList = new MusicInfoObject[0];
			audio.AddComponent<AudioManager>().gameMusicList = music;
			GameSounds sounds = audio.AddComponent<GameSounds>();
			sounds.choiceDialog = Clip("choiceDialog");
			sounds.playerChoice = Clip("playerChoice");
			sounds.playerChoiceScroll = Clip("playerChoiceScroll");
			sounds.bubbleClose = Clip("bubbleClose");
			sounds.pickupItem = Clip("pickupItem");
			sounds.slowMoEnter = Clip("slowMoEnter");
			sounds.namedClips = new[] { Clip("detectorTeddyBeeps") };
			MenuSounds menuSounds = audio.AddComponent<MenuSounds>();
			menuSounds.menuClick = Clip("menuClick");
			menuSounds.menuBack = Clip("menuBack");
			menuSounds.menuScroll = Clip("menuScroll");
			// Settings before anything reads them; a start from the menu has loaded them already.
			audio.AddComponent<SettingsLoader>();
			Add<InputManagerGlobal>("InputManagerGlobal");

			Transform container = Obj("GameContainer").transform;
			GameObject events = Obj("EventSystem", container);
			EventSystem eventSystem = events.AddComponent<EventSystem>();
			StandaloneInputModule defaultModule = events.AddComponent<StandaloneInputModule>();
			defaultModule.enabled = false;
			StandaloneInputModuleDyscourse inputModule = events.AddComponent<StandaloneInputModuleDyscourse>();

			CameraController cameraRig = CameraRig(container);
			Camera uiCamera = Add<Camera>("UICamera", container);
			uiCamera.orthographic = true;
			uiCamera.gameObject.AddComponent<tk2dUICamera>();
			UIManager ui = GameUIBuilder.Overlay(container, uiCamera);
			GameObject survivors = Obj("Survivors", container);
			WeatherManager weather = Weather(container);
			PauseScreenManager pause = GameUIBuilder.PauseMenu(container, inputModule);
			TrelloController trello = Add<TrelloController>("Trello", container);
			trello.htmlLoader = trello.gameObject.AddComponent<HTMLLoader>();
			TrelloDisplay trelloDisplay = Add<TrelloDisplay>("TrelloDisplay", container);
			trelloDisplay.trelloController = trello;
			trelloDisplay.gameObject.SetActive(false);
			TrelloBugReporterPlayerDisplay reporter = GameUIBuilder.BugReporter(container, trello, defaultModule, inputModule);

			GameLogic logic = Add<GameLogic>("GameLogic", container);
			logic.uiManager = ui;
			logic.npcPrefab = Resources.Load<SurvivorController>(GamePrefabs.SurvivorPath);
			logic.mainCameraController = cameraRig;
			logic.bugReportingDisplay = trelloDisplay;
			logic.bugReportingDisplayPlayerFacing = reporter;
			logic.pauseScreenManager = pause;
			logic.Set("uiCam", uiCamera.GetComponent<tk2dUICamera>())
				.Set("survivorContainer", survivors)
				.Set("weatherManager", weather)
				.Set("eventSystem", eventSystem);

			World();
		}

		static AudioClip Clip(string name)
		{
			return Resources.Load<AudioClip>("Audio/" + name);
		}

		// The rig holds the base position; its "Shift" child follows the player; the camera carries the image effects.
		static CameraController CameraRig(Transform container)
		{
			CameraController rig = Add<CameraController>("MainCameraRig", container);
			rig.transform.position = new Vector3(30f, 6f, -10f);
			rig.transform.eulerAngles = new Vector3(25f, 0f, 0f);
			rig.gameObject.AddComponent<UniqueWorldElement>().Set("isManualListInclusion", true);
			Transform shift = Obj("Shift", rig.transform).transform;
			GameObject cam = Obj("MainCamera", shift);
			cam.tag = "MainCamera";
			Camera camera = cam.AddComponent<Camera>();
			cam.AddComponent<tk2dUICamera>();
			cam.AddComponent<AudioListener>();
			Vignetting vignetting = cam.AddComponent<Vignetting>();
			ColorCorrectionCurves saturation = cam.AddComponent<ColorCorrectionCurves>();
			GrayscaleEffect grayscale = cam.AddComponent<GrayscaleEffect>();
			TwirlEffect twirl = cam.AddComponent<TwirlEffect>();
			MotionBlur blur = cam.AddComponent<MotionBlur>();
			vignetting.enabled = saturation.enabled = grayscale.enabled = twirl.enabled = blur.enabled = false;
			cam.AddComponent<CameraEffectsController>().Set("motionBlur", blur).twirlEffect = twirl;
			return rig.Set("cam", camera)
				.Set("shiftTransform", shift)
				.Set("vig", vignetting)
				.Set("sat", saturation)
				.Set("grayscale", grayscale);
		}

		static WeatherManager Weather(Transform container)
		{
			WeatherManager weather = Add<WeatherManager>("Weather", container);
			weather.weatherTransform = weather.transform;
			weather.rainTransform = Obj("Rain", weather.transform).transform;
			weather.stormRainTransform = Obj("StormRain", weather.transform).transform;
			weather.rainTransform.gameObject.SetActive(false);
			weather.stormRainTransform.gameObject.SetActive(false);
			weather.lightningLight = Add<Light>("Lightning", weather.transform);
			Animation flashes = weather.lightningLight.gameObject.AddComponent<Animation>();
			flashes.AddClip(new AnimationClip { name = "rain_lightning", length = 0.5f }, "rain_lightning");
			flashes.AddClip(new AnimationClip { name = "storm_lightning", length = 0.5f }, "storm_lightning");
			weather.lightningLight.gameObject.SetActive(false);
			weather.rainLoopingAudioClip = Clip("rainLoop");
			weather.stormLoopingAudioClip = Clip("stormLoop");
			weather.thunderAudioClips = new[] { Clip("thunder") };
			return weather;
		}

		// The level: the spring the day's guide points to, an area on the ground.
		static void World()
		{
			GameObject world = Obj("World");
			world.AddComponent<WorldScene>();
			GameObject spring = Obj("Spring", world.transform);
			spring.transform.position = new Vector3(36f, 0f, 0f);
			spring.AddComponent<UniqueWorldElement>();
			spring.AddComponent<Polygone>().Set("points", new System.Collections.Generic.List<Vector3>
			{
				new Vector3(-2f, 0f, -2f), new Vector3(2f, 0f, -2f), new Vector3(2f, 0f, 2f), new Vector3(-2f, 0f, 2f)
			});
		}
	}
}
