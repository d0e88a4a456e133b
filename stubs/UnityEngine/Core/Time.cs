// Stand-in for Unity's Time (UnityEngine): a fixed frame of 1/30 s of unscaled time, so every run is the same.
namespace UnityEngine
{
	public class Time
	{
		internal const double FrameSeconds = 1.0 / 30.0;
		static double m_Time, m_Unscaled, m_LevelLoad, m_Delta;
		static int m_FrameCount;
		static float m_TimeScale = 1f, m_FixedDeltaTime = 0.02f;
		internal static bool inFixedStep;

		public static float time { get { return (float)m_Time; } }
		public static float deltaTime { get { return inFixedStep ? m_FixedDeltaTime : (float)m_Delta; } }
		/// <summary>
		/// This is the plain scaled frame time with no smoothing, unlike Unity, which smooths it
		/// over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return (float)m_Delta; } }
		public static float unscaledDeltaTime { get { return m_FrameCount > 0 ? (float)FrameSeconds : 0f; } }
		public static float unscaledTime { get { return (float)m_Unscaled; } }
		/// <summary>
		/// This advances only with simulated frames, unlike Unity, where it is real wall-clock
		/// time.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)m_Unscaled; } }
		public static float timeSinceLevelLoad { get { return (float)(m_Time - m_LevelLoad); } }
		public static int frameCount { get { return m_FrameCount; } }

		public static float timeScale
		{
			get { return m_TimeScale; }
			set { m_TimeScale = value; }
		}

		public static float fixedDeltaTime
		{
			get { return m_FixedDeltaTime; }
			set { m_FixedDeltaTime = value; }
		}

		internal static double exactTime { get { return m_Time; } }
		internal static double exactDeltaTime { get { return m_Delta; } }

		internal static void Advance()
		{
			m_Delta = FrameSeconds * m_TimeScale;
			m_Time += m_Delta;
			m_Unscaled += FrameSeconds;
			m_FrameCount++;
		}

		internal static void LevelLoaded()
		{
			m_LevelLoad = m_Time;
		}

		internal static void Reset()
		{
			m_Time = m_Unscaled = m_LevelLoad = m_Delta = 0;
			m_FrameCount = 0;
			m_TimeScale = 1f;
			m_FixedDeltaTime = 0.02f;
			inFixedStep = false;
		}
	}
}
