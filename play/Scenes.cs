using UnityEngine;

namespace Play
{
	/// <summary>The scenes the game loads, by name and index, and the prefabs it loads by path.</summary>
	public static class Scenes
	{
		public static void Register()
		{
			PlayerLoop.RegisterScene("Loader", LoaderSceneBuilder.Build);
			PlayerLoop.RegisterScene("MainMenu", MainMenuSceneBuilder.Build);
			PlayerLoop.RegisterScene("Game", GameSceneBuilder.Build);
			PlayerLoop.RegisterScene("Summary", SummarySceneBuilder.Build);
			PlayerLoop.RegisterScene("Credits", CreditsSceneBuilder.Build);
			GamePrefabs.Register();
			MainMenuPrefabs.Register();
		}
	}
}
