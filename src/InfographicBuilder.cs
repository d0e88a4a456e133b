/*
 * Builds a horizontal timeline of event panels from filtered infographic data and can capture it
 * as one wide PNG. Start loads the data through InfographicSystem, optionally after restoring a
 * test save. BuildInfographic then lays out the panels and timeline chunks, sizes the scroll panel
 * and places the continue button. SetStoryType and ForceLoadFakeData only take effect if they are
 * called before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Infographic;
using System.IO;

public class InfographicBuilder : MonoBehaviour {

	private InfographicSystem system;
	private InfographicData data;

	public List<GameObject> EventPanels;
	public List<GameObject> TimelineChunks;

	public GameObject EventPanelPrefab;
	public GameObject TimelineChunkPrefab;
	public RectTransform TimelineParent;
	public RectTransform TimelineBackgroundLineParent;
	public RectTransform TimelineScrollPanel;
	/// <summary>
	/// Toggles at the start of each group of three events and sets which way that group's vertical
	/// offsets go.
	/// </summary>
	private bool timelineDownward = false;
	private bool flipped = false;
	private bool newDay = false;
	public Text DateText;

	public ScrollRect Scroller;
	public GameObject ContinueButton;

	public SpriteRenderer BackgroundSprite;

	[SerializeField]
	private RectTransform continueBtnRectTransform;
	[SerializeField]
	private SummaryController summaryController;

	public bool useLoremIpsum = false;
	/// <summary>
	/// totalEvents and currentEvent only grow, so BuildInfographic's layout math holds only for one
	/// run per component.
	/// </summary>
	int totalEvents;
	int currentEvent;

	private bool loadFakeData = false;
	public bool isLargeTestingSet = true;
	StoryManager.StoryTypes storyType = StoryManager.StoryTypes.Unset;

	public void SetStoryType(StoryManager.StoryTypes storyType) {
		this.storyType = storyType;
	}

	public void ForceLoadFakeData() {
		loadFakeData = true;
	}


	void Start () {
		system = new InfographicSystem();
		if(loadFakeData) {
			string fileName = "TestInfographicSave.xml";
			if(isLargeTestingSet) {
				fileName = "TestInfographicSave.xml";
			}
			else {
				fileName = "TestInfographicSaveSmall.xml";
			}
			string path = Application.dataPath + "/Resources/Data/" + StoryManager.GetStoryAsID(storyType) + "/Infographic/" + fileName;
			SaveStateData loadedSave = SaveLoad.LoadFullPath(path);
			SaveStateController.RestoreFromSaveStateData(loadedSave);
		}
		// Passing loadFakeData as testingShowAll keeps every event from the test save, whatever
		// its conditional.
		system.LoadAndParseData(storyType, loadFakeData);
		data = system.IncludedInfographicData;
		BuildInfographic();
		if(DateText != null) {
			DateText.text = System.DateTime.Now.ToString("dd MMMM, yyyy");
		}

	}

	public void TakeScreenshot() {
		StartCoroutine(Screenshot());
	}

	/// <summary>
	/// Stitches several captures into one image. WaitForEndOfFrame lets each frame finish rendering
	/// before ReadPixels copies it, and the camera then steps right by one view width.
	/// </summary>
	private IEnumerator Screenshot() {

		Vector3 originalCamPosition = Camera.main.transform.position;
		BackgroundSprite.enabled = false;
		Scroller.normalizedPosition = new Vector2(0f, 0);

		// The view height at distance 10 from the camera, computed as 2 × 10 × tan(fov/2) with the
		// field of view converted to radians.
		float frustumHeight = 20f * Mathf.Tan(Camera.main.fieldOfView * 0.5f * (Mathf.PI/180f));
		float frustumWidth = frustumHeight * Camera.main.aspect;
		float totalFrustumMultiplier = (TimelineScrollPanel.transform.position.x * 2)/frustumWidth;
		int numberOfScreens = Mathf.CeilToInt(totalFrustumMultiplier) + 1;
		// Example: a multiplier of 2.4 gives 4 screens and 0.4 remaining, so captures 0–2 are full
		// and capture 3 copies 0.4 of a screen, 3.4 widths in all, matching the texture width. A
		// multiplier of exactly 2 gives 3 full screens.
		float percentRemaining = totalFrustumMultiplier - numberOfScreens + 2;

		int width = (int)(Screen.width * (1 + totalFrustumMultiplier));
		int height = Screen.height;

		Texture2D mainTex = new Texture2D(width, height, TextureFormat.RGB24, false);
		for(int i = 0 ; i < numberOfScreens ; i++) {

			yield return new WaitForEndOfFrame();
			if(i < numberOfScreens - 1) {
				Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
				tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
				tex.Apply();
				Color[] texColor = tex.GetPixels();
				mainTex.SetPixels(Screen.width * i, 0, Screen.width, Screen.height, texColor);
				Camera.main.transform.position += new Vector3(frustumWidth, 0, 0);
				Destroy(tex);
			}
			else {
				Texture2D tex = new Texture2D((int)(Screen.width * percentRemaining), Screen.height, TextureFormat.RGB24, false);
				tex.ReadPixels(new Rect(0, 0, (int)(Screen.width * percentRemaining), Screen.height), 0, 0);
				tex.Apply();
				Color[] texColor = tex.GetPixels();
				mainTex.SetPixels(Screen.width * i, 0, (int)(Screen.width * percentRemaining), Screen.height, texColor);
				Destroy(tex);
			}
		}

		byte[] bytes = mainTex.EncodeToPNG();
		Destroy(mainTex);
		File.WriteAllBytes(Application.dataPath + "/../Infographic.png",bytes);
		Debug.Log(Application.dataPath);
		Camera.main.transform.position = originalCamPosition;
		BackgroundSprite.enabled = true;
	}

	private void BuildInfographic() {
		Vector3 endPos = Vector3.zero;

		for(int i = 0 ; i < data.Days.Count ; i++) {
			var currentDay = data.Days[i];
			for(int j = 0 ; j < currentDay.Events.Count ; j++) {
				totalEvents++;
			}
		}

		Debug.Log("Total events = " + totalEvents);


		foreach(InfographicDayData day in data.Days) {
			newDay = true;

			foreach(InfographicEventData eventData in day.Events) {
				currentEvent++;

				// Panels sit 2 units apart and are centred on 0: with 5 events the x positions are
				// -4, -2, 0, 2 and 4.
				endPos = new Vector3(EventPanels.Count * 2 - (totalEvents - 1), -0.5f, 0);
				GameObject eventObj = Instantiate(EventPanelPrefab, endPos, Quaternion.identity) as GameObject;
				eventObj.transform.SetParent(TimelineParent, false);
				EventPanels.Add(eventObj);

				GameObject timelineObj = null;
				// Events 1, 4, 7 and so on start a group of three. Each starts a timeline chunk
				// unless it is the last event, and it moves 0.6 from the -0.5 baseline. The second
				// event of the group shifts 0.2 the same way, and the third shifts 0.2 the other
				// way.
				if(currentEvent % 3 == 1) {
					if(currentEvent < totalEvents) {
						timelineObj = Instantiate(TimelineChunkPrefab, endPos, Quaternion.identity) as GameObject;
						timelineObj.transform.SetParent(TimelineBackgroundLineParent, false);
						TimelineChunks.Add(timelineObj);
					}
					timelineDownward = !timelineDownward;
					if(timelineDownward == true) {
						eventObj.transform.localPosition += new Vector3(0, 0.6f, 0);
					}
					else {
						eventObj.transform.localPosition -= new Vector3(0, 0.6f, 0);
					}
				}
				else if(currentEvent % 3 == 2) {
					if(timelineDownward == true) {
						eventObj.transform.localPosition += new Vector3(0, 0.2f, 0);
					}
					else {
						eventObj.transform.localPosition -= new Vector3(0, 0.2f, 0);
					}
				}
				else if(currentEvent % 3 == 0) {
					if(timelineDownward == true) {
						eventObj.transform.localPosition -= new Vector3(0, 0.2f, 0);
					}
					else {
						eventObj.transform.localPosition += new Vector3(0, 0.2f, 0);
					}
				}

				// The int overload returns a whole number from -10 to 9. The graphic gets the same
				// tilt added again, and the text box gets -1.5 times it.
				float rotation = Random.Range(-10, 10);
				eventObj.transform.localEulerAngles += new Vector3(0, 0, rotation);
				EventPanel panel = eventObj.GetComponent<EventPanel>();

				RectTransform graphic = panel.Graphic;
				graphic.localEulerAngles = graphic.localEulerAngles + new Vector3(0, 0, rotation);
				RectTransform text = panel.TextBox;
				text.localEulerAngles = text.localEulerAngles + new Vector3(0, 0, -rotation * 1.5f);

				if(useLoremIpsum == false) {
					panel.EventText.text = eventData.description;
				}

				// Must come after the text is assigned, since PickTextbox chooses a box from the
				// text's preferred height.
				PickTextbox(panel);
				PickIcon(panel, eventData.iconGraphicName);

				// Only the first event of each day shows the day label; later events hide the day
				// box.
				if(newDay == true) {
					panel.DayText.text = "Day " + day.dayNum;
				}
				else {
					panel.DayBox.gameObject.SetActive(false);
				}


				// The first event is flipped 180 degrees and later events alternate. A chunk
				// follows the same state: event 1's chunk moves 0.6 up and turns -11 degrees,
				// while event 4's moves 0.6 down and turns +11.
				if(flipped == true) {
					if(timelineObj) {
						timelineObj.transform.localPosition -= new Vector3(0, 0.6f, 0);
						timelineObj.transform.localEulerAngles += new Vector3(0, 0, 11);
					}
					flipped = false;
				}
				else {
					eventObj.transform.localEulerAngles += new Vector3(0, 0, 180);
					if(timelineObj) {
						timelineObj.transform.localPosition += new Vector3(0, 0.6f, 0);
						timelineObj.transform.localEulerAngles -= new Vector3(0, 0, 11);
					}

					RectTransform graphicFlip = panel.Graphic;
					graphicFlip.localEulerAngles = graphicFlip.localEulerAngles + new Vector3(0, 0, 180);
					RectTransform textFlip = panel.TextBox;
					textFlip.localEulerAngles = textFlip.localEulerAngles + new Vector3(0, 0, 180);
					RectTransform dayFlip = panel.DayBox;
					dayFlip.localEulerAngles = dayFlip.localEulerAngles + new Vector3(0, 0, 180);

					flipped = true;
				}
				newDay = false;
			}
		}

		// endPos still holds the last panel's unadjusted position, so the continue button goes 3
		// units past it.
		endPos += new Vector3(3.0f, 0, 0);
		if(ContinueButton != null) {
			ContinueButton.transform.position = endPos;
		}
		int totalAdaptionChunk = 3;
		// Two units per event plus 3 extra, so 5 events make the panel 13 wide.
		TimelineScrollPanel.sizeDelta = new Vector2((totalEvents * 2) + totalAdaptionChunk, TimelineScrollPanel.sizeDelta.y);
		SetAlTimelineImmediately();

		Debug.Log("Infographic Panel Pos X:" + TimelineScrollPanel.anchoredPosition.x + ", sizex:" + TimelineScrollPanel.sizeDelta.x + ", localx:" + TimelineScrollPanel.localScale.x);
		// The right edge of the scroll panel in its parent's units. The continue button sits 200
		// beyond it, and the scroll limit is the negative of that edge minus 200.
		float maxPosX = TimelineScrollPanel.anchoredPosition.x + (TimelineScrollPanel.sizeDelta.x * TimelineScrollPanel.localScale.x);
		this.continueBtnRectTransform.anchoredPosition = new Vector2(maxPosX + 200, 0);
		summaryController.SetMaxScrollXPos(-(maxPosX - 200));

	}

	public void PickTextbox(EventPanel panel) {

		//switch spriteslot, change size

		string textBoxPath = string.Empty;
		// The height is truncated to an int. Exactly 46, 92 and 138 pick boxes 1 to 3, and any
		// other height takes TextBox3.
		switch ((int)panel.EventText.preferredHeight)
		{
		case 46:
			textBoxPath = "TextBox1";
			break;
		case 92:
			textBoxPath = "TextBox2";
			break;
		case 138:
			textBoxPath = "TextBox3";
			break;
		default:
			textBoxPath = "TextBox3";
			break;
		}

		panel.TextBoxIcon.sprite = Resources.Load<Sprite>("StatsGraphicsTextboxes/" + textBoxPath);

		// The sprite's pixel size divided by 64 gives the box size, so a 256 by 128 sprite makes
		// it 4 by 2.
		panel.TextBox.sizeDelta = new Vector2(panel.TextBoxIcon.sprite.rect.width / 64, panel.TextBoxIcon.sprite.rect.height / 64);

	}

	public void PickIcon(EventPanel panel, string iconName) {

		//switch sprite, change size

		if(string.IsNullOrEmpty(iconName)) {
			iconName = "x_mark_icon";
		}
		panel.EventIcon.sprite = Resources.Load<Sprite>("StatsGraphics/" + iconName);
		panel.EventIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(panel.EventIcon.sprite.rect.width / 64, panel.EventIcon.sprite.rect.height / 64);

	}

	private void SetAlTimelineImmediately() {
		float timelineScaleFactor = 6.2f;

		for(int i = 0 ; i < TimelineChunks.Count ; i++) {

			Vector3 timelineScale;
			// Chunk i starts at event 3i+1, and from index (total-3)/3 on its length is 6.2/3 per
			// event after its start. With 8 events, chunk 2 starts at event 7 and gets about 2.07,
			// while chunks 0 and 1 get the full 6.2.
			if(i >= (totalEvents - 3f) / 3f) {
				timelineScale = new Vector3(timelineScaleFactor / 3f * (totalEvents - i * 3 - 1), 0.2f, 1.0f);
			}
			else {
				timelineScale = new Vector3(timelineScaleFactor, 0.2f, 1.0f);
			}

			TimelineChunks[i].transform.localScale = timelineScale;
		}
	}

	/// <summary>
	/// Applies the same lengths as SetAlTimelineImmediately, but after a 0.5 second pause it tweens
	/// each chunk over 0.36 seconds, one after another.
	/// </summary>
	private IEnumerator ExtendTimeline() {

		yield return new WaitForSeconds(0.5f);

		float timelineScaleFactor = 6.2f;

		for(int i = 0 ; i < TimelineChunks.Count ; i++) {

			Vector3 timelineScale;
			if(i >= (totalEvents - 3f) / 3f) {
				timelineScale = new Vector3(timelineScaleFactor / 3f * (totalEvents - i * 3 - 1), 0.2f, 1.0f);
				Debug.Log("timeline scale" + i);
			}
			else {
				timelineScale = new Vector3(timelineScaleFactor, 0.2f, 1.0f);
				Debug.Log("timeline scale" + i);
			}

			ScaleTweenProperty scaleProperty = new ScaleTweenProperty(timelineScale, false);
			GoTweenConfig config = new GoTweenConfig();
			config.addTweenProperty(scaleProperty);
			// create the tween
			GoTween tween = new GoTween(TimelineChunks[i].transform, 0.36f, config);
			// start it
			Go.addTween(tween);
			yield return new WaitForSeconds(0.36f);
		}
	}

	/// <summary>
	/// Fires each panel's Pop animator trigger in list order, 0.12 seconds apart, after a 0.5
	/// second pause.
	/// </summary>
	private IEnumerator PopEvents() {

		yield return new WaitForSeconds(0.5f);

		for(int i = 0 ; i < EventPanels.Count ; i++) {

			EventPanels[i].GetComponent<Animator>().SetTrigger("Pop");


			yield return new WaitForSeconds(0.12f);

		}
	}
}
