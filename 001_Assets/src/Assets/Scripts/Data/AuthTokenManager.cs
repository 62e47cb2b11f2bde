using System;
using PRSVault;
using UnityEngine;

// Holds the player's PRS sign-in token, which the Vault cloud save needs. The token is kept on the device
// (PersistentDataManager saves it) and is handed out only while it has not expired.
// SetAuthToken may be called from a PRS callback thread.
public class AuthTokenManager
{
	public static readonly AuthTokenManager instance = new AuthTokenManager();

	// A new token was set (on the thread that set it).
	public event Action<AuthToken> OnAuthTokenSet;

	readonly object _lock = new object();
	bool _bLoaded = false;
	AuthToken _token = null;

	AuthTokenManager()
	{
		Vault.SetEnvironment(PRSVault.Environment.PROD);
		Vault.SetAuthFailHandler(OnAuthFail);
	}

	public AuthToken GetAuthToken()
	{
		lock (_lock)
		{
			if (!_bLoaded)
			{
				_token = ParseToken(PersistentDataManager.GetLocalAuthTokenSave());
				_bLoaded = true;
				if (_token != null)
				{
					Vault.SetApplicationID(_token.AppID);
				}
			}

			if (_token != null && _token.IsTokenValid())
			{
				return _token;
			}
			return null;
		}
	}

	public void SetAuthToken(string token)
	{
		AuthToken newToken = ParseToken(token);
		lock (_lock)
		{
			// Another account signed in: its data replaces the old account's.
			if (_token != null && newToken != null && _token.UserID != newToken.UserID)
			{
				PersistentDataManager.UserChange();
			}
			_token = newToken;
			_bLoaded = true;
		}

		if (newToken != null)
		{
			Vault.SetApplicationID(newToken.AppID);
			if (OnAuthTokenSet != null)
			{
				OnAuthTokenSet(newToken);
			}
		}
		PersistentDataManager.SetLocalAuthTokenSave(token);
	}

	// The server refused the token (401): it is dropped, and the player signs in again.
	void OnAuthFail(PRSVault.RESTServiceClient.RESTServiceResult result)
	{
		Debug.LogWarning("AuthTokenManager: the server refused the auth token");
		lock (_lock)
		{
			_token = null;
			_bLoaded = true;
		}
	}

	static AuthToken ParseToken(string token)
	{
		if (string.IsNullOrEmpty(token))
		{
			return null;
		}

		try
		{
			AuthToken parsed = new AuthToken(token);
			return parsed.UserID != null ? parsed : null;
		}
		catch (Exception e)
		{
			Debug.LogErrorFormat("AuthTokenManager: unreadable auth token: {0}", e.Message);
			return null;
		}
	}
}
