using UnityEngine;
using static Play.SceneKit;

namespace Play
{
	public static class SummarySceneBuilder
	{
		public static void Build()
		{
		}
	}
}
