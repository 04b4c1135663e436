// Stands in for the catalogue's web servers (www.rimdealer.example and www.wheelcatalog.example):
// serves the files under its content folder by request path, whatever the host name, so the app's
// http_proxy setting can point at it. Listens on 127.0.0.1 only.
//
// Usage: dotnet run --project stubs/server -- [--port N] [--root DIR]
//   --port N    port to listen on (default 8080; 0 picks a free one, printed on the ready line)
//   --root DIR  folder to serve (default: the "content" folder beside server.csproj, found by
//               walking up from the executable, else ./content)
//
// Prints "listening on 127.0.0.1:PORT" once ready, then "METHOD /path STATUS" per request.
// A plain HTTP/1.1 subset: GET and HEAD, one request per connection, Connection: close.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ContentServer
{
	public static class Program
	{
		private const int MaxHeaderBytes = 16 * 1024;
		private static readonly TimeSpan ReadTimeout = TimeSpan.FromSeconds(10);

		private static string root;

		public static int Main(string[] args)
		{
			int port = 8080;
			string rootArg = null;
			for (int i = 0; i < args.Length; i++) {
				switch (args[i]) {
				case "--port":
					if (i + 1 >= args.Length || !int.TryParse(args[i + 1], out port) || port < 0 || port > 65535) {
						return Usage("--port needs a number from 0 to 65535");
					}
					i++;
					break;
				case "--root":
					if (i + 1 >= args.Length) {
						return Usage("--root needs a folder");
					}
					rootArg = args[++i];
					break;
				case "-h":
				case "--help":
					Usage(null);
					return 0;
				default:
					return Usage("unknown argument " + args[i]);
				}
			}

			root = rootArg != null ? Path.GetFullPath(rootArg) : DefaultRoot();
			if (root == null || !Directory.Exists(root)) {
				return Usage("content folder not found" + (root != null ? ": " + root : "; pass --root DIR"));
			}

			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			try {
				listener.Start();
			} catch (SocketException e) {
				Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
				return 1;
			}
			int actualPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			Console.Error.WriteLine("serving " + root);
			Console.WriteLine("listening on 127.0.0.1:" + actualPort);

			while (true) {
				TcpClient client;
				try {
					client = listener.AcceptTcpClient();
				} catch (SocketException) {
					continue;
				}
				Task.Run(() => HandleAsync(client));
			}
		}

		private static int Usage(string error)
		{
			if (error != null) {
				Console.Error.WriteLine("server: " + error);
			}
			Console.Error.WriteLine("usage: server [--port N] [--root DIR]");
			return error != null ? 2 : 0;
		}

		/// <summary>
		/// The content folder beside server.csproj: walks up from the executable (bin/Debug/net10.0
		/// when built in place), then falls back to ./content.
		/// </summary>
		private static string DefaultRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (dir != null) {
				if (File.Exists(Path.Combine(dir.FullName, "server.csproj"))
					&& Directory.Exists(Path.Combine(dir.FullName, "content"))) {
					return Path.Combine(dir.FullName, "content");
				}
				dir = dir.Parent;
			}
			string local = Path.GetFullPath("content");
			return Directory.Exists(local) ? local : null;
		}

		private static async Task HandleAsync(TcpClient client)
		{
			using (client) {
				try {
					client.NoDelay = true;
					NetworkStream stream = client.GetStream();
					using (CancellationTokenSource cts = new CancellationTokenSource(ReadTimeout)) {
						string head = await ReadHeadAsync(stream, cts.Token);
						if (head == null) {
							return;
						}
						await RespondAsync(stream, head, cts.Token);
					}
				} catch (Exception e) when (e is IOException || e is SocketException || e is OperationCanceledException || e is ObjectDisposedException) {
					// The client went away or took too long; nothing to answer.
				}
			}
		}

		/// <summary>
		/// Reads up to the blank line ending the request head. A GET has no body, so anything after
		/// it is ignored. Null when the connection closes first or the head is too large.
		/// </summary>
		private static async Task<string> ReadHeadAsync(NetworkStream stream, CancellationToken token)
		{
			byte[] buffer = new byte[MaxHeaderBytes];
			int length = 0;
			while (length < buffer.Length) {
				int read = await stream.ReadAsync(buffer, length, buffer.Length - length, token);
				if (read == 0) {
					return null;
				}
				int scanFrom = Math.Max(0, length - 3);
				length += read;
				for (int i = scanFrom; i + 3 < length; i++) {
					if (buffer[i] == '\r' && buffer[i + 1] == '\n' && buffer[i + 2] == '\r' && buffer[i + 3] == '\n') {
						return Encoding.ASCII.GetString(buffer, 0, i);
					}
				}
				// Bare LF line ends are accepted too.
				for (int i = scanFrom; i + 1 < length; i++) {
					if (buffer[i] == '\n' && buffer[i + 1] == '\n') {
						return Encoding.ASCII.GetString(buffer, 0, i);
					}
				}
			}
			return null;
		}

		private static async Task RespondAsync(NetworkStream stream, string head, CancellationToken token)
		{
			string requestLine = head.Split('\n')[0].TrimEnd('\r');
			string[] parts = requestLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 3 || !parts[2].StartsWith("HTTP/1.", StringComparison.Ordinal)) {
				await SendAsync(stream, 400, "Bad Request", "text/plain", Encoding.ASCII.GetBytes("bad request\n"), true, token);
				Log(parts.Length > 0 ? parts[0] : "?", parts.Length > 1 ? parts[1] : "?", 400);
				return;
			}
			string method = parts[0];
			string path = RequestPath(parts[1]);
			if (path == null) {
				await SendAsync(stream, 400, "Bad Request", "text/plain", Encoding.ASCII.GetBytes("bad request\n"), true, token);
				Log(method, parts[1], 400);
				return;
			}
			if (method != "GET" && method != "HEAD") {
				await SendAsync(stream, 405, "Method Not Allowed", "text/plain", Encoding.ASCII.GetBytes("method not allowed\n"), true, token);
				Log(method, path, 405);
				return;
			}
			bool withBody = method == "GET";

			string file = MapToFile(path);
			if (file == null) {
				await SendAsync(stream, 404, "Not Found", "text/plain", Encoding.ASCII.GetBytes("not found: " + path + "\n"), withBody, token);
				Log(method, path, 404);
				return;
			}
			byte[] body = await File.ReadAllBytesAsync(file, token);
			await SendAsync(stream, 200, "OK", ContentType(file), body, withBody, token);
			Log(method, path, 200);
		}

		/// <summary>
		/// The decoded path of an origin-form target ("/data/x.json") or of an absolute-form one as
		/// sent to a proxy ("http://host/data/x.json"); the query is dropped. Null when malformed.
		/// </summary>
		private static string RequestPath(string target)
		{
			string rawPath;
			if (target.StartsWith("/", StringComparison.Ordinal)) {
				rawPath = target;
			} else if (Uri.TryCreate(target, UriKind.Absolute, out Uri uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) {
				rawPath = uri.AbsolutePath;
			} else {
				return null;
			}
			int cut = rawPath.IndexOfAny(new[] { '?', '#' });
			if (cut >= 0) {
				rawPath = rawPath.Substring(0, cut);
			}
			try {
				return Uri.UnescapeDataString(rawPath);
			} catch (UriFormatException) {
				return null;
			}
		}

		/// <summary>
		/// The file under root for that path, or null when there is none (directories, "..",
		/// backslashes and anything outside root count as missing).
		/// </summary>
		private static string MapToFile(string path)
		{
			if (path.IndexOf('\\') >= 0 || path.IndexOf('\0') >= 0) {
				return null;
			}
			List<string> segments = new List<string>();
			foreach (string segment in path.Split('/')) {
				if (segment.Length == 0 || segment == ".") {
					continue;
				}
				if (segment == "..") {
					return null;
				}
				segments.Add(segment);
			}
			if (segments.Count == 0) {
				return null;
			}
			string full = Path.GetFullPath(Path.Combine(root, Path.Combine(segments.ToArray())));
			string rootWithSep = root.EndsWith(Path.DirectorySeparatorChar) ? root : root + Path.DirectorySeparatorChar;
			if (!full.StartsWith(rootWithSep, StringComparison.Ordinal) || !File.Exists(full)) {
				return null;
			}
			return full;
		}

		private static string ContentType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant()) {
			case ".json": return "application/json; charset=utf-8";
			case ".png": return "image/png";
			case ".jpg":
			case ".jpeg": return "image/jpeg";
			case ".txt": return "text/plain; charset=utf-8";
			default: return "application/octet-stream";
			}
		}

		private static async Task SendAsync(NetworkStream stream, int status, string reason, string contentType, byte[] body, bool withBody, CancellationToken token)
		{
			string head = "HTTP/1.1 " + status + " " + reason + "\r\n"
				+ "Content-Type: " + contentType + "\r\n"
				+ "Content-Length: " + body.Length + "\r\n"
				+ "Connection: close\r\n"
				+ "\r\n";
			byte[] headBytes = Encoding.ASCII.GetBytes(head);
			await stream.WriteAsync(headBytes, 0, headBytes.Length, token);
			if (withBody) {
				await stream.WriteAsync(body, 0, body.Length, token);
			}
			await stream.FlushAsync(token);
		}

		private static void Log(string method, string path, int status)
		{
			Console.WriteLine(method + " " + path + " " + status);
		}
	}
}
