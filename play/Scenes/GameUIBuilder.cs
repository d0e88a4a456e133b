using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Play.SceneKit;

namespace Play
{
	/// <summary>The game scene's UI: the world overlay with its bubbles and arrows, the pause menu and the player's bug reporter.</summary>
	public static class GameUIBuilder
	{
		public static UIManager Overlay(Transform container, Camera uiCamera)
		{
			GameObject root = Obj("UI", container);
			UIManager ui = root.AddComponent<UIManager>();
			WorldUIOverlayManager overlay = root.AddComponent<WorldUIOverlayManager>();
			ui.uiCamera = uiCamera;
			ui.Set("worldUIOverlayManager", overlay);
			// Loads the arrow prefab that GamePrefabs registers at this path.
			overlay.interactArrowPrefab = Resources.Load<InteractArrow>(GamePrefabs.InteractArrowPath);
			overlay.interactArrowParentTransform = Obj("InteractArrows", root.transform).transform;
			// An empty list, not null.
			overlay.OtherWorldUIItems = new List<DialogBubble>();

			DialogBubble dialog = Add<DialogBubble>("DialogBubble", root.transform);
			dialog.gameObject.AddComponent<tk2dUIItem>();
			dialog.dialogText = Add<TMPro.TextMeshPro>("DialogText", dialog.transform);
			dialog.actorNameText = Add<TMPro.TextMeshPro>("ActorName", dialog.transform);
			// The pop-in clip lasts 0.25 s and never plays on its own.
			dialog.popInAnimation = Popping("PopIn", dialog.transform, "DialogBubblePopIn").gameObject;
			dialog.arrowAbove = Obj("ArrowAbove", dialog.transform).transform;
			dialog.arrowBelow = Obj("ArrowBelow", dialog.transform).transform;
			dialog.arrowLeft = Obj("ArrowLeft", dialog.transform).transform;
			dialog.arrowRight = Obj("ArrowRight", dialog.transform).transform;
			overlay.dialogBubble = dialog;
			// ActionBubble is built by the same Choices method, so it has to stay an
			// OptionsBubble.
			overlay.optionsBubble = Choices<OptionsBubble>("OptionsBubble", root.transform, "OptionsBubblePopIn", "Option");
			ActionBubble action = Choices<ActionBubble>("ActionBubble", root.transform, "ActionBubbleAppear", "ActionOption");
			action.timerBar = Obj("TimerBar", action.transform).transform;
			overlay.actionBubble = action;

			List<GuideArrow> guides = new List<GuideArrow>();
			// Exactly three guide arrows, GuideArrow1 to GuideArrow3.
			for (int i = 0; i < 3; i++)
			{
				GuideArrow guide = Add<GuideArrow>("GuideArrow" + (i + 1), root.transform);
				guide.arrowTransform = Obj("Arrow", guide.transform).transform;
				guide.overlayArrow = Add<WorldUIOverlayItem>("Marker", guide.transform);
				guides.Add(guide);
			}
			ui.guideArrows = guides.ToArray();

			FullscreenMessage message = Add<FullscreenMessage>("FullscreenMessage", root.transform);
			MeshRenderer background = Add<MeshRenderer>("Background", message.transform);
			background.sharedMaterial = Resources.Load<Material>("Materials/FullscreenBackground");
			message.Set("background", background.gameObject).Set("messageTM", Add<tk2dTextMesh>("Message", message.transform));
			message.dayCounterTextMeshPro = Add<TMPro.TextMeshPro>("DayCounter", message.transform);
			message.optionalMessageTextMeshPro = Add<TMPro.TextMeshPro>("OptionalMessage", message.transform);
			// The day counter and the optional message start hidden.
			message.dayCounterTextMeshPro.gameObject.SetActive(false);
			message.optionalMessageTextMeshPro.gameObject.SetActive(false);
			ui.Set("fullscreenMessage", message);
			return ui;
		}

		static Animation Popping(string name, Transform parent, string clip)
		{
			Animation animation = Add<Animation>(name, parent);
			animation.clip = new AnimationClip { name = clip, length = 0.25f };
			animation.playAutomatically = false;
			return animation;
		}

