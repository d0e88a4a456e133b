// Stand-in for Unity's Application (UnityEngine): paths, platform, scene loading and quitting.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
		WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PSP2 = 25, PS4 = 26, PSM = 27, XboxOne = 28
	}

	public sealed class Application
	{
		// A blank 1x1 PNG: what CaptureScreenshot writes, since nothing is drawn.
		static readonly byte[] BlankPng =
		{
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52, 0x00, 0x00, 0x00, 0x01,
			0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53, 0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41,
			0x54, 0x78, 0x9C, 0x63, 0x60, 0x60, 0x60, 0x00, 0x00, 0x00, 0x04, 0x00, 0x01, 0xF6, 0x17, 0x38, 0x55, 0x00, 0x00, 0x00,
			0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82
		};

		static readonly List<string> screenshots = new List<string>();
		static string createdPath;

		/// <summary>
		/// These are fixed values in this stub, unlike Unity, which reports whether it runs in the
		/// editor, in play mode and on a mobile platform.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }

		public static RuntimePlatform platform
		{
			get
			{
				return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
					: OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// The folder that holds Resources/.
		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string persistentDataPath
		{
			get
			{
				// The path comes from PERSISTENT_DATA_PATH or a fixed folder under the user
				// profile, unlike Unity, which builds it from the company and product names.
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity3d-standin");
				}
				path = path.TrimEnd('/', '\\');
				if (path != createdPath)
				{
					Directory.CreateDirectory(path);
					createdPath = path;
				}
				return path;
			}
		}

		public static int loadedLevel { get { return PlayerLoop.loadedLevel; } }
		public static string loadedLevelName { get { return PlayerLoop.loadedLevelName; } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index)
		{
			if (!PlayerLoop.RequestLoad(index))
			{
				Debug.LogError("Application.LoadLevel: scene index " + index + " couldn't be loaded because it has not been added to the build settings.");
			}
		}

		public static void LoadLevel(string name)
		{
			if (!PlayerLoop.RequestLoad(PlayerLoop.SceneIndex(name)))
			{
				Debug.LogError("Application.LoadLevel: scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			}
		}

		public static void Quit()
		{
			PlayerLoop.ApplicationQuit();
		}

		// Nothing is opened from a stand-in run.
		public static void OpenURL(string url)
		{
		}

		// The file is written at the end of the frame, as in Unity.
		public static void CaptureScreenshot(string filename)
		{
			screenshots.Add(filename);
		}

		internal static void EndOfFrame()
		{
			foreach (string file in screenshots)
			{
				File.WriteAllBytes(file, BlankPng);
			}
			screenshots.Clear();
		}

		internal static void Reset()
		{
			screenshots.Clear();
			createdPath = null;
		}
	}
}
