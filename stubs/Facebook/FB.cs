// Stand-in for the Facebook SDK for Unity's login (Facebook.Unity): the login dialog is answered by the servers'
// stand-in (GAME_SERVER_URL), which gives this device's Facebook user and an access token; the callback comes at once.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result);

	public interface ILoginResult
	{
		string Error { get; }
		bool Cancelled { get; }
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
	}

	public static class FB
	{
		sealed class LoginResult : ILoginResult
		{
			public string Error { get; set; }
			public bool Cancelled => false;
			public AccessToken AccessToken { get; set; }
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var result = new LoginResult();
			try
			{
				string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				if (string.IsNullOrEmpty(server)) throw new InvalidOperationException("Facebook cannot be reached");
				using var client = new HttpClient();
				var answer = client.GetAsync(server.TrimEnd('/') + "/facebook/login?device=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier)).Result;
				answer.EnsureSuccessStatusCode();
				var user = (Dictionary<string, object>)MiniJSON.Json.Deserialize(answer.Content.ReadAsStringAsync().Result);
				result.AccessToken = new AccessToken { UserId = (string)user["userId"], TokenString = (string)user["accessToken"] };
			}
			catch (Exception e)
			{
				result.Error = (e.InnerException ?? e).Message;
			}
			callback?.Invoke(result);
		}
	}
}
