/*
 * Builds a game entry from a loosely typed dictionary. A missing key or a null dictionary gives
 * null strings and variant 0. Only string items of a "descriptions" list are kept, and other item
 * types are skipped.
 */
using System;
using System.Collections.Generic;

public class GameDataObject 
{
	public int variant;
	public string sceneName;
	public string displayName;
	public string icon;
	protected List<string> descriptions;

	public List<string> Descriptions
	{
		get
		{
			// Creates the list on demand, so callers never get null even if the field was cleared.
			if (descriptions == null)
			{
				descriptions = new List<string>();
			}
			return descriptions;
		}
	}

	public GameDataObject(Dictionary<string, object> data)
	{
		descriptions = new List<string>();
		sceneName = GetString(data, "sceneName");
		displayName = GetString(data, "displayName");
		icon = GetString(data, "icon");
		variant = GetInt(data, "variant");
		if (data != null && data.ContainsKey("descriptions"))
		{
			List<object> lstDescriptions = data["descriptions"] as List<object>;
			if (lstDescriptions != null)
			{
				foreach (System.Object description in lstDescriptions)
				{
					if (description is string)
					{
						Descriptions.Add(description as string);
					}
				}
			}
		}
	}

	protected int GetInt(Dictionary<string, object> data, string key)
	{
		// The value must be stored as a string. "3" gives 3, but a boxed int gives null from "as
		// string", so the parse fails and 0 is returned.
		string value = this.GetString(data, key);
		int iValue = -1;
		if (int.TryParse(value, out iValue))
		{
			return iValue;
		}
		return 0;
	}

	protected string GetString(Dictionary<string, object> data, string key)
	{
		if (data != null && data.ContainsKey(key))
		{
			return data[key] as string;
		}
		return null;
	}
}
