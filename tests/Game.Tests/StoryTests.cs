using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Game scene's situations and conversations, started as the main menu starts them.</summary>
	public class StoryTests
	{
		// George's question, then the answer picked with the keys given, then that answer's line closed.
		internal const string AnswerGeorge = "wait 3\npress Return\nwait 1\n{0}press Return\nwait 2\npress Return\nwait 2\n";

		// What the main menu does for New Game and Continue.
		internal static string StartFromMenu(GameSession session, GameLogic.GameLoadTypes type, string script)
		{
			GameLogic.SetupFromMainMenu(type, StoryManager.StoryTypes.RitaStory);
			Application.LoadLevel("Game");
			return session.Run(script);
		}

		[Fact]
		public void RuleGotoAndCheckpointRunAndContinueResumesAtTheCheckpoint()
		{
			using (GameSession session = new GameSession(false))
			{
				string shown = StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, string.Format(AnswerGeorge, "") + "screen");
				// The rule took its if branch on the situation variable, the checkpoint was saved, and day1_end started.
				Assert.True(GlobalStorage.Instance.WorldData.SituationSystem.GetSituationVariableByIndex("RoofFixed").GetValBoolean());
				Assert.Contains(session.Log, l => l.Contains("The roof is fixed."));
				Assert.Equal("day1_end", SituationController.currBaseSituation.ID);
				Assert.Contains("text DialogText: George says the roof is fixed. Thanks for helping him.", shown);
				string save = File.ReadAllText(Path.Combine(session.DataPath, "RitaStorySave.xml"));
				Assert.Contains("day1_start", save);
				Assert.Contains("<SaveVariableState name=\"StartingBuildNumber\" value=\"1\" />", save);

				// A reload from the save, in a game the menu started new, restores the checkpoint too.
				Object.FindObjectOfType<GameLogic>().reloadFromSaveStateOnLateUpdate = true;
				Assert.Contains("text DialogText: George says the roof is fixed.", session.Run("wait 3\nscreen"));

				session.Run("press Escape\nwait 0.5\nclick QuitToMenu\nwait 1");
				shown = StartFromMenu(session, GameLogic.GameLoadTypes.ContinueGameFromMenu, "wait 3\nscreen");
				// Resumed at the checkpoint module with the saved answer, not at George's question.
				Assert.Contains("text DialogText: George says the roof is fixed. Thanks for helping him.", shown);
				Assert.DoesNotContain("Can you help me patch it?", shown);
			}
		}

		[Fact]
		public void DialogBubbleShowsTheSpeakerAndTheOptionsBubbleTakesTheHighlightedChoice()
		{
			using (GameSession session = new GameSession(false))
			{
				string shown = StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 3\nscreen");
				Assert.Contains("text DialogText: Morning, Rita. The roof leaked all night. Can you help me patch it?", shown);
				Assert.Contains("text ActorName: George", shown);

				shown = session.Run("press Return\nwait 1\nscreen");
				Assert.Contains("text Option1: Of course.", shown);
				Assert.Contains("text Option2: Not right now.", shown);
				Assert.DoesNotContain("text DialogText", shown);

				// Up from the first choice wraps round to the last; a click on it while the pick is pending adds nothing.
				shown = session.Run("press UpArrow\nwait 0.2\npress Return\nclick Option2\nwait 2\nscreen");
				Assert.Contains("text DialogText: Not right now, I have to find water first.", shown);
				Assert.Contains("text ActorName: Rita", shown);
				Assert.DoesNotContain("text Option", shown);
			}
		}

		[Fact]
		public void RefusingTakesTheRulesElseBranchIntoRain()
		{
			using (GameSession session = new GameSession(false))
			{
				string shown = StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, string.Format(AnswerGeorge, "press DownArrow\nwait 0.2\n") + "screen");
				Assert.False(GlobalStorage.Instance.WorldData.SituationSystem.GetSituationVariableByIndex("RoofFixed").GetValBoolean());
				// A side that can't be read, here a float, makes the condition false.
				Assert.False(ScriptEvaluator.EvaluateConditions("SituationVariable[\"RoofFixed\"] == 0.5"));
				Assert.Equal(WeatherManager.WeatherTypes.Rain, WeatherManager.WeatherType);
				Assert.Contains("text DialogText: The roof still leaks, and now the rain has started.", shown);
			}
		}

		[Fact]
		public void TalkingToASurvivorStartsTheConversationTheSituationGaveHer()
		{
			using (GameSession session = new GameSession(false))
			{
				StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, string.Format(AnswerGeorge, "") + "press Return\nwait 2");
				InteractArrow arrow = Object.FindObjectsOfType<InteractArrow>().Single(a => a.AttachedTo != null);
				Assert.Equal("Jolene", arrow.AttachedTo.name);
				Assert.True(arrow.talkObject.gameObject.activeSelf);

				string shown = session.Run("press Return\nwait 2\nscreen");
				Assert.Contains("text DialogText: Rita, I couldn't sleep. Every noise sounds like the water rising. Will you sit with me a while?", shown);
				Assert.Contains("text ActorName: Jolene", shown);
				Assert.False(arrow.talkObject.gameObject.activeSelf);
			}
		}
	}
}
