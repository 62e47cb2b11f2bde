/*
 * Tracks the player's level and experience, stored through PersistentDataManager, and the tables
 * that price awards and set level thresholds. AddExp turns an award into an amount (table lookup,
 * boost bonus, cap at max level), stores it, raises OnExpAdded and then checks for a level-up. A
 * level-up subtracts the threshold, adds one level and announces it by LevelUpEvent and OnLevelUp.
 * Init fetches the remote level config; a null reply retries after five seconds through a one-shot
 * timer, and a JSON reply can replace LevelTable, override ExpTable entries and set MAX_LEVEL.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;
using Timer = System.Timers.Timer;
using MessageSystem;

public static class ExpManager {


    //---EXP CONFIGS---
    public static event Action<long> OnExpAdded;
    public static event Action<uint> OnLevelUp;
    /// <summary>
    /// Default highest level, replaced by a MaxLevel config value; at this level
    /// CalculateTotalExpAmount stops experience short of the threshold.
    /// </summary>
    private static uint _maxLevel = 50;
    public static uint MAX_LEVEL
    {
        get { return _maxLevel; }
        private set { _maxLevel = value; }
    }

    //---

    private const string EXP_TEMPLATE = "+ {0}";

    /// <summary>
    /// Non-null only while a retry is pending, and Init starts no fetch while it is set.
    /// </summary>
    private static Timer _ConfigRefetchTimer = null;
    public static bool ConfigComplete = false;

    public enum EXP_AMOUNT
    {
        // SLOTS
        SL_SPIN1,
        SL_SPIN2,
        SL_SPIN3,
        SL_SPIN4,
        SL_SPIN5,
        SL_SPIN_MAX,
        SL_JACKPOT1,
        SL_JACKPOT2,
        SL_JACKPOT3,
        SL_JACKPOT4,
        SL_JACKPOT5,
        SL_BONUS_START,
        SL_BONUS_END,

        // BLACK JACK
        BJ_WIN,
        BJ_LOSE,
        BJ_NATURAL,
        BJ_BLACKJACK,
        BJ_PUSH,
        BJ_BET100,
        BJ_BET1K,
        BJ_BET5K,
        BJ_BET10K,
        BJ_BET100K,
        BJ_BET500K,
        BJ_BET1M,

        // STEAL OR SWAP
        SO_WIN,
        SO_LOSE
    }

    /// <summary>
    /// Experience per game event. SL_JACKPOT4 and SL_JACKPOT5 have no entry, so awarding them logs
    /// an error unless the config adds them.
    /// </summary>
    private static Dictionary<EXP_AMOUNT, uint> ExpTable = new Dictionary<EXP_AMOUNT, uint>()
	{
        // SLOTS
        // spins
        { EXP_AMOUNT.SL_SPIN1, 5 },
        { EXP_AMOUNT.SL_SPIN2, 15 },
        { EXP_AMOUNT.SL_SPIN3, 30 },
        { EXP_AMOUNT.SL_SPIN4, 50 },
        { EXP_AMOUNT.SL_SPIN5, 70 },
        { EXP_AMOUNT.SL_SPIN_MAX, 100 },
        // jackpots
        { EXP_AMOUNT.SL_JACKPOT1, 5 },
        { EXP_AMOUNT.SL_JACKPOT2, 15 },
        { EXP_AMOUNT.SL_JACKPOT3, 30 },
        // bonus
        { EXP_AMOUNT.SL_BONUS_START, 25 },
        { EXP_AMOUNT.SL_BONUS_END, 25 },

        // BLACK JACK
        { EXP_AMOUNT.BJ_WIN, 20 },
        { EXP_AMOUNT.BJ_LOSE, 0 },
        { EXP_AMOUNT.BJ_NATURAL, 30 },
        { EXP_AMOUNT.BJ_BLACKJACK, 30 },
        { EXP_AMOUNT.BJ_PUSH, 10 },
        { EXP_AMOUNT.BJ_BET100, 40 },
        { EXP_AMOUNT.BJ_BET1K, 50 },
        { EXP_AMOUNT.BJ_BET5K, 60 },
        { EXP_AMOUNT.BJ_BET10K, 70 },
        { EXP_AMOUNT.BJ_BET100K, 80 },
        { EXP_AMOUNT.BJ_BET500K, 90 },
        { EXP_AMOUNT.BJ_BET1M, 100 },

        // STEAL OR SWAP
        { EXP_AMOUNT.SO_WIN, 100 },
        { EXP_AMOUNT.SO_LOSE, 35 },
    };


    /// <summary>
    /// Maps a level ceiling to the experience needed at levels up to it: levels 1 to 5 need 200, 6
    /// to 10 need 300, and so on up to 2500 for levels 51 to 1000.
    /// </summary>
    private static Dictionary<uint, uint> LevelTable = new Dictionary<uint, uint>
    {
        {5, 200},
        {10, 300},
        {15, 450},
        {20, 650},
        {30, 850},
        {40, 1350},
        {50, 2000},
        {1000, 2500},
    };

    

    //Output data
    public static uint Level
    {
        get
        {
            return (uint)PersistentDataManager.GetLevel();
        }
    }

    public static uint Exp
    {
        get
        {
            return (uint)PersistentDataManager.GetEXP();
        }
        private set
        {
            PersistentDataManager.SetEXP(value);
        }
    }
    public static uint TotalLevelExp
    {
        get
        {
            return GetExpForLevel(Level);
        }
    }

    public static uint GetExpForLevel(uint level)
    {
        // Stays 1 for a level above every key, for example 1001 with the default table.
        uint totalLevelEXP = 1;

        // Takes the first entry, in the table's enumeration order, whose key is at least the
        // level: level 12 skips 5 and 10 and returns 450. This relies on the keys being listed in
        // ascending order.
        foreach (var item in LevelTable)
        {
            if (level <= item.Key)
            {
                totalLevelEXP = item.Value;
                break;
            }
        }
        return totalLevelEXP;
    }
    
    public static uint ExpRemaining
    {
        get
        {
            return TotalLevelExp - Exp;
        }
    }
    public static float LevelProgress
    {
        get
        {
            // For example 150 experience toward a 300 threshold gives 0.5.
            return (float)Exp / TotalLevelExp;
        }
    }

    public static void Init()
    {
        if (!ConfigComplete && _ConfigRefetchTimer == null)
        {
            GetConfigValues(null, null);
        }
    }

    //< TIMER
    public static void GetConfigValues(System.Object source, System.Timers.ElapsedEventArgs e)
    {
        // This is also the timer's Elapsed handler, so on a retry it runs on a thread-pool thread;
        // the spent timer is disposed before fetching again.
        if (_ConfigRefetchTimer != null)
        {
            _ConfigRefetchTimer.Stop();
            _ConfigRefetchTimer.Dispose();
            _ConfigRefetchTimer = null;
        }

        ConfigReader.GetConfig("sc-levelconfig", DeserializeExpData);
    }

    public static void DeserializeExpData(string config)
    {
        // A null config means the fetch failed: a single-shot 5000 ms timer calls GetConfigValues
        // again.
        if (config == null)
        {
            ConfigComplete = false;
            _ConfigRefetchTimer = new System.Timers.Timer(5000);
            _ConfigRefetchTimer.AutoReset = false;
            _ConfigRefetchTimer.Elapsed += GetConfigValues;
            _ConfigRefetchTimer.Start();
        }
        else
        {
            Debug.LogFormat("ExpManager.DeserializeExpData:\n{0}", config);

            // MiniJSON yields objects as Dictionary<string, object>, arrays as List<object> and
            // whole numbers as long, which the as-casts below expect; a value of another type is
            // skipped.
            Dictionary<string, object> expConfigs = Json.Deserialize(config) as Dictionary<string, object>;

            if (expConfigs.ContainsKey("LevelTable"))
            {
                ConfigLevelTable(expConfigs["LevelTable"] as List<object>);
            }

            if (expConfigs.ContainsKey("ExpTable"))
            {
                ConfigExpTable(expConfigs["ExpTable"] as Dictionary<string, object>);
            }

            if (expConfigs.ContainsKey("MaxLevel"))
            {
                long? maxLevel = expConfigs["MaxLevel"] as long?;
                if (maxLevel != null)
                {
                    MAX_LEVEL = Convert.ToUInt32(maxLevel.Value);
                }
            }
        }
    }

    private static uint CalculateTotalExpAmount(uint Amount)
    {
        // The boost bonus is computed from the base amount and added to it.
        uint bonusEXP = (uint)BoostManager.GetBonusValue((int)Amount, Boost.EffectType.EXP);

        Debug.LogFormat("Bonus exp {0}", bonusEXP);
        Amount = Amount + bonusEXP;
        // At or past MAX_LEVEL the award is cut so experience ends one below the threshold: with a
        // threshold of 2000, Exp 1990 and an award of 20, the amount becomes 9 and Exp ends at
        // 1999, so no level-up follows.
        if (Level >= MAX_LEVEL)
        {
            if (Amount + Exp >= TotalLevelExp)
            {
                int adjustedAmount = (int)(TotalLevelExp - Exp) - 1;
                if (adjustedAmount < 0)
                    adjustedAmount = 0;

                Amount = (uint)adjustedAmount;
                Exp = TotalLevelExp - 1 - Amount;
            }
        }

        return Amount;
    }

    public static void AddExp(uint Amount)
    {
        Amount = CalculateTotalExpAmount(Amount);

        Debug.LogFormat("Adding {0} EXP", Amount.ToString());
        // Listeners get the final amount after bonus and cap, and they get it before the level-up
        // check runs.
        PersistentDataManager.AddEXP(Amount);
        if (OnExpAdded != null)
        {
            OnExpAdded(Amount);
        }
        CheckForLevelUp();
    }

    public static void CheckForLevelUp()
    {
        // At most one level is added per call: at level 5 with 450 experience, 200 is subtracted
        // and the level becomes 6 with 250, below its 300 threshold.
        if (Exp >= TotalLevelExp)
        {
            
            Exp -= TotalLevelExp;
            PersistentDataManager.AddLevels(1);
            // Level is read after AddLevels, so the event and OnLevelUp carry the new level.
            GameEventBus.DispatchAsyncEvent(new LevelUpEvent(Level, null));
            if (OnLevelUp != null)
            {
                OnLevelUp(Level);
            }
        }
    }

    public static void AddExp(uint Amount, Vector3 position)
    {
        AddExp(Amount);
    }

    public static void AddExp(EXP_AMOUNT amount)
    {
        if (ExpTable.ContainsKey(amount))
        {
            AddExp(ExpTable[amount]);
        }
        else
        {
            Debug.LogErrorFormat("ExpManager: amount {0} not found", amount);
        }
    }

    public static void AddExp(EXP_AMOUNT amount, Vector3 position)
    {
        if (ExpTable.ContainsKey(amount))
        {
            AddExp(ExpTable[amount], position);
        }
        else
        {
            Debug.LogErrorFormat("ExpManager: amount {0} not found", amount);
        }
    }
    //>

    public static void ConfigLevelTable(List<System.Object> levelTableConfig)
    {
        if (levelTableConfig != null)
        {
            Dictionary<uint, uint> configTable = new Dictionary<uint, uint>();

            foreach (var item in levelTableConfig)
            {
                // Each entry must be an object with whole-number level and exp fields; other items
                // are skipped, and a missing field makes the indexer throw KeyNotFoundException.
                if (item is Dictionary<string, System.Object>)
                {
                    Dictionary<string, System.Object> levelItem = item as Dictionary<string, System.Object>;
                    long? level = levelItem["level"] as long?;
                    long? exp = levelItem["exp"] as long?;

                    if (level != null && exp != null)
                    {
                        // A repeated level makes Add throw.
                        configTable.Add((uint)level.Value, (uint)exp.Value);
                    }
                }
            }

            // The defaults stay unless at least one valid entry was read; otherwise the new table
            // replaces them whole, and its config order is what GetExpForLevel scans.
            if (configTable.Count > 0)
            {
                LevelTable = configTable;
            }
        }
    }

    public static void ConfigExpTable(Dictionary<string, object> expTableConfig)
    {
        if (expTableConfig != null)
        {

            foreach (var item in expTableConfig)
            {
                long? amount = item.Value as long?;
                // Keys must match an EXP_AMOUNT name exactly and values must be whole numbers;
                // others are ignored, and entries absent from the config keep their current
                // values.
                if (amount != null && Enum.IsDefined(typeof(EXP_AMOUNT), item.Key))
                {
                    var thatItem = (EXP_AMOUNT)Enum.Parse(typeof(EXP_AMOUNT), item.Key);
                    if (ExpTable.ContainsKey(thatItem))
                    {
                        ExpTable[thatItem] = (uint)amount.Value;
                    }
                    else
                    {
                        ExpTable.Add(thatItem, (uint)amount.Value);
                    }
                }
            }
        }
    }
}
