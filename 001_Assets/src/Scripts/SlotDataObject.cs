/*
 * Adds a slot game's bet limits, read from its config entry, to the base fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlotDataObject : GameDataObject
{
	/// <summary>
	/// -1 remains if a key is missing or unconvertible; separate try blocks keep one failure from
	/// losing the other.
	/// </summary>
	public int MinBet = -1;
	public int MaxBet = -1;

	public SlotDataObject(Dictionary<string, object> data) : base(data)
	{
		try
		{
			MinBet = Convert.ToInt32(data["minBet"]);
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message);
		}
		try
		{
			MaxBet = Convert.ToInt32(data["maxBet"]);
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message);
		}
	}
}
