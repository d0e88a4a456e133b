using UnityEngine;
using static Play.SceneKit;

namespace Play
{
	public static class MainMenuSceneBuilder
	{
		public static void Build()
		{
		}
	}
}
