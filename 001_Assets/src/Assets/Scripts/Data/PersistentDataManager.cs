using MiniJSON;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Singleton that owns the chip, XP and level value stores and the named blob stores. The stores
/// live in static fields, so they outlast any one instance.
/// </summary>
public class PersistentDataManager : MonoBehaviour
{
	private static PersistentDataManager _instance = null;

	public static bool LoginInProgress = false;
	public static int InitialChipValue = 25000;
	public static int FacebookBonus = 20000;

	public static PersistentDataManager Instance { get { return _instance; } }

	/// <summary>
	/// Every BlobDataStore gets these two timings when AddDataStore creates it. Changing them
	/// affects only stores created afterwards.
	/// </summary>
	static readonly double blobWriteTime = 10000;
	static readonly double blobFetchTime = 1000;

	static Dictionary<string, BlobDataStore> _dataStores = new Dictionary<string, BlobDataStore>();

	static IDataStore _chipValue;
	static IDataStore _expValue;
	static IDataStore _levelValue;

	static readonly string chipValueKey = "chips";
	static readonly string expValueKey = "xp";
	static readonly string levelValueKey = "level";

	static bool _userChange = false;

	static bool _bShouldUpdateSwrveID = true;

	[SerializeField]
	LoadingScene LoadingSceneObject;

	static FTUEManager.FTUEStates _FTUEState = FTUEManager.FTUEStates.UNINITIALIZED;

	static readonly string AuthTokenKey = "authToken";
	static string _authTokenString = null;

	static readonly string UserNameKey = "username";
	static string _userName = null;
	public static string UserName
	{
		get
		{
			// Loaded lazily from PlayerPrefs, so a missing key gives an empty string rather than
			// null.
			if (_userName == null)
			{
				_userName = PlayerPrefs.GetString(UserNameKey, string.Empty);
			}
			return _userName;
		}
		set
		{
			_userName = value;
			// Null or empty names are kept in memory but never written, so the last stored name
			// stays in PlayerPrefs.
			if (_userName != null && _userName != string.Empty)
			{
				PlayerPrefs.SetString(UserNameKey, value);
			}
		}
	}

	public static void SetUserNameFromProfile(Dictionary<string, object> profile)
	{
		if (profile != null && profile.ContainsKey(UserNameKey))
		{
			string userName = profile[UserNameKey] as string;
			if (userName != null && userName != string.Empty)
			{
				UserName = userName;
			}
		}
	}

	static bool _bNeedToSaveLoginPreference = false;
	static readonly string LoginPrefKey = "loginPref";
	static LOGIN_TYPE _loginPreference = LOGIN_TYPE.NO_PREFERENCE;

	public static LOGIN_TYPE LoginPreference
	{
		get
		{
			return _loginPreference;
		}
		set
		{
			// Values outside LOGIN_TYPE are silently ignored. Accepted values are written on the
			// next Update.
			if (IsIntValidLoginPref((int)value))
			{
				Debug.LogFormat("Login Preference set to: {0}", value);
				_loginPreference = value;
				_bNeedToSaveLoginPreference = true;
			}
		}
	}

