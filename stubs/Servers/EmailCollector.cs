// Stand-in for the email collector (UploadEmails): keeps each posted address and answers "done".
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public class EmailCollector
	{
		public readonly List<string> Addresses = new List<string>();

		internal Reply Answer(IFormCollection form)
		{
			Addresses.Add(form["email"]);
			return Reply.Text(200, "done");
		}
	}
}
