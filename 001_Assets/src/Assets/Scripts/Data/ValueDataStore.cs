using PRSVault;
using UnityEngine;

/// <summary>
/// A numeric player value kept in PlayerPrefs and, while the player is signed in, in the Vault value store.
/// The server's value wins once it has been fetched; changes made after that are sent to the server as they happen.
/// Server answers arrive on another thread, so the value is only touched under the lock.
/// </summary>
public class ValueDataStore : IDataStore
{
	readonly object _lock = new object();
	readonly string _valueKey;
	readonly long _defaultValue;

	long _value;
	bool _bFetched = false;
	bool _bServerDirty = false;
	// Changes made while signed in before the server's value came: they are added to it.
	long _unsentChange = 0;

	public ValueDataStore(string valueKey, long defaultValue)
	{
		_valueKey = valueKey;
		_defaultValue = defaultValue;
		LoadLocal();
		// A sign-in after construction starts a fetch through OnAuthTokenSet.
		AuthTokenManager.instance.OnAuthTokenSet += OnAuthTokenSet;
	}

	public void ForceLoad()
	{
		LoadLocal();

		AuthToken token = AuthTokenManager.instance.GetAuthToken();
		if (token != null)
		{
			Vault.GetValue(_valueKey, OnServerValueReceived, token);
		}
	}

	public void ForceSave()
	{
		SaveLocal();

		AuthToken token = AuthTokenManager.instance.GetAuthToken();
		long value;
		lock (_lock)
		{
			// Nothing is sent before the server's value is known or when no change is pending. The
			// flag is cleared before sending, and OnServerValueUpdated sets it again if the send
			// fails.
			if (token == null || !_bFetched || !_bServerDirty)
			{
				return;
			}
			_bServerDirty = false;
			value = _value;
		}
		Vault.SetValue(_valueKey, value, token, OnServerValueUpdated);
	}

	public long GetValue()
	{
		lock (_lock)
		{
			return _value;
		}
	}

	public void AddValue(long amount)
	{
		lock (_lock)
		{
			_value += amount;
		}
		SaveLocal();

		AuthToken token = ServerToken(amount);
		if (token != null)
		{
			Vault.IncrementValue(_valueKey, (int)amount, token, OnServerValueUpdated);
		}
	}

	public void SubtractValue(long amount)
	{
		long subtracted;
		lock (_lock)
		{
			// The value is never taken below what it holds: with 30, subtracting 50 removes 30,
			// and only those 30 are sent to the server.
			subtracted = System.Math.Min(amount, _value);
			_value -= subtracted;
		}
		SaveLocal();

		AuthToken token = ServerToken(-subtracted);
		// A subtraction that removed nothing sends no request.
		if (token != null && subtracted > 0)
		{
			Vault.DecrementValue(_valueKey, (int)subtracted, token, OnServerValueUpdated);
		}
	}

	public void SetValue(long amount)
	{
		long change;
		lock (_lock)
		{
			change = amount - _value;
			_value = amount;
		}
		SaveLocal();

		AuthToken token = ServerToken(change);
		if (token != null)
		{
			// The server receives the absolute amount, not the change.
			Vault.SetValue(_valueKey, amount, token, OnServerValueUpdated);
		}
	}

	public void ExitApp()
	{
		ForceSave();
	}

	public bool UpdatedFromServer()
	{
		lock (_lock)
		{
			if (_bFetched)
			{
				return true;
			}
		}
		return AuthTokenManager.instance.GetAuthToken() == null;
	}

	// The token to send a change with; without the server's value first, the change is kept to add to it, and waits for ForceSave.
	AuthToken ServerToken(long change)
	{
		AuthToken token = AuthTokenManager.instance.GetAuthToken();
		lock (_lock)
		{
			if (token != null && _bFetched)
			{
				return token;
			}
			// While signed out, changes are kept only on the device and nothing is queued for the
			// server.
			_bServerDirty = token != null;
			if (token != null)
			{
				_unsentChange += change;
			}
			return null;
		}
	}

	// A sign-in during play: until the server's value is known, it is fetched with the new token, as the blobs are.
	void OnAuthTokenSet(AuthToken token)
	{
		lock (_lock)
		{
			if (_bFetched)
			{
				return;
			}
		}
		Vault.GetValue(_valueKey, OnServerValueReceived, token);
	}

	void OnServerValueReceived(long? value)
	{
		if (value == null && AuthTokenManager.instance.GetAuthToken() == null)
		{
			// The server refused the token (AuthTokenManager dropped it): nothing was read, the next token fetches again.
			return;
		}
		if (value == null)
		{
			// Nothing saved on the server yet (or it could not be read): this device's value becomes the server's.
			Debug.LogWarningFormat("ValueDataStore: no '{0}' on the server, sending this device's", _valueKey);
			long local;
			lock (_lock)
			{
				_bFetched = true;
				_bServerDirty = false;
				_unsentChange = 0;
				local = _value;
			}
			AuthToken token = AuthTokenManager.instance.GetAuthToken();
			if (token != null)
			{
				Vault.SetValue(_valueKey, local, token, OnServerValueUpdated);
			}
			return;
		}

		lock (_lock)
		{
			// For example, a server value of 100 with unsent changes of +20 and −5 gives 115. That
			// result is marked dirty, so the next ForceSave sends it.
			_value = value.Value + _unsentChange;
			_bFetched = true;
			_bServerDirty = _unsentChange != 0;
			_unsentChange = 0;
		}
	}

	void OnServerValueUpdated(bool success, long? amount)
	{
		if (!success)
		{
			lock (_lock)
			{
				_bServerDirty = true;
			}
		}
	}

	void LoadLocal()
	{
		long value;
		string saved = PlayerPrefs.GetString(_valueKey, null);
		// A missing or unparsable entry gives the default value.
		if (saved == null || !long.TryParse(saved, out value))
		{
			value = _defaultValue;
		}

		lock (_lock)
		{
			_value = value;
		}
	}

	void SaveLocal()
	{
		// The value is stored as decimal text, which LoadLocal reads back with long.TryParse.
		PlayerPrefs.SetString(_valueKey, GetValue().ToString());
	}
}
