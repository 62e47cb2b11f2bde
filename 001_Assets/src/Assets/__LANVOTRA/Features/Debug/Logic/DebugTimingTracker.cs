/*
 * Holds one lazily created instance whose list of label and time-text pairs starts with the moment
 * the app launched, worked out in the constructor.
 */
using System;
using System.Collections.Generic;

public class DebugTimingTracker
{

	static DebugTimingTracker _instance = null;

	List< KeyValuePair<string, string> > m_timeEntries;
	
	DebugTimingTracker()
	{
		m_timeEntries = new List< KeyValuePair<string, string> >();
		DateTime now = DateTime.UtcNow;
		//Have to subtract off the time since load
		now = now.AddSeconds(-UnityEngine.Time.time);
		m_timeEntries.Add(new KeyValuePair<string, string>("App Start Time", (now.ToString() + ":" + now.Millisecond.ToString("D3"))));

	}

	static DebugTimingTracker Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new DebugTimingTracker();
				DebugTimingTracker.AddTime("Timing Tracker Initialized");
			}
			return _instance;
		}
	}

	public static void AddTime(string key)
	{
	}
	
	public static void LogEntries()
	{
	}
}
