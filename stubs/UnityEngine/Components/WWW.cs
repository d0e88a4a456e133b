// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP, made synchronously, only to the loopback and to the hosts WWW_HOSTS maps to a local address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
		/// <summary>
		/// Always true because the constructor has already run the whole request before it returns,
		/// unlike Unity, where WWW downloads in the background and isDone stays false until it
		/// finishes.
		/// </summary>
		public bool isDone { get { return true; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return !isDone; } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			bytes = new byte[0];
			responseHeaders = new Dictionary<string, string>();
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				error = "Malformed URL";
				return;
			}
			Uri target = Route(uri);
			if (target == null)
			{
				error = "Cannot resolve destination host";
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
			request.Headers.Host = uri.IsDefaultPort ? uri.Host : uri.Authority;
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
						request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			try
			{
				using (HttpResponseMessage response = client.Send(request))
				{
					MemoryStream body = new MemoryStream();
					response.Content.ReadAsStream().CopyTo(body);
					bytes = body.ToArray();
					responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e is System.Threading.Tasks.TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
		}

		// Where the request goes: a loopback URL as it is, a host mapped in WWW_HOSTS to its local
		// address over plain http, anything else nowhere (null).
		private static Uri Route(Uri uri)
		{
			if (uri.IsLoopback)
				return uri;
			string map = Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "";
			foreach (string entry in map.Split(','))
			{
				int eq = entry.IndexOf('=');
				if (eq > 0 && string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
					return new Uri("http://" + entry.Substring(eq + 1).Trim() + uri.PathAndQuery);
			}
			return null;
		}

		public void Dispose() { }
	}

	public class WWWForm
	{
		private const string Boundary = "yOeq6MQpbvVfBgE4a1QXoDjXvUXpMpVm5eamVzYC";
		private readonly List<string> names = new List<string>();
		private readonly List<byte[]> values = new List<byte[]>();
		private readonly List<string> fileNames = new List<string>();
		private readonly List<string> mimeTypes = new List<string>();
		private bool containsFiles;

		public void AddField(string fieldName, string value) { Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			containsFiles = true;
			Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
		}

		private void Add(string name, byte[] value, string fileName, string mimeType)
		{
			names.Add(name);
			values.Add(value);
			fileNames.Add(fileName);
			mimeTypes.Add(mimeType);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = containsFiles ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				for (int i = 0; i < names.Count; i++)
				{
					if (containsFiles)
					{
						string head = "--" + Boundary + "\r\nContent-Type: " + mimeTypes[i] + "\r\nContent-disposition: form-data; name=\"" + names[i] + "\""
							+ (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"" : "") + "\r\n\r\n";
						Write(s, Encoding.UTF8.GetBytes(head));
						Write(s, values[i]);
						Write(s, Encoding.UTF8.GetBytes("\r\n"));
					}
					else
					{
						string pair = (i > 0 ? "&" : "") + WebUtility.UrlEncode(names[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(values[i]));
						Write(s, Encoding.UTF8.GetBytes(pair));
					}
				}
				if (containsFiles)
					Write(s, Encoding.UTF8.GetBytes("--" + Boundary + "--\r\n"));
				return s.ToArray();
			}
		}

		private static void Write(Stream s, byte[] b) { s.Write(b, 0, b.Length); }
	}
}
