// Stands in for the backend hosts the game's scripts call: api2.belvator.example (activity info),
// the S3 bucket s3.cn-north-1.amazonaws.com.cn/dorranos3 (activity icon), api.shop.example (Alipay
// order and activation), api.kidsapp.example (Alipay auth), api.belvator.example (activation) and
// install.example (sell-copy activation). One loopback HTTP server; the engine stand-in sends every
// http/https request of the game here with the path and query unchanged and the original host in the
// Host header, and the server dispatches on host and path. The activation services always refuse.
// It is a small HTTP/1.1 server on a TcpListener rather than an HttpListener: on this platform the
// HttpListener matches its prefixes against the Host header, so it would only take these hosts on a
// wildcard prefix, which listens on every interface instead of loopback only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using StbImageWriteSharp;

namespace StandIn.Servers
{
	public class BackendServer : IDisposable
	{
		const string Json = "application/json; charset=utf-8";
		const string GiftIconKey = "activity/gift.png";
		static readonly byte[] giftIcon = BlankPng(64, 64);
		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly object gate = new object();
		TcpListener listener;
		Task acceptLoop;

		/// <summary>"http://127.0.0.1:PORT" while the server runs.</summary>
		public string BaseUrl { get; private set; }

		/// <summary>Listens on 127.0.0.1 on a free port; returns the base URL. Idempotent.</summary>
		public string Start()
		{
			lock (gate)
			{
				if (listener == null)
				{
					TcpListener l = new TcpListener(IPAddress.Loopback, 0);
					l.Start();
					listener = l;
					BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port;
					acceptLoop = Task.Run(() => AcceptLoop(l));
				}
				return BaseUrl;
			}
		}

		public void Stop()
		{
			Task loop;
			lock (gate)
			{
				if (listener == null)
				{
					return;
				}
				listener.Stop();
				listener = null;
				BaseUrl = null;
				loop = acceptLoop;
				acceptLoop = null;
			}
			loop.Wait(1000);
		}

		public void Dispose()
		{
			Stop();
		}

