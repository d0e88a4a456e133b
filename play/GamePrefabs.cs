using UnityEngine;
using static Play.SceneKit;

namespace Play
{
	/// <summary>The prefabs the game loads by path.</summary>
	public static class GamePrefabs
	{
		public static void Register()
		{
		}
	}
}
