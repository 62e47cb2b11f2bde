/*
 * Keeps named countdown timers that advance only when Update is given a time step; a timer is
 * started or restarted by key and then polled by key. Timers are never removed.
 */
using System.Collections.Generic;

public class FTUEDelayTimers
{
	class TimerData
	{
		public string 	key;
		public float 	duration;

		/// <summary>
		/// Starts at 0, and complete needs it to pass duration strictly, so with a duration of 2 a
		/// total of exactly 2 is not yet complete.
		/// </summary>
		float m_fTimeSpent;

		public TimerData( string inKey, float inDuration )
		{
			key = inKey;
			duration = inDuration;
		}

		// has this timer elapsed yet
		public bool complete
		{
			get
			{
				return m_fTimeSpent > duration;
			}
		}

		// update the amount of time that has passed;
		public void update( float deltaT )
		{
			m_fTimeSpent+= deltaT;
		}

		public void reset()
		{
			m_fTimeSpent = 0.0f;
		}
		
	};

	List<TimerData> 	m_vTimerData;
	
	public FTUEDelayTimers()
	{
		m_vTimerData = new List<TimerData>();
	}
	public void StartTimer( string key, float duration )
	{
		// check to see if this timer exists;
		for( int i=0; i<m_vTimerData.Count; ++i )
		{
			if( m_vTimerData[i].key == key )
			{
				m_vTimerData[i].duration = duration;
				m_vTimerData[i].reset();
				return;
			}
		}

		// then just create a new instance of one.
		m_vTimerData.Add( new TimerData( key, duration ) );
	}
	
	public void Update( float deltaT )
	{
		// Every timer keeps counting, including ones already complete.
		for( int i=0; i<m_vTimerData.Count; ++i )
		{
			m_vTimerData[i].update( deltaT );
		}
	}
	
	public bool IsTimerStarted( string key )
	{
		for( int i=0; i<m_vTimerData.Count; ++i )
		{
			if( m_vTimerData[i].key == key )
			{
				return true;
			}
		}

		return false;
	}
	
	public bool IsTimerExpired( string key )
	{
		for( int i=0; i<m_vTimerData.Count; ++i )
		{
			if( m_vTimerData[i].key == key )
			{
				return m_vTimerData[i].complete;
			}
		}
		// An unknown key reads as not expired, the same as a running timer.
		return false;
	}
}
