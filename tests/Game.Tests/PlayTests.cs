using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A day played from the menu: moving, the level's things, the fight, the clock, light and weather, and pause.</summary>
	public class PlayTests
	{
		// Day 1's two conversations, to the morning of day 2, when the player is free to roam.
		const string ToDay2 = "wait 3\npress Return\nwait 1\npress Return\nwait 2\npress Return\nwait 2\npress Return\nwait 2\n";

		static Transform Player
		{
			get { return GlobalStorage.Instance.WorldData.PlayerSurvivor.transform; }
		}

		static T Find<T>(string name) where T : Component
		{
			return GameObject.Find(name).GetComponent<T>();
		}

		static string Start(GameSession s, string script)
		{
			return StoryTests.StartFromMenu(s, GameLogic.GameLoadTypes.NewGameFromMenu, script);
		}

		[Fact]
		public void ArrowsAndWasdMoveThePlayerWithinTheCamerasGroundArea()
		{
			using (GameSession s = new GameSession(false))
			{
				Start(s, "wait 2\nhold D 1\nhold W 1");
				Assert.InRange(Player.position.x, 31.5f, 32.5f);
				Assert.InRange(Player.position.z, 1.5f, 2.5f);

				// Walking into the left edge stops half a unit inside it.
				s.Run("hold S 1\nhold LeftArrow 10");
				Rect bounds = GlobalStorage.Instance.WorldData.MainCameraController.GetCollisionCameraAreaBounds(Player.position);
				Assert.Equal(bounds.xMin + SurvivorController.AREA_BOUND_RIGHT_LEFT_BUFFER, Player.position.x, 1);
				Assert.InRange(Player.position.x, 17f, 18f);

				// With the view shifted after her, setting the shift's center offset again leaves it where it is.
				CameraController rig = GlobalStorage.Instance.WorldData.MainCameraController;
				rig.SetXAxisShiftMultipler(2f);
				s.Run("wait 2");
				Vector3 settled = rig.Cam.transform.position;
				rig.SetShiftCenterOffsetX(0f);
				s.Run("wait 2");
				Assert.Equal(settled.x, rig.Cam.transform.position.x, 2);
			}
		}

		[Fact]
		public void TheCrateIsCarriedToItsSpotAndAPressWhileLiftingIsIgnored()
		{
			using (GameSession s = new GameSession(false))
			{
				Start(s, ToDay2 + "wait 4\nhold A 1.6");
				DraggableItemInteractable crate = Find<DraggableItemInteractable>("Crate");
				// The second press comes before the crate is in her hands, so it doesn't put it down again.
				s.Run("press Return\npress Return\nwait 0.5");
				Assert.True(crate.isBeingHeld && crate.isBeingDragged);
				Assert.Equal("weaponMountPointDefault", crate.transform.parent.name);

				s.Run("hold A 2.2\npress Return\nwait 0.5");
				Assert.False(crate.isBeingHeld);
				Assert.Equal("World", crate.transform.parent.name);
				Assert.InRange(crate.transform.position.x, 21f, 23f);
				Assert.Contains(s.Log, l => l.Contains("The crate is in place."));
			}
		}

		[Fact]
		public void EachPickOfTheCactusHidesAFruitUntilNoneIsLeft()
		{
			using (GameSession s = new GameSession(false))
			{
				Start(s, ToDay2 + "wait 4\nhold W 2\nhold A 1.7");
				CactusInteractable cactus = Find<CactusInteractable>("Cactus");
				s.Run("press Return\nwait 0.5");
				Assert.False(cactus.fruitTransforms[0].gameObject.activeSelf);
				Assert.True(cactus.fruitTransforms[1].gameObject.activeSelf);
				s.Run("press Return\nwait 0.5\npress Return\nwait 0.5");
				Assert.False(cactus.fruitTransforms[1].gameObject.activeSelf);
				Assert.DoesNotContain(s.Log, l => l.Contains("IndexOutOfRange"));
			}
		}

		[Fact]
		public void TheShellShowsTheInspectArrowAndIsInspectedOnce()
		{
			using (GameSession s = new GameSession(false))
			{
				Start(s, ToDay2 + "wait 4\nhold W 2\nhold D 1.5");
				InspectInteractable shell = Find<InspectInteractable>("Shell");
				InteractArrow arrow = Object.FindObjectsOfType<InteractArrow>().Single(a => a.AttachedTo == shell);
				Assert.True(arrow.inspectObject.gameObject.activeSelf);
				s.Run("press Return\nwait 0.5");
				Assert.False(shell.enabled);
				Assert.False(arrow.inspectObject.gameObject.activeSelf);
			}
		}

		[Fact]
		public void TakingTheSpearStartsTheFightTheBoarDiesAndIsLootedAndTheSpearTakenBack()
		{
			using (GameSession s = new GameSession(false))
			{
				Start(s, ToDay2 + "wait 4\nhold S 1.5\nhold A 3.5\npress Return\nwait 1.5");
				// The other survivors walk on their own: George has gone to the spring. His injury of the day shows.
				Assert.Equal(new Vector3(36f, 0f, 2f), GameObject.Find("George").transform.position);
				Assert.True(Find<InjuryController>("George").CharacterAnimationController.IsInjured);

				// The melee's impact knocked the boar back and showed its stars; the thrown spear killed it and lies by it.
				LootAttackable boar = Find<LootAttackable>("Boar");
				Assert.True(boar.IsDead);
				Assert.True(boar.transform.position.x < 19.5f);
				Assert.True(boar.transform.Find("InjuryStars").gameObject.activeSelf);
				Attacker rita = Player.GetComponent<Attacker>();
				Assert.False(rita.DoesHaveWeapon);
				Assert.Equal("SpearDrop", rita.Weapon.transform.parent.name);

				// The spear, then the boar's loot, then the meat it left.
				s.Run("hold A 1.5\npress Return\nwait 1");
				Assert.True(rita.DoesHaveWeapon);
				Assert.Equal("weaponMountPointAttack", rita.Weapon.transform.parent.name);
				s.Run("press Return\nwait 1");
				Assert.False(boar.gameObject.activeSelf);
				// The meat lands up to a unit to either side.
				s.Run("hold A 0.5\npress Return\nwait 1");
				Assert.DoesNotContain(PlayerLoop.SceneObjects, g => g.GetComponent<DroppedItemInteractable>() != null);
				Assert.Contains(s.Log, l => l.Contains("All items picked up, firing OnLooted"));
			}
		}

		[Fact]
		public void TheClockDrivesTheDaysPhasesAndLightAndTheRainBringsLightningAndItsFog()
		{
			using (GameSession s = new GameSession(false))
			{
				string shown = Start(s, "wait 1.5\nscreen");
				Assert.Contains("text DayCounter: Day 1", shown);
				// Game time runs 60 times faster from 6am; the light's clip is sampled at the clock's hour.
				Assert.Equal(GameTimeManager.DayPhases.Day, GameTimeManager.DayPhase);
				Assert.Equal("06:01", GameTimeManager.GameTimeElapsed.ToString("hh\\:mm"));
				s.Run("wait 0.4");
				Assert.Equal((float)(GameTimeManager.GameTimeElapsed.TotalHours % 24), Find<Animation>("DayNight")["DayNightCycle"].time, 3);

				// Refusing George brings rain at dusk: lightning flickers, the palm sways harder and the fog turns to night rain.
				shown = s.Run(string.Format(StoryTests.AnswerGeorge, "press DownArrow\nwait 0.2\n") + "screen");
				Assert.DoesNotContain("DayCounter", shown);
				Assert.Equal(GameTimeManager.DayPhases.Dusk, GameTimeManager.DayPhase);
				Light lightning = Object.FindObjectOfType<WeatherManager>().lightningLight;
				Assert.True(lightning.gameObject.activeSelf);
				Assert.NotEqual(1f, lightning.intensity);
				Assert.True(Find<Animation>("Palm").IsPlaying("palm_sway_rain"));
				Assert.Equal(new Color(37 / 255f, 53 / 255f, 71 / 255f, 0f), RenderSettings.fogColor);

				// Steve's talk ends the day; the night passes and day 2 dawns dry, with its counter.
				shown = s.Run("press Return\nwait 2\nscreen");
				Assert.Contains("text DayCounter: Day 2", shown);
				Assert.Equal(GameTimeManager.DayPhases.Day, GameTimeManager.DayPhase);
				Assert.False(lightning.gameObject.activeSelf);
				Assert.True(Find<Animation>("Palm").IsPlaying("palm_sway"));
				s.Run("wait 5");
				Assert.False(UIManager.instance.FullscreenMessage.gameObject.activeSelf);
			}
		}

		[Fact]
		public void EscapePausesTheClockAndOpensTheOptionsAndShiftEscapeHeldOnThePauseScreenRestarts()
		{
			using (GameSession s = new GameSession(false))
			{
				string shown = Start(s, "wait 4\npress Escape\nwait 0.5\nscreen");
				Assert.Contains("text Title: Paused", shown);
				System.TimeSpan clock = GameTimeManager.GameTimeElapsed;
				shown = s.Run("wait 1\nclick AudioButton\nwait 0.5\nscreen");
				Assert.Equal(clock, GameTimeManager.GameTimeElapsed);
				Assert.Contains("text Title: Audio", shown);
				Assert.Contains("text Title: Paused", s.Run("press Escape\nwait 0.5\nscreen"));

				// Escape on the pause screen resumes rather than pausing again.
				shown = s.Run("press Escape\nwait 0.5\nscreen");
				Assert.False(GameLogic.IsGamePaused);
				Assert.DoesNotContain("Paused", shown);
				Assert.True(GameTimeManager.GameTimeElapsed > clock);

				// While playing, Escape's pause comes first; held from the pause screen, Shift+Escape restarts the day.
				s.Run("press LeftShift+Escape\nwait 0.5");
				Assert.True(GameLogic.IsGamePaused);
				Assert.DoesNotContain("Restart Game", s.Log);
				shown = s.Run("hold LeftShift+Escape 0.06\nwait 3\nscreen");
				Assert.Single(s.Log, "Restart Game");
				Assert.False(GameLogic.IsGamePaused);
				Assert.Contains("text DayCounter: Day 1", shown);
			}
		}
	}
}
