/*
 * Models a timed boost: a table of amounts keyed by EffectType, a duration in seconds, an
 * activation timestamp and a scope string that limits which games it applies to. ConfigBoost fills
 * these from a deserialized JSON dictionary. Activate stamps the start time, and
 * ActiveSecondsRemaining and IsExpired measure against GameObjectExtensions.GetCurrentTime.
 * IsBoostInScope matches the scope against a level name and its LevelDefinition from
 * BundleDefinitionManager, while GetScopeString turns the same scope into a display label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Boost
{
	public enum EffectType
	{
		EXP,
		CHIPS_WON,
		DAILY_REWARD,
		FRIEND_BONUS,
	};

	public Boost()
	{
		Effects = new Dictionary<EffectType, float>();

		// Every EffectType gets a zero entry, so indexing by any enum value never throws and
		// HasEffectType can treat zero as "not present".
		foreach (EffectType et in Enum.GetValues(typeof(EffectType)))
		{
			Effects.Add(et, 0.0f);
		}

		ID = "test";
		Duration = 20;
	}

	public void ConfigBoost(Dictionary<string, object> config)
	{
		if (config != null)
		{
			ID = config["id"] as string;
			// MiniJSON stores integers as boxed long; any other type leaves the earlier Duration
			// in place.
			var duration = config["duration"] as long?;
			if (duration != null)
			{
				Duration = (int)duration;
			}
			// A missing scope key means "all", but a present key with a non-string value keeps the
			// current Scope.
			if (config.ContainsKey(ScopeKey))
			{
				var tempScope = config[ScopeKey] as string;
				if (tempScope != null)
				{
					Scope = tempScope;
				}
			}
			else
			{
				Scope = "all";
			}

			var effects = config["effects"] as List<object>;
			if (effects != null)
			{
				foreach (var effect in effects)
				{
					var effectDict = effect as Dictionary<string, object>;
					if (effectDict != null)
					{
						var effectType = effectDict["type"] as string;
						// The amount may come in as a double (0.25) or a long (2), depending on
						// how the JSON number was written; both are narrowed to float.
						var effectAmount = effectDict["amount"] as double? ?? effectDict["amount"] as long?;
						if (effectType != null && effectAmount != null)
						{
							try
							{
								// Parsing ignores case, so "chips_won" maps to CHIPS_WON; an
								// unknown name throws, is logged, and the remaining effects still
								// load.
								EffectType parsedType = (EffectType)Enum.Parse(typeof(EffectType), effectType, true);
								Effects[parsedType] = (float)effectAmount;
							}
							catch (Exception e)
							{
								Debug.LogErrorFormat("Error in BoostManager.ConfigBoost: {0}", e.Message);
							}
						}
						else
						{
							Debug.LogErrorFormat("Error in BoostManager.ConfigBoost: Effecttype {0}, EffectAmount {1}", effectType, effectAmount);
						}
					}
				}
			}
		}
	}

	public Dictionary<EffectType, float> Effects { get; private set; }
	public string ID { get; set; }
	public int Duration { get; set; }
	public int ActivationTime { get; set; }
	public string Scope { get; set; }

	/// <summary>
	/// Example: Duration 20, activated at 1000, now 1015 gives 20 - 15 = 5 seconds left; from 1020
	/// on the result is zero or negative.
	/// </summary>
	public int ActiveSecondsRemaining()
	{
		return (Duration - (GameObjectExtensions.GetCurrentTime() - ActivationTime));
	}
	public bool IsExpired()
	{
		return (ActiveSecondsRemaining() <= 0);
	}

	/// <summary>
	/// Only restarts the clock once the boost has run out; calling it on a running boost does not
	/// extend it.
	/// </summary>
	public void Activate()
	{
		if (IsExpired())
		{
			ActivationTime = GameObjectExtensions.GetCurrentTime();
		}
	}

	public bool HasEffectType(EffectType type)
	{
		return (Effects[type] != 0.0f);
	}
		
	public bool IsBoostInScope(string levelName)
	{
		return IsBoostInScope(levelName, BundleDefinitionManager.getSlotDefinition(levelName));
	}

	/// <summary>
	/// Returns True if the boosts property "scope" is relevant for the given level.
	/// </summary>
	/// <returns><c>true</c>, if boost in scope was ised, <c>false</c> otherwise.</returns>
	/// <param name="levelName">Level name.</param>
	public bool IsBoostInScope(string levelName, LevelDefinition lvlDef)
	{
		// "all" matches everywhere, including the lobby; every other scope is rejected in the
		// lobby scene.
		if (Scope == all)
		{
			return true;
		}
		else if (levelName == Lobby.SCENE_NAME)
		{
			return false;
		}
		// Levels without a definition are mapped by name: SevensSlot is a slot, names starting
		// with BlackJack (any case) are table games, so "category_table" with "blackjack2" returns
		// true.
		if (Scope.StartsWith(categoryKey))
		{
			if (lvlDef != null)
			{
				return CheckBoostCategory(lvlDef.category);
			}
			else if (levelName == "SevensSlot")
			{
				return CheckBoostCategory("slot");
			}
			else if (levelName.IndexOf("BlackJack", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return CheckBoostCategory("table");
			}
		}
		else if (Scope.StartsWith(gameKey))
		{
			// This is a hardcoded case for 7s and blackjack - won't work for other specialized slots
			if (lvlDef != null)
			{
				return CheckBoostGame(levelName);
			}
			else if (levelName == "SevensSlot" || levelName.IndexOf("BlackJack", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return CheckBoostGame(levelName);
			}
		}

		// Unknown prefixes, and category or game scopes whose level cannot be mapped, fall through
		// to true.
		return true;
	}

	private bool CheckBoostGame(string targetGame)
	{
		string scopeString = Scope.Substring(gameKey.Length);
		// Prefix match at index 0 plus equal length makes this a case-insensitive full match:
		// "game_SevensSlot" matches "sevensslot" but not "SevensSlot2".
		if (scopeString.IndexOf(targetGame, StringComparison.OrdinalIgnoreCase) == 0 && targetGame.Length == scopeString.Length)			
		{
			return true;
		}
		return false;
	}

	private bool CheckBoostCategory(string targetCategory)
	{
		string scopeString = Scope.Substring(categoryKey.Length); 
		if (targetCategory != scopeString)
		{
			return false;
		}
		return true;
	}

	public string GetScopeString()
	{
		if (Scope == all)
		{
			return allStr;
		}
		else if (Scope.StartsWith(categoryKey))
		{
			string scopeString = Scope.Substring(categoryKey.Length);
			if (scopeString == "table")
			{
				return tableStr;
			}
			else if (scopeString == "slot")
			{
				return slotStr;
			}
		}
		else if (Scope.StartsWith(gameKey))
		{
			string scopeString = Scope.Substring(gameKey.Length);
			if (scopeString == "SevensSlot")
			{
				return singleSevenSlot;
			}
			else if (scopeString.IndexOf("BlackJack", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return singleBlackjack;
			}
			else
			{
				LevelDefinition lvlDef = BundleDefinitionManager.getSlotDefinition(scopeString);
				return (lvlDef != null ? lvlDef.displayName : scopeString) + singleSlotEnd;
			}
		}
		else
		{
			Debug.LogErrorFormat("Boost has unknown scope '{0}'", Scope);
		}

		// When no label applies, Scope is reset to "all" as a side effect, so later scope checks
		// treat the boost as usable everywhere.
		Scope = all;
		return allStr;
	}

	private const string all = "all";
	private const string categoryKey = "category_";
	private const string gameKey = "game_";
	private const string ScopeKey = "scope";
	private const string allStr = "Usable in All Games";
	private const string tableStr = "Table Games Only";
	private const string slotStr = "Slot Machines Only";
	private const string singleSevenSlot = "7s Slot Only";
	private const string singleBlackjack = "BlackJack Only";
	private const string singleSlotEnd = " Only";
}
