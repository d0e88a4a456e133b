using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The situation actions: day 2's wreck as the player walks in, and the situations that run every game event and the gotos.</summary>
	public class SituationActionTests
	{
		static SurvivorController Survivor(string name)
		{
			return GameObject.Find(name).GetComponent<SurvivorController>();
		}

		static bool Guided(string target)
		{
			return UIManager.instance.guideArrows.Any(g => g.TargetName == target);
		}

		// A new game at George's question once day 1 has faded in, then the situation started as a goto starts one.
		static string StartSituation(GameSession s, string id, string script)
		{
			s.Run("wait 4\npress Return\nwait 1\nclick NewGame\nwait 7");
			GlobalStorage.Instance.SitutationController.StartSituation(id, false);
			return s.Run(script);
		}

		[Fact]
		public void TheWreckPlaysOutAsRitaWalksInAndGeorgeAndSteveHelp()
		{
			using (GameSession s = new GameSession())
			{
				// Day 2 starts black at six in the morning, its number showing, with the guide pointing to the wreck.
				string shown = s.Run(ConversationTests.ToDayTwo + "screen");
				Assert.Contains("text DayCounter: Day 2", shown);
				Assert.Equal(1f, UIManager.instance.FullscreenMessage.BackgroundMat.color.a);
				Assert.InRange(GameTimeManager.GameTimeElapsed.TotalHours % 24, 6, 6.5);
				Assert.True(Guided("wreck"));
				Assert.Equal(MovementController.MovementPhases.GoToTargetContinuous, Survivor("Steve").MovementPhase);

				// Walking in: the guide goes, Steve stops where he is, the camera pans over, George sets off a second later.
				s.Run("hold RightArrow 5");
				Assert.False(Guided("wreck"));
				Assert.False(Survivor("Steve").IsMovementEnabled);
				Assert.InRange(Survivor("Steve").transform.position.x, 34f, 38f);
				Assert.Equal(36f, Survivor("George").transform.position.x, 1);
				s.Run("wait 1");
				Assert.Equal(42f, GlobalStorage.Instance.WorldData.MainCameraController.transform.position.x, 3);

				// George walks up beside Rita, gasping halfway, and turns to her.
				s.Run("wait 3");
				SurvivorController george = Survivor("George");
				Assert.Equal(41f, george.transform.position.x, 2);
				Assert.Equal(0f, george.transform.position.z, 2);
				Assert.True(george.GetComponentInChildren<SmoothMoves.BoneAnimation>()["George_surprised"].time > 0f);
				Assert.True(george.FacingLeft);

				// Rita jumps clear before the timer, with the keys; then the mast creaks and falls in slow motion.
				shown = s.Run("press Return\nwait 1\npress Return\nwait 1\npress DownArrow\nwait 0.2\npress Return\nwait 1.5\nscreen\npress Return\nwait 0.5");
				Assert.Contains("text DialogText: Whoa! That was close.", shown);
				Assert.Equal(0.12f, Time.timeScale, 3);
				Assert.Equal("mastCreak", GameObject.Find("Mast").GetComponentInChildren<AudioSourceHelper>().Clip.name);

				// Down: the chest it held lands beside it and George opens it.
				s.Run("wait 2");
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal(80f, GameObject.Find("Mast").transform.eulerAngles.z, 1);
				GameObject chest = GameObject.Find("Chest");
				Assert.Equal(41f, chest.transform.position.x, 3);
				Assert.True(chest.GetComponent<InspectInteractable>().enabled);

				// Once Rita has looked inside, Steve comes over and carries it, following Rita again.
				s.Run("press Return\nwait 1\npress Return\nwait 3");
				Assert.Same(Survivor("Steve").DefaultMountTransform, chest.transform.parent);
				Assert.False(chest.GetComponent<InspectInteractable>().enabled);
				Assert.Contains("NO LONGER EXISTS", s.Log);
				Assert.Equal(MovementController.MovementPhases.GoToTargetContinuous, Survivor("Steve").MovementPhase);
			}
		}

		[Fact]
		public void EveryGameEventRunsAndTheFadesChainToTheGameOverMessage()
		{
			using (GameSession s = new GameSession())
			{
				string shown = StartSituation(s, "gameevents", "wait 0.2\nscreen");
				Assert.DoesNotContain("DialogText", shown);
				Camera camera = Camera.main;
				Assert.True(camera.GetComponent<TwirlEffect>().enabled);
				Assert.True(camera.GetComponent<MotionBlur>().enabled && camera.GetComponent<MotionBlur>().extraBlur);
				Assert.NotNull(GameObject.Find("Lightning"));
				Assert.NotNull(GameObject.Find("Fire"));
				Assert.StartsWith("mastFrozen", GameObject.Find("Mast").transform.Find("mast").GetComponent<Renderer>().materials[0].name);
				Assert.Contains(s.Log, l => l.Contains("PlaySound not implemented"));
				Assert.DoesNotContain(s.Log, l => l.Contains("skeleton"));
				Assert.Contains(GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("CatName").GetValText(), new[] { "Taswell", "Maladroite", "Kai", "Ingrid", "Doby", "Bmac", "Bruce" });

				// Black in 1.5 s: the effects end and the torch goes out; clear 1.5 s later, then slowly black again.
				FullscreenMessage message = UIManager.instance.FullscreenMessage;
				s.Run("wait 1.5");
				Assert.False(camera.GetComponent<TwirlEffect>().enabled);
				Assert.False(camera.GetComponent<MotionBlur>().enabled);
				Assert.Null(GameObject.Find("Fire"));
				Assert.Equal(1f, message.BackgroundMat.color.a, 3);
				s.Run("wait 1.6");
				Assert.Equal(0f, message.BackgroundMat.color.a, 3);

				// Action is ignored until the message offers the way back to the title.
				shown = s.Run("wait 3.5\npress Return\nwait 0.5\nscreen");
				Assert.Contains("text DayCounter: Rita did not survive the storm.", shown);
				Assert.DoesNotContain("Press action", shown);
				shown = s.Run("wait 3\nscreen\npress Return\nwait 2\nscreen");
				Assert.Contains("Press action to return to title screen", shown);
				Assert.Contains("scene: MainMenu", shown);
			}
		}

		[Fact]
		public void AGotoToASituationWaitsForTheDelayedGotoAndARemovedEventStaysQuiet()
		{
			using (GameSession s = new GameSession())
			{
				StartSituation(s, "gotos", "wait 0.5");
				Assert.Contains("Debug Log Action: Changed (first): brace", s.Log);
				Assert.DoesNotContain(s.Log, l => l.Contains("removed event ran"));
				Assert.Contains(s.Log, l => l.Contains("Can't link to day2_start yet"));
				Assert.Equal("gotos", SituationController.currBaseSituation.ID);

				s.Run("wait 1");
				Assert.Contains("Debug Log Action: Later: brace", s.Log);
				Assert.Equal("day2_start", SituationController.currBaseSituation.ID);
			}
		}

		[Fact]
		public void ASituationsGroupComesBackOnAfterASituationWithoutOne()
		{
			using (GameSession s = new GameSession(false))
			{
				GameObject specifics = new GameObject("Specifics");
				GameObject day1 = new GameObject("day1", typeof(SituationSpecificGroup));
				day1.transform.parent = specifics.transform;
				SituationSpecificsManager manager = specifics.AddComponent<SituationSpecificsManager>();
				manager.SetActiveSituation("day1_start");
				manager.SetActiveSituation("gotos");
				Assert.False(day1.activeSelf);
				manager.SetActiveSituation("day1_start");
				Assert.True(day1.activeSelf);
			}
		}

		[Fact]
		public void ActionsOnTargetsThatLackWhatTheyNeedDoTheRestAndGoOn()
		{
			using (GameSession s = new GameSession())
			{
				StartSituation(s, "actions", "wait 2");
				Assert.Contains("Debug Log Action: Ran through", s.Log);
				Assert.Equal(CharacterAnimationController.MainAnimationStates.Sitting, GameObject.Find("Boar").GetComponent<MovementComplexController>().CharacterAnimController.MainAnimationState);
				Assert.Equal(-1, Survivor("George").InteractableObj.ConversationID);
				Assert.True(GameObject.Find("Crate").transform.Find("GroundPoint").gameObject.activeSelf);
				Assert.Equal(1f, Survivor("Steve").transform.position.x, 3);
				// Only the dialogs' closing, not the fade's, completes the first game event.
				Assert.DoesNotContain(s.Log, l => l.Contains("closed again"));
			}
		}
	}
}
