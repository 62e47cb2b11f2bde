/*
 * Fetches a rules config by name when the component starts. It parses the config into a starting
 * balance, bust-out free chips, bonus game entry fees keyed by game type, and bonus bowling
 * rewards. ConfigReader calls DeserializeConfig with the text. A null config raises
 * onRulesFetchedEvent with false. A parsed config raises it with true and then hands the starting
 * balance to PlayerDataController. CheckForVersion returns the local config only when its Version
 * is higher than the fetched one.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public delegate void onRulesFetched(bool result);

public class StandaloneRulesController : MonoBehaviour
{
    [SerializeField]
    private string rulesDataName;
    protected int _startingBalance;

    private int bustoutFreeChips;

    [Serializable]
    public class BonusGameRewards
    {
        public int pinReward;
        public int spareReward;
        public int strikeReward;
    }

    public BonusGameRewards BonusGameRewardsVals;

    private Dictionary<string, int> currentBonusgameEntryFees;

    public Dictionary<string, int> CurrentBonusgameEntryFees
    {
        get
        {
            return currentBonusgameEntryFees;
        }
    }

    public int BustoutFreeChips
    {
        get
        {
            return bustoutFreeChips;
        }
    }

    public event onRulesFetched onRulesFetchedEvent;

    private void Start()
    {
        ConfigReader.GetConfig(rulesDataName, DeserializeConfig);
    }

    private void DeserializeConfig(string config)
    {
        if (config == null)
        {
            // The event is invoked without a null check, so a listener must subscribe before the
            // config arrives.
            onRulesFetchedEvent(false);
            return;
        }

        // The dictionary is recreated on each call, so fees from an earlier config are dropped. A
        // repeated gametype makes Add throw.
        currentBonusgameEntryFees = new Dictionary<string, int>();
        var jsonObject = MiniJSON.Json.Deserialize(config) as Dictionary<string, object>;

        _startingBalance = Int32.Parse(jsonObject["StartingBalance"].ToString());

        bustoutFreeChips = Int32.Parse(jsonObject["bustoutFreeChips"].ToString());

        var bonuses = jsonObject["BonusgameFee"] as List<object>;
        foreach (var bonus in bonuses)
        {
            var dict = bonus as Dictionary<string, object>;
            currentBonusgameEntryFees.Add(dict["gametype"].ToString(), Int32.Parse(dict["fee"].ToString()));
        }

        var bonusrewards = jsonObject["BonusBowlerRules"] as List<object>;
        // Each entry overwrites the same three reward fields, so only the last entry in
        // BonusBowlerRules takes effect.
        foreach (var bonusreward in bonusrewards)
        {
            var dict = bonusreward as Dictionary<string, object>;
            BonusGameRewardsVals.pinReward = Int32.Parse(dict["pinreward"].ToString());
            BonusGameRewardsVals.spareReward = Int32.Parse(dict["sparereward"].ToString());
            BonusGameRewardsVals.strikeReward = Int32.Parse(dict["strikereward"].ToString());
        }


        onRulesFetchedEvent(true);
        
        PlayerDataController.Instance.LoadDataFromCallback(_startingBalance);
    }

    private string CheckForVersion(string config)
    {
        var jsonObject = MiniJSON.Json.Deserialize(config) as Dictionary<string, object>;

        string localconfig = ConfigReader._instance.GetLocalConfig(rulesDataName);
        var localjsonObject = MiniJSON.Json.Deserialize(localconfig) as Dictionary<string, object>;

        float jsonversion = float.Parse(jsonObject["Version"].ToString());
        float localversion = float.Parse(localjsonObject["Version"].ToString());
        // A tie keeps the fetched config. For example, fetched 1.2 and local 1.5 return the local
        // text.
        if (jsonversion < localversion)
        {
            return localconfig;
        }

        return config;
    }

    public int GetStartingBalance()
    {
        return _startingBalance;
    }
}
