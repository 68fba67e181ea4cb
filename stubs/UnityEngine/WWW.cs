// Stand-in for the Unity engine: WWW and WWWForm. file:// URLs and local paths read the file; http and
// https really request, with the form's fields and files and the given headers. The setting
// STANDIN_SERVER (e.g. http://127.0.0.1:8089) sends every http/https request there instead, with the
// same path and query and the URL's host in the Host header. A frame waits for the requests started
// before it, so a run repeats whatever the network's speed. With the network off they fail at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// Starts an http or https request as a thread-pool task in the constructor and adds it to a
	/// shared, locked list, which WaitForRequests empties and waits on. Any other URL is read from
	/// disk right away. Until the task completes, error reads as null, and bytes and the values
	/// built from them read as empty.
	/// </summary>
	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(20) };
		static readonly List<Task> pending = new List<Task>();
		readonly Task request;
		byte[] _bytes;
		string _error;

		public string url { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) {
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) {
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://")) {
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					_error = "Unable to resolve host: no network";
					return;
				}
				request = Task.Run(() => Send(postData, headers));
				lock (pending) pending.Add(request);
				return;
			}
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
			else _error = "Couldn't open file " + path;
		}

		void Send(byte[] postData, Dictionary<string, string> headers) {
			try {
				Uri uri = new Uri(url);
				string server = Environment.GetEnvironmentVariable("STANDIN_SERVER");
				HttpRequestMessage message = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + uri.PathAndQuery);
				if (!string.IsNullOrEmpty(server)) message.Headers.Host = uri.Authority;
				if (postData != null) message.Content = new ByteArrayContent(postData);
				if (headers != null) {
					foreach (KeyValuePair<string, string> h in headers) {
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) {
							if (message.Content != null) message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						} else {
							message.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				if (message.Content != null && message.Content.Headers.ContentType == null) message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				using (HttpResponseMessage response = client.Send(message)) {
					Dictionary<string, string> received = new Dictionary<string, string>();
					received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					responseHeaders = received;
					_bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		internal static void WaitForRequests() {
			Task[] all;
			lock (pending) {
				all = pending.ToArray();
				pending.Clear();
			}
			Task.WaitAll(all);
		}

		public bool isDone {
			get { return request == null || request.IsCompleted; }
		}

		public float progress {
			// Only ever 0 or 1, unlike Unity, which reports how far the transfer has got.
			get { return isDone ? 1 : 0; }
		}

		public float uploadProgress {
			get { return isDone ? 1 : 0; }
		}

		public string error {
			get { return isDone ? _error : null; }
		}

		public byte[] bytes {
			get { return isDone && _bytes != null ? _bytes : new byte[0]; }
		}

		public string text {
			get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
		}

		string FileName {
			get { return Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url); }
		}

		// A new texture at each call; data that is not an image gives a small blank texture.
		public Texture2D texture {
			get {
				Texture2D tex = new Texture2D(8, 8) { name = FileName };
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public AudioClip audioClip {
			get { return AudioClip.FromWav(FileName, bytes); }
		}

		public AssetBundle assetBundle {
			// Any download with bytes and no error gives an empty bundle, whatever the data holds,
			// unlike Unity, which reads the bundle from the data.
			get { return error == null && bytes.Length > 0 ? new AssetBundle { name = FileName } : null; }
		}

		public void Dispose() {
		}
	}

	public class WWWForm {
		readonly List<(string name, byte[] data, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
		readonly string boundary = "standin-" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) {
			fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, null));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) {
			multipart = true;
			fields.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data {
			get {
				MemoryStream body = new MemoryStream();
				if (!multipart) {
					List<string> pairs = new List<string>();
					foreach (var f in fields) pairs.Add(Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)));
					return Encoding.UTF8.GetBytes(string.Join("&", pairs));
				}
				foreach (var f in fields) {
					string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType : string.Empty) + "\r\n\r\n";
					body.Write(Encoding.UTF8.GetBytes(head));
					body.Write(f.data);
					body.Write(Encoding.UTF8.GetBytes("\r\n"));
				}
				body.Write(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
				return body.ToArray();
			}
		}
	}
}
