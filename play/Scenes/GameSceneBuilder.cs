using UnityEngine;
using static Play.SceneKit;

namespace Play
{
	public static class GameSceneBuilder
	{
		public static void Build()
		{
		}
	}
}
