using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Day 2's wreck, played from the menu: George's warning with its timed action bubble, and the chest inspected on the pickups controller.</summary>
	public class ConversationTests
	{
		// New game, George helped, Steve's line closed: day 2 begins; then Rita walks east into the wreck.
		internal const string ToDayTwo = "wait 4\npress Return\nwait 1\nclick NewGame\nwait 3\npress Return\nwait 1\npress Return\nwait 2\n"
			+ "press Return\nwait 2\npress Return\nwait 2\n";
		const string ToWreck = ToDayTwo + "hold RightArrow 5\n";

		static InteractArrow ArrowOn(string name)
		{
			return Object.FindObjectsOfType<InteractArrow>().SingleOrDefault(a => a.AttachedTo != null && a.AttachedTo.name == name);
		}

		static string Variable(string name)
		{
			return GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(name).GetValObject().ToString();
		}

		[Fact]
		public void GeorgesTimedWarningChoosesByItselfAndTheChestIsInspectedOnTheSecondController()
		{
			using (GameSession s = new GameSession())
			{
				// Action with nobody in range does nothing; George is still on his way.
				string shown = s.Run(ToWreck + "press Return\nwait 0.5\nscreen");
				Assert.DoesNotContain("DialogText", shown);
				Assert.Null(ArrowOn("George"));

				s.Run("wait 4");
				Assert.True(ArrowOn("George").talkObject.gameObject.activeSelf);
				// Brace it! gets a later timer too: Jump clear!'s picks, and Brace it!'s must not close the line after it.
				DialogEntryObject brace = GlobalStorage.Instance.ConversationController.GetConversationByGroupNameAndTitle("Day2", "Wreck").Dialog[2];
				typeof(DialogEntryObject).GetProperty("AutoCloseTimer").SetValue(brace, 4f);
				shown = s.Run("press Return\nwait 1\nscreen\npress Return\nwait 1\nscreen\nwait 3.5\nscreen");
				string[] screens = shown.Split("scene: ");
				Assert.Contains("text DialogText: Rita, get away from there! That mast is coming down!\ntext ActorName: George", screens[1]);
				Assert.Contains("text ActionOption1: Brace it!\ntext ActionOption2: Jump clear!", screens[2]);
				Assert.Contains("text DialogText: Whoa! That was close.\ntext ActorName: Rita", screens[3]);
				Assert.Equal("jump", Variable("MastChoice"));

				// The conversation's onComplete link drops the mast in slow motion.
				s.Run("press Return\nwait 0.5");
				Assert.Equal(0.12f, Time.timeScale, 3);

				s.Run("wait 2.5");
				InteractArrow chestArrow = ArrowOn("Chest");
				Assert.True(chestArrow.inspectObject.gameObject.activeSelf);
				shown = s.Run("press Return\nwait 1\nscreen");
				Assert.Contains("text DialogText: Tins of food, and they're still dry!\ntext ActorName: Rita", shown);
				Assert.Equal("Chest", GlobalStorage.Instance.PickupsConversationController.GetActiveConversation().Title);
				Assert.Null(GlobalStorage.Instance.ConversationController.GetActiveConversation());
				Assert.False(GlobalStorage.Instance.WorldData.PlayerSurvivor.IsMovementEnabled);

				shown = s.Run("press Return\nwait 1\nscreen");
				Assert.DoesNotContain("DialogText", shown);
				Assert.Null(GlobalStorage.Instance.PickupsConversationController.GetActiveConversation());
				Assert.Equal("True", Variable("FoundSupplies"));
				Assert.True(GlobalStorage.Instance.WorldData.PlayerSurvivor.IsMovementEnabled);
			}
		}
	}
}
