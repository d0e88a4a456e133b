/*
 * Builds the summary scene in code. It sets up an orthographic camera, a one-track AudioManager, a
 * 1280×720 canvas holding a cork board, and a NewspaperClippingController that receives every part
 * through chained Set calls. Templates for the clippings, cork pieces, timeline chunk and event
 * panel are created under one inactive holder, so none of them is shown. The rescue clipping,
 * front page, infographic and continue button are built on the board. The SummaryController and
 * InfographicBuilder share the continue button. Helper methods create each rect at a given size,
 * defaulting to 100 by 100.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Play.SceneKit;

namespace Play
{
	/// <summary>
	/// The ending's corkboard: the rescue clipping with the in-game capture, the clippings the data picks, the front
	/// page with a slot per survivor, the infographic and the continue button; the prefabs they copy sit under an
	/// inactive holder.
	/// </summary>
	public static class SummarySceneBuilder
	{
		// The survivors of both stories; the front page finds a slot by survivor ID.
		static readonly string[] Survivors = { "Rita", "George", "Jolene", "Steve", "Teddy", "Garrett" };

		public static void Build()
		{
			Camera camera = Add<Camera>("Main Camera");
			camera.tag = "MainCamera";
			camera.orthographic = true;
			// An orthographic size of 3.6 is half the view's height, so the camera shows 7.2 world
			// units from top to bottom.
			camera.orthographicSize = 3.6f;
			camera.gameObject.AddComponent<AudioListener>();
			// The music ID Summary is passed to the clipping controller below as well, so the
			// track it names is the one this list holds.
			AddAudioManager("Summary");

			// The holder is inactive, so every template under it stays hidden whatever its own
			// active flag is.
			Transform prefabs = Obj("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
			// Template sizes grow with type: small is 300×100, medium 400×140 and large 600×200.
			NewspaperClippingContainer[] clippings =
			{
				Clipping("small", NewspaperClippingContainer.SizeTypes.Small, 300, 100, prefabs),
				Clipping("medium", NewspaperClippingContainer.SizeTypes.Medium, 400, 140, prefabs),
				Clipping("large", NewspaperClippingContainer.SizeTypes.Large, 600, 200, prefabs),
			};

			// A null parent makes the canvas a root object.
			RectTransform canvas = Rect("Canvas", null, 1280, 720);
			canvas.gameObject.AddComponent<Canvas>();
			// The board matches the canvas at 1280×720 and is the container SummaryController
			// scrolls.
			RectTransform board = Rect("Board", canvas, 1280, 720);
			CorkBackgroundPlacer cork = Add<CorkBackgroundPlacer>("Cork", board);
			cork.corkContainer = cork.transform;
			cork.lampContainer = Obj("Lamps", board).transform;
			cork.bgMids = new[] { Add<Image>("CorkMid", prefabs).gameObject };
			cork.bgR = Add<Image>("CorkEnd", prefabs).gameObject;
			cork.lamp = Add<Image>("Lamp", prefabs).gameObject;

			Transform clippingContainer = Obj("Clippings", board).transform;
			// The rescue clipping is typed Large but sized 700×420, and it is kept out of the
			// template array.
			NewspaperClippingContainer rescue = Clipping("rescue", NewspaperClippingContainer.SizeTypes.Large, 700, 420, clippingContainer);
			RawImage capture = Add<RawImage>("RescueCapture", rescue.transform);
			capture.rectTransform.sizeDelta = new Vector2(700, 394);
			// Image is the child that Clipping made for imageContent, so one object serves as both
			// the image content and the no-rescue container. FindChild returns null if no child
			// has that name.
			Transform noRescue = rescue.transform.FindChild("Image");
			noRescue.gameObject.SetActive(false);

			NewspaperClippingFrontPageContainer frontPage = FrontPage(board);
			Button continueButton = Rect("ContinueButton", board, 200, 60).gameObject.AddComponent<Button>();
			Add<Text>("ContinueText", continueButton.transform).text = "Continue";
			SummaryController summary = Add<SummaryController>("Summary", canvas)
				.Set("scrollContainer", board)
				.Set("continueButton", continueButton.gameObject);
			// The continue button calls SummaryController.Continue. Its RectTransform is also
			// handed to both the infographic and the clipping controller.
			continueButton.onClick.AddListener(summary.Continue);
			// Built before the clipping controller so that the board's scroll limit, set last, is the clippings'.
			InfographicBuilder infographic = Infographic(board, prefabs, continueButton, summary);

			Add<NewspaperClippingController>("NewspaperClippingController")
				.Set("clippingContainer", clippingContainer)
				.Set("corkBackgroundPlacer", cork)
				.Set("clippings", clippings)
				.Set("primaryCamera", camera)
				.Set("musicID", "Summary")
				.Set("rescueNewspaperClipping", rescue)
				.Set("rescueNewspaperClippingRawImage", capture)
				.Set("noRescueClipImageContainer", noRescue)
				.Set("frontPageNewspaperClipping", frontPage)
				.Set("infographicBuilder", infographic)
				.Set("continueBtnRectTransform", continueButton.GetComponent<RectTransform>())
				.Set("summaryController", summary);
		}

		/// <summary>The scene's AudioManager, with one track in its music list.</summary>
		internal static void AddAudioManager(string musicID)
		{
			// The music ID and the file name are both set to the given ID, for example Summary.
			GameObject audio = Obj("AudioManager");
			GameMusicList list = audio.AddComponent<GameMusicList>();
			list.musicList = new[] { new MusicInfoObject().Set("musicID", musicID).Set("musicFileName", musicID) };
			audio.AddComponent<AudioManager>().gameMusicList = list;
		}

		internal static RectTransform Rect(string name, Transform parent, float width = 100, float height = 100)
		{
			// Adding a RectTransform replaces the object's Transform. Width and height default to
			// 100.
			RectTransform rect = Obj(name, parent).AddComponent<RectTransform>();
			rect.sizeDelta = new Vector2(width, height);
			return rect;
		}

		static NewspaperClippingContainer Clipping(string typeID, NewspaperClippingContainer.SizeTypes size, float width, float height, Transform parent)
		{
			// Each clipping root is named typeID plus Clipping, for example smallClipping, and
			// gets Title, Body and Image children.
			RectTransform root = Rect(typeID + "Clipping", parent, width, height);
			return root.gameObject.AddComponent<NewspaperClippingContainer>()
				.Set("typeID", typeID)
				.Set("sizeType", size)
				.Set("titleTextMesh", Add<TextMeshPro>("Title", root))
				.Set("bodyTextMesh", Add<TextMeshPro>("Body", root))
				.Set("imageContent", Add<Image>("Image", root));
		}

		static NewspaperClippingFrontPageContainer FrontPage(Transform board)
		{
			RectTransform page = Rect("FrontPage", board, 600, 700);
			// Each survivor gets a child slot named after them, holding Name, Title, Portrait and
			// a hidden DECEASED text.
			foreach (string survivor in Survivors)
			{
				Transform slot = Obj(survivor, page).transform;
				Add<TextMeshPro>("Name", slot);
				Add<TextMeshPro>("Title", slot);
				Add<Image>("Portrait", slot);
				TextMeshPro deceased = Add<TextMeshPro>("Deceased", slot);
				deceased.text = "DECEASED";
				deceased.gameObject.SetActive(false);
			}
			// The front page's own headline, date, article and single weather icon are added after
			// the slots.
			return page.gameObject.AddComponent<NewspaperClippingFrontPageContainer>()
				.Set("headlineTextMesh", Add<TextMeshPro>("Headline", page))
				.Set("dateTextMesh", Add<TextMeshPro>("Date", page))
				.Set("bodyTextMesh", Add<TextMeshPro>("Article", page))
				.Set("weatherIcons", new[] { Add<Image>("Rain57", page).gameObject });
		}

		static InfographicBuilder Infographic(Transform board, Transform prefabs, Button continueButton, SummaryController summary)
		{
			RectTransform panel = Rect("Infographic", board, 800, 400);
			// The timeline starts 0 wide and 4 high. Its line and event parents take Rect's
			// 100×100 default.
			RectTransform timeline = Rect("Timeline", panel, 0, 4);
			InfographicBuilder builder = panel.gameObject.AddComponent<InfographicBuilder>()
				.Set("continueBtnRectTransform", continueButton.GetComponent<RectTransform>())
				.Set("summaryController", summary);
			// Both lists start empty.
			builder.EventPanels = new List<GameObject>();
			builder.TimelineChunks = new List<GameObject>();
			builder.TimelineBackgroundLineParent = Rect("TimelineLine", timeline);
			builder.TimelineParent = Rect("TimelineEvents", timeline);
			builder.TimelineScrollPanel = timeline;
			builder.DateText = Add<Text>("InfographicDate", panel);
			builder.ContinueButton = continueButton.gameObject;
			builder.TimelineChunkPrefab = Add<Image>("TimelineChunk", prefabs).gameObject;

			// The event panel template is 2×2 and sits under the inactive holder, with its text
			// box, graphic and day box as children.
			EventPanel eventPanel = Rect("EventPanel", prefabs, 2, 2).gameObject.AddComponent<EventPanel>();
			eventPanel.TextBox = Rect("TextBox", eventPanel.transform);
			eventPanel.TextBoxIcon = eventPanel.TextBox.gameObject.AddComponent<Image>();
			eventPanel.EventText = Add<Text>("EventText", eventPanel.TextBox);
			eventPanel.Graphic = Rect("Graphic", eventPanel.transform);
			eventPanel.EventIcon = Add<Image>("EventIcon", eventPanel.Graphic);
			eventPanel.DayBox = Rect("DayBox", eventPanel.transform);
			eventPanel.DayText = Add<Text>("DayText", eventPanel.DayBox);
			builder.EventPanelPrefab = eventPanel.gameObject;
			return builder;
		}
	}
}
