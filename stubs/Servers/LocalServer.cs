// Stand-in for the game's servers, which cannot be had here: PRS sign-in (guest accounts by device or username and
// password, Facebook accounts, tokens), the Vault blob and value stores, the friend-invite rewards
// service, Facebook's login and the levels' asset bundles. A plain HTTP server on 127.0.0.1 at a free port, answering the REST calls of the
// game's client (002_scripts); the host and the tests start it and point the client at it with GAME_SERVER_URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MiniJSON;

namespace Servers
{
	public sealed class LocalServer : IDisposable
	{
		// The setting that points the game's client (and the Facebook stand-in) at a server.
		public const string UrlSetting = "GAME_SERVER_URL";

		// The value stores' encryption, as the client does it: AES, key MD5(user id + game id + salt), a fixed IV.
		const string Salt = "SALT_PLACEHOLDER";
		const string IV = "2DC2A46C66B04CE7AAABA368B0E83C46";

		sealed class Account
		{
			public string Id, Username, Password, FacebookId;
		}

		readonly HttpListener m_Listener = new HttpListener();
		readonly object m_Lock = new object();
		readonly List<Account> m_Accounts = new List<Account>();
		readonly Dictionary<string, (Account account, long expiration)> m_Tokens = new Dictionary<string, (Account, long)>();
		readonly Dictionary<string, string> m_FacebookTokens = new Dictionary<string, string>();
		readonly Dictionary<string, string> m_Blobs = new Dictionary<string, string>();
		readonly Dictionary<string, long> m_Values = new Dictionary<string, long>();
		// The invites whose reward was claimed.
		readonly List<string> m_ClaimedInvites = new List<string>();

		string Url { get; }
		// While set, every call is answered 503 Service Unavailable.
		public bool Refuse { get; set; }
		// How long a sign-in token lasts (less than 0: tokens come already expired).
		public int TokenSeconds { get; set; } = 3600;

		LocalServer(int port)
		{
			Url = "http://127.0.0.1:" + port;
			m_Listener.Prefixes.Add(Url + "/");
			m_Listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "LocalServer" }.Start();
		}

