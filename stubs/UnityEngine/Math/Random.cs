// Stand-in for Unity's Random (UnityEngine): seeded random numbers over System.Random.
namespace UnityEngine
{
	public static class Random
	{
		// A fixed start seed, so that every run is the same (Unity seeds from the clock).
		static System.Random s_Rng = new System.Random(0);

		// 0..1, both ends included, as Unity's.
		public static float value { get { return s_Rng.Next(0, 0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max is excluded; min == max gives min; min > max gives a value in (max, min], as Unity's.
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + s_Rng.Next(max - min);
			if (min > max)
				return min - s_Rng.Next(min - max);
			return min;
		}
	}
}
