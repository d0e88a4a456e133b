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
			sounds.namedClips = new[] { Clip("detectorTeddyBeeps"), AudioClip.Create("mastCreak", 88200, 1, 44100, false) };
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
				.Set("survivorFrozenMaterials", new System.Collections.Generic.List<Material> { Resources.Load<Material>("Materials/mastFrozen") })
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
			// Looking down steeply enough that the view's top edge meets the ground: the player's bounds are its ground area.
			rig.transform.position = new Vector3(30f, 10f, -8f);
			rig.transform.eulerAngles = new Vector3(55f, 0f, 0f);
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
			weather.lightningLight.gameObject.AddComponent<LightFlicker>();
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
			GameWorldBuilder.Build(world.transform);
			Wreck(world.transform);
		}

		// Day 2's wreck east of the spring: an area to walk into, its mast (its mesh is the child the frozen
		// material goes on) and a chest that falls out of it, hidden and closed until then; and the camp's torch.
		static void Wreck(Transform world)
		{
			GameObject wreck = Obj("Wreck", world);
			wreck.transform.position = new Vector3(42f, 0f, 0f);
			wreck.AddComponent<UniqueWorldElement>();
			BoxCollider area = wreck.AddComponent<BoxCollider>();
			area.isTrigger = true;
			area.size = new Vector3(4f, 3f, 4f);
			wreck.AddComponent<TriggerEvents>();
			Transform mast = Obj("Mast", wreck.transform).transform;
			mast.localPosition = new Vector3(1f, 0f, 1f);
			mast.gameObject.AddComponent<UniqueWorldElement>();
			Add<MeshRenderer>("mast", mast);
			GameObject chest = Obj("Chest", world);
			chest.transform.position = new Vector3(43f, 0f, 1f);
			chest.AddComponent<UniqueWorldElement>().disableOnAwake = true;
			chest.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.6f, 0.6f);
			chest.AddComponent<InspectInteractable>().Set("canInspectMultipleTimes", true).enabled = false;
			TorchManager torch = Add<TorchManager>("Torch", world);
			torch.Set("torchFire", Obj("Fire", torch.transform));
		}
	}
}
