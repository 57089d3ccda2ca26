// Stand-in of the Unity engine: WWW, WWWForm and UnityWebRequest, doing real HTTP.
// The setting UnityWebRequest.redirect sends every http(s) URL to this machine:
// "https://host/path" becomes redirect + "host/path". Without it no request leaves the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data
		{
			get
			{
				var parts = new List<string>();
				foreach (var f in fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
				return Encoding.UTF8.GetBytes(string.Join("&", parts));
			}
		}
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	/// <summary>Reads a plain file path, file:// URL or http(s) URL; done when constructed.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url)
		{
			this.url = url;
			var r = Networking.UnityWebRequest.Fetch("GET", url, null, null);
			bytes = r.body ?? new byte[0];
			error = r.error ?? (r.status != 200 ? r.status + " " + r.reason : null);
		}
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public string error { get; private set; }
		public override bool keepWaiting { get { return false; } }
		public void Dispose() { }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] body = new byte[0];
		public byte[] data { get { return body; } }
		public string text { get { return Encoding.UTF8.GetString(body); } }
	}

	public class UploadHandler
	{
		internal byte[] body;
		public string contentType { get; set; }
		public byte[] data { get { return body; } }
	}

	public class UnityWebRequest : IDisposable
	{
		/// <summary>A setting: the base URL of the stand-in server on 127.0.0.1 that every http(s) request goes to.</summary>
		public static string redirect;
		/// <summary>Seconds before a request gives up.</summary>
		const int timeoutSeconds = 10;

		internal static void ResetState() { redirect = null; }

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
		public string url { get; set; }
		public string method { get; set; }
		/// <summary>
		/// Every request in this stub starts with a DownloadHandler, so downloadHandler.text works
		/// on any request; in Unity, the constructor taking only a URL and a method attaches no
		/// handler, leaving downloadHandler null.
		/// </summary>
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
		public UploadHandler uploadHandler { get; set; }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isError { get { return error != null; } }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
		public static UnityWebRequest Post(string uri, WWWForm form)
		{
			var r = new UnityWebRequest(uri, "POST");
			r.uploadHandler = new UploadHandler { body = form == null ? new byte[0] : form.data, contentType = "application/x-www-form-urlencoded" };
			return r;
		}

		public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

		/// <summary>Sends the request; the operation is done when it returns (the server is on this machine).</summary>
		public AsyncOperation Send()
		{
			var headers = new Dictionary<string, string>(requestHeaders);
			if (uploadHandler != null && uploadHandler.contentType != null) headers["Content-Type"] = uploadHandler.contentType;
			var r = Fetch(method, url, headers, uploadHandler == null ? null : uploadHandler.body);
			error = r.error;
			responseCode = r.status;
			downloadHandler.body = r.body ?? new byte[0];
			return new AsyncOperation();
		}
		public void Dispose() { }

		internal class Result { public string error; public int status; public string reason; public byte[] body; }

		internal static Result Fetch(string method, string url, Dictionary<string, string> headers, byte[] body)
		{
			var result = new Result();
			try
			{
				if (!url.StartsWith("http://") && !url.StartsWith("https://"))
				{
					var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
					if (!File.Exists(path)) { result.error = "Couldn't open file " + path; return result; }
					result.body = File.ReadAllBytes(path);
					result.status = 200;
					return result;
				}
				if (Application.internetReachability == NetworkReachability.NotReachable || redirect == null) { result.error = "Cannot resolve destination host"; return result; }
				var local = redirect.TrimEnd('/') + "/" + url.Substring(url.IndexOf("://") + 3);
				var req = (HttpWebRequest)WebRequest.Create(local);
				req.Method = method;
				// Requests give up after timeoutSeconds in this stub, unlike Unity's
				// UnityWebRequest, whose timeout is 0 by default, meaning no timeout.
				req.Timeout = timeoutSeconds * 1000;
				req.Proxy = null;
				if (headers != null)
					foreach (var h in headers)
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
						else req.Headers[h.Key] = h.Value;
				if (body != null) using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
				HttpWebResponse resp;
				try { resp = (HttpWebResponse)req.GetResponse(); }
				catch (WebException e) when (e.Response is HttpWebResponse) { resp = (HttpWebResponse)e.Response; }
				using (resp)
				using (var s = resp.GetResponseStream())
				{
					var m = new MemoryStream();
					s.CopyTo(m);
					result.body = m.ToArray();
					result.status = (int)resp.StatusCode;
					result.reason = resp.StatusDescription;
				}
			}
			catch (Exception e) { result.error = e.Message; }
			return result;
		}
	}
}
