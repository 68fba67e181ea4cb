// HttpRequest Get and Post (form, files, cookie) into ResponseData, and URLEncode, against a
// loopback HTTP server the test runs itself instead of the backend stand-in.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using UnityEngine;
using Xunit;

public class HttpTests {
	// Answers every request with the status, body and cookie it is given and keeps what it received.
	sealed class Server : IDisposable {
		public class Request {
			public string Method, Path, Cookie, Body;
			public NameValueCollection Query;
		}

		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// Saved so Dispose can restore the variable after the server clears it.
		/// </summary>
		readonly string standIn = Environment.GetEnvironmentVariable("STANDIN_SERVER");
		public readonly List<Request> Received = new List<Request>();
		public readonly string Url;
		public int Status = 200;
		public string Answer = "{}", SetCookie;

		public Server() {
			// Port 0 makes the OS choose a free port. The probe is stopped again so HttpListener
			// can bind that same port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			listener.Prefixes.Add(Url);
			listener.Start();
			// Unset while the server lives; Dispose puts back the saved value.
			Environment.SetEnvironmentVariable("STANDIN_SERVER", null);
			// The serving loop runs on the thread pool while the test drives the game with
			// Host.Run.
			Task.Run(Serve);
		}

		async Task Serve() {
			while (true) {
				HttpListenerContext c;
				try {
					// GetContextAsync throws once Dispose closes the listener, and that ends the
					// loop.
					c = await listener.GetContextAsync();
				} catch (Exception) {
					return;
				}
				string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				// Requests are added from the serving thread, so the add is done under a lock.
				lock (Received) Received.Add(new Request { Method = c.Request.HttpMethod, Path = c.Request.Url.AbsolutePath, Query = c.Request.QueryString, Cookie = c.Request.Headers["Cookie"], Body = body });
				c.Response.StatusCode = Status;
				if (SetCookie != null) c.Response.Headers.Add("Set-Cookie", SetCookie);
				byte[] bytes = Encoding.UTF8.GetBytes(Answer);
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
		}

		public void Dispose() {
			listener.Close();
			Environment.SetEnvironmentVariable("STANDIN_SERVER", standIn);
			// HttpRequest.cookie is static, so it is reset to keep one test's cookie out of the
			// next.
			HttpRequest.cookie = string.Empty;
		}
	}

	[Fact]
	public void PostReadsTheAnswerAndItsCookieGoesBackWithTheNextGet() {
		Support.Load("Controls");
		using (Server server = new Server()) {
			// Result, ErrorCode and ErrorMessage are expected in result, errorCode and
			// errorMessage, and the raw body in text.
			server.Answer = "{\"Result\":{\"ActivityUrl\":\"http://x/\"},\"ErrorCode\":0,\"ErrorMessage\":\"fine\"}";
			server.SetCookie = "sid=42";
			ResponseData post = new ResponseData();
			// The space, &, = and Chinese character must survive form encoding; ParseQueryString
			// on the body must decode them back.
			HttpRequest.Post(server.Url + "action.php", new Dictionary<string, string> { { "Action", "GetActivityInfo" }, { "name", "李 a&b=c" } }, post);
			Host.Run(0.5f);
			Assert.Equal(0, post.errorCode);
			Assert.Equal("http://x/", post.result["ActivityUrl"].ToString());
			Assert.Equal("fine", post.errorMessage);
			Assert.Equal(server.Answer, post.text);
			// Taken from the Set-Cookie header of the answer.
			Assert.Equal("sid=42", HttpRequest.cookie);
			Server.Request sent = server.Received[0];
			Assert.Equal("POST", sent.Method);
			Assert.Equal("/action.php", sent.Path);
			NameValueCollection form = HttpUtility.ParseQueryString(sent.Body);
			Assert.Equal("GetActivityInfo", form["Action"]);
			Assert.Equal("李 a&b=c", form["name"]);

			// Lowercase percent escapes: a space becomes %20, the slash is escaped, and 中 becomes
			// its three UTF-8 bytes.
			Assert.Equal("a%20b%2f%e4%b8%ad", URLEncode.Encode("a b/中"));
			ResponseData get = new ResponseData();
			// The URL is passed ending in "?", as in every Get here, and the parameters follow it.
			HttpRequest.Get(server.Url + "list?", new Dictionary<string, string> { { "q", "a b/中&x" }, { "n", "1" } }, get);
			Host.Run(0.5f);
			Assert.Equal(0, get.errorCode);
			sent = server.Received[1];
			Assert.Equal("GET", sent.Method);
			Assert.Equal("a b/中&x", sent.Query["q"]);
			Assert.Equal("1", sent.Query["n"]);
			// The cookie set by the earlier Post is sent back with this Get.
			Assert.Equal("sid=42", sent.Cookie);
		}
	}