		// Starts a server on a free port and points the client at it.
		public static LocalServer Start()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var server = new LocalServer(port);
			Environment.SetEnvironmentVariable(UrlSetting, server.Url);
			return server;
		}

		public void Dispose()
		{
			if (Environment.GetEnvironmentVariable(UrlSetting) == Url) Environment.SetEnvironmentVariable(UrlSetting, null);
			m_Listener.Close();
		}

		// What the blob store holds for that user, game and blob (null if nothing was written).
		public string Blob(string userId, string game, string blob)
		{
			lock (m_Lock) return m_Blobs.TryGetValue(Key(userId, game, blob), out var value) ? value : null;
		}

		public long? Value(string userId, string game, string item)
		{
			lock (m_Lock) return m_Values.TryGetValue(Key(userId, game, item), out var value) ? value : null;
		}

		public void SetValue(string userId, string game, string item, long value)
		{
			lock (m_Lock) m_Values[Key(userId, game, item)] = value;
		}

		static string Key(params string[] parts) => string.Join("/", parts);

		void Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try { context = m_Listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			int status;
			object body = null;
			try
			{
				byte[] request;
				using (var stream = new MemoryStream())
				{
					context.Request.InputStream.CopyTo(stream);
					request = stream.ToArray();
				}
				if (Refuse) status = 503;
				else lock (m_Lock) status = Route(context.Request, request, out body);
			}
			catch (Exception e)
			{
				status = 400;
				body = new Dictionary<string, object> { ["error"] = e.Message };
			}
			try
			{
				context.Response.StatusCode = status;
				if (body != null)
				{
					var bytes = Encoding.UTF8.GetBytes(Json.Serialize(body));
					context.Response.ContentType = "application/json";
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				context.Response.Close();
			}
			catch (Exception) { }
		}

		int Route(HttpListenerRequest request, byte[] content, out object body)
		{
			body = null;
			var path = request.Url.AbsolutePath.Trim('/').Split('/');
			string method = request.HttpMethod;
			// v1/applications/{app}/users
			if (path.Length == 4 && path[0] == "v1" && path[1] == "applications" && path[3] == "users" && method == "POST")
				return SignIn(path[2], Parse(content), out body);
			// v1/{blobstore|valuestore}/users/{user}/games/{game}/items/{item}
			if (path.Length == 8 && path[0] == "v1" && path[2] == "users" && path[4] == "games" && path[6] == "items")
			{
				var account = Authorized(request.Headers["Authorization"]);
				if (account == null || account.Id != path[3]) return 401;
				string key = Key(path[3], path[5], path[7]);
				if (path[1] == "blobstore") return Blobs(method, key, Parse(content), out body);
				if (path[1] == "valuestore") return Values(method, key, path[3], path[5], content, out body);
			}
			if (request.Url.AbsolutePath == "/v1/accept-invite" && method == "PUT") return ClaimInvite(Parse(content));
			if (request.Url.AbsolutePath == "/facebook/login" && method == "GET") return FacebookLogin(request.QueryString["device"], out body);
			// a level's asset bundle: any file named *.unity3d is there, its content naming it
			if (request.Url.AbsolutePath.EndsWith(".unity3d") && method == "GET")
			{
				body = new Dictionary<string, object> { ["bundle"] = request.Url.AbsolutePath };
				return 200;
			}
			return 404;
		}

		static Dictionary<string, object> Parse(byte[] content) =>
			content.Length == 0 ? new Dictionary<string, object>() : Json.Deserialize(Encoding.UTF8.GetString(content)) as Dictionary<string, object>;

		static string Text(Dictionary<string, object> data, string key) => data.TryGetValue(key, out var value) ? value as string : null;

		// authType "username": a known username (the device's id when none is given) signs in if the password matches;
		// an unknown one gets a new account. authType "facebookThirdPartyId": the Facebook login's token must match; a
		// new Facebook user is linked to the device's guest account (or gets a new one). 201 when an account or a link is
		// made, else 200.
		int SignIn(string app, Dictionary<string, object> packet, out object body)
		{
			body = null;
			string device = Text(packet, "pseudoDeviceId");
			Account account;
			bool created = false;
			if (Text(packet, "authType") == "facebookThirdPartyId")
			{
				string facebookId = Text(packet, "facebookThirdPartyId");
				if (facebookId == null || !m_FacebookTokens.TryGetValue(facebookId, out var facebookToken) || facebookToken != Text(packet, "facebookAuth"))
					return Unauthorized("facebook login refused", out body);
				account = m_Accounts.FirstOrDefault(a => a.FacebookId == facebookId);
				if (account == null)
				{
					account = m_Accounts.FirstOrDefault(a => a.Username == device && a.FacebookId == null) ?? NewAccount(null, null);
					account.FacebookId = facebookId;
					created = true;
				}
			}
			else
			{
				string username = Text(packet, "username") ?? device;
				string password = Text(packet, "password");
				account = m_Accounts.FirstOrDefault(a => a.Username == username);
				if (account != null && account.Password != null && account.Password != password)
					return Unauthorized("wrong password", out body);
				if (account == null)
				{
					account = NewAccount(username, password);
					created = true;
				}
			}
			body = new Dictionary<string, object> { ["token"] = NewToken(account, app), ["profile"] = Profile(account) };
			return created ? 201 : 200;
		}

		Account NewAccount(string username, string password)
		{
			var account = new Account { Id = "user" + (m_Accounts.Count + 1), Username = username, Password = password };
			m_Accounts.Add(account);
			return account;
		}

		static Dictionary<string, object> Profile(Account account) =>
			new Dictionary<string, object> { ["userId"] = account.Id, ["username"] = account.Username ?? account.Id };

		static int Unauthorized(string error, out object body)
		{
			body = new Dictionary<string, object> { ["error"] = error };
			return 401;
		}

		// Version|PlayerID|Expiration|AppID|Namespace|Token, the expiration in seconds since 1970-01-01 08:00 UTC, the
		// epoch the client reads it in.
		string NewToken(Account account, string app)
		{
			long expiration = Now() + TokenSeconds;
			string token = "1|" + account.Id + "|" + expiration + "|" + app + "|prs|" + Guid.NewGuid().ToString("N");
			m_Tokens[token] = (account, expiration);
			return token;
		}

		static long Now() => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc)).TotalSeconds;

		Account Authorized(string token) =>
			token != null && m_Tokens.TryGetValue(token, out var t) && t.expiration > Now() ? t.account : null;

		int Blobs(string method, string key, Dictionary<string, object> packet, out object body)
		{
			body = null;
			if (method == "GET")
			{
				if (!m_Blobs.TryGetValue(key, out var blob)) return 404;
				body = new Dictionary<string, object> { ["value"] = blob };
				return 200;
			}
			if (method != "PUT" || Text(packet, "value") is not string value) return 400;
			m_Blobs[key] = value;
			return 200;
		}

		// GET answers the value (404 if never written); PUT sets it, POST increments or decrements it. Writes are encrypted.
		int Values(string method, string key, string userId, string game, byte[] content, out object body)
		{
			body = null;
			if (method == "GET")
			{
				if (!m_Values.TryGetValue(key, out var stored)) return 404;
				body = new Dictionary<string, object> { ["value"] = stored };
				return 200;
			}
			var packet = Json.Deserialize(Decrypt(content, userId, game)) as Dictionary<string, object>;
			m_Values.TryGetValue(key, out var value);
			if (method == "PUT" && packet["value"] is long set) value = set;
			else if (method == "POST" && packet.TryGetValue("increment", out var inc)) value += Convert.ToInt64(((Dictionary<string, object>)inc)["by"]);
			else if (method == "POST" && packet.TryGetValue("decrement", out var dec)) value -= Convert.ToInt64(((Dictionary<string, object>)dec)["by"]);
			else return 400;
			m_Values[key] = value;
			body = new Dictionary<string, object> { ["value"] = value };
			return 200;
		}

		static string Decrypt(byte[] content, string userId, string game)
		{
			using var aes = Aes.Create();
			aes.Key = MD5.HashData(Encoding.UTF8.GetBytes(userId + game + Salt));
			aes.IV = Convert.FromHexString(IV);
			return Encoding.UTF8.GetString(aes.DecryptCbc(content, aes.IV));
		}

		// The reward of a friend's invite, once, for a Facebook user's token.
		int ClaimInvite(Dictionary<string, object> packet)
		{
			string invite = Text(packet, "inviteId");
			if (!m_FacebookTokens.ContainsValue(Text(packet, "socialAuthorizationToken") ?? "")) return 401;
			if (invite == null || m_ClaimedInvites.Contains(invite)) return 409;
			m_ClaimedInvites.Add(invite);
			return 200;
		}

		// Facebook's login dialog: one Facebook user per device, with a new access token each time.
		int FacebookLogin(string device, out object body)
		{
			string facebookId = "fb-" + (device ?? "unknown");
			string token = Guid.NewGuid().ToString("N");
			m_FacebookTokens[facebookId] = token;
			body = new Dictionary<string, object> { ["userId"] = facebookId, ["accessToken"] = token };
			return 200;
		}
	}
}
