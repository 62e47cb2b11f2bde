/*
 * Main scene controller. Awake registers the latest instance as the singleton, keeps the screen
 * awake and creates the persistent objects prefab if none exists. Spin results reach RecordBet
 * through Slot.OnSpinDone, subscribed while the component is enabled. The spin totals are reset
 * when focus is lost or the app quits. PostConfigStartup runs once, on the first Update.
 */
using UnityEngine;
using System;

// Main behavior/controller of the game.
public class Game : MonoBehaviour
{
	public MessageDialog messageDialog;

	private const string rebuyKey = "sc-rebuys";

	static Game instance;
	public static Game Instance
	{
		get
		{
			return instance;
		}
	}
	private const string IAPBundle = "com.example.polarslots";
	[SerializeField] private GameObject persistentObjectPrefab = null;

	private bool _PostConfigStartupOccurred = false;

	private int numberOfSpins;
	private int totalCreditsBet;
	private int totalCreditsWon;

	void OnEnable()
	{
		Slot.OnSpinDone += RecordBet;
	}

	void OnDisable()
	{
		Slot.OnSpinDone -= RecordBet;
	}

	void OnDestroy()
	{
		instance = null;
	}

	void Awake()
	{
		instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (FindObjectOfType<PersistentObjects>() == null)
		{
			Instantiate(persistentObjectPrefab);
		}
	}

	void Start()
	{
	}

	void PostConfigStartup()
	{
		_PostConfigStartupOccurred = true;
		Debug.Log("Post Config Startup Initiated...");
	}

	void Update()
	{
		if (!_PostConfigStartupOccurred )
		{
			Debug.Log("ending loading screen at: " + Time.time + " seconds");
			PostConfigStartup();
		}
	}

	void ScheduleCooldownNotification()
	{
	}

	void CancelCooldownNotification()
	{
	}

	void OnApplicationFocus(bool focused)
	{
		if (!focused)
		{
			SendBetAnalytics();
		}
		else
		{
			CancelCooldownNotification();
		}
	}

	void OnApplicationQuit()
	{
		SendBetAnalytics();
	}

	void SendBetAnalytics()
	{
		numberOfSpins = 0;
		totalCreditsBet = 0;
		totalCreditsWon = 0;
	}

	public void RecordBet(int won, int bet)
	{
		numberOfSpins++;
		totalCreditsBet  += bet;
		// The credits won are the won value multiplied by the bet. For example, won 3 with bet 10
		// adds 30.
		totalCreditsWon += (bet * won);
		if (won > 0)
		{
			AchievementManager.GrantAchievement(AchievementManager.ACHIEVEMENT.ACH_FIRST);
		}

		// Grants the max-bet achievement when the bet equals or exceeds the slot's maximum bet.
		if (bet >= Slot.Instance.refs.credits.GetMaxBet())
		{
			AchievementManager.GrantAchievement(AchievementManager.ACHIEVEMENT.ACH_MAXBET);
		}
	}

	static int GetCurrentTime()
	{	// Seconds since 1970
		// Whole seconds since the Unix epoch in UTC. The fraction is dropped by the int cast.
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}
}