	[Fact]
	public void PostSendsExistingFilesAsParts() {
		Support.Load("Controls");
		string file = Path.Combine(Application.persistentDataPath, "upload.txt");
		File.WriteAllText(file, "file-content-123");
		using (Server server = new Server()) {
			server.Answer = "{\"Result\":null,\"ErrorCode\":7}";
			ResponseData result = new ResponseData();
			// Three kinds of file entry: an existing file, a missing one and an empty path. Only
			// the existing file may become a part.
			Dictionary<string, string> files = new Dictionary<string, string> { { "photo", file }, { "gone", file + ".missing" }, { "blank", "" } };
			HttpRequest.Post(server.Url + "upload", new Dictionary<string, string> { { "user", "ann" } }, files, result);
			Host.Run(0.5f);
			Assert.Equal(7, result.errorCode);
			// A JSON null in Result leaves result null, while ErrorCode 7 still comes through.
			Assert.Null(result.result);
			string body = server.Received[0].Body;
			Assert.Contains("name=\"user\"\r\n\r\nann\r\n", body);
			// A part is its header line, a Content-Type line, a blank line, then the file's bytes
			// and a CRLF.
			Assert.Matches("name=\"photo\"[^\r]*\r\nContent-Type: [^\r]+\r\n\r\nfile-content-123\r\n", body);
			Assert.DoesNotContain("name=\"gone\"", body);
			Assert.DoesNotContain("name=\"blank\"", body);
		}
	}

	[Fact]
	public void FailuresGiveErrorCode1000() {
		Support.Load("Controls");
		using (Server server = new Server()) {
			// An HTTP 500 must give errorCode 1000 and a message that contains 500.
			server.Status = 500;
			ResponseData failed = new ResponseData();
			HttpRequest.Post(server.Url + "a", new Dictionary<string, string>(), failed);
			Host.Run(0.5f);
			server.Status = 200;
			// A 200 answer that is not JSON also gives 1000, but text keeps the raw body.
			server.Answer = "<html>not json</html>";
			ResponseData garbled = new ResponseData();
			HttpRequest.Get(server.Url + "b?", new Dictionary<string, string>(), garbled);
			Host.Run(0.5f);
			Assert.Equal(1000, failed.errorCode);
			Assert.Contains("500", failed.errorMessage);
			Assert.Null(failed.result);
			Assert.Equal(1000, garbled.errorCode);
			Assert.Equal("<html>not json</html>", garbled.text);
			Assert.Null(garbled.result);
		}
		ResponseData refused = new ResponseData();
		string standIn = Environment.GetEnvironmentVariable("STANDIN_SERVER");
		Environment.SetEnvironmentVariable("STANDIN_SERVER", null);
		try {
			// Nothing is expected to listen on port 1 of the loopback, so the connection fails.
			// The finally block restores the variable either way.
			HttpRequest.Get("http://127.0.0.1:1/none?", new Dictionary<string, string>(), refused);
			Host.Run(0.5f);
		} finally {
			Environment.SetEnvironmentVariable("STANDIN_SERVER", standIn);
		}
		Assert.Equal(1000, refused.errorCode);
		Assert.False(string.IsNullOrEmpty(refused.errorMessage));
	}
}
