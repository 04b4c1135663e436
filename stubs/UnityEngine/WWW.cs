// Part of the stand-in for the Unity engine (stubs/UnityEngine): not Unity's code, written from how
// the app's scripts use it. WWW is an HTTP GET that runs on a background task while frames go on;
// the frame loop only reads its published results (isDone turns true last). Requests go through the
// proxy named by http_proxy (or HTTP_PROXY), which points at the local content server.
// LoadFromCacheOrDownload keeps each successful download on disk, under
// persistentDataPath/bundlecache, per url and version.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IYieldDone, IDisposable {

		// A download that gets no data for this long fails.
		static readonly TimeSpan idleTimeout = TimeSpan.FromSeconds(30);

		static readonly object clientLock = new object();
		static HttpClient client;
		static string clientProxy;
		static int running;

		readonly string url;
		readonly string cacheFile;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();

		// Written by the download task before done turns true; read by the frame loop after.
		volatile bool done;
		volatile bool disposed;
		byte[] data;
		string failure;
		long received;
		long expected = -1;

		// Main-thread only.
		AssetBundle bundle;
		bool bundleMade;
		string decoded;

		/// <summary>Downloads still running (for the host's "wait").</summary>
		public static int downloadsInProgress {
			get { return Volatile.Read(ref running); }
		}

		public WWW(string url) : this(url, (string)null) {
		}

		WWW(string url, string cacheFile) {
			this.url = url;
			this.cacheFile = cacheFile;
			Interlocked.Increment(ref running);
			Task.Run(Download);
		}

		// Served from the cache: complete at once, no network.
		WWW(string url, byte[] cached) {
			this.url = url;
			data = cached;
			received = cached.Length;
			expected = cached.Length;
			done = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) {
			string file = CacheFile(url, version);
			if(file != null && File.Exists(file)){
				try {
					return new WWW(url, File.ReadAllBytes(file));
				} catch(IOException) {
				} catch(UnauthorizedAccessException) {
				}
			}
			return new WWW(url, file);
		}

		public bool isDone {
			get { return done; }
		}

		bool IYieldDone.Done {
			get { return done; }
		}

		public float progress {
			get {
				if(done){
					return 1f;
				}
				long total = Volatile.Read(ref expected);
				if(total <= 0){
					return 0f;
				}
				double part = (double)Volatile.Read(ref received) / total;
				return (float)Math.Min(1.0, Math.Max(0.0, part));
			}
		}

		public string error {
			get { return done ? failure : null; }
		}

		public byte[] bytes {
			get {
				if(!done){
					return null;
				}
				return failure != null ? new byte[0] : data;
			}
		}

		public string text {
			get {
				if(!done || failure != null){
					return null;
				}
				if(decoded == null){
					int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
					decoded = Encoding.UTF8.GetString(data, skip, data.Length - skip);
				}
				return decoded;
			}
		}

		public AssetBundle assetBundle {
			get {
				if(!done || failure != null){
					return null;
				}
				if(!bundleMade){
					bundleMade = true;
					bundle = AssetBundle.FromBytes(data);
				}
				return bundle;
			}
		}

		public void Dispose() {
			if(disposed){
				return;
			}
			disposed = true;
			if(!done){
				try {
					cancel.Cancel();
				} catch(ObjectDisposedException) {
				}
			}
		}

		async Task Download() {
			byte[] result = null;
			string message = null;
			try {
				if(string.IsNullOrEmpty(url)){
					throw new ArgumentException("empty url");
				}
				HttpClient http = Client();
				cancel.CancelAfter(idleTimeout);
				using(HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
				using(HttpResponseMessage response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token)){
					long? length = response.Content.Headers.ContentLength;
					if(length.HasValue){
						Volatile.Write(ref expected, length.Value);
					}
					using(Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token)){
						MemoryStream body = length.HasValue && length.Value > 0 && length.Value < int.MaxValue
							? new MemoryStream((int)length.Value) : new MemoryStream();
						byte[] buffer = new byte[16384];
						int count;
						cancel.CancelAfter(idleTimeout);
						while((count = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0){
							body.Write(buffer, 0, count);
							Volatile.Write(ref received, body.Length);
							cancel.CancelAfter(idleTimeout);
						}
						result = body.ToArray();
					}
					if(!response.IsSuccessStatusCode){
						message = StatusText(response);
					}
				}
			} catch(OperationCanceledException) {
				message = disposed ? "aborted" : "timed out: no data for " + (int)idleTimeout.TotalSeconds + " s";
			} catch(HttpRequestException e) {
				message = Describe(e);
			} catch(Exception e) {
				message = e.Message;
			}
			if(message == null && cacheFile != null){
				Keep(cacheFile, result);
			}
			data = result ?? new byte[0];
			failure = message;
			done = true;
			Interlocked.Decrement(ref running);
			cancel.Dispose();
		}

		static string StatusText(HttpResponseMessage response) {
			int code = (int)response.StatusCode;
			string reason = response.ReasonPhrase;
			if(string.IsNullOrEmpty(reason)){
				reason = response.StatusCode.ToString();
			}
			return code + " " + reason;
		}

		static string Describe(HttpRequestException e) {
			string message = e.Message;
			if(e.InnerException != null && !string.IsNullOrEmpty(e.InnerException.Message)
				&& !message.Contains(e.InnerException.Message)){
				message += " (" + e.InnerException.Message + ")";
			}
			return message;
		}

		// One client per proxy setting; made on first use.
		static HttpClient Client() {
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if(string.IsNullOrEmpty(proxy)){
				proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			}
			if(string.IsNullOrEmpty(proxy)){
				proxy = null;
			}
			lock(clientLock){
				if(client == null || clientProxy != proxy){
					HttpClient made;
					if(proxy != null){
						string address = proxy.Contains("://") ? proxy : "http://" + proxy;
						SocketsHttpHandler handler = new SocketsHttpHandler();
						handler.Proxy = new WebProxy(new Uri(address), false);
						handler.UseProxy = true;
						handler.ConnectTimeout = idleTimeout;
						made = new HttpClient(handler);
					}else{
						made = new HttpClient();
					}
					made.Timeout = idleTimeout;
					client = made;
					clientProxy = proxy;
				}
				return client;
			}
		}

		static string CacheFile(string url, int version) {
			string root = Application.persistentDataPath;
			if(string.IsNullOrEmpty(root) || url == null){
				return null;
			}
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(url));
			string name = Convert.ToHexStringLower(hash, 0, 16) + "_v" + version;
			return Path.Combine(root, "bundlecache", name);
		}

		// Written whole or not at all: a temporary file moved into place.
		static void Keep(string file, byte[] content) {
			string temporary = file + "." + Guid.NewGuid().ToString("N") + ".part";
			try {
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllBytes(temporary, content);
				File.Move(temporary, file, true);
			} catch(Exception) {
				try {
					File.Delete(temporary);
				} catch(Exception) {
				}
			}
		}
	}
}
