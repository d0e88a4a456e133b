// Stand-in for Unity's Debug (UnityEngine): log lines to standard output and to PlayerLoop.Logged.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }

		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		// The type, the message and the first frames of the stack, on one line.
		public static void LogException(Exception exception, Object context)
		{
			string[] frames = (exception.StackTrace ?? "").Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);
			string where = "";
			for (int i = 0, n = 0; i < frames.Length && n < 3; i++)
			{
				if (!frames[i].Contains("System.Reflection."))
				{
					where += " | " + frames[i].Trim();
					n++;
				}
			}
			Write("Error: ", exception.GetType().FullName + ": " + exception.Message + where);
		}

		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			Console.WriteLine(line);
			PlayerLoop.RaiseLog(line);
		}
	}
}
