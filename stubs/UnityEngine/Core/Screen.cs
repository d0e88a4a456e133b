// Stand-in for Unity's Screen and Resolution (UnityEngine): a 1280x720 window whose size and mode are plain state.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public sealed class Screen
	{
		static int m_Width, m_Height;
		static bool m_FullScreen;
		static int[] m_Modes;

		static Screen()
		{
			Reset();
		}

		public static int width { get { return m_Width; } }
		public static int height { get { return m_Height; } }

		public static bool fullScreen
		{
			get { return m_FullScreen; }
			set { m_FullScreen = value; }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = m_Width, height = m_Height, refreshRate = 60 }; }
		}

		public static Resolution[] resolutions
		{
			get
			{
				int[] sizes = m_Modes;
				Resolution[] list = new Resolution[sizes.Length / 2];
				for (int i = 0; i < list.Length; i++)
				{
					list[i] = new Resolution { width = sizes[2 * i], height = sizes[2 * i + 1], refreshRate = 60 };
				}
				return list;
			}
		}

		/// <summary>For tests only: the monitor's modes, as width and height pairs, until the next reset.</summary>
		public static void SetModes(params int[] sizes)
		{
			m_Modes = sizes;
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			m_Width = width;
			m_Height = height;
			m_FullScreen = fullscreen;
		}

		internal static void Reset()
		{
			m_Width = 1280;
			m_Height = 720;
			m_FullScreen = false;
			m_Modes = new[] { 1024, 768, 1280, 720, 1280, 800, 1366, 768, 1600, 900, 1920, 1080 };
		}
	}
}
