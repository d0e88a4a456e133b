/*
 * Tests the ending by driving GameSession scripts and reading what they print and what the scenes
 * hold: the Summary board, the credits, the menu's one-time notice, day rewind, and which
 * clippings and events a story's variables allow. Some tests play there from the title. Others
 * construct GameSession(false) and write a save or settings file into the session's data folder
 * before PlayerLoop.LoadFirstScene, so the game reads it at startup. LeaveGameAt skips play: it
 * builds the end-of-game state and loads Summary directly. The helpers turn output and scene
 * objects into strings and numbers the assertions compare.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The ending: the summary board after EndGame, the credits after it, and the way back to the menu.</summary>
	public class EndingTests
	{
		// From the title to a new game of the story selected on the passports screen.
		private const string NewGame = "wait 4\npress Return\nwait 1\npress DownArrow\npress Return\nwait 3\n";
		/// <summary>
		/// One more DownArrow than NewGame before Return, so the passports screen's next entry is
		/// chosen; the continuing test uses it on a save it wrote itself.
		/// </summary>
		private const string ContinueGame = "wait 4\npress Return\nwait 1\npress DownArrow\npress DownArrow\npress Return\nwait 3\n";

		/// <summary>
		/// RemoveEmptyEntries drops the empty piece before the first marker, so "scene:
		/// Summary…scene: Credits…" gives ["Summary…", "Credits…"]: element n is the nth printed
		/// screen.
		/// </summary>
		private static string[] Screens(string output)
		{
			return output.Split("scene: ", StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// One entry per BoneAnimation under "Survivors", joined by " | ": the material name, each
		/// swapped texture as " key&gt;value" sorted by key so the text doesn't depend on
		/// dictionary order, then " injured" if the animation controller says so.
		/// </summary>
		private static string Survivors()
		{
			return string.Join(" | ", GameObject.Find("Survivors").GetComponentsInChildren<SmoothMoves.BoneAnimation>().Select(b => b.GetComponent<Renderer>().material.name
				+ string.Concat(b.swappedTextures.OrderBy(p => p.Key).Select(p => " " + p.Key + ">" + p.Value))
				+ (b.GetComponent<CharacterAnimationController>().IsInjured ? " injured" : "")));
		}

		/// <summary>
		/// Split yields one more piece than there are matches: "aXbXc" split at "X" is three
		/// pieces, two matches.
		/// </summary>
		private static int Count(string shown, string text)
		{
			return shown.Split(text).Length - 1;
		}

		/// <summary>
		/// Scrolling right moves the board left, so this x falls below 0.
		/// </summary>
		private static float BoardX()
		{
			return GameObject.Find("Board").GetComponent<RectTransform>().anchoredPosition.x;
		}

		// What GameLogic leaves in GlobalStorage when the game ends: the story's variables and situations.
		private static void LeaveGameAt(StoryManager.StoryTypes story, params string[] trueVariables)
		{
			GameLogic.SetupFromMainMenu(GameLogic.GameLoadTypes.NewGameFromMenu, story);
			VariableSystem variables = new VariableSystem(story, true);
			GlobalStorage.Instance.WorldData.SetVariableSystem(variables);
			variables.SetupConditionalListeners();
			// Variables not named keep their defaults; the clipping test relies on an unset one
			// failing its condition.
			foreach (string name in trueVariables)
			{
				variables.GetVariableByIndex(name).SetValBoolean(true);
			}
			// The same SituationSystem goes to both the new controller and WorldData.
			SituationSystem situations = new SituationSystem(story);
			GlobalStorage.Instance.SetSitutationController(new SituationController(situations, GlobalStorage.Instance.WorldData));
			GlobalStorage.Instance.WorldData.SetSituationSystem(situations);
			Application.LoadLevel("Summary");
		}

		[Fact]
		public void EndGameCapturesTheLastFrameAndLaysOutTheBoardOfThatPlaythrough()
		{
			using (GameSession s = new GameSession())
			{
				// Every answer is the first (helping George, then Jolene); the last line closed ends the game.
				string play = NewGame + string.Concat(Enumerable.Repeat("press Return\nwait 2\n", 10));
				// Return while the camera still zooms out is ignored.
				string[] shown = Screens(s.Run(play + "press Return\nwait 1\nscreen\nwait 6\nscreen"));
				Assert.StartsWith("Summary", shown[0]);
				Assert.DoesNotContain("Continue", shown[0]);
				// GameSession's constructor nulls the static capture, so the texture being that
				// same object shows EndGame captured it in this run.
				RawImage capture = GameObject.Find("RescueCapture").GetComponent<RawImage>();
				Assert.NotNull(capture.texture);
				Assert.Same(GameLogic.newspaperClippingEndingCapture, capture.texture);
				Assert.Contains("text Title: Castaways Found Alive", shown[1]);
				Assert.Contains("text Headline: STORM SURVIVORS HOME AT LAST", shown[1]);
				Assert.Contains("text Name: George Brandt\ntext Title: Mended the roof", shown[1]);
				Assert.Contains("text Title: Helping Hand", shown[1]);
				Assert.Contains("text Title: A Friend In Need", shown[1]);
				Assert.Contains("text EventText: Rita helped Jolene.", shown[1]);
				Assert.DoesNotContain("DECEASED", shown[1]);
				Assert.Contains("text ContinueText: Continue", shown[1]);
				// The save records Summary as its situation; the continuing test writes a save of
				// that form by hand.
				Assert.Contains("value=\"Summary\"", File.ReadAllText(Path.Combine(s.DataPath, "RitaStorySave.xml")));

				// The board scrolls right as far as its last clipping and no further, and back to its start.
				s.Run("hold RightArrow 8");
				// Eight seconds reach the end; two more leaving x unchanged shows the scroll stops
				// at the last clipping.
				float end = BoardX();
				s.Run("hold RightArrow 2");
				Assert.True(end < 0f);
				Assert.Equal(end, BoardX());
				s.Run("hold LeftArrow 8");
				Assert.Equal(0f, BoardX());
				// Plain Split keeps the empty piece before the first "scene: ", so index 1 is the
				// first screen.
				Assert.StartsWith("Credits", s.Run("press Return\nwait 1\nscreen").Split("scene: ")[1]);
			}
		}

		[Fact]
		public void ContinuingASummarySaveShowsTheBoardThenTheCreditsThenTheDayRewindNoticeOnce()
		{
			// Without loading the first scene, so the save below is on disk before the game
			// starts.
			using (GameSession s = new GameSession(false))
			{
				File.WriteAllText(Path.Combine(s.DataPath, "RitaStorySave.xml"), "<SaveData><SavedVariables>"
					+ "<SaveVariableState name=\"ActiveStoryIndex\" value=\"0\"/><SaveVariableState name=\"DayNum\" value=\"2\"/>"
					+ "<SaveVariableState name=\"ActiveSituationName\" value=\"Summary\"/><SaveVariableState name=\"GeorgeIsDead\" value=\"True\"/>"
					+ "</SavedVariables></SaveData>");
				PlayerLoop.LoadFirstScene();
				string board = s.Run(ContinueGame + "screen");
				// No capture: the board shows at once, with the rescue clipping's own image.
				Assert.StartsWith("scene: Summary", board);
				Assert.Contains("text ContinueText: Continue", board);
				Assert.Null(GameObject.Find("RescueCapture").GetComponent<RawImage>().texture);
				// The board text still begins with "scene: ", so Screens makes it element 0; the
				// three later screens follow as 1 to 3.
				string[] shown = Screens(board + s.Run("press Return\nwait 1\nhold DownArrow 5\nscreen\npress Escape\nwait 1\nscreen\npress Return\nwait 1\nscreen"));
				// Only GeorgeIsDead is set in the save, so exactly one survivor is marked.
				Assert.Equal(1, Count(shown[0], "text Deceased: DECEASED"));
				Assert.StartsWith("Credits", shown[1]);
				Assert.Contains("text GameCompleteMessage: Thank you for playing!", shown[1]);
				Assert.StartsWith("MainMenu", shown[2]);
				Assert.Contains("Day rewind unlocked!", shown[2]);
				Assert.DoesNotContain("text Play", shown[2]);
				Assert.Contains("text Play: Play", shown[3]);
				// Leaving the credits again shows the title without the notice.
				Application.LoadLevel("Credits");
				string again = s.Run("wait 1\npress Escape\nwait 1\nscreen");
				Assert.DoesNotContain("Day rewind unlocked!", again);
				Assert.Contains("text Play: Play", again);
			}
		}

		[Fact]
		public void DayRewindStepsThroughTheSavedDaysAndRestartsTheStoryFromTheChosenOne()
		{
			using (GameSession s = new GameSession(false))
			{
				// Written before the first scene loads, so the settings are read at startup.
				File.WriteAllText(GameSession.SettingsFile, "<SettingData><SavedSettings>"
					+ "<SettingState key=\"mainStoryCompleted\" valueTypeStr=\"System.Boolean\" value=\"True\"/></SavedSettings></SettingData>");
				string day2 = "<SaveVariableState name=\"ActiveStoryIndex\" value=\"0\"/><SaveVariableState name=\"DayNum\" value=\"2\"/>"
					+ "<SaveVariableState name=\"ActiveSituationName\" value=\"day2_start\"/><SaveVariableState name=\"JoleneIsDead\" value=\"True\"/>"
					+ "<SaveVariableState name=\"SteveIsDead\" value=\"True\"/>";
				// The current state sits at Summary, while SavedDays keeps day 2's start state,
				// with Jolene and Steve dead, to rewind to.
				File.WriteAllText(Path.Combine(s.DataPath, "RitaStorySave.xml"), "<SaveData><SavedVariables>" + day2.Replace("day2_start", "Summary")
					+ "</SavedVariables><SavedDays><SaveDayStartVariableState dayNum=\"2\"><SavedVariables>" + day2
					+ "</SavedVariables></SaveDayStartVariableState></SavedDays></SaveData>");
				PlayerLoop.LoadFirstScene();
				// Three DownArrows from the passports screen reach day rewind in this menu.
				string toDayRewind = "press DownArrow\npress DownArrow\npress DownArrow\npress Return\nwait 1\n";
				// Right past the last day and Left past the first change nothing; Escape goes back to the passports.
				string shownDays = s.Run("wait 4\npress Return\nwait 1\n" + toDayRewind + "press RightArrow\nwait 0.5\nscreen\n");
				// Each day's survivors: alive or dead (the material), the textures their injuries or death swap, and injured.
				Assert.Equal("Rita (Instance) | George (Instance) george_leg_left_default>george_leg_left_bandaged injured"
					+ " | Jolene_DeadTransparent jolene_eyes_normal>jolene_eyes_dead | Steve_DeadTransparent steve_eyes_normal>steve_eyes_dead | Teddy (Instance) | Garrett (Instance)", Survivors());
				shownDays += s.Run("press LeftArrow\npress LeftArrow\nwait 0.5\nscreen\n");
				Assert.Equal("Rita (Instance) | George (Instance) george_head_default>george_head_bruised injured"
					+ " | Jolene (Instance) jolene_eyes_normal>jolene_eyes_normal_1 | Steve (Instance) | Teddy (Instance) | Garrett (Instance)", Survivors());
				// shownDays already holds two screens (after RightArrow, after the two
				// LeftArrows), so these run on as screens 2 to 4.
				string[] shown = Screens(shownDays + s.Run("press Escape\nwait 1\nscreen\n" + toDayRewind
					+ "press LeftArrow\nwait 0.5\npress Return\nwait 0.5\nscreen\npress LeftArrow\npress Return\nwait 3\nscreen"));
				Assert.Contains("selected: DayNumButton2", shown[0]);
				Assert.Contains("selected: DayNumButton1", shown[1]);
				Assert.Contains("text PassportsScreen: Choose a passport", shown[2]);
				Assert.DoesNotContain("Rewind to which day?", shown[2]);
				Assert.Contains("text DayRewindWarningScreen: Rewind to this day? The days after it are lost.", shown[3]);
				// Day 1 is a new game: the save loses its days and the story starts over.
				Assert.StartsWith("Game", shown[4]);
				Assert.Contains("Morning, Rita. The roof leaked all night.", shown[4]);
				// After choosing day 1, no saved day 2 remains in the file.
				Assert.DoesNotContain("dayNum=\"2\"", File.ReadAllText(Path.Combine(s.DataPath, "RitaStorySave.xml")));
			}
		}

		[Fact]
		public void ClippingsAndEventsShowOnlyWhereTheirConditionsHold()
		{
			using (GameSession s = new GameSession(false))
			{
				// Only these two variables are true; the rest stay unset.
				LeaveGameAt(StoryManager.StoryTypes.RitaStory, "Helped_George", "GeorgeIsDead");
				string shown = s.Run("wait 1\nscreen");
				// The first clipping of a group whose condition holds is the one shown; an unset variable fails its condition.
				Assert.Contains("text Title: Helping Hand", shown);
				Assert.DoesNotContain("Left To Fend Alone", shown);
				Assert.DoesNotContain("A Friend In Need", shown);
				Assert.Contains("text Name: George Brandt\ntext Title: Mended the roof\ntext Deceased: DECEASED", shown);
				Assert.Equal(1, Count(shown, "DECEASED"));
				Assert.Contains("text EventText: Rita helped George.", shown);
				Assert.DoesNotContain("Rita helped Jolene.", shown);
				// Only a day's first event carries its day label.
				Assert.Contains("text DayText: Day 1\ntext EventText: Rita helped George.\ntext EventText: A boat took everyone home.\ntext DayText: Day 2", shown);
			}
			// A second session in the same test; disposing the first reset the engine and deleted
			// its data folder.
			using (GameSession s = new GameSession(false))
			{
				// Staying on the island drops the rescue and marks every survivor on the front page dead.
				LeaveGameAt(StoryManager.StoryTypes.RitaStory, "AbandonedVillage_StayedOnIsland");
				string shown = s.Run("wait 1\nscreen");
				Assert.Contains("text Headline: STAYED BEHIND", shown);
				Assert.DoesNotContain("Castaways Found Alive", shown);
				Assert.Equal(6, Count(shown, "text Deceased: DECEASED"));
			}
		}

		[Fact]
		public void TheInfographicShowsTheEndingStorysOwnEvents()
		{
			using (GameSession s = new GameSession(false))
			{
				// No variables are set: the infographic should come from IndieIslandStory's own
				// events.
				LeaveGameAt(StoryManager.StoryTypes.IndieIslandStory);
				string shown = s.Run("wait 1\nscreen");
				Assert.Contains("text Headline: TWO HOME FROM THE ISLAND", shown);
				Assert.Contains("text EventText: Rita and Teddy washed up on the island.\ntext DayText: Day 1", shown);
				Assert.Contains("text EventText: A ferry picked them up.\ntext DayText: Day 2", shown);
				Assert.DoesNotContain("The plane came down", shown);
				// The log must hold no line starting with "Error".
				Assert.DoesNotContain(s.Log, l => l.StartsWith("Error"));
			}
		}

		[Fact]
		public void ClippingTurnsAroundItsCentreWhateverItsPivot()
		{
			using (GameSession s = new GameSession(false))
			{
				RectTransform rect = new GameObject("Clipping").AddComponent<RectTransform>();
				// With the pivot at the top-left and a 300×100 size, the local point (150, −50) is
				// the rectangle's centre: 150 right of the left edge, 50 down from the top.
				rect.pivot = new Vector2(0f, 1f);
				rect.sizeDelta = new Vector2(300f, 100f);
				Vector3 centre = rect.TransformPoint(new Vector3(150f, -50f, 0f));
				rect.gameObject.AddComponent<NewspaperClippingContainer>().RotateClipAroundCenter(10f);
				Assert.Equal(10f, rect.localEulerAngles.z, 3);
				// Turning by 10° must leave that centre within 0.01 of its world position, though
				// the pivot is a corner.
				Assert.True(Vector3.Distance(centre, rect.TransformPoint(new Vector3(150f, -50f, 0f))) < 0.01f);
			}
		}
	}
}