		static async Task AcceptLoop(TcpListener l)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await l.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return; // stopped
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		// One request per connection, answered with Connection: close.
		static void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					client.ReceiveTimeout = 10000;
					client.SendTimeout = 10000;
					NetworkStream stream = client.GetStream();
					Request request = Request.Read(new BufferedStream(stream), stream);
					Response response = request == null ? new Response(400, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Bad Request"), "400") : Handle(request);
					response.WriteTo(stream);
					Console.WriteLine("[server] " + (request == null ? "? (malformed request)" : request.Method + " " + request.Host + request.Path) + " -> " + response.Summary);
				}
				catch (Exception)
				{
					// the client went away or timed out
				}
			}
		}

		static Response Handle(Request r)
		{
			switch (r.Host + r.Path)
			{
				case "api2.belvator.example/softwareservice/action.php":
					return ActivityInfo(r);
				// Only this one key is served. A request for any other object in the bucket falls
				// through to the plain-text 404 below, whereas S3 answers a missing key with an
				// XML error document.
				case "s3.cn-north-1.amazonaws.com.cn/dorranos3/" + GiftIconKey:
					return new Response(200, "image/png", giftIcon, "200 image/png");
				case "api.shop.example/v1/alipay/order":
					return Order(r);
				case "api.kidsapp.example/v1/alipay/auth":
					return Auth(r);
				case "api.belvator.example/v1/alipay/activation":
				case "api.shop.example/v1/alipay/activation":
					return Activation(r);
				case "install.example/action.php":
					return Install(r);
			}
			return new Response(404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Not Found"), "404");
		}

		// api2.belvator.example: {"ErrorCode","ErrorMessage","Result"} as HttpRequest reads it.
		static Response ActivityInfo(Request r)
		{
			string action = r.Field("Action");
			string bundle = r.Field("BundleId");
			if (action != "GetActivityInfo")
			{
				return Error(1, "Unknown Action: " + action);
			}
			if (string.IsNullOrEmpty(bundle))
			{
				return Error(2, "Missing BundleId");
			}
			if (bundle != "com.belvator.english" && bundle != "com.dorrano.english")
			{
				return Error(3, "No activity for BundleId " + bundle);
			}
			return JsonResponse(new { ErrorCode = 0, ErrorMessage = "", Result = new { ActivityUrl = "http://www.belvator.example/activity/?bundle=" + bundle, ActivityIcon = GiftIconKey } }, "ErrorCode 0");
		}

		// install.example: licence activation, always refused.
		static Response Install(Request r)
		{
			string action = r.Field("Action");
			if (action == "Activate")
			{
				return Error(111, "该账号尚未购买此产品");
			}
			if (action == "CodeActivate")
			{
				return Error(112, "安装码无效");
			}
			return Error(100, "未知的操作: " + action);
		}

		static Response Order(Request r)
		{
			string bundle = r.Field("bundle");
			if (string.IsNullOrEmpty(bundle))
			{
				return Status(10001, "missing bundle parameter");
			}
			if (bundle != "com.belvator.letters")
			{
				return Status(10002, "no product for bundle " + bundle);
			}
			string tradeNo = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
			// The sign field is a fixed text, unlike a real merchant server, which signs the order
			// string with its RSA key as sign_type says.
			string payInfo = "partner=\"2088000000000000\"&seller_id=\"pay@shop.example\"&out_trade_no=\"" + tradeNo
				+ "\"&subject=\"翻翻翻ABC\"&body=\"" + bundle + "\"&total_fee=\"12.00\"&notify_url=\"http://api.shop.example/v1/alipay/notify\""
				+ "&service=\"mobile.securitypay.pay\"&payment_type=\"1\"&_input_charset=\"utf-8\"&sign=\"STANDIN\"&sign_type=\"RSA\"";
			return JsonResponse(new { status_code = 0, result = new { pay_info = payInfo, name = "翻翻翻ABC", price = "12.00" } }, "status_code 0");
		}

		static Response Auth(Request r)
		{
			string bundle = r.Field("bundle");
			if (string.IsNullOrEmpty(bundle))
			{
				return Status(10001, "missing bundle parameter");
			}
			if (bundle != "com.kidsapp.letters")
			{
				return Status(10002, "no product for bundle " + bundle);
			}
			string authInfo = "apiname=com.alipay.account.auth&app_id=2016000000000000&app_name=mc&auth_type=AUTHACCOUNT&biz_type=openservice"
				+ "&pid=2088000000000000&product_id=APP_FAST_LOGIN&scope=kuaijie&target_id=" + DateTime.UtcNow.Ticks + "&sign_type=RSA&sign=STANDIN";
			return JsonResponse(new { status_code = 0, result = new { auth_info = authInfo } }, "status_code 0");
		}

		// Licence check: never status_code 0. Never 10002 when out_trade_no is sent either, since
		// PurchaseMessageManage.PaySuccess resends the activation on 10002 and would loop.
		static Response Activation(Request r)
		{
			bool identified = !string.IsNullOrEmpty(r.Field("bundle")) && !string.IsNullOrEmpty(r.Field("device_uuid"));
			if (!identified)
			{
				return Status(10001, "missing bundle or device_uuid parameter");
			}
			if (r.Fields.ContainsKey("out_trade_no"))
			{
				return Status(40004, "order not paid, cannot activate");
			}
			return Status(10002, "no paid order found");
		}

		static Response Error(int code, string message)
		{
			return JsonResponse(new { ErrorCode = code, ErrorMessage = message, Result = (object)null }, "ErrorCode " + code);
		}

		static Response Status(int code, string message)
		{
			return JsonResponse(new { status_code = code, message = message, result = (object)null }, "status_code " + code);
		}

		static Response JsonResponse(object value, string summary)
		{
			return new Response(200, Json, JsonSerializer.SerializeToUtf8Bytes(value, jsonOptions), summary);
		}

		static byte[] BlankPng(int width, int height)
		{
			using (MemoryStream png = new MemoryStream())
			{
				new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, png);
				return png.ToArray();
			}
		}

		class Request
		{
			public string Method;
			public string Host;
			public string Path;
			public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

			public string Field(string name)
			{
				string value;
				return Fields.TryGetValue(name, out value) ? value : null;
			}

			// Null for a malformed request; throws when the connection fails.
			public static Request Read(Stream input, Stream output)
			{
				string[] requestLine = ReadLine(input).Split(' ');
				if (requestLine.Length != 3)
				{
					return null;
				}
				Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string line;
				while ((line = ReadLine(input)) != "")
				{
					int colon = line.IndexOf(':');
					if (colon > 0)
					{
						headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
					}
				}

				Request r = new Request();
				r.Method = requestLine[0];
				string target = requestLine[1];
				string host;
				headers.TryGetValue("Host", out host);
				if (target.StartsWith("http://") || target.StartsWith("https://"))
				{
					Uri uri = new Uri(target);
					host = uri.Authority;
					target = uri.PathAndQuery;
				}
				if (string.IsNullOrEmpty(host))
				{
					return null;
				}
				int port = host.LastIndexOf(':');
				r.Host = (port > host.LastIndexOf(']') ? host.Substring(0, port) : host).ToLowerInvariant();
				int query = target.IndexOf('?');
				r.Path = Uri.UnescapeDataString(query < 0 ? target : target.Substring(0, query));
				if (query >= 0)
				{
					r.AddForm(target.Substring(query + 1));
				}

				string value;
				if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
				{
					byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
					output.Write(proceed, 0, proceed.Length);
				}
				MemoryStream body = new MemoryStream();
				if (headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					int size;
					while ((size = Convert.ToInt32(ReadLine(input).Split(';')[0].Trim(), 16)) > 0)
					{
						Copy(input, body, size);
						ReadLine(input);
					}
					while (ReadLine(input) != "")
					{
					}
				}
				else if (headers.TryGetValue("Content-Length", out value))
				{
					Copy(input, body, int.Parse(value));
				}
				string contentType;
				if (body.Length > 0 && (!headers.TryGetValue("Content-Type", out contentType) || contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)))
				{
					r.AddForm(Encoding.UTF8.GetString(body.ToArray()));
				}
				return r;
			}

			void AddForm(string form)
			{
				foreach (string pair in form.Split('&'))
				{
					if (pair.Length == 0)
					{
						continue;
					}
					int eq = pair.IndexOf('=');
					string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
					Fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
			}

			static void Copy(Stream input, Stream output, int count)
			{
				if (count < 0 || count > (1 << 20))
				{
					throw new InvalidDataException("body too large");
				}
				byte[] buffer = new byte[count];
				input.ReadExactly(buffer, 0, count);
				output.Write(buffer, 0, count);
			}

			// A line without its CR LF; throws at the end of the stream.
			static string ReadLine(Stream input)
			{
				List<byte> line = new List<byte>();
				int b;
				while ((b = input.ReadByte()) != '\n')
				{
					if (b < 0 || line.Count > 16384)
					{
						throw new EndOfStreamException();
					}
					if (b != '\r')
					{
						line.Add((byte)b);
					}
				}
				return Encoding.UTF8.GetString(line.ToArray());
			}
		}

		class Response
		{
			public readonly int Status;
			public readonly string ContentType;
			public readonly byte[] Body;
			public readonly string Summary;

			public Response(int status, string contentType, byte[] body, string summary)
			{
				Status = status;
				ContentType = contentType;
				Body = body;
				Summary = summary;
			}

			public void WriteTo(Stream output)
			{
				string reason = Status == 200 ? "OK" : Status == 404 ? "Not Found" : "Bad Request";
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + Status + " " + reason + "\r\nContent-Type: " + ContentType
					+ "\r\nContent-Length: " + Body.Length + "\r\nConnection: close\r\n\r\n");
				output.Write(head, 0, head.Length);
				output.Write(Body, 0, Body.Length);
				output.Flush();
			}
		}
	}
}
