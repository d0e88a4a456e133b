/*
 * Drives the main menu with command scripts and checks what each screen shows, what is written to
 * disk and what game state results. Each test opens a GameSession and passes Run a
 * newline-separated script of waits, presses, holds, clicks, typing and "screen" dumps. Screens
 * then splits the printed text at each "scene: " marker. Tests that need saved settings or a save
 * file build the session without a scene, write the XML into its data folder, and only then call
 * PlayerLoop.LoadFirstScene, so the game reads the files as it starts. The assertions query static
 * state such as GlobalStorage.Instance, AudioManager, QualityManager and Screen.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The main menu's jobs, driven by the keys a player presses after the intro.</summary>
	public class MenuTests
	{
		// From the title: each arrow press moves the selection one button; waits cover the suitcase lid's input lock.
		private const string Intro = "wait 4\n";
		/// <summary>
		/// Assumes the title has Play selected, as after Intro; one DownArrow then selects Options.
		/// </summary>
		private const string ToOptions = "press DownArrow\npress Return\nwait 1\n";
		/// <summary>
		/// Two DownArrows from Play select Extras; TitleOptionsAudioExtrasAndBackByKeys confirms
		/// this by the Achievements entry shown next.
		/// </summary>
		private const string ToExtras = "press DownArrow\npress DownArrow\npress Return\nwait 1\n";

		/// <summary>
		/// RemoveEmptyEntries drops the empty piece before the first marker, so shown[0] is the
		/// first dump. Each piece starts with the scene name, which is why assertions check
		/// StartsWith("Loader") rather than "scene: Loader".
		/// </summary>
		private static string[] Screens(string output)
		{
			return output.Split("scene: ", StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Overwrites the settings file with one SettingData document. saved holds the general
		/// SettingState elements and achievements holds the achievement ones; either may be empty.
		/// It only takes effect at start if called before PlayerLoop.LoadFirstScene, which is the
		/// order the tests use.
		/// </summary>
		private static void WriteSettings(GameSession s, string saved, string achievements = "")
		{
			File.WriteAllText(GameSession.SettingsFile, "<SettingData><SavedSettings>" + saved + "</SavedSettings><SavedAchievementsSettings>"
				+ achievements + "</SavedAchievementsSettings></SettingData>");
		}

		/// <summary>
		/// Builds one SettingState element, with type given without its namespace: ("musicVol",
		/// "Int32", "8") gives key="musicVol" valueTypeStr="System.Int32" value="8".
		/// </summary>
		private static string Setting(string key, string type, string value)
		{
			return "<SettingState key=\"" + key + "\" valueTypeStr=\"System." + type + "\" value=\"" + value + "\"/>";
		}

		/// <summary>
		/// Writes RitaStorySave.xml in the session's data folder with story index 0, day 2,
		/// situation day2_start, plus any extra elements. The same variable set is stored again as
		/// day 2's start state under SavedDays.
		/// </summary>
		private static void WriteRitaSave(GameSession s, string extra = "")
		{
			string vars = "<SavedVariables><SaveVariableState name=\"ActiveStoryIndex\" value=\"0\"/><SaveVariableState name=\"DayNum\" value=\"2\"/>"
				+ "<SaveVariableState name=\"ActiveSituationName\" value=\"day2_start\"/>" + extra + "</SavedVariables>";
			File.WriteAllText(Path.Combine(s.DataPath, "RitaStorySave.xml"), "<SaveData>" + vars
				+ "<SavedDays><SaveDayStartVariableState dayNum=\"2\">" + vars + "</SaveDayStartVariableState></SavedDays></SaveData>");
		}

		/// <summary>
		/// Reads a story variable by name as text, so numbers compare as "1" and booleans as
		/// "True".
		/// </summary>
		private static string Variable(string name)
		{
			return GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex(name).GetValObject().ToString();
		}

		[Fact]
		public void LaunchPlaysTheIntroThenShowsTheTitle()
		{
			using (GameSession s = new GameSession())
			{
				// The first dump, one second in, is still the Loader scene. The second, four
				// seconds in, is the title.
				string[] shown = Screens(s.Run("wait 1\nscreen\npress Return\nwait 3\nscreen"));
				Assert.StartsWith("Loader", shown[0]);
				// Dumps may carry "\r\n" line ends, so carriage returns are removed before the
				// two-line prefix is matched.
				Assert.StartsWith("MainMenu\nselected: Play", shown[1].Replace("\r", ""));
				Assert.Contains("text Quit: Quit", shown[1]);
			}
		}

		[Fact]
		public void AnInputManagerReadBeforeItsAwakeIsKeptAcrossScenes()
		{
			// No first scene, so the manager can be made before any scene loads.
			using (GameSession s = new GameSession(false))
			{
				// Another object's Awake may read Instance first: the getter finds the scene's manager before its own Awake.
				InputManagerGlobal manager = PlayerLoop.Build(() =>
				{
					InputManagerGlobal m = new GameObject("InputManagerGlobal").AddComponent<InputManagerGlobal>();
					Assert.Same(m, InputManagerGlobal.Instance);
					return m;
				});
				// Loading MainMenu must neither replace nor destroy the manager made beforehand;
				// after a frame it still exists and is still Instance.
				Application.LoadLevel("MainMenu");
				s.Run("wait 1");
				// Compared with != rather than Assert.NotNull, because a destroyed Unity object
				// equals null only through its overloaded operator.
				Assert.True(manager != null);
				Assert.Same(manager, InputManagerGlobal.Instance);
			}
		}

		[Fact]
		public void TitleOptionsAudioExtrasAndBackByKeys()
		{
			using (GameSession s = new GameSession())
			{
				// Escape on the title leaves it with Play selected (shown[0]). Options lists Audio
				// and not Play (shown[1]), and Audio shows music at 10 (shown[2]). Escape returns
				// to Options with Audio selected (shown[3]), and a second Escape returns to the
				// title. Extras lists Achievements (shown[4]), and Escape returns to the title
				// with Play selected (shown[5]). Three DownArrows and Return then ask the loop to
				// quit.
				string[] shown = Screens(s.Run(Intro + "press Escape\nwait 1\nscreen\n" + ToOptions + "screen\npress Return\nwait 1\nscreen\n"
					+ "press Escape\nwait 1\nscreen\npress Escape\nwait 1\n" + ToExtras + "screen\npress Escape\nwait 1\nscreen\n"
					+ "press DownArrow\npress DownArrow\npress DownArrow\npress Return"));
				Assert.Contains("selected: Play", shown[0]);
				Assert.Contains("text Audio: Audio", shown[1]);
				Assert.DoesNotContain("text Play", shown[1]);
				Assert.Contains("text MusicVolumeValue: 10", shown[2]);
				Assert.Contains("selected: Audio", shown[3]);
				Assert.Contains("text Achievements: Achievements", shown[4]);
				Assert.Contains("selected: Play", shown[5]);
				Assert.DoesNotContain("text ExtrasScreen", shown[5]);
				Assert.True(PlayerLoop.QuitRequested);
			}
		}

		[Fact]
		public void ChoosingAStoryStartsItsFirstDay()
		{
			using (GameSession s = new GameSession())
			{
				// Island is chosen, the player backs out to the title and comes back: the choice stays.
				string shown = s.Run(Intro + "press Return\nwait 1\npress RightArrow\npress Return\npress Escape\nwait 1\n"
					+ "press Return\nwait 1\npress DownArrow\npress Return\nwait 3\nscreen");
				// The output is not split here, so it begins with the marker itself. Index 1 is
				// the second story, chosen by the one RightArrow.
				Assert.StartsWith("scene: Game", shown);
				Assert.Contains("This cat followed me off the wreck. I'm calling it", shown);
				Assert.Equal("1", Variable("ActiveStoryIndex"));
				Assert.Equal("day1_start", Variable("ActiveSituationName"));
			}
		}

		[Fact]
		public void ContinueResumesTheSavedSituation()
		{
			using (GameSession s = new GameSession())
			{
				// The extra variable is one the game does not define; loading must skip it and log
				// it rather than fail.
				WriteRitaSave(s, "<SaveVariableState name=\"NoLongerAVariable\" value=\"1\"/>");
				// From the title, Return and two DownArrows reach the entry that resumes the save;
				// three seconds cover loading the game scene.
				string shown = s.Run(Intro + "press Return\nwait 1\npress DownArrow\npress DownArrow\npress Return\nwait 3\nscreen");
				Assert.StartsWith("scene: Game", shown);
				Assert.Equal("day2_start", Variable("ActiveSituationName"));
				Assert.Equal("2", Variable("DayNum"));
				Assert.Contains(s.Log, l => l.Contains("Unknown variable in saved state:NoLongerAVariable"));
			}
		}

		[Fact]
		public void AudioSettingsAreSavedAppliedAndKeptAfterARestart()
		{
			// Carries the settings file text from the first session into the second.
			string saved;
			using (GameSession s = new GameSession())
			{
				// Right at the top volume changes nothing; left lowers it.
				s.Run(Intro + ToOptions + "press Return\nwait 1\npress RightArrow\npress LeftArrow\npress LeftArrow\n"
					+ "press DownArrow\npress LeftArrow\npress DownArrow\npress LeftArrow\npress Escape\nwait 1");
				// The keys above take music 10, 10, 9, 8 and sfx 10 to 9, and turn murmurs off.
				// The file is read after Escape has left the screen.
				saved = File.ReadAllText(GameSession.SettingsFile);
				// The written file has a space before "/>", so each expected element is adjusted
				// to match.
				Assert.Contains(Setting("musicVol", "Int32", "8").Replace("\"/>", "\" />"), saved);
				Assert.Contains(Setting("sfxVol", "Int32", "9").Replace("\"/>", "\" />"), saved);
				Assert.Contains(Setting("murmursEnabled", "Boolean", "False").Replace("\"/>", "\" />"), saved);
				// Settings of 8 and 9 out of 10 are applied as 0.8 and 0.9, compared to three
				// decimal places.
				Assert.Equal(0.8f, AudioManager.GetMasterVolumePercentage(AudioSourceHelper.AudioGroupType.Music), 3);
				Assert.Equal(0.9f, AudioManager.GetMasterVolumePercentage(AudioSourceHelper.AudioGroupType.Sfx), 3);
				Assert.False(AudioManager.IsVoiceMurmurOn);
			}
			// The new session has a fresh data folder, so the saved text is copied into its
			// settings file before the first scene loads.
			using (GameSession s = new GameSession(false))
			{
				File.WriteAllText(GameSession.SettingsFile, saved);
				PlayerLoop.LoadFirstScene();
				string shown = s.Run(Intro + ToOptions + "press Return\nwait 1\nscreen");
				Assert.Contains("text MusicVolumeValue: 8", shown);
				Assert.Contains("text SfxVolumeValue: 9", shown);
				Assert.Contains("text VoiceMurmursValue: OFF", shown);
			}
		}

		[Fact]
		public void SavedQualityAndResolutionAreAppliedAtStart()
		{
			using (GameSession s = new GameSession(false))
			{
				QualityManager.Clear();
				// Quality 1, 1600x900, windowed, deferred lighting off. Each must be in force once
				// the intro has run; the last shows as forward rendering on the main camera.
				WriteSettings(s, Setting("qualityLevel", "Int32", "1") + Setting("resolution", "String", "1600x900")
					+ Setting("isFullscreenEnabled", "Boolean", "False") + Setting("deferredLightingEnabled", "Boolean", "False"));
				PlayerLoop.LoadFirstScene();
				s.Run(Intro);
				Assert.Equal(1, QualitySettings.GetQualityLevel());
				Assert.Equal(1600, Screen.width);
				Assert.False(Screen.fullScreen);
				Assert.Equal(RenderingPath.Forward, Camera.main.renderingPath);
			}
			using (GameSession s = new GameSession(false))
			{
				// A size the list doesn't hold falls back to the desktop's.
				QualityManager.Clear();
				WriteSettings(s, Setting("resolution", "String", "1000x500") + Setting("isFullscreenEnabled", "Boolean", "False"));
				PlayerLoop.LoadFirstScene();
				s.Run(Intro);
				// 1280 is the width expected as the fallback here, and the log line shows the
				// fallback path was taken.
				Assert.Equal(1280, Screen.width);
				Assert.Contains(s.Log, l => l.Contains("Resolution was not valid reverting to current"));
			}
		}

		[Fact]
		public void ChangingTheResolutionStepsThroughTheListOfTheModeAsked()
		{
			using (GameSession s = new GameSession())
			{
				// Windowed at 1920x1080, a step down the fullscreen list lands on the size below it there.
				s.Run(Intro);
				QualityManager.SetFullscreen(false);
				QualityManager.SetResolution(new Resolution { width = 1920, height = 1080 });
				Assert.Equal(1600, QualityManager.ChangeResolution(false, true).width);
			}
			using (GameSession s = new GameSession(false))
			{
				// A monitor with no mode wider than 3:2 offers none for fullscreen: the windowed fallback.
				Screen.SetModes(1024, 768, 1280, 1024);
				PlayerLoop.LoadFirstScene();
				s.Run(Intro);
				Assert.Equal(1024, QualityManager.ChangeResolution(true, true).width);
				Assert.False(Screen.fullScreen);
			}
		}

		[Fact]
		public void ActionClicksNoSwayButtonThatIsNotHovered()
		{
			// No scene is loaded, so the two buttons are built by hand, each with a click counter
			// and a sway behaviour aimed at it.
			using (GameSession s = new GameSession(false))
			{
				int clicks = 0;
				foreach (string name in new[] { "MenuPlay", "MenuOptions" })
				{
					tk2dUIUpDownHoverButton button = new GameObject(name).AddComponent<tk2dUIUpDownHoverButton>();
					button.uiItem = button.gameObject.AddComponent<tk2dUIItem>();
					button.uiItem.OnClick += () => clicks++;
					button.gameObject.AddComponent<MenuButtonSway>().swayingItem = button;
				}
				// Nothing hovers here, so the press clicks neither button.
				s.Run("press Return\nwait 0.1");
				Assert.Equal(0, clicks);
			}
		}

		[Fact]
		public void ControlsScreenShowsTheKeys()
		{
			using (GameSession s = new GameSession())
			{
				// The first dump is taken right after the second Return, with no wait. Escape then
				// returns to Options with Audio selected and the key list gone.
				string[] shown = Screens(s.Run(Intro + ToOptions + "press DownArrow\npress Return\nwait 1\npress Return\nscreen\npress Escape\nwait 1\nscreen"));
				Assert.Contains("Back: Escape", shown[0]);
				Assert.Contains("selected: Audio", shown[1]);
				Assert.DoesNotContain("Back: Escape", shown[1]);
			}
		}

		[Fact]
		public void CreditsScrollTheirSectionsToTheEndMessage()
		{
			using (GameSession s = new GameSession())
			{
				// Holding up pauses the scroll; holding down speeds it on; leaving and coming back starts again.
				string[] shown = Screens(s.Run(Intro + ToExtras + "press Return\nwait 1\nscreen\nhold UpArrow 10\nscreen\n"
					+ "hold DownArrow 6\nscreen\npress Escape\nwait 1\npress Return\nwait 1\nscreen"));
				// shown[0] is the first credits section, still on screen after UpArrow is held for
				// 10 (shown[1]). After DownArrow is held for 6 it has scrolled off and the end
				// message shows (shown[2]). Leaving and reopening starts from the first section
				// again (shown[3]).
				Assert.Contains("text Header: Design and Programming", shown[0]);
				Assert.Contains("text Item: Alex Placeholder / Lead Programmer", shown[0]);
				Assert.Contains("text Name1: Ann Backer", shown[0]);
				Assert.Contains("Design and Programming", shown[1]);
				Assert.DoesNotContain("Design and Programming", shown[2]);
				Assert.Contains("The end. Thank you for playing!", shown[2]);
				Assert.Contains("Design and Programming", shown[3]);
				Assert.DoesNotContain("The end.", shown[3]);
			}
		}

		[Fact]
		public void AchievementsShowTheStampsOfAchievementsGot()
		{
			using (GameSession s = new GameSession(false))
			{
				AchievementManager.Clear();
				// ACH_DAY2, stored as 2, gets its stamp, while ACH_CASTAWAY, stored as 0, does
				// not. A Helping Hand is absent from the file and is not shown, and the id the
				// game has no data for must be passed over.
				WriteSettings(s, "", Setting("ACH_DAY2", "Int32", "2") + Setting("ACH_CASTAWAY", "Int32", "0")
					+ Setting("ACH_NOT_IN_THE_DATA", "Int32", "2"));
				PlayerLoop.LoadFirstScene();
				string shown = s.Run(Intro + ToExtras + "press DownArrow\npress Return\nwait 1\nscreen");
				Assert.Contains("text ACH_DAY2: Another Sunrise", shown);
				Assert.DoesNotContain("A Helping Hand", shown);
				Assert.DoesNotContain("Castaway", shown);
				// With the achievements loaded, a new game's fresh variables must still start its first day.
				s.Run("press Escape\nwait 1\npress Escape\nwait 1\npress Return\nwait 1\npress DownArrow\npress Return\nwait 3");
				Assert.Equal("day1_start", Variable("ActiveSituationName"));
			}
		}

		[Fact]
		public void CheatPhrasesTypedOnTheTitleUnlockTheBadgeAndDayRewind()
		{
			using (GameSession s = new GameSession())
			{
				// Typed on the passports screen, or misspelt, a phrase does nothing.
				string[] shown = Screens(s.Run(Intro + "press Return\nwait 1\ntype dayrewindunlock\npress Escape\nwait 1\n"
					+ "type dayrewindunlok\npress Return\nwait 1\nscreen\npress Escape\nwait 1\n"
					+ "type imcoolerthanmostpeople\ntype dayrewindunlock\npress Return\nwait 1\nscreen"));
				// shown[0] follows the attempt on the passports screen and the misspelt phrase;
				// shown[1] follows the two correct phrases typed on the title.
				Assert.DoesNotContain("DayRewind:", shown[0]);
				Assert.DoesNotContain("Backer badge", shown[0]);
				Assert.Contains("text DayRewind: DayRewind", shown[1]);
				Assert.Contains("text Badge: Backer badge", shown[1]);
				string saved = File.ReadAllText(GameSession.SettingsFile);
				Assert.Contains("key=\"badgeUnlocked\" valueTypeStr=\"System.Boolean\" value=\"True\"", saved);
				// The day rewind phrase is stored as mainStoryCompleted, the same setting
				// ToDayRewind writes to open that screen.
				Assert.Contains("key=\"mainStoryCompleted\" valueTypeStr=\"System.Boolean\" value=\"True\"", saved);
			}
		}

		// A completed main story and a save of day 2; returns the keys from the title to the day rewind screen.
		private static string ToDayRewind(GameSession s)
		{
			// Both files go into this session's folder before the first scene loads, so the caller
			// must build the session without a scene.
			WriteSettings(s, Setting("mainStoryCompleted", "Boolean", "True"));
			WriteRitaSave(s);
			PlayerLoop.LoadFirstScene();
			return Intro + "press Return\nwait 1\npress DownArrow\npress DownArrow\npress DownArrow\npress Return\nwait 1\n";
		}

		[Fact]
		public void DayRewindContinuesFromTheChosenDay()
		{
			using (GameSession s = new GameSession(false))
			{
				// Cancel is the warning's default: the first Return goes back to the days.
				string[] shown = Screens(s.Run(ToDayRewind(s) + "screen\npress Return\nwait 0.5\npress Return\nwait 0.5\nscreen\npress Return\nwait 0.5\npress LeftArrow\npress Return\nwait 3\nscreen"));
				// shown[0] is the day list with day 2 selected. Return opens the warning and a
				// second Return takes Cancel, so shown[1] is the list again. Return reopens the
				// warning, LeftArrow moves to Confirm, and Return loads day 2's saved situation.
				Assert.Contains("selected: DayNumButton2", shown[0]);
				Assert.Contains("text DayNum: 1", shown[0]);
				Assert.Contains("selected: DayNumButton2", shown[1]);
				Assert.DoesNotContain("Confirm", shown[1]);
				Assert.StartsWith("Game", shown[2]);
				Assert.Equal("day2_start", Variable("ActiveSituationName"));
			}
		}

		[Fact]
		public void ClickingADayButtonOffersThatDay()
		{
			using (GameSession s = new GameSession(false))
			{
				// The keys leave day 2 selected; the pointer clicks day 1, which is a new game.
				s.Run(ToDayRewind(s) + "click DayNumButton1\nwait 0.5\npress LeftArrow\npress Return\nwait 3");
				// Day 1 starts at day1_start rather than at the saved day 2.
				Assert.Equal("day1_start", Variable("ActiveSituationName"));
			}
		}
	}
}
