// Stand-in for Kamcord video capture (Kamcord, KamcordManager): records the calls; nothing is ever recorded, so no thumbnail comes.
using System;
using UnityEngine;

public static class Kamcord
{
	// Frames handed over by CaptureFrame (counted, not logged: one a frame).
	public static int m_FramesCaptured = 0;

	public static void CaptureFrame()
	{
		++m_FramesCaptured;
	}

	public static void StopRecording()
	{
		Debug.Log("Kamcord.StopRecording");
	}

	public static void SetLevelAndScore(string a_Level, double a_Score)
	{
		Debug.Log("Kamcord.SetLevelAndScore(" + a_Level + ", " + a_Score + ")");
	}
}

public static class KamcordManager
{
	public static string ThumbnailPath = null;
	public static event Action OnThumbnailAvailable;

	public static void ScoreScreenBeingDisplayed()
	{
		Debug.Log("KamcordManager.ScoreScreenBeingDisplayed");
	}
}
