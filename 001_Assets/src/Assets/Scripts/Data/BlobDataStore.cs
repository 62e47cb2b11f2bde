using System.Collections.Generic;
using MiniJSON;
using PRSVault;
using PRSVault.RESTServiceClient;
using UnityEngine;

/// <summary>
/// A key/value blob of player data. Every change is kept in PlayerPrefs at once; while the player is signed in
/// the blob is also fetched from the Vault blob store (the server's copy wins) and written back to it, at most
/// once every writeTime milliseconds, retrying a failed fetch every fetchTime milliseconds.
/// Server answers arrive on another thread, so the data is only touched under the lock.
/// </summary>
public class BlobDataStore
{
	readonly object _lock = new object();
	readonly double _writeTime;
	readonly double _fetchTime;

	Dictionary<string, object> _data = new Dictionary<string, object>();

	bool _bDirty = false;
	bool _bSaveRequested = false;
	bool _bFetched = false;
	bool _bFetching = false;
	bool _bLocalSaveNeeded = false;
	/// <summary>
	/// Starting at float.MinValue makes the first fetch and write timing checks pass at once.
	/// </summary>
	float _lastWriteTime = float.MinValue;
	float _lastFetchTime = float.MinValue;

	public string DataStoreID { get; private set; }

	public BlobDataStore(string id, double writeTime, double fetchTime)
	{
		DataStoreID = id;
		_writeTime = writeTime;
		_fetchTime = fetchTime;
		LoadLocal();
	}

	public object GetValue(string key)
	{
		lock (_lock)
		{
			object value;
			return _data.TryGetValue(key, out value) ? value : null;
		}
	}

	public void UpdateValue(string key, object value)
	{
		lock (_lock)
		{
			_data[key] = value;
			_bDirty = true;
		}
		// SaveLocal takes the lock itself to copy the data, so the PlayerPrefs write happens
		// outside the lock.
		SaveLocal();
	}

	public void RequestSave()
	{
		lock (_lock)
		{
			_bSaveRequested = true;
		}
	}

	/// <summary>
	/// Drops all the data, in memory and on the device; the next server fetch fills it again.
	/// </summary>
	public void Purge()
	{
		lock (_lock)
		{
			_data = new Dictionary<string, object>();
			_bDirty = false;
			_bSaveRequested = false;
			// With _bFetched cleared, Update fetches again before any write, so the empty store
			// never overwrites the server's copy.
			_bFetched = false;
		}
		SaveLocal();
	}

	public void Update()
	{
		// OnBlobReceived only sets a flag for the local save. The PlayerPrefs write itself happens
		// here, on the thread that calls Update.
		bool bLocalSaveNeeded;
		lock (_lock)
		{
			bLocalSaveNeeded = _bLocalSaveNeeded;
		}
		if (bLocalSaveNeeded)
		{
			SaveLocal();
		}

		AuthToken token = AuthTokenManager.instance.GetAuthToken();
		if (token == null)
		{
			return;
		}

		// Milliseconds, the same unit as writeTime and fetchTime.
		float now = Time.realtimeSinceStartup * 1000f;
		bool bFetch;
		bool bWrite;
		lock (_lock)
		{
			// A fetch waits for the previous one to answer and starts at least fetchTime ms after
			// the last start. Fetching stops once one has succeeded.
			bFetch = !_bFetched && !_bFetching && now - _lastFetchTime >= _fetchTime;
			// Nothing is written before a fetch has succeeded. A save request writes at once,
			// while plain changes wait writeTime ms after the last write.
			bWrite = _bFetched && (_bSaveRequested || (_bDirty && now - _lastWriteTime >= _writeTime));
		}

		// The fetch comes first, so at most one request is started per Update.
		if (bFetch)
		{
			Fetch(token);
		}
		else if (bWrite)
		{
			Write(token);
		}
	}

