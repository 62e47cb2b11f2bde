/*
 * Parses the level config into a table sorted by level the first time a query reads Rewards, under
 * a lock, by passing DeserializeLevelRewards to ConfigReader.GetConfig. The daily reward and charm
 * checks walk levels upward and stop at the first one above ExpManager.Level; the game lookup
 * scans all levels. While the table is unset, queries see an empty one and each access asks for
 * the config again.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using Utils;

/// <summary>
/// What each level brings, from the "LevelRewards" list of the level config: the daily chip reward from that level on,
/// the games it unlocks (a scene name, or "scene:variant" for one variant of a table game) and the charms it unlocks.
/// </summary>
public static class LevelRewardManager
{
    private const string LevelConfigKey = "sc-levelconfig";
    private const string LevelRewardsKey = "LevelRewards";

    private static readonly object _lock = new object();
    private static SortedDictionary<int, LevelReward> _rewards = null;

    public static long GetDailyRewardForLevel()
    {
        LevelReward reward = null;
        // Keeps the last level at or below the player's: with entries 1, 5 and 10 and level 7,
        // this is level 5's ChipReward; below the first entry the result is 0.
        foreach (KeyValuePair<int, LevelReward> pair in Rewards)
        {
            if (pair.Key > ExpManager.Level)
            {
                break;
            }
            reward = pair.Value;
        }
        return reward != null ? reward.ChipReward : 0;
    }

    public static bool GetCharmShouldBeUnlocked(string charm)
    {
        foreach (KeyValuePair<int, LevelReward> pair in Rewards)
        {
            if (pair.Key > ExpManager.Level)
            {
                break;
            }
            // A charm listed under either key of any reached level counts.
            if (Array.IndexOf(pair.Value.UnlockedCharms, charm) >= 0 || Array.IndexOf(pair.Value.Charms, charm) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    // A game no level names is open from the start.
    public static int GetUnlockLevelForGame(string scene, int variant)
    {
        // E.g. scene "Table" and variant 2 give "Table:2"; a plain scene name matches every
        // variant.
        string variantName = scene + ":" + variant;
        foreach (KeyValuePair<int, LevelReward> pair in Rewards)
        {
            // Ascending order makes the lowest level naming the game win.
            foreach (string game in pair.Value.Games)
            {
                if (game == scene || game == variantName)
                {
                    return pair.Key;
                }
            }
        }
        return 1;
    }

    private static SortedDictionary<int, LevelReward> Rewards
    {
        get
        {
            lock (_lock)
            {
                if (_rewards == null)
                {
                    ConfigReader.GetConfig(LevelConfigKey, DeserializeLevelRewards);
                }
                return _rewards ?? new SortedDictionary<int, LevelReward>();
            }
        }
    }

    private static void DeserializeLevelRewards(string config)
    {
        if (config == null)
        {
            return;
        }

        Dictionary<string, object> levelConfig = Json.Deserialize(config) as Dictionary<string, object>;
        List<object> rewardList = levelConfig != null && levelConfig.ContainsKey(LevelRewardsKey) ? levelConfig[LevelRewardsKey] as List<object> : null;
        if (rewardList == null)
        {
            Debug.LogError("LevelRewardManager: the level config has no level rewards");
            return;
        }

        SortedDictionary<int, LevelReward> rewards = new SortedDictionary<int, LevelReward>();
        foreach (object item in rewardList)
        {
            Dictionary<string, object> rewardData = item as Dictionary<string, object>;
            // MiniJSON reads whole numbers as long, so an entry whose level is missing, fractional
            // or text is skipped.
            if (rewardData == null || !(rewardData.GetValue("level") is long))
            {
                continue;
            }

            LevelReward reward = new LevelReward();
            // Convert.ToInt32 throws when the value is outside int range.
            reward.ChipReward = Convert.ToInt32(rewardData.GetValue("ChipReward", 0L));
            reward.FriendBonus = Convert.ToInt32(rewardData.GetValue("FriendBonus", 0L));
            reward.Games = GetStrings(rewardData, "Games");
            reward.Charms = GetStrings(rewardData, "Charms");
            reward.UnlockedCharms = GetStrings(rewardData, "UnlockedCharms");
            // A repeated level replaces the earlier entry.
            rewards[(int)(long)rewardData["level"]] = reward;
        }
        // Assigned only once the whole list is parsed.
        _rewards = rewards;
    }

    private static string[] GetStrings(Dictionary<string, object> data, string key)
    {
        List<string> strings = new List<string>();
        List<object> list = data.GetValue(key) as List<object>;
        if (list != null)
        {
            foreach (object item in list)
            {
                if (item is string)
                {
                    strings.Add((string)item);
                }
            }
        }
        // Never null: missing keys and non-string items only mean fewer entries, so the IndexOf
        // and foreach callers need no null check.
        return strings.ToArray();
    }
}
