/*
 * Keeps scene-independent prefabs, dialogs and a shared loading screen behind a static Instance,
 * which the first Awake claims and keeps across scene loads. It also guards scene changes, works
 * out the wait before free chips can be claimed again, and can point server URLs at a host taken
 * from an environment variable.
 */
using UnityEngine;
using System;
using MiniJSON;

public class PersistentObjects : MonoBehaviour
{
	[SerializeField]
	GameObject ExpPrefab;
	
	public GameObject GetExpPrefabInstance()
	{
		return Instantiate(ExpPrefab);
	}

	[SerializeField]
	IAPDialog iapDialog;

	public IAPDialog GetIAPDialog()
	{
		return iapDialog;
	}

	public static PersistentObjects Instance { get; private set; }

	[SerializeField]
	GameObject BuyBigSpinPrefab;

	public GameObject GetBuyBigSpinPrefab()
	{
		return BuyBigSpinPrefab;
	}


	/// <summary>
	/// Retrieve a reference to the Level Loading Screen object
	/// </summary>
	/// <returns></returns>
	public static LoadingScreen GetSceneLoadingScreen()
	{
		return SceneLoadingScreen.GetComponent<LoadingScreen>();
	}

	[SerializeField]
	GameObject SceneLoadingScreenPrefab;
	static GameObject SceneLoadingScreen;

	DialogFactory _dialogFactory;
	public DialogFactory GetDialogFactory()
	{
		if (_dialogFactory == null)
		{
			_dialogFactory = GetComponent<DialogFactory>();
		}
		return _dialogFactory;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("PAUSE/UNPAUSE");
		// focusState is the inverse of the pause flag, so pausing passes false and resuming passes
		// true.
		SetLocalNotification(!pauseStatus);
	}



	#region ANDROID NOTIFICATION STUFF
	AndroidJavaObject alarmJavaObj;
	
	AndroidJavaObject AlarmJavaObj
	{
		get
		{
			if (alarmJavaObj != null)
				return alarmJavaObj;
			
			alarmJavaObj = new AndroidJavaObject("com.macaronics.notification.AlarmReceiver");
			return alarmJavaObj;
		}
	}
	
	public void SetLocalNotification(bool focusState)
	{
		//if the setting turned off, then exit function
		if(PlayerPrefs.GetInt("localnotifications_enabled", 0) == 0)
		{
			// A missing localnotifications_enabled key reads as 0, so this returns early unless
			// the preference was set to non-zero.
			return;
		}
		
		Debug.Log("SET ALARM");
	}
	
	
	private const string LocalNotificationResource = "LocalNotification";
	private const int NOTIFICATION_ID = 102216;
	#endregion
	System.TimeSpan GetTimeForFreeChips()
	{
		string lastFreeChipTime = PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey);
		if (lastFreeChipTime != null)
		{
			try
			{
				DateTime rewardTime = DateTime.Parse(lastFreeChipTime);
				TimeSpan diff = DateTime.UtcNow - rewardTime;
				// The cast truncates, so if MaxRewardTime were 3600 and 1000.7 s had passed, 1000
				// < 3600 and 2599.3 s would remain to wait.
				if ((int)diff.TotalSeconds < DailyChipScreen.MaxRewardTime)
				{
					//if the time is other than zero, then it means that we didn't wait the correct amount of time
					TimeSpan timeToWait = TimeSpan.FromSeconds(DailyChipScreen.MaxRewardTime) - diff;
					return timeToWait;
				}
			}
			catch ( Exception e )
			{
				Debug.LogErrorFormat("Exception parsing last free chips: {0}", e.Message);
			}
		}
		return TimeSpan.Zero;
	}

	// Use this for initialization
	void Start()
	{
	}

	void Awake()
	{
		if (Instance != null)
		{
			// The whole duplicate GameObject is destroyed, so the first instance's references stay
			// in effect.
			Destroy(gameObject);
			return;
		}

		if (SceneLoadingScreen == null)
		{
			// Made once and parented under this persistent object so it survives scene loads;
			// GetSceneLoadingScreen needs this to have run first.
			SceneLoadingScreen = GameObject.Instantiate(SceneLoadingScreenPrefab) as GameObject;
			SceneLoadingScreen.SetParent(transform);
		}

		Debug.LogFormat("UNITY GLOBAL UNIQUE DEVICE ID: {0}", SystemInfo.deviceUniqueIdentifier);
		Instance = this;

		DontDestroyOnLoad(gameObject);
	}

	public static void LoadLevel(string levelName)
	{
		Debug.LogFormat("Loading scene: {0}", levelName);
		// Both guards log and return without throwing, so callers get no signal that the load was
		// skipped.
		if (Application.loadedLevelName == levelName)
		{
			Debug.LogError("Error: Scene already loaded");
			return;
		}
		if (Application.isLoadingLevel)
		{
			Debug.LogError("Error: level load in progress");
			return;
		}
		Application.LoadLevel(levelName);
	}
	
	static string devURL = "http://10.40.2.118:8000";
	public static string RedirectDevUrl(string url)
	{
		string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// Keeps only the path of url under the configured server, minus any trailing '/'. Query
		// and fragment are dropped because AbsolutePath excludes them. An unset or empty variable
		// returns url unchanged.
		return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).AbsolutePath;
	}
}