	public void ForceWrite()
	{
		SaveLocal();

		AuthToken token = AuthTokenManager.instance.GetAuthToken();
		bool bFetched;
		lock (_lock)
		{
			bFetched = _bFetched;
		}
		// Until the server's copy is known, writing ours would overwrite it.
		if (token != null && bFetched)
		{
			Write(token);
		}
	}

	public void ForceFetch()
	{
		AuthToken token = AuthTokenManager.instance.GetAuthToken();
		if (token != null)
		{
			Fetch(token);
		}
		else
		{
			LoadLocal();
		}
	}

	/// <summary>
	/// This is true once the server's copy has arrived, or while nobody is signed in, since there
	/// is then no server copy to wait for.
	/// </summary>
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

	void Fetch(AuthToken token)
	{
		lock (_lock)
		{
			_bFetching = true;
			_lastFetchTime = Time.realtimeSinceStartup * 1000f;
		}
		Vault.GetBlobData(DataStoreID, token, OnBlobReceived);
	}

	void Write(AuthToken token)
	{
		Dictionary<string, object> blob;
		lock (_lock)
		{
			// The request gets a copy, so changes made while it is in flight stay dirty for the
			// next write. If this write fails, OnBlobWritten sets _bDirty again.
			blob = new Dictionary<string, object>(_data);
			_bDirty = false;
			_bSaveRequested = false;
			_lastWriteTime = Time.realtimeSinceStartup * 1000f;
		}
		Vault.SetBlobData(DataStoreID, blob, token, OnBlobWritten);
	}

	void OnBlobReceived(object jsonValue, RESTServiceResult result)
	{
		lock (_lock)
		{
			_bFetching = false;
			if (result.Successful)
			{
				Dictionary<string, object> serverData = jsonValue as Dictionary<string, object>;
				// The server's copy replaces the local data, including local changes it has not
				// seen yet. An answer that is not a JSON object leaves the store empty.
				_data = serverData != null ? Normalize(serverData) : new Dictionary<string, object>();
				_bFetched = true;
				_bLocalSaveNeeded = true;
			}
			else if (result.Result == System.Net.HttpStatusCode.NotFound)
			{
				// Nothing saved on the server yet: this device's copy becomes the server's.
				_bFetched = true;
				_bSaveRequested = true;
			}
			else
			{
				// _bFetched stays false here, so Update retries fetchTime ms after this fetch
				// started.
				Debug.LogWarningFormat("BlobDataStore: fetching '{0}' failed: {1}", DataStoreID, result.Error);
			}
		}
	}

	void OnBlobWritten(bool success, long? value)
	{
		if (!success)
		{
			lock (_lock)
			{
				// Marking the data dirty makes Update write again once writeTime has passed.
				_bDirty = true;
			}
		}
	}

	void LoadLocal()
	{
		// A missing entry or text that is not a JSON object leaves the store empty.
		Dictionary<string, object> saved = Json.Deserialize(PlayerPrefs.GetString(DataStoreID, null)) as Dictionary<string, object>;
		lock (_lock)
		{
			_data = saved != null ? Normalize(saved) : new Dictionary<string, object>();
		}
	}

	void SaveLocal()
	{
		string json;
		lock (_lock)
		{
			json = Json.Serialize(_data);
			_bLocalSaveNeeded = false;
		}
		PlayerPrefs.SetString(DataStoreID, json);
	}

	// JSON keeps no difference between int and long: whole numbers that fit an int come back as the int they were stored as.
	static Dictionary<string, object> Normalize(Dictionary<string, object> data)
	{
		Dictionary<string, object> result = new Dictionary<string, object>(data.Count);
		foreach (KeyValuePair<string, object> pair in data)
		{
			object value = pair.Value;
			// For example, 5L becomes the int 5, while 3000000000L stays a long.
			if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
			{
				value = (int)(long)value;
			}
			result[pair.Key] = value;
		}
		return result;
	}
}