		// A bubble of up to three choice buttons, each with its default and hover sprite and its text.
		static T Choices<T>(string name, Transform parent, string clip, string buttonName) where T : OptionsBubble
		{
			T bubble = Add<T>(name, parent);
			Animation animation = bubble.gameObject.AddComponent<Animation>();
			animation.clip = new AnimationClip { name = clip, length = 0.25f };
			animation.playAutomatically = false;
			bubble.defaultOptionColor = Color.white;
			bubble.hoverOptionColor = new Color(1f, 0.85f, 0.4f, 1f);
			bubble.selectedOptionColor = new Color(1f, 0.6f, 0.2f, 1f);
			// The array length and the loop count are both 3 and must agree.
			bubble.optionDialogBtns = new OptionDialogButton[3];
			for (int i = 0; i < 3; i++)
			{
				OptionDialogButton button = Add<OptionDialogButton>(buttonName + (i + 1), bubble.transform);
				button.uiItem = button.gameObject.AddComponent<tk2dUIItem>();
				button.defaultSprite = Add<tk2dSprite>("Default", button.transform);
				button.hoverSprite = Add<tk2dSprite>("Hover", button.transform);
				button.textMeshPro = button.gameObject.AddComponent<TMPro.TextMeshPro>();
				bubble.optionDialogBtns[i] = button;
			}
			return bubble;
		}

		// The pause screen doubles as the options screen, which the audio and controls screens go back to.
		public static PauseScreenManager PauseMenu(Transform container, StandaloneInputModuleDyscourse inputModule)
		{
			GameObject root = Obj("PauseMenu", container);
			PauseScreenManager manager = root.AddComponent<PauseScreenManager>();
			manager.inputMod = inputModule;

			PauseScreen pause = MenuPanel<PauseScreen>("PauseScreen", root.transform, "Paused");
			AudioScreen audio = MenuPanel<AudioScreen>("AudioScreen", root.transform, "Audio");
			ControlsScreen controls = MenuPanel<ControlsScreen>("ControlsScreen", root.transform, "Controls");
			// Resume is the pause screen's default selection.
			Button("Resume", pause.transform, "Resume", () => pause.Back(manager)).gameObject.AddComponent<DefaultButton>();
			Button("AudioButton", pause.transform, "Audio", () => audio.Show(manager));
			Button("ControlsButton", pause.transform, "Controls", () => controls.Show(manager));
			Button("QuitToMenu", pause.transform, "Quit to main menu", pause.QuitToMainMenu);

			audio.musicVolumeSettingField = Setting("MusicVolume", audio.transform, "Music volume");
			audio.sfxVolumeSettingField = Setting("SfxVolume", audio.transform, "Sound volume");
			audio.voiceMurmurSettingField = Setting("VoiceMurmurs", audio.transform, "Voice murmurs");
			audio.musicVolumeSettingField.gameObject.AddComponent<DefaultButton>();
			Button("AudioBack", audio.transform, "Back", () => audio.Back(manager));

			Label("Move", controls.transform, "Move: arrow keys or WASD");
			Label("Action", controls.transform, "Talk, interact, choose: Space or Return");
			Label("Pause", controls.transform, "Pause: Escape");
			Button("ControlsBack", controls.transform, "Back", () => controls.Back(manager)).gameObject.AddComponent<DefaultButton>();

			manager.currentScreen = pause;
			manager.pauseScreen = pause;
			manager.optionsScreen = pause;
			manager.audioScreen = audio;
			manager.controlsScreen = controls;
			return manager;
		}

		static T MenuPanel<T>(string name, Transform parent, string title) where T : MenuScreen
		{
			T screen = Add<T>(name, parent);
			Label("Title", screen.transform, title);
			// Every panel starts inactive, and its title becomes its first child.
			screen.gameObject.SetActive(false);
			return screen;
		}

		// Lines stack downwards, so moving up and down goes from one to the next.
		static Text Label(string name, Transform parent, string text)
		{
			Text label = Add<Text>(name, parent);
			// The label is already added, so childCount − 1 is its own index. A panel's Title is
			// child 0 at y 0, its first button is child 1 at −40, and the next is at −80.
			label.transform.localPosition = new Vector3(0f, -40f * (parent.childCount - 1), 0f);
			label.text = text;
			return label;
		}

