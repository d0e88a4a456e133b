// Stand-in for Unity's Light and RenderSettings (UnityEngine): lighting state only.
namespace UnityEngine
{
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public LightShadows shadows;
		public float shadowStrength = 1f;
		public float shadowBias = 0.05f;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.grey;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
