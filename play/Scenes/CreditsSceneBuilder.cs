using UnityEngine;
using UnityEngine.UI;
using static Play.SceneKit;
using static Play.SummarySceneBuilder;

namespace Play
{
	/// <summary>The credits after the ending: the credits screen scrolling its sections, the closing message and the music.</summary>
	public static class CreditsSceneBuilder
	{
		public static void Build()
		{
			AddAudioManager("Credits");
			// Resources.Load returns null for a missing path, so this line throws unless a
			// CreditsSection prefab with a CreditsSectionContainer is registered.
			CreditsSectionContainer section = Resources.Load<GameObject>(MainMenuPrefabs.CreditsSection).GetComponent<CreditsSectionContainer>();

			CreditsScreen screen = Rect("CreditsScreen", null, 1280, 720).gameObject.AddComponent<CreditsScreen>();
			// The screen starts inactive. CreditsScreenMaster holds it, along with the scroller
			// and the music id.
			screen.gameObject.SetActive(false);
			Text complete = Add<Text>("GameCompleteMessage", screen.transform);
			complete.text = "Thank you for playing!";
			CreditsController controller = Rect("CreditsScroll", screen.transform).gameObject.AddComponent<CreditsController>()
				.Set("creditsSectionContainerPrefab", section)
				.Set("gameCompleteMessageGO", complete.gameObject);

			CreditsScreenMaster master = Add<CreditsScreenMaster>("CreditsScreenMaster").Set("musicID", "Credits");
			master.screen = screen;
			master.creditsController = controller;
		}
	}
}
