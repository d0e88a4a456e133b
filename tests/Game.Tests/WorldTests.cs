using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Game scene's world: injuries, the areas the guide points to, the web loader, and the start from the command line.</summary>
	public class WorldTests
	{
		static bool Injured(string survivor)
		{
			InjuryController injuries = GameObject.Find(survivor).GetComponent<InjuryController>();
			return injuries.CharacterAnimationController.fsm.FsmVariables.BoolVariables.Single(b => b.Name == "isInjured").Value;
		}

		[Fact]
		public void TheDaysInjuryIsOnItsSurvivorOnlyWhileItsDaysLast()
		{
			using (GameSession session = new GameSession(false))
			{
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 2");
				Assert.Equal("George", GameObject.Find("George").GetComponent<InjuryController>().NpcName);
				Assert.True(Injured("George"));
				Assert.False(Injured("Steve"));

				// Day 3 is past both of George's injuries, so reapplying puts his state back.
				GlobalStorage.Instance.WorldData.VariableSystem.GetVariableByIndex("DayNum").SetValNumber(3);
				GameObject.Find("George").GetComponent<InjuryController>().InternalForceInjuries();
				Assert.False(Injured("George"));
			}
		}

		[Fact]
		public void TheGuideShowsItsArrowOnlyWhileThePlayerIsOutsideTheSpring()
		{
			using (GameSession session = new GameSession(false))
			{
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 2");
				GuideArrow guide = UIManager.instance.guideArrows.Single(g => g.TargetName == "spring");
				Transform player = GlobalStorage.Instance.WorldData.PlayerSurvivor.transform;
				Assert.True(guide.arrowTransform.gameObject.activeSelf);

				session.Run("hold RightArrow 3");
				Assert.InRange(player.position.x, 34.5f, 37.5f);
				Assert.False(guide.arrowTransform.gameObject.activeSelf);

				session.Run("hold RightArrow 2");
				Assert.True(player.position.x > 38f);
				Assert.True(guide.arrowTransform.gameObject.activeSelf);
			}
		}

		[Fact]
		public void TheWebLoaderGetsAndPostsAndReportsAFailedHost()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			using (HttpListener server = new HttpListener())
			using (GameSession session = new GameSession(false))
			{
				server.Prefixes.Add("http://127.0.0.1:" + port + "/");
				server.Start();
				Task.Run(() =>
				{
					while (server.IsListening)
					{
						HttpListenerContext context = server.GetContext();
						string body = new StreamReader(context.Request.InputStream).ReadToEnd();
						byte[] answer = System.Text.Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);
						context.Response.OutputStream.Write(answer, 0, answer.Length);
						context.Response.Close();
					}
				});
				StoryTests.StartFromMenu(session, GameLogic.GameLoadTypes.NewGameFromMenu, "wait 1");
				HTMLLoader loader = UnityEngine.Object.FindObjectOfType<TrelloController>().htmlLoader;
				int completed = 0;
				loader.LoadComplete += () => completed++;

				loader.Load("http://127.0.0.1:" + port + "/ping");
				session.Run("wait 0.2");
				Assert.Equal(1, completed);
				Assert.False(loader.IsError);
				Assert.Equal("GET /ping ", loader.Response);

				WWWForm form = new WWWForm();
				form.AddField("title", "Stuck");
				loader.Load("http://127.0.0.1:" + port + "/cards", form);
				session.Run("wait 0.2");
				Assert.Equal("POST /cards title=Stuck", loader.Response);

				loader.Load("https://reports.invalid/1/cards");
				session.Run("wait 0.2");
				Assert.Equal(3, completed);
				Assert.True(loader.IsError);
			}
		}

		[Fact]
		public async Task TheSituationGivenOnTheCommandLineIsTheOneTheGameSceneRuns()
		{
			string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			ProcessStartInfo start = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false
			};
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Play.dll"));
			start.ArgumentList.Add("-situation");
			start.ArgumentList.Add("day1_end");
			start.Environment["PERSISTENT_DATA_PATH"] = data;
			try
			{
				using (Process play = Process.Start(start))
				{
					play.StandardInput.Write("wait 2\nscreen\nquit\n");
					play.StandardInput.Close();
					Task<string> reading = play.StandardOutput.ReadToEndAsync();
					Assert.True(play.WaitForExit(60000));
					string output = await reading;
					Assert.Contains("Load Situation Direct:day1_end", output);
					Assert.Contains("scene: Game", output);
					Assert.Contains("text ActorName: Steve", output);
					Assert.DoesNotContain("Can you help me patch it?", output);
				}
			}
			finally
			{
				if (Directory.Exists(data))
				{
					Directory.Delete(data, true);
				}
			}
		}
	}
}
