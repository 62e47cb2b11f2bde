/*
 * Keeps a static catalogue of charms loaded from the "sc-charmconfig" remote config, tracks which
 * ones the player owns, and equips one charm at a time by passing its Boost to BoostManager. Start
 * creates the catalogue and the ownership sync and begins loading; a failed load retries after
 * five seconds on a one-shot timer. Once the config is parsed and CharmOwnershipSync reports
 * itself initialised, Update applies the saved ownership once. Equipping removes the previous
 * charm's boost, adds the new one and raises OnCharmChanged. When BoostManager reports that boost
 * expired, the charm is cleared and the event fires with null.
 */
using System;
using System.Collections.Generic;
using Utils;

using UnityEngine;

public class CharmManager : MonoBehaviour
{
    public static event Action OnCharmEffect;
    public static event Action<Charm> OnCharmChanged;
    public static event Action<Charm> OnCharmAdded;

    private static Charm _EquippedCharm;

    public static Charm EquippedCharm
    {
        get
        {
            return _EquippedCharm;
        }
        private set
        {
            _EquippedCharm = value;
        }
    }

    private static string EquippedCharmName
    {
        get
        {
            if (EquippedCharm == null)
            {
                return null;
            }
            return EquippedCharm.Name;
        }
    }

    private static System.Timers.Timer _ConfigRefetchTimer = null;
    public static bool ConfigComplete = false;

    private static CharmOwnershipSync _CharmOwnershipSync = null;
    private static bool _bCharmOwnershipDataAcquired = false;

    public static Dictionary<string, Charm> CharmList;

    private static int _pauseTime = 0;

    /// <summary>
    /// Returns null for a null or unknown name, or before the catalogue exists.
    /// </summary>
    public static Charm GetCharm(string charm)
    {
        if (ErrorCheck(charm))
        {
            return null;
        }
        return CharmList[charm];
    }

    /// <summary>
    /// Ownership is also granted on demand: if LevelRewardManager says an unowned charm should be
    /// unlocked, it is added here, which raises OnCharmAdded.
    /// </summary>
    public static bool IsCharmOwned(string charm)
    {
        if (ErrorCheck(charm))
        {
            return false;
        }
        bool owned = CharmList[charm].Owned;
        if (owned == false) // quick check to see level already meets requirements
        {
			var bShould = LevelRewardManager.GetCharmShouldBeUnlocked(charm);
			if (bShould)
            {
                AddCharmToInventory(charm);
                owned = CharmList[charm].Owned;
            }
        }
        return owned;
    }

    public static void AddCharmToInventory(string charm)
    {
        if (ErrorCheck(charm))
        {
            return;
        }
        Debug.LogFormat("CharmManager: Adding charm {0} to inventory", charm);
        CharmList[charm].Owned = true;
        if (OnCharmAdded != null)
        {
            OnCharmAdded(CharmList[charm]);
        }
    }

    /// <summary>
    /// Checks in order: the same charm still running is left alone, unowned charms are refused, and
    /// an expired charm still in its cooldown is refused. A charm whose boost is still running can
    /// be switched back to without waiting.
    /// </summary>
    public static void ActivateCharm(string charm, int pauseTime = -1)
    {
        if (ErrorCheck(charm))
        {
            return;
        }

        if ((EquippedCharm != null) && (charm == EquippedCharm.Name) && (!EquippedCharm.CharmBonus.IsExpired()))
        {
            return;
        }

        Charm tempCharm = CharmList[charm];
        if (!tempCharm.Owned)
        {
            Debug.LogErrorFormat("CharmManager: Attempted to use unowned Charm '{0}'", charm);
            return;
        }

        // Cooldown counts from the boost's end: Duration 20, TimeBetweenUses 100, activated at
        // 1000 means the boost ends at 1020 and the charm is ready at 1120. At 1050,
        // SecondsUntilReady is 100 - 30 = 70.
        if (tempCharm.CharmBonus.IsExpired() && !tempCharm.IsReady())
        {
            Debug.LogFormat("Charm '{0}' not ready, {1} seconds until ready", charm, tempCharm.SecondsUntilReady());
            return;
        }
        Debug.LogFormat("CharmManager: Equipping charm {0}", charm);

        // The previous boost is removed only if BoostManager still lists its ID as active.
        if (EquippedCharm != null && BoostManager.IsBoostActive(EquippedCharm.CharmBonus.ID))
        {
            BoostManager.RemoveBoost(EquippedCharm.CharmBonus);
        }
        EquippedCharm = tempCharm;

        BoostManager.AddBoost(tempCharm.CharmBonus);

        if (OnCharmChanged != null)
        {
            OnCharmChanged(EquippedCharm);
        }
    }

    /// <summary>
    /// Returns true when the caller should stop: no catalogue yet or an unknown name (both logged),
    /// or a null name (not logged).
    /// </summary>
    static bool ErrorCheck(string charm)
    {
        if (CharmList == null)
        {
            Debug.LogError("CharmManager: charmlist is null");
            return true;
        }
        if (charm != null)
        {
            if (!CharmList.ContainsKey(charm))
            {
                Debug.LogErrorFormat("CharmManager: Charm '{0}' not found", charm);
                return true;
            }
        }
        return charm == null;
    }

