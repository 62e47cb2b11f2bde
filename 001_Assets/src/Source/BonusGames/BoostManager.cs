/*
 * Keeps a static table of active boosts keyed by ID that is shared by every BoostManager. AddBoost
 * activates a boost and either inserts it or replaces the entry with the same ID, and RemoveBoost
 * removes it. GetBonusValue scales a value by the summed effects of the boosts in scope for the
 * loaded level. Update removes expired boosts and raises OnBoostExpire for each one before it is
 * removed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BoostManager : MonoBehaviour
{
    public static event Action<Boost> OnBoostExpire;
    static Dictionary<string, Boost> ActiveBoosts = new Dictionary<string, Boost>();

    static float GetBoostForEffect(Boost.EffectType type)
    {
        
        float total = 0;
		var currLevel = Application.loadedLevelName;
		LevelDefinition lvlDef = BundleDefinitionManager.getSlotDefinition(currLevel);
        foreach (KeyValuePair<string, Boost> pair in ActiveBoosts)
        {
			if (pair.Value.IsBoostInScope(currLevel, lvlDef))
			{
				total += pair.Value.Effects[type];
			}
        }
        return total;
    }

    public static bool IsBoostActive(string ID)
    {
        return ActiveBoosts.ContainsKey(ID);
    }
    public static void AddBoost(Boost boost)
    {
        boost.Activate();
        Debug.LogFormat("boost time remaining is {0}", boost.ActiveSecondsRemaining());
        if (IsBoostActive(boost.ID))
        {
            Debug.LogFormat("Updating boost with id {0}", boost.ID);
            ActiveBoosts[boost.ID] = boost;
        }
        else
        {
            Debug.LogFormat("adding boost with id {0}", boost.ID);
            ActiveBoosts.Add(boost.ID, boost);
        }
    }
    public static void RemoveBoost(Boost boost)
    {
        if (IsBoostActive(boost.ID))
        {
            ActiveBoosts.Remove(boost.ID);
        }
        else
        {
            Debug.LogErrorFormat("Attempting to remove inactive boost {0}", boost.ID);
        }
    }

    public static int GetBonusValue(int value, Boost.EffectType type)
    {
        // For example, a value of 10 with one in-scope effect of 0.25 gives 2.5, which rounds up
        // to 3. With no boost in scope the result is 0.
        return Mathf.CeilToInt(value * GetBoostForEffect(type));
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Expired keys are collected first because removing entries from a dictionary while
        // enumerating it throws.
        List<string> expired = new List<string>();
        foreach (KeyValuePair<string, Boost> pair in ActiveBoosts)
        {
            if (pair.Value.IsExpired())
            {
                Debug.LogFormat("Boost with ID {0} expired", pair.Key);
                expired.Add(pair.Key);
            }
        }

        foreach (string key in expired)
        {
            Debug.LogFormat("removing boost {0}", key);
			if (OnBoostExpire != null)
			{
				OnBoostExpire(ActiveBoosts[key]);
			}
            ActiveBoosts.Remove(key);
        }
    }
}
