// Stand-in for the game's outside servers (stats server, Trello API, email collector, licence file server), all on one loopback port.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Servers
{
	/// <summary>Answers on 127.0.0.1:port (0: a free one) every request the game's code makes; their paths don't overlap.</summary>
	public class StandInServers : IDisposable
	{
		// The hosts the game's code names; WWW_HOSTS maps each to this port.
		public static readonly string[] Hosts = { "stats.example", "api.trello.com", "203.0.113.10", "files.example" };

		public readonly StatsServer Stats = new StatsServer();
		public readonly TrelloServer Trello;
		public readonly EmailCollector Emails = new EmailCollector();
		public readonly LicenceServer Licence = new LicenceServer();
		private readonly WebApplication app;

		public StandInServers(int port, string trelloKey, string trelloToken)
		{
			Trello = new TrelloServer(trelloKey, trelloToken);
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
			app = builder.Build();
			app.Run(Handle);
			app.StartAsync().GetAwaiter().GetResult();
			Port = new Uri(app.Urls.First()).Port;
		}

		public int Port { get; private set; }

		/// <summary>The value of WWW_HOSTS that sends the game's requests here.</summary>
		public string WwwHosts
		{
			get { return string.Join(",", Hosts.Select(h => h + "=127.0.0.1:" + Port)); }
		}

		private async Task Handle(HttpContext ctx)
		{
			HttpRequest req = ctx.Request;
			IFormCollection form = req.HasFormContentType ? await req.ReadFormAsync() : null;
			string path = req.Path.Value;
			Reply reply;
			lock (this)
			{
				if (path.StartsWith("/backend/"))
					reply = Stats.Answer(req.Method, path.Substring("/backend/".Length), form);
				else if (path.StartsWith("/1/"))
					reply = Trello.Answer(req.Method, path.Substring("/1/".Length), req.Query, form);
				else if (path.EndsWith("Emails/postScore.php") && req.Method == "POST")
					reply = Emails.Answer(form);
				else if (path.StartsWith("/files/serversidedata/") && req.Method == "GET")
					reply = Licence.Answer();
				else
					reply = Reply.NotFound;
			}
			ctx.Response.StatusCode = reply.Status;
			ctx.Response.ContentType = reply.ContentType;
			await ctx.Response.Body.WriteAsync(reply.Body);
		}

		public void Dispose()
		{
			app.StopAsync().GetAwaiter().GetResult();
			((IDisposable)app).Dispose();
		}
	}

	/// <summary>A stand-in's answer.</summary>
	public class Reply
	{
		public static readonly Reply NotFound = Text(404, "The requested resource was not found.");

		public readonly int Status;
		public readonly string ContentType;
		public readonly byte[] Body;

		public Reply(int status, string contentType, byte[] body)
		{
			Status = status;
			ContentType = contentType;
			Body = body;
		}

		public static Reply Text(int status, string text)
		{
			return new Reply(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		public static Reply Xml(string xml)
		{
			return new Reply(200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(xml));
		}

		public static Reply Json(object value)
		{
			return new Reply(200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(value));
		}
	}
}
