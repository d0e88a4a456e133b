using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Game scene's world: injuries and the areas the guide points to.</summary>
	public class WorldTests
	{
		static bool Injured(string survivor)
		{
			InjuryController injuries = GameObject.Find(survivor).GetComponent<InjuryController>();
			return injuries.CharacterAnimationController.fsm.FsmVariables.BoolVariables.Single(b => b.Name == "isInjured").Value;
		}

		[Fact]
		public void TheDaysInjuryIsOnItsSurvivorOnlyWhileItsDaysLast()
		{
			using (GameSession session = new GameSession(false))
			{
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 2");
				Assert.True(Injured("George"));
				Assert.False(Injured("Steve"));

				// Day 3 is past both of George's injuries, so reapplying puts his state back.
				GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("DayNum").SetValNumber(3);
				GameObject.Find("George").GetComponent<InjuryController>().InternalForceInjuries();
				Assert.False(Injured("George"));
			}
		}

		[Fact]
		public void TheGuideShowsItsArrowOnlyWhileThePlayerIsOutsideTheSpring()
		{
			using (GameSession session = new GameSession(false))
			{
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 2");
				GuideArrow guide = UIManager.instance.guideArrows.Single(g => g.TargetName == "spring");
				Transform player = GlobalStorage.Instance.WorldData.PlayerSurvivor.transform;
				Assert.True(guide.arrowTransform.gameObject.activeSelf);

				session.Run("hold RightArrow 3");
				Assert.InRange(player.position.x, 34.5f, 37.5f);
				Assert.False(guide.arrowTransform.gameObject.activeSelf);

				session.Run("hold RightArrow 2");
				Assert.True(player.position.x > 38f);
				Assert.True(guide.arrowTransform.gameObject.activeSelf);
			}
		}
	}
}
