/*
 * Checks the settings store and the parsing helpers behind it. SettingsManager writes SettingData
 * to GameSession.SettingsFile, reads it back after ClearLoadedSettings and LoadIfNotLoaded, falls
 * back to defaults on bad values or a broken file, and writes nothing when nothing changed.
 * ParseSystem's helpers are reached through a nested subclass. A separate Play.dll process shows
 * that the -SITUATION argument picks where the game starts.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SettingsAreWrittenToTheFileAndReadBack()
		{
			using (GameSession session = new GameSession(false))
			{
				SettingsManager.LoadIfNotLoaded();
				Assert.Equal(10, SettingsManager.Settings.GetMusicVolume());
				SettingsManager.Settings.SetMusicVolume(4);
				SettingsManager.Settings.SetMurmursEnabled(false);
				SettingsManager.Settings.SetResolution(new Resolution { width = 1024, height = 768 });
				SettingsManager.Settings.SetAchievementStateByID("first", AchievementObject.StateTypes.AchievedPendingSubmission);
				// SaveIfDirty writes here only because the setters above marked the data dirty;
				// compare UnchangedSettingsAreNotWritten.
				SettingsManager.SaveIfDirty();

				// Clearing drops the data held in memory, so LoadIfNotLoaded must read the file,
				// and the reloaded data starts clean.
				SettingsManager.ClearLoadedSettings();
				SettingsManager.LoadIfNotLoaded();
				SettingData loaded = SettingsManager.Settings;
				Assert.False(loaded.IsSettingDirty);
				Assert.Equal(4, loaded.GetMusicVolume());
				Assert.False(loaded.GetMurmursEnabled());
				// The saved width of 1024 wins over the fallback resolution passed in.
				Assert.Equal(1024, loaded.GetResolution(Screen.currentResolution).width);
				Assert.Equal(AchievementObject.StateTypes.AchievedPendingSubmission, loaded.GetAchievementStateByID("first"));
				Assert.Equal(AchievementObject.StateTypes.NotAchieved, loaded.GetAchievementStateByID("never"));
			}
		}

		[Fact]
		public void UnreadableOrMistypedValuesFallBackToDefaults()
		{
			using (GameSession session = new GameSession(false))
			{
				// Each entry is unusable as its setting: text for an int, a float where an int is
				// expected, text for a resolution, and an achievement state that is not a state.
				File.WriteAllText(GameSession.SettingsFile, "<SettingData><SavedSettings>"
					+ "<SettingState key=\"musicVol\" valueTypeStr=\"System.Int32\" value=\"loud\" />"
					+ "<SettingState key=\"sfxVol\" valueTypeStr=\"System.Single\" value=\"2.5\" />"
					+ "<SettingState key=\"resolution\" valueTypeStr=\"System.String\" value=\"wide\" />"
					+ "</SavedSettings><SavedAchievementsSettings>"
					+ "<SettingState key=\"first\" valueTypeStr=\"System.String\" value=\"yes\" />"
					+ "</SavedAchievementsSettings></SettingData>");
				SettingsManager.Load();
				SettingData settings = SettingsManager.Settings;
				// An unparsable musicVol yields 0, not the default 10 that a broken file gives
				// below. The resolution falls back to the screen's current one, not the 1×1 passed
				// in.
				Assert.Equal(0, settings.GetMusicVolume());
				Assert.Equal(10, settings.GetSFXVolume());
				Assert.Equal(Screen.currentResolution.width, settings.GetResolution(new Resolution { width = 1, height = 1 }).width);
				Assert.Equal(AchievementObject.StateTypes.Unknown, settings.GetAchievementStateByID("first"));

				// Text that isn't XML makes Load log the failure and use the defaults, so music
				// volume reads 10 again.
				File.WriteAllText(GameSession.SettingsFile, "not xml");
				SettingsManager.Load();
				Assert.Equal(10, SettingsManager.Settings.GetMusicVolume());
				Assert.Contains(session.Log, line => line.Contains("Unable to load/deserialize settings data"));
			}
		}

		[Fact]
		public void UnchangedSettingsAreNotWritten()
		{
			using (GameSession session = new GameSession(false))
			{
				SettingsManager.LoadIfNotLoaded();
				SettingsManager.SaveIfDirty();
				// Loading alone leaves the data clean, so SaveIfDirty creates no file.
				Assert.False(File.Exists(GameSession.SettingsFile));
			}
		}

		/// <summary>
		/// Wraps ParseSystem's helpers as public statics so the test can call them directly.
		/// </summary>
		private class Parser : ParseSystem
		{
			public static int Int(string text, int fallback) { return TryParseDefault(text, fallback); }
			public static bool Bool(string text, bool fallback) { return TryParseDefault(text, fallback); }
			public static float Float(string text, float fallback) { return TryParseDefault(text, fallback); }
			public static string Text(string text, string fallback) { return IfEmptyStringReplace(text, fallback); }
		}

		[Fact]
		public void ParseSystemGivesTheDefaultOnBadText()
		{
			Assert.Equal(7, Parser.Int("seven", 7));
			// "yes" is not a boolean literal, so the fallback true comes back.
			Assert.True(Parser.Bool("yes", true));
			Assert.Equal(1.5f, Parser.Float("1.5", 0f));
			// "1,5x" does not parse as a whole, so the fallback 2 comes back.
			Assert.Equal(2f, Parser.Float("1,5x", 2f));
			Assert.Equal("none", Parser.Text(string.Empty, "none"));
		}

		[Fact]
		public void TheSituationArgumentReachesTheGame()
		{
			// Each run gets its own temporary persistent-data directory, which is deleted
			// afterwards if the game created it.
			string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-args-" + System.Guid.NewGuid().ToString("N"));
			ProcessStartInfo start = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "Play.dll"));
			// "-SITUATION day2_start" is followed by a bare "-situation". The output checks show
			// that the value after the first flag is used and the trailing flag is not taken as a
			// situation name.
			start.ArgumentList.Add("-SITUATION");
			start.ArgumentList.Add("day2_start");
			start.ArgumentList.Add("-situation");
			start.Environment["PERSISTENT_DATA_PATH"] = dataPath;
			using (Process play = Process.Start(start))
			{
				// Input is written and then closed so the script ends with quit. Output is read to
				// the end before WaitForExit, so the child cannot stall on a full pipe, and the
				// wait is limited to 60 seconds.
				play.StandardInput.Write("wait 2\nscreen\nquit\n");
				play.StandardInput.Close();
				string output = play.StandardOutput.ReadToEnd();
				Assert.True(play.WaitForExit(60000));
				Assert.Contains("Load Situation Direct:day2_start", output);
				Assert.DoesNotContain("Load Situation Direct:-situation", output);
				// The screen dump taken after two seconds shows the Game scene on day 2, reached
				// without going through the menu.
				Assert.Contains("scene: Game\nselected: none\ntext DayCounter: Day 2", output);
			}
			if (Directory.Exists(dataPath))
			{
				Directory.Delete(dataPath, true);
			}
		}
	}
}
