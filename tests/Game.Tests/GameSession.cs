using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// One run of the start, as `dotnet run --project play` does it: a fresh engine, its own data folder, the start's
	/// scenes and prefabs, and the start's commands. The engine and the game keep static state, so tests run one at a time.
	/// </summary>
	public sealed class GameSession : IDisposable
	{
		public readonly string DataPath;
		public readonly List<string> Log = new List<string>();

		public GameSession(bool loadFirstScene = true)
		{
			DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
			PlayerLoop.Reset();
			SettingsManager.ClearLoadedSettings();
			AchievementManager.Clear();
			QualityManager.Clear();
			GameLogic.newspaperClippingEndingCapture = null;
			PlayerLoop.Logged += Log.Add;
			Scenes.Register();
			if (loadFirstScene)
			{
				PlayerLoop.LoadFirstScene();
			}
		}

		/// <summary>Where the game keeps its settings file, as SettingsManager names it.</summary>
		public static string SettingsFile
		{
			get { return (string)typeof(SettingsManager).GetMethod("GetFilePath", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null); }
		}

		/// <summary>Runs the start's commands, one a line, and returns what they printed.</summary>
		public string Run(string script)
		{
			StringWriter output = new StringWriter();
			Commands commands = new Commands(output);
			foreach (string line in script.Split('\n'))
			{
				if (!commands.Execute(line))
				{
					break;
				}
			}
			return output.ToString();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			if (Directory.Exists(DataPath))
			{
				Directory.Delete(DataPath, true);
			}
		}
	}
}
