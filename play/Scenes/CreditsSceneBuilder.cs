using UnityEngine;
using static Play.SceneKit;

namespace Play
{
	public static class CreditsSceneBuilder
	{
		public static void Build()
		{
		}
	}
}
