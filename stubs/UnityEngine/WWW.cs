// Stand-in for the Unity engine: WWW, an HTTP GET that runs on a background task while frames go
// on; isDone turns true after its results are set. HttpClient takes the proxy from http_proxy,
// which points at the content server. LoadFromCacheOrDownload keeps each download on disk, under
// persistentDataPath/bundlecache, by url and version.
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IYieldDone, IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private static int running;

		private volatile bool done;
		private byte[] data = new byte[0];
		private string failure;
		private long received;
		private long expected = -1;
		private AssetBundle bundle;

		/// <summary>
		/// Downloads still running (for the host's "wait").
		/// </summary>
		public static int downloadsInProgress {
			get { return Volatile.Read(ref running); }
		}

		public WWW(string url) : this(url, null) {}

		private WWW(string url, string cacheFile)
		{
			Interlocked.Increment(ref running);
			Task.Run(() => download(url, cacheFile));
		}

		private WWW(byte[] cached)
		{
			data = cached;
			done = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string file = Path.Combine(Application.persistentDataPath, "bundlecache", Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))) + "_v" + version);
			return File.Exists(file) ? new WWW(File.ReadAllBytes(file)) : new WWW(url, file);
		}

		private async Task download(string url, string cacheFile)
		{
			try {
				using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)) {
					Volatile.Write(ref expected, response.Content.Headers.ContentLength ?? -1);
					MemoryStream body = new MemoryStream();
					using (Stream stream = await response.Content.ReadAsStreamAsync()) {
						byte[] buffer = new byte[16384];
						int count;
						while ((count = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0) {
							body.Write(buffer, 0, count);
							Volatile.Write(ref received, body.Length);
						}
					}
					data = body.ToArray();
					if (!response.IsSuccessStatusCode) {
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					} else if (cacheFile != null) {
						Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
						File.WriteAllBytes(cacheFile, data);
					}
				}
			} catch (Exception e) {
				failure = e.Message;
			}
			done = true;
			Interlocked.Decrement(ref running);
		}

		public bool isDone {
			get { return done; }
		}

		bool IYieldDone.Done {
			get { return done; }
		}

		public float progress {
			get {
				long total = Volatile.Read(ref expected);
				return done ? 1f : total > 0 ? (float)Volatile.Read(ref received) / total : 0f;
			}
		}

		public string error {
			get { return done ? failure : null; }
		}

		public byte[] bytes {
			get { return done ? data : null; }
		}

		public string text {
			get { return done && failure == null ? Encoding.UTF8.GetString(data) : null; }
		}

		public AssetBundle assetBundle {
			get {
				if (bundle == null && done && failure == null) {
					bundle = AssetBundle.FromBytes(data);
				}
				return bundle;
			}
		}

		/// <summary>
		/// Does nothing in this stub: the download keeps running and its data stays held, unlike
		/// Unity, where Dispose stops a download in progress and frees what it took.
		/// </summary>
		public void Dispose() {}
	}
}
