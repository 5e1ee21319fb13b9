/*
 * Measures wall-clock time between StartClock and StopClock and logs both times with the event
 * label. All calls share one start time, so overlapping timings overwrite each other.
 */
using UnityEngine;

public class TimingLogger
{
	/// <summary>
	/// Set on the type's first use, so a StopClock called without a StartClock measures from then.
	/// </summary>
	static System.DateTime m_StartTime = System.DateTime.Now;

	public static void StartClock( string a_Event )
	{
		m_StartTime = System.DateTime.Now;
		Debug.Log("$$$ Started timing at [" + m_StartTime.ToLongTimeString() + "] for event [" + a_Event + "]" );
	}

	public static void StopClock( string a_Event )
	{
		System.DateTime currTime = System.DateTime.Now;
		System.TimeSpan timeSpan = currTime - m_StartTime;

		Debug.Log("$$$ Stopped timing at [" + currTime.ToLongTimeString() + "], from start time [" + m_StartTime.ToLongTimeString() + "] with timespan of [" + timeSpan + "] for event [" + a_Event + "].");
	}
}