		// A button labelled by its own text.
		static Button Button(string name, Transform parent, string text, UnityAction onClick)
		{
			// The Button sits on the label's own object, so it keeps the label's place in the
			// stack.
			Button button = Label(name, parent, text).gameObject.AddComponent<Button>();
			button.onClick.AddListener(onClick);
			return button;
		}

		// A selectable row whose arrows show while it is selected; selection reports it to the audio screen.
		static SettingChangeField Setting(string name, Transform parent, string text)
		{
			// The row's click does nothing; changes go through the SettingChangeField.
			Button row = Button(name, parent, text, () => { });
			SettingChangeField field = row.gameObject.AddComponent<SettingChangeField>();
			// The arrows and the value are children of the row, not of the panel, so they do not
			// shift the stack.
			field.Set("leftArrow", Add<Image>("Left", row.transform))
				.Set("rightArrow", Add<Image>("Right", row.transform))
				.Set("resultText", Add<Text>("Value", row.transform));
			EventTrigger trigger = row.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry selected = new EventTrigger.Entry { eventID = EventTriggerType.Select };
			selected.callback.AddListener(e => field.Selected());
			EventTrigger.Entry deselected = new EventTrigger.Entry { eventID = EventTriggerType.Deselect };
			deselected.callback.AddListener(e => field.Deselected());
			trigger.triggers.Add(selected);
			trigger.triggers.Add(deselected);
			return field;
		}

		// The F1 report form, its uploading and thank-you screens.
		public static TrelloBugReporterPlayerDisplay BugReporter(Transform container, TrelloController trello, StandaloneInputModule defaultModule, StandaloneInputModuleDyscourse customModule)
		{
			GameObject root = Obj("BugReporter", container);
			TrelloBugReporterPlayerDisplay reporter = root.AddComponent<TrelloBugReporterPlayerDisplay>();
			RectTransform visual = Panel("Visual", root.transform);
			RectTransform form = Panel("ReportBugScreen", visual);
			RectTransform uploading = Panel("UploadingScreen", visual);
			RectTransform success = Panel("SuccessScreen", visual);
			Label("Heading", form, "Report a bug");
			InputField title = Field("Title", form);
			InputField description = Field("Description", form);
			// Input fields come from Field, which sets no position, but they still count as
			// children. This toggle is child 3, at y −120.
			Toggle screenshot = Label("AttachScreenshot", form, "Attach screenshot").gameObject.AddComponent<Toggle>();
			Text error = Label("ErrorMessage", form, string.Empty);
			Button("Submit", form, "Submit", reporter.FormSubmit);
			Button("Close", form, "Close", reporter.Close);
			Text uploadingLabel = Label("UploadingMessage", uploading, "Uploading...");
			Text failureLabel = Label("FailureMessage", uploading, "Upload failed");
			Label("Thanks", success, "Thank you! Your report was sent.");
			Button("Done", success, "Close", reporter.Close);
			reporter.Set("trelloController", trello)
				.Set("defaultInputModule", defaultModule)
				.Set("customInputModule", customModule)
				.Set("titleInputField", title)
				.Set("descriptionInputField", description)
				.Set("toggleAttachScreenshot", screenshot)
				.Set("errorMessage", error)
				.Set("reportBugScreen", form)
				.Set("uploadingScreen", uploading)
				.Set("successUploadingScreen", success)
				.Set("uploadingMessageLabel", uploadingLabel)
				.Set("failureUploadMessageLabel", failureLabel)
				.Set("bugReportVisualContainer", visual);
			// The whole reporter starts inactive.
			root.SetActive(false);
			return reporter;
		}

		static RectTransform Panel(string name, Transform parent)
		{
			// Adding a RectTransform replaces the plain Transform, which makes the object a UI
			// panel.
			return Obj(name, parent).AddComponent<RectTransform>();
		}

		static InputField Field(string name, Transform parent)
		{
			InputField field = Add<InputField>(name, parent);
			field.textComponent = Add<Text>("Text", field.transform);
			return field;
		}
	}
}
