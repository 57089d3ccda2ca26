// Stand-in of the game's outside servers, on 127.0.0.1 only. Requests arrive as /<host>/<path>
// (the engine stand-in rewrites every http(s) URL so): the network-time service answers
// /ntp-a1.nict.go.jp/cgi-bin/json from the clock; a path ending in /echo answers with the request
// itself (a server for APIManager, which names none); every other path is a plain file under the root
// folder (the asset CDN).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
	public class Server : IDisposable
	{
		public const string TimePath = "/ntp-a1.nict.go.jp/cgi-bin/json";

		readonly HttpListener listener = new HttpListener();
		readonly string root;
		/// <summary>A setting: added to the machine's clock for the time service.</summary>
		public TimeSpan clockOffset = TimeSpan.Zero;
		public string baseUrl { get; private set; }

		public Server(string root, int port = 0)
		{
			this.root = root;
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			baseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(ctx); }
				catch (Exception e) { Console.Error.WriteLine("[server] " + e.Message); }
				finally { ctx.Response.Close(); }
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			var path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			byte[] body;
			int status = 200;
			if (path == TimePath)
			{
				var now = DateTime.UtcNow + clockOffset;
				double st = (now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds / 1000.0;
				body = Encoding.UTF8.GetBytes("{\"st\":" + st.ToString("F3", CultureInfo.InvariantCulture) + "}");
				ctx.Response.ContentType = "application/json";
			}
			else if (path.EndsWith("/echo"))
			{
				// The method, the headers as "Name: value" lines, a blank line and the body; the status from ?status=.
				var text = new StringBuilder(ctx.Request.HttpMethod + "\n");
				foreach (string key in ctx.Request.Headers) text.Append(key + ": " + ctx.Request.Headers[key] + "\n");
				using (var reader = new StreamReader(ctx.Request.InputStream)) text.Append("\n" + reader.ReadToEnd());
				body = Encoding.UTF8.GetBytes(text.ToString());
				if (ctx.Request.QueryString["status"] != null) status = int.Parse(ctx.Request.QueryString["status"]);
			}
			else
			{
				var file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
				if (!file.StartsWith(Path.GetFullPath(root)) || !File.Exists(file))
				{
					ctx.Response.StatusCode = 404;
					return;
				}
				body = File.ReadAllBytes(file);
			}
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