	void Awake()
	{
		// A duplicate removes only this component, not its GameObject.
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(_instance);
			// Slot code reads and changes chips through these delegates, so they must be set
			// before any slot runs.
			SlotCredits.creditsSource = GetChips;
			SlotCredits.creditsChange = ModifyChipCount;
		}
	}

	void Start()
	{
		// This ensures that the persistent data manager will be loaded with the correct values from the first scene.  
		Debug.Log("PersistenDataManager.Start()");
		ExpManager.Init();
		LoadLoginPreference();

		// Each Init must run before its ForceLoad, because the store stays null until it is
		// created.
		InitChips();
		_chipValue.ForceLoad();
		InitEXP();
		_expValue.ForceLoad();
		InitLevel();
		_levelValue.ForceLoad();

		AddDataStore(SaveDataKeys.BlobID);
		// This sets the value to 1 on every start and creates the blob if it is missing.
		AddBlobData(AdDataKeys.BlobID, AdDataKeys.BannerAdsEnabledKey, 1);
		AddDataStore(UISettingsKeys.BlobID);
		AddDataStore(SwrveSettingsKeys.BlobID);
	}
	
	void Update()
	{
		

		// If user has changed:
		// * purge all old blob data, (AUTH_TOKEN IS SAVED SEPARATELY)
		// ** this includes clearing it in memory and locally on the device
		// * create new blobs for data types that have been changed (generally empty to start)
		// *** Developers should make sure that new bolbs contain initialized == true
		// * force write any blobs that have new data types
		// * force load and new user chip, xp, and level data
		if (_userChange)
		{
			// Order matters. Purge the old user's blobs first, re-save the auth token (kept apart
			// from the blobs), seed the initialized markers, write the new blobs, then reload the
			// values. The flag is cleared last.
			foreach (BlobDataStore store in _dataStores.Values)
			{
				store.Purge();
			}
			SaveAuthToken();

			// Add _small_ parts to the new blobs that we will consider iitialized
			// Developers need to maintain this list, ideally it's just an empty blob
			AddBlobData(SaveDataKeys.BlobID, "initialized", true);
			AddBlobData(AdDataKeys.BlobID, "initialized", true);
			AddBlobData(UISettingsKeys.BlobID, "initialized", true);
			AddBlobData(SwrveSettingsKeys.BlobID, "initialized", true);

			foreach (BlobDataStore store in _dataStores.Values)
			{
				store.ForceWrite();
			}
			_expValue.ForceLoad();
			_chipValue.ForceLoad();
			_levelValue.ForceLoad();
			_userChange = false;
		}

		// Update each
		foreach (BlobDataStore store in _dataStores.Values)
		{
			store.Update();
		}

		if (_bAuthTokenDirty)
		{
			SaveAuthToken();
		}

		if (_bNeedToSaveLoginPreference)
		{
			SaveLoginPreference();
		}

		if (_bShouldUpdateSwrveID && AuthTokenManager.instance.GetAuthToken() != null)
		{
		}
	}

	/// <summary>
	/// For Android: this is called before the app goes to a pause state, because it could have been killed while in the pause state
	/// iOS: this is called when the app goes to the pause state
	/// </summary> 
	/// <param name="paused"></param>
	void OnApplicationPause(bool paused)
	{
		// Saving on pause and reloading on resume keeps the data if the app is killed while
		// paused.
		if (paused)
		{
			ForceSave();
		}
		else
		{
			ForceLoad();
		}
	}

	#region chip value methods

	public static event Action<long> OnChipsModified;

	public static long GetChips()
	{
		InitChips();
		return _chipValue.GetValue();
	}

	/// <summary>
	/// This int overload matches the SlotCredits.creditsChange delegate.
	/// </summary>
	public static void ModifyChipCount(int amount)
	{
		ModifyChipCount((long)amount);
	}

	public static void ModifyChipCount(long amount)
	{
		// Listeners get the signed amount before the store changes, so GetChips still returns the
		// old balance during the event.
		if (OnChipsModified != null)
		{
			OnChipsModified(amount);
		}
		InitChips();
		// Zero changes nothing. Negative amounts are turned into a subtraction; long.MinValue
		// makes Math.Abs throw OverflowException.
		if (amount > 0)
		{
			_chipValue.AddValue(amount);
		}
		else if (amount < 0)
		{
			_chipValue.SubtractValue(System.Math.Abs(amount));
		}
	}

	public static long GetEXP()
	{
		InitEXP();
		return _expValue.GetValue();
	}

	public static void AddEXP(uint amount)
	{
		InitEXP();
		_expValue.AddValue(amount);
	}

	public static void SetEXP(long amount)
	{
		InitEXP();
		_expValue.SetValue(amount);
	}

	public static long GetLevel()
	{
		InitLevel();
		// A stored level of 0 or below is reported as 1.
		if (_levelValue.GetValue() > 0)
		{
			return _levelValue.GetValue();
		}
		else
		{
			return 1;
		}
	}

	public static void AddLevels(uint amount = 1)
	{
		InitLevel();
		_levelValue.AddValue(amount);
	}

	#endregion

	# region FTUE Methods
	/// <summary>
	/// Gets the FTUE state for the FTUE Manager.  This data is never saved to the server.
	/// </summary>
	/// <returns>The FTUE state.</returns>
	public static FTUEManager.FTUEStates GetFTUEState()
	{
		// Any non-negative cached state is returned without reading PlayerPrefs.
		if ((int)_FTUEState > -1)
		{
			return _FTUEState;
		}

		int state = PlayerPrefs.GetInt("FTUE", -1);
		// With no stored state, this starts at BIG_SPIN_START, which also logs an analytics step
		// and persists it. An unknown stored number counts as complete but is not written back.
		if (state < 0)
		{
			SetFTUEState(FTUEManager.FTUEStates.BIG_SPIN_START);
		}
		else if (Enum.IsDefined(typeof(FTUEManager.FTUEStates), state))
		{
			_FTUEState = (FTUEManager.FTUEStates)Enum.ToObject(typeof(FTUEManager.FTUEStates), state);
		}
		else
		{
			_FTUEState = FTUEManager.FTUEStates.FTUE_COMPLETE;
		}

		Debug.LogFormat("Loaded FTUE state {0}", Enum.GetName(typeof(FTUEManager.FTUEStates), _FTUEState));

		return _FTUEState;
	}

	/// <summary>
	/// Sets the FTUE State.
	/// </summary>
	/// <param name="newState">State.</param>
	public static void SetFTUEState(FTUEManager.FTUEStates newState)
	{
		if (newState != _FTUEState)
		{
			_FTUEState = newState;
			AnalyticsHelper.LogTutorialStep(newState);
			PlayerPrefs.SetInt("FTUE", (int)_FTUEState);

			Debug.LogFormat("FTUE state changed to: {0}", Enum.GetName(typeof(FTUEManager.FTUEStates), _FTUEState));

		}
	}
	#endregion

	#region Daily Rewards Config

	public static long GetDailyReturnRewardChipAmount()
	{
		// Only the "default" and "firstTimeUser" configs give the level-based reward. Every other
		// key gives 0.
		switch (DailySpinModel.ConfigKey)
		{
			case "buyWheel":
				return 0;
			case "default":
			case "firstTimeUser":
				return LevelRewardManager.GetDailyRewardForLevel();
			default:
				return 0;
		}
	}

	public static long GetFriendRewardChipAmount()
	{
		switch (DailySpinModel.ConfigKey)
		{
			case "buyWheel":
				return 0;
			default:
				return 0;
		}
	}
	#endregion


	#region blob data methods

	public static void AddBlobData(string BlobID, string dataKey, object data)
	{
		// Exception handling/workaround in case AddDataStore doesn't work for some reason
		if(!_dataStores.ContainsKey(BlobID) || _dataStores[BlobID] == null)
		{
			AddDataStore(BlobID);
		}
		_dataStores[BlobID].UpdateValue(dataKey, data);
	}

	public static void RequestBlobSave(string BlobID)
	{
		if(_dataStores.ContainsKey(BlobID) && _dataStores[BlobID] != null)
		{
			_dataStores[BlobID].RequestSave();
		}
	}

	public static object GetBlobData(string BlobID, string dataKey)
	{
		if(_dataStores.ContainsKey(BlobID) && _dataStores[BlobID] != null)
		{
			return _dataStores[BlobID].GetValue(dataKey);
		}
		return null;
	}

	public static string GetBlobString(string BlobID, string dataKey, string defaultValue = null)
	{
		object data = GetBlobData(BlobID, dataKey);
		if (data != null && data is string)
		{
			return data as string;
		}

		return defaultValue;
	}

		public static int GetBlobInt(string BlobID, string dataKey, int defaultValue = 0)
		{
			object data = GetBlobData(BlobID, dataKey);
			// Only int or long values count; other types return the default. A long outside int
			// range makes ToInt32 throw OverflowException.
			if(data != null && (data is int || data is long))
			{
				return System.Convert.ToInt32(data);
			}

			return defaultValue;
		}

		public static float GetBlobFloat(string BlobID, string dataKey, float defaultValue = 0.0f)
		{
			object result = null;
			try
			{
				// A missing key or a value that cannot convert throws inside ChangeType. It is
				// swallowed, and the default is returned.
				result = System.Convert.ChangeType(GetBlobData(BlobID, dataKey), typeof(float));
			}
			catch(Exception) {}

			if (result != null) 
			{
				return (float)result;
			}

			return defaultValue;
		}

	#endregion
	
	public void OnApplicationQuit()
	{
		// Blobs are written both inside ForceSave and again after the ExitApp calls.
		ForceSave();

		_expValue.ExitApp();
		_chipValue.ExitApp();
		_levelValue.ExitApp();
		SaveAuthToken();
		foreach (BlobDataStore store in _dataStores.Values)
		{
			store.ForceWrite();
		}
	}

	/// <summary>
	/// When changing users, set this flag so that when the user logs in or uses guest login it will drop all the old data
	/// </summary>
	public static void UserChange()
	{
		_userChange = true;
	}

	/// <summary>
	/// Returns true if all the user data has been updated from the server.
	/// </summary>
	/// <returns>Returns true is refresh from server is complete, false otherwise.</returns>
	public static bool UpdatedFromServer()
	{
		// The value stores are created if absent, so this can be called before Start.
		InitChips();
		InitEXP();
		InitLevel();
		return _expValue.UpdatedFromServer() && _levelValue.UpdatedFromServer() && _chipValue.UpdatedFromServer() && BlobsUpdatedFromServer();
	}

	public static bool BlobUpdatedFromServer(string blobID)
	{
		if(_dataStores.ContainsKey(blobID))
		{
			return _dataStores[blobID].UpdatedFromServer();
		}
		// An unregistered blob ID reports false.
		return false;
	}

	static bool BlobsUpdatedFromServer()
	{
		string debug = "BlobsUpdateFromServer:\n";
		foreach (BlobDataStore store in _dataStores.Values)
		{
			debug += store.DataStoreID + ": " + store.UpdatedFromServer() + "\n";
		}
		Debug.Log(debug);
		
		foreach (BlobDataStore store in _dataStores.Values)
		{
			if (!store.UpdatedFromServer())
			{
				return false;
			}
		}
		
		return true;
	}

	void ForceSave()
	{
		foreach (BlobDataStore store in _dataStores.Values)
		{
			store.ForceWrite();
		}
		if(_expValue != null)
			_expValue.ForceSave();
		if(_chipValue != null)
			_chipValue.ForceSave();
		if(_levelValue != null)
			_levelValue.ForceSave();
		SaveAuthToken();
		SaveLoginPreference();
	}

	void ForceLoad()
	{
		foreach (BlobDataStore store in _dataStores.Values)
		{
			store.ForceFetch();
		}
		LoadAuthToken();
		InitChips();
		_chipValue.ForceLoad();
		InitEXP();
		_expValue.ForceLoad();
		InitLevel();
		_levelValue.ForceLoad();
	}

	public static void AddDataStore(string BlobID)
	{
		if (_dataStores != null && !_dataStores.ContainsKey(BlobID))
		{
			_dataStores[BlobID] = new BlobDataStore(BlobID, blobWriteTime, blobFetchTime);
		}
	}
	
	static bool _bAuthTokenDirty = false;

	public static void SetLocalAuthTokenSave(string token)
	{
		_authTokenString = token;
		_bAuthTokenDirty = true;
	}

	public static string GetLocalAuthTokenSave()
	{
		if(_authTokenString == null)
		{
			LoadAuthToken();
		}
		return _authTokenString;
	}

	static void SaveAuthToken()
	{
		PlayerPrefs.SetString(AuthTokenKey, _authTokenString);
		_bAuthTokenDirty = false;
	}

	static void LoadAuthToken()
	{
		// A missing key gives this placeholder, not null, so null cannot be used to detect "no
		// token".
		_authTokenString = PlayerPrefs.GetString(AuthTokenKey, "DefaultString");
		_bAuthTokenDirty = false;
	}

	static void SaveLoginPreference()
	{
		PlayerPrefs.SetInt(LoginPrefKey, (int)_loginPreference);
		_bNeedToSaveLoginPreference = false;
	}

	static void LoadLoginPreference()
	{
		// A preference set before this load is kept and not overwritten by the stored one.
		if (!_bNeedToSaveLoginPreference)
		{
			// If the key is missing, 0 is read. An invalid value resets to NO_PREFERENCE and
			// schedules a save.
			int prefFromPrefs = PlayerPrefs.GetInt(LoginPrefKey);
			if (IsIntValidLoginPref(prefFromPrefs))
			{
				_loginPreference = (LOGIN_TYPE)Enum.Parse(typeof(LOGIN_TYPE), prefFromPrefs.ToString());
			}
			else
			{
				_loginPreference = LOGIN_TYPE.NO_PREFERENCE;
				_bNeedToSaveLoginPreference = true;
			}
		}
	}

	static bool IsIntValidLoginPref(int preference)
	{
		return Enum.IsDefined(typeof(LOGIN_TYPE), (LOGIN_TYPE)preference);
	}

	static void InitChips()
	{
		if (_chipValue == null)
		{
			// InitialChipValue is read only here, when the store is first created. Later changes
			// to it do not affect an existing store.
			_chipValue = new ValueDataStore(chipValueKey, InitialChipValue);
		}
	}

	static void InitEXP()
	{
		if (_expValue == null)
		{
			_expValue = new ValueDataStore(expValueKey, 0);
		}
	}

	static void InitLevel()
	{
		if (_levelValue == null)
		{
			_levelValue = new ValueDataStore(levelValueKey, 1);
		}
	}

	static void FacebookInitialized()
	{
		AnalyticsHelper.LogLogin();
	}
}
