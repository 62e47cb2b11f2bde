/*
 * Keeps the daily spin wheel's state in one lazily built instance: the spin counts, the parsed
 * wheel configs and the WheelModel for the current config key. Building the instance requests the
 * config JSON, and a null reply schedules another request 5000 ms later. Init then polls every 250
 * ms until the save blob has come from the server and no login is running, and grants a daily spin
 * if the last reward time is missing, unreadable or at least one whole day old. GenerateSpinResult
 * draws a wedge from the current model, and SpinComplete takes the spin off the counter that
 * matches ConfigKey.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Timers;
using UnityEngine;

public class DailySpinModel
{
	// Timers used to load the config data and check that the player is eligible
	// to spin.
	private System.Timers.Timer m_configRefetchTimer;
	private System.Timers.Timer m_initRefetchTimer;
	private int m_iInitRunning = 0;

	private static DailySpinModel _instance = null;

	public const string CONFIG_KEY_DEFAULT = "default";
	public const string CONFIG_KEY_FTUE = "firstTimeUser";
	public const string CONFIG_KEY_PURCHASED = "buyWheel";
	
	private bool m_bConfigSwitched = false;
	public static bool ConfigSwitched
	{
		get {return Instance.m_bConfigSwitched;}
		set {Instance.m_bConfigSwitched = value;}
	}

	private string m_sConfigKey = CONFIG_KEY_DEFAULT;
	public static string ConfigKey
	{
		get {return Instance.m_sConfigKey;}
		set 
		{
			// Setting the same key does nothing. Before the config arrives the key is only stored,
			// and DeserializeDailySpinConfig builds the model from it later.
			if(value != Instance.m_sConfigKey)
			{
				Instance.m_sConfigKey = value;
				if(Instance.m_bConfigComplete)
				{
					Instance.InitModelFromConfig(Instance.m_sConfigKey);
				}
			}
		}
	}

	private bool m_bInitComplete = false;
	public static bool InitComplete
	{
		get {return Instance.m_bInitComplete;}
	}

	private Dictionary<string, object> m_wheelConfigs;
	private Dictionary<string, object> m_curWheelConfig;

	private int m_iNumBoughtSpinsAvailable;
	private int m_iNumDailySpinsAvailable;
	
	
	public static int NumDailySpinsAvailable
	{
		get { return Instance.m_iNumDailySpinsAvailable; }
	}
	
	public static int NumBoughtSpinsAvailable
	{
		get { return Instance.m_iNumBoughtSpinsAvailable; }
	}
	
	public static void SpinComplete()
	{
		// A default spin decrements the daily count and stamps the reward time in the "s" format
		// that Init parses. A purchased spin only decrements the bought count. FTUE or any unknown
		// key zeroes the daily count and also stamps the time.
		switch(ConfigKey)
		{
			case DailySpinModel.CONFIG_KEY_DEFAULT :
				Instance.m_iNumDailySpinsAvailable--;
				PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));
				break;
			case DailySpinModel.CONFIG_KEY_PURCHASED :
				Instance.m_iNumBoughtSpinsAvailable--;
				break;
			case DailySpinModel.CONFIG_KEY_FTUE:
			default:
				Instance.m_iNumDailySpinsAvailable = 0;
				PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));
				break;
		}
	}

	public static void GrantDailySpin()
	{
		// Assigns 1 rather than adding, so repeated grants never stack daily spins.
		Instance.m_iNumDailySpinsAvailable = 1;
	}

	public static void GrantPurchasedSpin()
	{
		Instance.m_iNumBoughtSpinsAvailable = Instance.m_iNumBoughtSpinsAvailable + 1;
	}

	public static bool ConfigComplete
	{
		get {return Instance.m_bConfigComplete;}
	}

	private bool m_bConfigComplete = false;

	private WheelModel m_wheelModel;
	public static WheelModel WheelData
	{
		get {return Instance.m_wheelModel;}
		set {Instance.m_wheelModel = value;}
	}

	public static DailySpinModel Instance
	{
		get
		{
			if (_instance == null)
			{
				// _instance is assigned before Init runs, so when Init reaches Instance through
				// GrantDailySpin it gets this object and does not build a second one.
				_instance = new DailySpinModel();
				_instance.Init(null, null);
			}
			return _instance;
		}
	}	
	
	private DailySpinModel()
	{
		InitConfigData(null, null);
	}

	// Picks the winning wedge at random according to the wedges' weights and
	// fills in its respin count, chip award and index.
	public static DailySpinResult GenerateSpinResult()
	{
		// Range with ints excludes the upper bound. With weights 5, 3 and 2 the total is 10 and
		// the roll is 0 to 9. A roll of 6 fails against the running sum 5 but passes against 8, so
		// the second wedge wins. If no wedge is reached, the result keeps its field defaults.
		int iRandomWeight = UnityEngine.Random.Range(0, Instance.m_wheelModel.GetTotalWeight());
		int iWeightSum = 0;
		DailySpinResult result = new DailySpinResult();
		foreach(WedgeModel wedge in Instance.m_wheelModel.Wedges)
		{
			iWeightSum += (int)wedge.Weight;
			if(iRandomWeight < iWeightSum)
			{
				result.RespinCount = (int)wedge.RespinAward;
				result.WinAmount = wedge.ChipAward;
				result.WinIndex = wedge.index;
				break;
			}
		}
		return result;
	}

	// The query for the player's last reward spin is asynchronous and will keep
	// trying until it receives the requested info.
	public void Init(System.Object sender, System.Timers.ElapsedEventArgs e)
	{	
		// The timer calls Init on pool threads. The Exchange lets only one call run at a time, and
		// the flag is cleared again at the end of every call.
		if(m_bInitComplete || System.Threading.Interlocked.Exchange(ref m_iInitRunning, 1) == 1)
			return;

		if(m_initRefetchTimer == null)
		{
			m_initRefetchTimer = new System.Timers.Timer(250);
			m_initRefetchTimer.AutoReset = true;
			m_initRefetchTimer.Elapsed += Init;
			m_initRefetchTimer.Start();
		}
		
		if(PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID) 
		   && !PersistentDataManager.LoginInProgress)
		{
			String lastTime = PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, null);
			DateTime lastRewardTime;
			// The "s" format that SpinComplete writes is tried first, then the current culture and
			// then the invariant culture.
			if(lastTime == null || !(DateTime.TryParseExact(lastTime, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out lastRewardTime)
				|| DateTime.TryParse(lastTime, out lastRewardTime) || DateTime.TryParse(lastTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastRewardTime)))
			{
				// grant an initial spin to the player (also when the last reward time can't be read)
				GrantDailySpin();
			}
			else
			{
				// Only whole elapsed days count. At 23 hours this is Floor(0.96) = 0 and no spin
				// is granted; at 30 hours it is 1 and one spin is granted.
				double d = Math.Floor((DateTime.UtcNow - lastRewardTime).TotalDays);
				if(d > 0)
				{
					GrantDailySpin();
				}
			}
			
			// The polling timer is torn down only after a successful read. Until then it keeps
			// firing every 250 ms.
			m_initRefetchTimer.Stop();
			m_initRefetchTimer.Elapsed -= Init;
			m_initRefetchTimer.Dispose();
			m_initRefetchTimer = null;
			
			m_bInitComplete = true;
		}
		m_iInitRunning = 0;
	}

	~DailySpinModel()
	{
		if(m_configRefetchTimer != null)
		{
			m_configRefetchTimer.Stop();
			m_configRefetchTimer.Elapsed -= InitConfigData;
			m_configRefetchTimer.Dispose();
			m_configRefetchTimer = null;
		}
		
		if(m_initRefetchTimer != null)
		{
			m_initRefetchTimer.Stop();
			m_initRefetchTimer.Elapsed -= Init;
			m_initRefetchTimer.Dispose();
			m_initRefetchTimer = null;
		}
	}

	private void InitConfigData(System.Object sender, System.Timers.ElapsedEventArgs e)
	{	
		if(m_configRefetchTimer != null)
		{
			m_configRefetchTimer.Stop();
			m_configRefetchTimer.Dispose();
		}
		
		ConfigReader.GetConfig("sc-dailyspinconfig", DeserializeDailySpinConfig);
	}

	private void DeserializeDailySpinConfig(string config)
	{
		if(config != null)
		{
			Debug.LogFormat("DailySpinModel.DeserializeDailySpinConfig - Config Received:\n{0}", config);

			m_wheelConfigs = MiniJSON.Json.Deserialize(config) as Dictionary<string, object>;
			InitModelFromConfig(m_sConfigKey);
		} 
		else 
		{
			m_bConfigComplete = false;
			
			// This is a one-shot retry. InitConfigData stops and disposes the timer before it
			// requests the config again.
			m_configRefetchTimer = new System.Timers.Timer(5000);
			m_configRefetchTimer.AutoReset = false;
			m_configRefetchTimer.Elapsed += InitConfigData;
			m_configRefetchTimer.Start();
		}
	}

	// The spin wheel's initialized at the end of InitConfigData based on the 
	// "default" entry in the config JSON. Otherwise the spin wheel could be switched
	// based on ressetting the model's ConfigKey value.
	private void InitModelFromConfig(string configKey)
	{
		if(m_wheelConfigs == null)
		{
			Debug.LogError("DailySpinModel.InitModelFromConfig: ERROR! Daily spin initialization was attempted before daily spin config was loaded");
			
			return;
		}

		// A missing key or an entry that is not an object gives null. The previous wheel model and
		// m_bConfigComplete then stay as they were.
		Dictionary<string, System.Object> config = (m_wheelConfigs.ContainsKey(configKey) ? m_wheelConfigs[configKey] : null) as Dictionary<string, System.Object>;
		if(config != null)
		{
			m_bConfigSwitched = true;
			m_sConfigKey = configKey;

			m_curWheelConfig = config;

			m_wheelModel = new WheelModel();

			m_wheelModel.InitAnimationData(m_curWheelConfig.ContainsKey("animation") ? m_curWheelConfig["animation"] : null);

			m_wheelModel.Wedges = new List<WedgeModel>();

			int iNumSegments = 0;

			List<System.Object> wedgeDataArray = m_curWheelConfig["wedges"] as List<System.Object>;
			if(wedgeDataArray != null)
			{
				int i = 0;
				foreach (System.Object wedgeData in wedgeDataArray)
				{
					if(wedgeData is Dictionary<string, System.Object>)
					{
						WedgeModel wedge = new WedgeModel(wedgeData as Dictionary<string, System.Object>);
						iNumSegments += (int)wedge.SegmentCount;
						m_wheelModel.TotalWeight += (int)wedge.Weight;
						
						// The index counts only accepted wedge entries, so it matches the wedge's
						// position in Wedges, which GenerateSpinResult reports as WinIndex.
						wedge.index = i;
						
						m_wheelModel.Wedges.Add(wedge);
						
						i++;
					}
				}
			}

			m_wheelModel.NumSegments = iNumSegments;

			// The check applies only when segmentCount is a long, which is the type MiniJSON gives
			// integers. A mismatch is only logged, and NumSegments keeps the count summed from the
			// wedges.
			if(m_curWheelConfig.ContainsKey("segmentCount") && m_curWheelConfig["segmentCount"] is long && ((long)(m_curWheelConfig["segmentCount"])) != m_wheelModel.NumSegments)
			{
				Debug.LogErrorFormat("ERROR: Config specifies wheel segment count of {0}, actual wheel segment count {1}",
					m_curWheelConfig["segmentCount"].ToString(), m_wheelModel.NumSegments);
			}

			m_bConfigComplete = true;
		}
		else
		{
			Debug.LogErrorFormat("DailySpinModel.InitModelFromConfig - ERROR! no configuration found for config key {0}", configKey);
		}
	}
}
