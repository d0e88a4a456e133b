// Stand-in for the stats server (ServerStats): assigns and keeps user ids, keeps the stats each user posts.
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public class StatsServer
	{
		/// <summary>Each known user's stats, as last posted, by user id.</summary>
		public readonly Dictionary<int, Dictionary<string, string>> Users = new Dictionary<int, Dictionary<string, string>>();

		// path: "users/checkAndSetUser/userID:<id>/platformID:<n>/.xml" or "statistics/setStats/userID:<id>/scenarioID:<n>/.xml".
		internal Reply Answer(string method, string path, IFormCollection form)
		{
			int userID = -1;
			foreach (string part in path.Split('/'))
			{
				if (part.StartsWith("userID:"))
					int.TryParse(part.Substring("userID:".Length), out userID);
			}
			if (method == "GET" && path.StartsWith("users/checkAndSetUser/"))
			{
				// A known user keeps the id; anyone else gets a new one.
				if (!Users.ContainsKey(userID))
				{
					userID = Users.Count + 1;
					Users[userID] = new Dictionary<string, string>();
				}
				return Reply.Xml("<result><userID>" + userID + "</userID></result>");
			}
			if (method == "POST" && path.StartsWith("statistics/setStats/"))
			{
				bool known = Users.ContainsKey(userID);
				if (known)
				{
					foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> field in form)
						Users[userID][field.Key] = field.Value;
				}
				return Reply.Xml("<result><success>" + (known ? "true" : "false") + "</success></result>");
			}
			return Reply.NotFound;
		}
	}
}
