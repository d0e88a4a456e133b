// Stand-in for the Trello REST API (TrelloController, TrelloDisplay): boards with open lists, cards and their attachments kept,
// token info; only the key and token it was started with get in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace Servers
{
	public class TrelloServer
	{
		/// <summary>The lists every board has, all open.</summary>
		public static readonly string[] ListNames = { "Triage", "TriageGuest", "Known Issues" };

		public readonly List<Card> Cards = new List<Card>();
		private readonly string key;
		private readonly string token;

		public TrelloServer(string key, string token)
		{
			this.key = key;
			this.token = token;
		}

		public class Card
		{
			public string Id, ShortLink, Name, Desc, ListName;
			public readonly List<Attachment> Attachments = new List<Attachment>();
		}

		public class Attachment
		{
			public string Id, Name, MimeType;
			public byte[] Bytes;
		}

		private static string ListId(int index)
		{
			return (index + 1).ToString("x24");
		}

		internal Reply Answer(string method, string path, IQueryCollection query, IFormCollection form)
		{
			string[] parts = path.TrimEnd('/').Split('/');
			Card card = parts.Length > 1 && parts[0] == "cards" ? Cards.Find(c => c.Id == parts[1] || c.ShortLink == parts[1]) : null;
			// cards/<id>/attachments/<attachmentId>/download/<name>: the file itself, as attachment links are.
			if (method == "GET" && card != null && parts.Length == 6 && parts[4] == "download")
			{
				Attachment file = card.Attachments.Find(a => a.Id == parts[3]);
				return file == null ? Reply.NotFound : new Reply(200, file.MimeType, file.Bytes);
			}
			if (query["key"] != key)
				return Reply.Text(401, "invalid key");
			if (method == "GET" && parts.Length == 2 && parts[0] == "tokens")
			{
				if (parts[1] != token)
					return Reply.Text(401, "invalid token");
				// Tokens made with expiration=never have no expiry date.
				return Reply.Json(new Dictionary<string, object> { { "id", 1.ToString("x24") }, { "dateExpires", null } });
			}
			if (query["token"] != token)
				return Reply.Text(401, "invalid token");
			if (method == "GET" && parts.Length == 2 && parts[0] == "board")
				return Reply.Json(new { id = parts[1], name = "Bugs", lists = ListNames.Select((n, i) => new { id = ListId(i), name = n, closed = false }) });
			if (method == "POST" && path == "cards/")
			{
				int list = System.Array.IndexOf(ListNames.Select((n, i) => ListId(i)).ToArray(), (string)form["idList"]);
				if (list < 0)
					return Reply.Text(400, "invalid value for idList");
				// Ids here are a running count in 24 hex digits (the third card gets ...003),
				// where Trello's own ids are not sequential.
				Card made = new Card { Id = (Cards.Count + 1).ToString("x24"), Name = form["name"], Desc = form["desc"], ListName = ListNames[list] };
				made.ShortLink = "sl" + made.Id.Substring(18);
				Cards.Add(made);
				return Reply.Json(new { id = made.Id, name = made.Name, desc = made.Desc, idList = ListId(list), shortLink = made.ShortLink, url = "https://trello.com/c/" + made.ShortLink + "/" + Cards.Count });
			}
			if (card == null || parts.Length != 3 || parts[2] != "attachments")
				return Reply.NotFound;
			if (method == "GET")
				return Reply.Json(card.Attachments.Select(a => new { id = a.Id, name = a.Name, url = "https://api.trello.com/1/cards/" + card.Id + "/attachments/" + a.Id + "/download/" + a.Name }));
			IFormFile upload = form.Files["file"];
			if (upload == null)
				return Reply.Text(400, "invalid value for file");
			MemoryStream bytes = new MemoryStream();
			upload.CopyTo(bytes);
			Attachment kept = new Attachment { Id = (card.Attachments.Count + 1).ToString("x24"), Name = upload.FileName, MimeType = form["mimeType"], Bytes = bytes.ToArray() };
			card.Attachments.Add(kept);
			return Reply.Json(new { id = kept.Id, name = kept.Name, mimeType = kept.MimeType, bytes = kept.Bytes.Length });
		}
	}
}
