/*
 * Runs the game's outward services against StandInServers and checks what reaches them. Serve
 * starts the servers with port 0 and passes their addresses to the game through the WWW_HOSTS
 * environment variable, which Dispose clears after each test. Each test drives a GameSession with
 * script lines such as wait, press, click, set and screen, then inspects what the servers
 * recorded, PlayerPrefs, the settings file or the controls GUIHost captured. The achievement tests
 * share state through SettingsManager, so the helpers clear loaded settings before reading or
 * writing them. CloseSteam undoes the Steam ownership and the SteamManager object a test leaves
 * behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Play;
using Servers;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The outside services: stats, emails, licence, bug reports, achievements, AlienFX; servers are the stand-ins on a free port.</summary>
	public class ServiceTests : IDisposable
	{
		/// <summary>
		/// The key and token are the pair the Trello server accepts. The refused-report test passes
		/// a different pair and expects a Trello API error, while the F1 test passes one that
		/// succeeds.
		/// </summary>
		private static StandInServers Serve(string trelloKey = "", string trelloToken = "")
		{
			StandInServers servers = new StandInServers(0, trelloKey, trelloToken);
			// The variable is set only after the servers exist, so the game's requests go to them.
			// Clearing it again, as the licence test does, leaves the game with no server to
			// reach.
			Environment.SetEnvironmentVariable("WWW_HOSTS", servers.WwwHosts);
			return servers;
		}

		/// <summary>
		/// xUnit builds a new instance for each test and disposes it afterwards, so clearing
		/// WWW_HOSTS here keeps one test's addresses from reaching the next, even when an assertion
		/// threw inside the using block.
		/// </summary>
		public void Dispose()
		{
			Environment.SetEnvironmentVariable("WWW_HOSTS", null);
		}

		[Fact]
		public void SaveStatsPostsTrackedVariablesUnderAKeptUserIdAndFailsWithoutTheServer()
		{
			using (GameSession s = new GameSession(false))
			{
				// Achievements kept loaded from an earlier test would look at the story before it is in place.
				AchievementManager.Clear();
				// A fresh RitaStory variable system is installed on the world data and only
				// Helped_George is set. Every other variable is posted at its initial value, for
				// example RitaIsDead as "0".
				VariableSystem vars = new VariableSystem(StoryManager.StoryTypes.RitaStory, true);
				GlobalStorage.Instance.WorldData.SetVariableSystem(vars);
				vars.GetVariableByIndex("Helped_George").SetValBoolean(true);
				ServerStats stats = PlayerLoop.Build(() => SceneKit.Add<ServerStats>("ServerStats"));
				stats.htmlLoader = stats.gameObject.AddComponent<HTMLLoader>();
				List<bool> results = new List<bool>();
				stats.OnComplete = results.Add;
				// This save runs before Serve sets WWW_HOSTS, so it fails: OnComplete receives
				// false and no user id is kept in PlayerPrefs.
				stats.SaveStats();
				s.Run("wait 0.2");
				Assert.False(PlayerPrefs.HasKey("ServerStatsUserID"));
				using (StandInServers servers = Serve())
				{
					// Both saves with the server up succeed. The first obtains user id 1 and
					// stores it, and the second reuses it, which is why the server holds a single
					// user and not two.
					stats.SaveStats();
					s.Run("wait 0.2");
					stats.SaveStats();
					s.Run("wait 0.2");

					Assert.Equal(new[] { false, true, true }, results);
					Assert.Equal(1, PlayerPrefs.GetInt("ServerStatsUserID"));
					Dictionary<string, string> posted = Assert.Single(servers.Stats.Users).Value;
					Assert.Equal("1", posted["Helped_George"]);
					Assert.Equal("0", posted["RitaIsDead"]);
					Assert.False(posted.ContainsKey("DayNum"));
				}
			}
		}

		[Fact]
		public void TypedEmailIsPostedAndThanked()
		{
			using (GameSession s = new GameSession(false))
			using (StandInServers servers = Serve())
			{
				// The sign-up form is assembled by hand. The reminder and the thanks start hidden,
				// so the assertions show that submitting turned the thanks on and hid the inputs.
				UploadEmails signUp = PlayerLoop.Build(() =>
				{
					UploadEmails u = SceneKit.Add<UploadEmails>("SignUp");
					u.allInputFields = SceneKit.Obj("Inputs", u.transform);
					u.textInput = SceneKit.Add<tk2dUITextInput>("EmailInput", u.allInputFields.transform);
					u.reminderBubble = SceneKit.Obj("Reminder", u.transform);
					u.confirmationText = SceneKit.Obj("Thanks", u.transform);
					u.reminderBubble.SetActive(false);
					u.confirmationText.SetActive(false);
					return u;
				});
				s.Run("wait 3.2\npress A\ntype ann@example.org\npress Return\nwait 0.1");

				Assert.True(signUp.confirmationText.activeSelf);
				Assert.False(signUp.allInputFields.activeSelf);
				Assert.Equal(new[] { "ann@example.org" }, servers.Emails.Addresses);
			}
		}

		[Fact]
		public void LicenceCheckReportsExpiredFromTheServerAndNoInternetWithoutIt()
		{
			using (GameSession s = new GameSession(false))
			using (StandInServers servers = Serve())
			{
				List<StandaloneSecurity.SecurityResponseType> results = new List<StandaloneSecurity.SecurityResponseType>();
				StandaloneSecurity check = PlayerLoop.Build(() => SceneKit.Add<StandaloneSecurity>("Security"));
				// Results are collected in call order, so the two checks can be compared as a
				// sequence.
				check.SecurityCheckStatus = (result, sender) => results.Add(result);
				check.BeginSecurityCheck();
				s.Run("wait 0.1");
				// With no hosts set, the second check cannot reach a server and reports
				// NoInternet, after the first one got Expired from the server.
				Environment.SetEnvironmentVariable("WWW_HOSTS", null);
				check.BeginSecurityCheck();
				s.Run("wait 0.1");

				Assert.Equal(new[] { StandaloneSecurity.SecurityResponseType.Expired, StandaloneSecurity.SecurityResponseType.NoInternet }, results);
			}
		}

		// From the title to a new game; George asks for help, Rita answers the first option, and day 1's checkpoint is saved.
		private const string NewGame = "wait 4\npress Return\nwait 1\npress DownArrow\npress Return\nwait 3\n";
		private const string HelpGeorge = NewGame + "press Return\nwait 2\npress Return\nwait 2\npress Return\nwait 2\n";
		/// <summary>
		/// The main-menu path used by the Steam tests; after it they wait for the pending
		/// achievement to be reported.
		/// </summary>
		private const string ToAchievements = "wait 4\npress DownArrow\npress DownArrow\npress Return\nwait 1\npress DownArrow\npress Return\n";

		private static AchievementObject.StateTypes SavedState(string id)
		{
			// Clearing first forces a fresh read of the file, so the state returned is what was
			// saved, not what is held in memory.
			SettingsManager.ClearLoadedSettings();
			SettingsManager.LoadIfNotLoaded();
			return SettingsManager.Settings.GetAchievementStateByID(id);
		}

		// Settings saved by an earlier session in which the player helped George.
		private static void SaveHelpingHandPending()
		{
			AchievementManager.Clear();
			SettingsManager.LoadIfNotLoaded();
			SettingsManager.Settings.SetAchievementStateByID("ACH_HELPING_HAND", AchievementObject.StateTypes.AchievedPendingSubmission);
			// Saving and then clearing the loaded settings means the next scene must read the
			// pending state back from the file.
			SettingsManager.Save();
			SettingsManager.ClearLoadedSettings();
		}

		private static void CloseSteam()
		{
			// Destroy takes effect at the end of a frame, so one frame is run to finish removing
			// SteamManager. The finally blocks call this even after a failed assertion, so later
			// tests start without Steam ownership.
			SteamStandIn.SetOwned(false);
			UnityEngine.Object.Destroy(GameObject.Find("SteamManager"));
			PlayerLoop.Frame();
		}

		[Fact]
		public void HelpingGeorgeMarksHisAchievementPendingInTheSettingsFile()
		{
			using (GameSession s = new GameSession(false))
			{
				AchievementManager.Clear();
				PlayerLoop.LoadFirstScene();
				s.Run(HelpGeorge);
				Assert.Equal(AchievementObject.StateTypes.AchievedPendingSubmission, SavedState("ACH_HELPING_HAND"));
				// Day 1 does not meet the next day's achievement.
				Assert.Equal(AchievementObject.StateTypes.NotAchieved, SavedState("ACH_DAY2"));
			}
		}

		[Fact]
		public void ReportingToSteamQuitsForAUserWhoHasNotBoughtTheGame()
		{
			using (GameSession s = new GameSession(false))
			{
				SaveHelpingHandPending();
				PlayerLoop.LoadFirstScene();
				try
				{
					// Up to 1.5 seconds after the menu path no quit is requested. One second
					// later, without ownership, the game asks to quit and the achievement stays
					// pending in the file.
					s.Run(ToAchievements + "wait 1.5\n");
					Assert.False(PlayerLoop.QuitRequested);
					s.Run("wait 1");
					Assert.True(PlayerLoop.QuitRequested);
					Assert.Equal(AchievementObject.StateTypes.AchievedPendingSubmission, SavedState("ACH_HELPING_HAND"));
				}
				finally
				{
					CloseSteam();
				}
			}
		}

		[Fact]
		public void OwnerSteamConfirmsThePendingAchievementAsSubmitted()
		{
			using (GameSession s = new GameSession(false))
			{
				SaveHelpingHandPending();
				SteamStandIn.SetOwned(true);
				PlayerLoop.LoadFirstScene();
				try
				{
					s.Run(ToAchievements + "wait 2.5");
					// That first report came before Steam had the user's stats: it stays pending until the menu's next load.
					Assert.Equal(AchievementObject.StateTypes.AchievedPendingSubmission, SavedState("ACH_HELPING_HAND"));
					// Loading MainMenu again and repeating the menu path makes a second report.
					// This time it lands in StoredAchievements and the file records it as
					// submitted.
					Application.LoadLevel("MainMenu");
					s.Run("wait 1\npress DownArrow\npress DownArrow\npress Return\nwait 1\npress DownArrow\npress Return\nwait 2.5");

					Assert.False(PlayerLoop.QuitRequested);
					Assert.Contains("ACH_HELPING_HAND", SteamStandIn.StoredAchievements);
					Assert.Equal(AchievementObject.StateTypes.AchievedAndSubmitted, SavedState("ACH_HELPING_HAND"));
				}
				finally
				{
					CloseSteam();
				}
			}
		}

		private static string[] Screens(string output)
		{
			// RemoveEmptyEntries drops the empty piece before the first "scene: " prefix. When the
			// output starts with a dump, index 0 is the first screen command's result.
			return output.Split("scene: ", StringSplitOptions.RemoveEmptyEntries);
		}

		[Fact]
		public void F1ReportBecomesATriageCardWithTheSaveAndAScreenshot()
		{
			using (GameSession s = new GameSession())
			using (StandInServers servers = Serve("YOUR_TRELLO_KEY", "YOUR_TRELLO_TOKEN"))
			{
				// The Title and Description fields are filled before Submit, and the one-second
				// wait lets the upload finish before the screen dump.
				string shown = s.Run(HelpGeorge + "press F1\nwait 0.5\nset Title Roof\nset Description It leaks again\nclick Submit\nwait 1\nscreen\nclick Done");

				Assert.Contains("text Thanks: Thank you! Your report was sent.", shown);
				TrelloServer.Card card = Assert.Single(servers.Trello.Cards);
				Assert.Equal("Triage", card.ListName);
				Assert.Equal(SituationController.currBaseSituation.ID + " - Roof", card.Name);
				Assert.StartsWith("It leaks again\n\nDialog:", card.Desc);
				Assert.Equal(new[] { "application/xml", "image/jpg" }, card.Attachments.Select(a => a.MimeType));
				// The first attachment must match the session's save file byte for byte. The
				// screenshot is checked only for the two-byte JPEG start marker.
				Assert.Equal(File.ReadAllBytes(Path.Combine(s.DataPath, "RitaStorySave.xml")), card.Attachments[0].Bytes);
				Assert.Equal("Screenshot.jpg", card.Attachments[1].Name);
				Assert.Equal(new byte[] { 0xFF, 0xD8 }, card.Attachments[1].Bytes.Take(2));
			}
		}

		[Fact]
		public void RefusedReportShowsItsErrorWithTheFormAgain()
		{
			using (GameSession s = new GameSession())
			using (StandInServers servers = Serve("OTHER_KEY", "OTHER_TOKEN"))
			{
				// The five screens, in order: Submit with no title; a second after Submit with a
				// title; 1.5 seconds later with the form back; straight after retrying Submit; and
				// after Escape.
				string[] shown = Screens(s.Run(NewGame + "press F1\nwait 0.5\nset Description Stuck\nclick Submit\nscreen\n"
					+ "set Title Stuck\nclick Submit\nwait 1\nscreen\nwait 1.5\nscreen\nclick Submit\nscreen\nwait 3\npress Escape\nwait 0.5\nscreen"));

				Assert.Contains("text ErrorMessage: Error: Missing Title", shown[0]);
				Assert.Contains("text FailureMessage: Upload failed", shown[1]);
				Assert.Contains("text ErrorMessage: Error performing trello api", shown[2]);
				Assert.Contains("text Heading: Report a bug", shown[2]);
				// A retry shows it is uploading, not the earlier failure.
				Assert.Contains("text UploadingMessage: Uploading...", shown[3]);
				Assert.DoesNotContain("Upload failed", shown[3]);
				Assert.DoesNotContain("Report a bug", shown[4]);
				// After Escape closes the form, time runs at normal scale again, and none of the
				// attempts produced a card.
				Assert.Equal(1f, Time.timeScale);
				Assert.Empty(servers.Trello.Cards);
			}
		}

		private static void OpenDeveloperPanel()
		{
			// Opens the panel directly and runs a frame so GUIHost records the controls it drew.
			UnityEngine.Object.FindObjectOfType<GameLogic>().bugReportingDisplay.Open();
			PlayerLoop.Frame();
		}

		private static void Enter(string label, string text)
		{
			// Runs a frame after setting the text so the next draw of the panel reflects it.
			GUIHost.SetText(label, text);
			PlayerLoop.Frame();
		}

		private static string Panel()
		{
			// One captured control per line, so tests can search the panel as plain text.
			return string.Join("\n", GUIHost.LastFrameControls);
		}

		[Fact]
		public void GuestSignsInOnTheDeveloperPanelAndReportsToTheGuestList()
		{
			using (GameSession s = new GameSession())
			using (StandInServers servers = Serve("YOUR_GUEST_TRELLO_KEY", "YOUR_GUEST_TOKEN_PREFIX4711"))
			{
				s.Run(NewGame);
				OpenDeveloperPanel();
				Assert.Contains("Or sign in as a guest", Panel());
				Enter("Guest Name", "Ann");
				Enter("Secret Guest Code", "4711");
				s.Run("click Setup As Guest");
				// The stored token is the one given to the servers, whose last four characters are
				// the code typed above.
				Assert.Equal("YOUR_GUEST_TOKEN_PREFIX4711", PlayerPrefs.GetString(TrelloController.DEBUG_TRELLO_TOKEN_PLAYER_PREF_KEY));

				OpenDeveloperPanel();
				// A guest may not open the list picker.
				s.Run("click TriageGuest");
				Assert.DoesNotContain("Select List Window", Panel());
				Enter("Card Name:", "Stuck");
				s.Run("click Submit to Trello\nwait 1");
				string panel = Panel();
				s.Run("click Close");

				Assert.Contains("Successfully Submitted!", panel);
				TrelloServer.Card card = Assert.Single(servers.Trello.Cards);
				Assert.Equal("TriageGuest", card.ListName);
				// The name uses the situation after NewGame, day1_start. The description is empty
				// apart from a final line made of a dash and the guest name.
				Assert.Equal("day1_start - Stuck", card.Name);
				Assert.Equal("\n-Ann", card.Desc);
			}
		}

		[Fact]
		public void DeveloperRenewsTheTokenPicksAListAndReportsWithOptions()
		{
			using (GameSession s = new GameSession())
			using (StandInServers servers = Serve("DEV_KEY", "DEV_TOKEN"))
			{
				s.Run(HelpGeorge);
				// A token kept without its expiry date counts as expired.
				PlayerPrefs.SetString(TrelloController.DEBUG_TRELLO_KEY_PLAYER_PREF_KEY, "DEV_KEY");
				PlayerPrefs.SetString(TrelloController.DEBUG_TRELLO_TOKEN_PLAYER_PREF_KEY, "OLD_TOKEN");
				OpenDeveloperPanel();
				// The wrong token fails and the expired prompt stays. The second try, with spaces
				// around the right token, is saved without them, so the input is trimmed before it
				// is tested.
				Enter("Trello Token has expired", "WRONG_TOKEN");
				s.Run("click Test and Save Trello Token\nwait 0.5");
				Assert.Contains("Trello Token has expired", Panel());
				Enter("Trello Token has expired", " DEV_TOKEN ");
				s.Run("click Test and Save Trello Token\nwait 0.5");
				Assert.Equal("DEV_TOKEN", PlayerPrefs.GetString(TrelloController.DEBUG_TRELLO_TOKEN_PLAYER_PREF_KEY));
				Assert.Equal("null", PlayerPrefs.GetString(TrelloController.DEBUG_TRELLO_TOKEN_EXPIRY_DATE_PREF_KEY));

				s.Run("click Triage\nwait 0.5");
				// The picker offers three lists with Triage selected; pressing Known Issues and
				// running a frame switches the selection.
				Assert.Contains("SelectionGrid \"Triage|TriageGuest|Known Issues\" = Triage", Panel());
				GUIHost.PressButton("Known Issues");
				PlayerLoop.Frame();
				Enter("Card Name:", "Roof");
				Enter("Card Description:", "Leaks");
				// Progression Blocker adds the "BLOCKER - " prefix to the card name, and Attach
				// Screenshot adds the image after the save, giving the two MIME types checked
				// below.
				GUIHost.SetToggle("Progression Blocker", true);
				GUIHost.SetToggle("Attach Screenshot", true);
				s.Run("wait 0.1\nclick Submit to Trello\nwait 1");
				string panel = Panel();
				s.Run("click Close");

				Assert.Contains("Successfully Submitted!", panel);
				TrelloServer.Card card = Assert.Single(servers.Trello.Cards);
				Assert.Equal("Known Issues", card.ListName);
				Assert.Equal("BLOCKER - " + SituationController.currBaseSituation.ID + " - Roof", card.Name);
				Assert.Equal("Leaks", card.Desc);
				Assert.Equal(new[] { "application/xml", "image/jpg" }, card.Attachments.Select(a => a.MimeType));
			}
		}

		[Fact]
		public void OptionsBubblePaintsTheLightsRitasColour()
		{
			using (GameSession s = new GameSession())
			{
				s.Run(NewGame);
				Assert.All(Lights(), l => Assert.Equal(DialogBubble.ALIENWARE_DEFAULT_LIGHT_COLOR, l.color));
				Assert.Contains("text Option1: Of course.", s.Run("press Return\nwait 2\nscreen"));
				Assert.All(Lights(), l => Assert.Equal(DialogBubble.RITA_DEFAULT_LIGHT_COLOR, l.color));
			}
		}

		private static List<Alienware.FXLight> Lights()
		{
			// LFX_ALL returns the lights at every position.
			return AlienFX.GetLightsByPosition(AlienFXManagedWrapper.LFX_Position.LFX_ALL);
		}

		[Fact]
		public void LoaderPaintsTheLightsItsDefaultColour()
		{
			using (GameSession s = new GameSession())
			{
				// Blackening the lights first shows that the loader repaints them within 0.1
				// seconds. NotEmpty keeps All from passing on an empty list.
				Lights().ForEach(l => l.color = Color.black);
				s.Run("wait 0.1");
				Assert.NotEmpty(Lights());
				Assert.All(Lights(), l => Assert.Equal(DialogBubble.ALIENWARE_DEFAULT_LIGHT_COLOR, l.color));
			}
		}

		[Fact]
		public void LightTesterShowsTheFirstLightAndSetsEveryLightToTheTypedColour()
		{
			using (GameSession s = new GameSession(false))
			{
				AlienFX.Startup();
				Lights().ForEach(l => l.color = new Color(0f, 0.5f, 1f, 1f));
				PlayerLoop.Build(() => SceneKit.Add<AlienwareLightTester>("LightTester"));
				PlayerLoop.Frame();
				// For colour (0, 0.5, 1), the tester's three fields show each channel scaled to
				// 0–255: 0, 127.5 and 255.
				Assert.Equal(new[] { "0", "127.5", "255" }, GUIHost.LastFrameControls.Where(c => c.Kind == "TextField").Select(c => c.Value));
				// Typing 255 into the first field sets red to 1 on every light and leaves green
				// and blue as they were, giving (1, 0.5, 1, 1).
				GUIHost.SetText("AlienwareFX light tester", "255");
				s.Run("wait 0.1");
				Assert.All(Lights(), l => Assert.Equal(new Color(1f, 0.5f, 1f, 1f), l.color));
			}
		}
	}
}
