/*
 * Builds one wheel wedge from a string-keyed config dictionary, reading the sprite names as
 * strings and each numeric award, count and weight as a long.
 */
using System;
using System.Collections.Generic;

// Each wedge has a distinct award type
public class WedgeModel
{
	public long SegmentCount = 3;
	public long ChipAward = 0;
	public long RespinAward = 0;
	public long Weight = 1;
	public string TextSpriteName;
	public string BackgroundSpriteName;
	public int index = -1;
	
	public WedgeModel(Dictionary<string, object> config)
	{
		BackgroundSpriteName = (config.ContainsKey("backgroundSpriteName") ? config["backgroundSpriteName"] : null) as string;
		TextSpriteName = (config.ContainsKey("textSpriteName") ? config["textSpriteName"] : null) as string;

		// These assignments replace the field defaults, so a missing "segmentCount" gives 0 rather
		// than 3, and a missing "weight" gives 0 rather than 1.
		ChipAward = GetLongFromConfig("chipAward", config);
		RespinAward = GetLongFromConfig("respinAward", config);
		SegmentCount = GetLongFromConfig("segmentCount", config);
		Weight = GetLongFromConfig("weight", config);
	}

	private long GetLongFromConfig(string key, Dictionary<string, System.Object> config)
	{
		// Only a value boxed as long passes the cast; a boxed int such as 5 yields null, so 0 is
		// returned.
		long? val = (config.ContainsKey(key) ? config[key] : null) as long?;
		return val.HasValue ? val.Value : 0;
	}

	private float GetFloatFromConfig(string key, Dictionary<string, System.Object> config)
	{
		float? val = config[key] as float?;
		return val.HasValue ? val.Value : 0;
	}
	
}
