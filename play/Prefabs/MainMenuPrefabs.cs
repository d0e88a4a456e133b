using UnityEngine;
using UnityEngine.UI;
using static Play.SceneKit;

namespace Play
{
	/// <summary>The prefabs the main menu's screens instantiate: a day rewind day button and a credits section.</summary>
	public static class MainMenuPrefabs
	{
		/// <summary>
		/// Both are Resources paths. The main menu and credits builders load them through these
		/// constants, so a rename here carries over to them.
		/// </summary>
		public const string DayNumButton = "MainMenu/DayNumButton";
		public const string CreditsSection = "MainMenu/CreditsSection";

		public static void Register()
		{
			PlayerLoop.RegisterPrefab(DayNumButton, BuildDayNumButton);
			PlayerLoop.RegisterPrefab(CreditsSection, BuildCreditsSection);
		}

		private static GameObject BuildDayNumButton()
		{
			GameObject button = Obj("DayNumButton");
			button.AddComponent<Image>();
			button.AddComponent<Button>();
			button.AddComponent<DayNumButtonHighlighter>();
			// The day number text starts as "1".
			Add<Text>("DayNum", button.transform).text = "1";
			return button;
		}

		private static GameObject BuildCreditsSection()
		{
			GameObject section = Obj("CreditsSection");
			section.AddComponent<RectTransform>();
			CreditsKickstarterRowField row = Add<CreditsKickstarterRowField>("KickstarterRow", section.transform);
			row.gameObject.AddComponent<RectTransform>();
			// The row holds three name texts, set as item1 to item3.
			row.Set("item1", Add<Text>("Name1", row.transform))
				.Set("item2", Add<Text>("Name2", row.transform))
				.Set("item3", Add<Text>("Name3", row.transform));
			section.AddComponent<CreditsSectionContainer>()
				.Set("sectionHeaderText", Add<Text>("Header", section.transform))
				.Set("itemText", Add<Text>("Item", section.transform))
				.Set("iconImage", Add<Image>("Icon", section.transform))
				.Set("iconImageLorvevel", Add<Image>("LorvevelIcon", section.transform))
				.Set("creditsKickstarterRowField", row);
			return section;
		}
	}
}
