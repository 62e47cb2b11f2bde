/*
 * Loads store product definitions from a remote config, turns each store's entries into SKU
 * objects kept in one static dictionary, and hands out per-store copies. Start asks ConfigReader
 * for the config and passes DeserializeSKUS as the callback that fills the dictionary. Until that
 * callback runs, GetSKUSForStore returns null for any named store and an empty list for
 * "collection". The static helpers work on purchase ids alone: they read a chip amount from the
 * last dotted segment, read a charm item name, and add chips when a purchase is granted.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Utils;
using System.Text.RegularExpressions;

public class SKUManager : MonoBehaviour {
	/// <summary>
	/// Shared by every instance. A reload replaces the list of each store it names, while stores it
	/// omits keep their old lists.
	/// </summary>
	private static Dictionary<string, List<SKU>> stores = new Dictionary<string, List<SKU>>();
	private const string SKUsKey = "sc-stores";
	private const string PlatformKey = "gp_stores";
	private const string SKUPrefix = "com.wildtangent.polarslots";
	public const string chipsToken = "chips";
	public const string charmsToken = "charms";
	public const string specialOfferToken = "specialOffer";

	/// <summary>
	/// Returns a new list, so callers can add to or remove from it without changing the cached
	/// store.
	/// </summary>
	public static List<SKU> GetSKUSForStore(string store) {
		if (store == "collection") {
			return GetCollection();
		}
		else if (!stores.ContainsKey (store))
			return null;
		return new List<SKU> (stores [store]);
	}

	/// <summary>
	/// "collection" is not a config store. It is built from the charms store and is empty when that
	/// store is absent.
	/// </summary>
	private static List<SKU> GetCollection() {
		var skus = new List<SKU> ();
		if (stores.ContainsKey (charmsToken))
			skus.AddRange (stores [charmsToken]);
		return skus;
	}

	void Start() {
		ConfigReader.GetConfig (SKUsKey, DeserializeSKUS);
	}

	/// <summary>
	/// A null payload is logged and leaves the existing stores untouched.
	/// </summary>
	static void DeserializeSKUS(string json) {
		if (json == null) {
			Debug.LogError("ConfigError: SKU config not found");
			return;
		}
		var keyDictionary = (Dictionary<string, object>)Json.Deserialize (json);
		// Check to see if the store has a list.
		if (keyDictionary.ContainsKey (PlatformKey)) {
			var skuList = (Dictionary<string, object>)keyDictionary [PlatformKey];
			foreach (var kvp in skuList) {
				Debug.LogFormat ("SKUManager: found store {0}", kvp.Key);
				stores [kvp.Key] = new List<SKU> ();
				List<object> skusForStore = (List<object>)kvp.Value;
				foreach (var obj in skusForStore) {
					var sku = obj as Dictionary<string, object>;
					var newSKU = new SKU(sku.GetValue("id") as string, sku.GetValue("title") as string,
															 sku.GetValue("description") as string, sku.GetValue("type") as string,
						sku.GetValue("sale") as string, sku.GetValue("image") as string);

					// The code accepts the value as either a double or a long, so both 1.5 and 2
					// are read, the latter giving 2f. A missing or non-numeric value falls back to
					// 1.
					double? valDouble = sku.GetValue("chipmultiplier") as double? ?? sku.GetValue("chipmultiplier") as long?;
					if (valDouble != null) {
						newSKU.ChipMultiplier = (float)valDouble;
					} else {
						newSKU.ChipMultiplier = 1;
					}

                    List<object> stickerList = sku.GetValue("stickers") as List<object>;
                    if (stickerList != null)
                    {
                        foreach (var stickerObj in stickerList)
                        {
                            var s = stickerObj as Dictionary<string, object>;
                            if (s == null)
                            {
                                continue;
                            }
                        
                            // If the "type" key is missing, the indexer throws. The catch logs it
                            // and skips only that sticker.
                            try
                            {
                                SKU.Sticker sticker = new SKU.Sticker();
                                sticker.type = s["type"] as string;
                                if (sticker.type != null)
                                {
                                    if (s.ContainsKey("textLine1"))
                                    {
                                        sticker.line1 = s["textLine1"] as string;
                                    }
                                    if (s.ContainsKey("textLine2"))
                                    {
                                        sticker.line2 = s["textLine2"] as string;
                                    }
                                    newSKU.Stickers.Add(sticker);
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.LogError(e.Message);
                            }
                        }
                    }
                    //
                    //  Backwards Compatible Code below
                    //
                    AddBackwardsCompatibleStickerData(sku, newSKU);

					stores [kvp.Key].Add (newSKU);
				}
			}
		} else
			Debug.LogErrorFormat ("ConfigError: SKU config for key {0} is missing", PlatformKey);
	}

    /// <summary>
    /// Reads the older flat fields "sticker", "stickertext1" and "stickertext2". Their sticker is
    /// appended after any from the "stickers" list, so a SKU can carry both.
    /// </summary>
    private static void AddBackwardsCompatibleStickerData(Dictionary<string, object> skuDict, SKU sku)
    {
        string stickerType = skuDict.GetValue("sticker") as string;
        if (stickerType != null)
        {
            SKU.Sticker sticker = new SKU.Sticker();
            sticker.type = stickerType;
            sticker.line1 = skuDict.GetValue("stickertext1") as string;
            sticker.line2 = skuDict.GetValue("stickertext2") as string;
            sku.Stickers.Add(sticker);
        }
    }

	/// <summary>
	/// Takes only the first run of digits, but checks for a suffix anywhere in the string, with M
	/// checked before K. For example, "500k" gives 500000 and "2.5M" gives 2000000. A string with
	/// no digits makes the conversion throw.
	/// </summary>
	public static int ValueFromString(string amountString) {
		Match match = Regex.Match (amountString, @"\d+");
		int value = Convert.ToInt32(match.Value);
		if(amountString.Contains("m") || amountString.Contains("M")) {
			value *= 1000000;
		}
		else if(amountString.Contains("k") || amountString.Contains("K")) {
			value *= 1000;
		}
		return value;
	}

	/// <summary>
	/// Passing only the text from the last dot onward, such as ".100k" from "a.chips.100k", keeps
	/// letters in earlier segments from triggering a multiplier. An id that contains "chips" but
	/// has no dot makes Substring throw.
	/// </summary>
	public static int GetCreditsForSKU(string sku) {
		int amount = 0;
		if (sku.Contains(chipsToken)) {
			var tempString = sku.Substring (sku.LastIndexOf("."));
			amount = ValueFromString (tempString);
		}
		return amount;
	}

    /// <summary>
    /// Returns the text after the last dot for charm ids, and null otherwise.
    /// </summary>
    public static string GetItemForSKU(string sku)
    {
        string item = null;
        if (sku.Contains(charmsToken)) {
            item = sku.Substring(sku.LastIndexOf(".") + 1);
        }
        return item;
    }

	/// <summary>
	/// Chips are checked first, so an id containing both tokens is treated as a chip purchase.
	/// </summary>
	public static void GrantSKUReward(string id) {
		
		if( id.LastIndexOf( chipsToken ) >= 0 ) {
			// Award Chips.
			PersistentDataManager.ModifyChipCount (GetCreditsForSKU (id));
		}
        else if (id.LastIndexOf(charmsToken) >= 0 )
        {
        }
        else
        {
			Debug.LogErrorFormat("SKUManager: Unknown purchase '{0}'", id);
		}
	}
}