    private void OnBoostExpire(Boost boost)
    {
        // Compares by reference, so only the equipped charm's own Boost instance clears it.
        if (EquippedCharm != null && boost == EquippedCharm.CharmBonus)
        {
            EquippedCharm = null;
            if (OnCharmChanged != null)
            {
                OnCharmChanged(EquippedCharm);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        _CharmOwnershipSync = new CharmOwnershipSync();
        CharmList = new Dictionary<string, Charm>();
        LoadCharms(null, null);
        BoostManager.OnBoostExpire += OnBoostExpire;
    }

    void Update()
    {
        // Waits until the config has been parsed and the sync is ready; the static flag makes this
        // run once per process.
        if (_bCharmOwnershipDataAcquired == false && ConfigComplete == true && _CharmOwnershipSync.Initialized == true)
        {
            _CharmOwnershipSync.InitCharmManagerWithSavedCharmData();

            _bCharmOwnershipDataAcquired = true;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _pauseTime = GameObjectExtensions.GetCurrentTime();
            if (_CharmOwnershipSync != null)
            {
                _CharmOwnershipSync.SaveCharmData();
            }

        }
        else
        {
            if (_EquippedCharm != null)
            {
                // Time spent in the background is added to ActivationTime so the boost does not
                // drain while paused: paused at 500, resumed at 560, ActivationTime 480 becomes
                // 540.
                _EquippedCharm.CharmBonus.ActivationTime += GameObjectExtensions.GetCurrentTime() - _pauseTime;
            }
        }
    }

    void OnApplicationQuit()
    {
        // In case the player never backgrounds before quitting, we will still save out the owned charms on quit (its possible the config doesn't download in time to make it on the backgrounding save)
        _CharmOwnershipSync.SaveCharmData();

        // also, make sure we don't have a config refetching timer running

        if (_ConfigRefetchTimer != null)
        {
            _ConfigRefetchTimer.Stop();
            _ConfigRefetchTimer.Dispose();
            _ConfigRefetchTimer = null;
        }
    }

    /// <summary>
    /// Takes the Timer.Elapsed signature so it can also serve as the retry handler; it disposes the
    /// timer that fired before requesting again.
    /// </summary>
    void LoadCharms(System.Object source, System.Timers.ElapsedEventArgs e)
    {
        if (_ConfigRefetchTimer != null)
        {
            _ConfigRefetchTimer.Stop();
            _ConfigRefetchTimer.Dispose();
            _ConfigRefetchTimer = null;
        }
        ConfigReader.GetConfig("sc-charmconfig", DeserializeCharmData);
    }
	/// <summary>
	/// The manager never raises OnCharmEffect itself; other code calls this to notify subscribers.
	/// </summary>
	public static void CharmEffectProc()
	{
		if (OnCharmEffect != null)
		{
			OnCharmEffect();
		}
	}
    void DeserializeCharmData(string config)
    {
        if (config == null)
        {
            ConfigComplete = false;
            // One-shot 5000 ms timer; a new one is created after each failure, and LoadCharms
            // disposes it when it fires.
            _ConfigRefetchTimer = new System.Timers.Timer(5000);
            _ConfigRefetchTimer.AutoReset = false;
            _ConfigRefetchTimer.Elapsed += LoadCharms;
            _ConfigRefetchTimer.Start();
            return;
        }

        Debug.LogFormat("ChamManager.DeserializeCharmData:\n{0}", config);
        if (CharmList == null)
        {
            CharmList = new Dictionary<string, Charm>();
        }
        var raw = MiniJSON.Json.Deserialize(config) as Dictionary<string, object>;
        List<object> charms = raw["charmList"] as List<object>;
        foreach (var chrm in charms)
        {
            var dict = chrm as Dictionary<string, object>;

            // Skips entries that are not dictionaries, have no string charmName, or name a charm
            // already listed, so a re-fetch never replaces existing Charm objects or their
            // ownership.
            if (dict != null && dict["charmName"] as string != null && !CharmList.ContainsKey(dict["charmName"] as string))
            {
                Charm tempCharm = new Charm((string)dict["charmName"]);
                Debug.LogFormat("Charmloading found charm {0}", tempCharm.Name);
                tempCharm.CharmBonus.ConfigBoost(dict["boost"] as Dictionary<string, object>);
                tempCharm.DisplayName = (Utils.DictionaryExtensions.GetValue(dict, "displayName", "Default Value") as string);
                if (tempCharm.DisplayName == null)
                {
                    tempCharm.DisplayName = string.Empty;
                }
                if (dict["charmIcon"] as string != null)
                {
                    tempCharm.Image = (string)dict["charmIcon"];
                }
                if (dict["charmDescription"] as string != null)
                {
                    tempCharm.EffectDescription = (string)dict["charmDescription"];
                }
                // Only integer JSON values (long) are taken; anything else keeps the constructor
                // default of 100 seconds.
                if (dict["timeBetweenUses"] as long? != null)
                {
                    tempCharm.TimeBetweenUses = (int)((long)dict["timeBetweenUses"]);
                }
                CharmList.Add(tempCharm.Name, tempCharm);
            }
        }

        // Set even when no new charms were added; Update waits on it before applying saved
        // ownership.
        ConfigComplete = true;
    }
}
