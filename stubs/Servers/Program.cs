// The stand-in servers' start: `dotnet run --project stubs/Servers -- --port 8080 [--trello-key K --trello-token T]`.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Servers
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			string key = string.Empty;
			string token = string.Empty;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--trello-key")
					key = args[i + 1];
				else if (args[i] == "--trello-token")
					token = args[i + 1];
				else
				{
					Console.Error.WriteLine("Unknown option: " + args[i]);
					return 1;
				}
			}
			ManualResetEventSlim stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
			using (StandInServers servers = new StandInServers(port, key, token))
			{
				Console.WriteLine("Listening on 127.0.0.1:" + servers.Port + " (Ctrl+C or kill stops it).");
				Console.WriteLine("WWW_HOSTS=" + servers.WwwHosts);
				stop.Wait();
			}
			return 0;
		}
	}
}
