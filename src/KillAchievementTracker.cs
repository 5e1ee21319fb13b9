using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps this device's progress for each achievement at least as high as Game Center reports it,
/// so kill counts carried on another device are not lost.
/// </summary>
public static class KillAchievementTracker
{
	private const string PLAYER_PREFS_KEY = "KillAchievement_";

	public static void UpdateKillAchievementsCounts(List<GameCenterAchievement> a_Achievements)
	{
		if (a_Achievements == null)
		{
			return;
		}

		foreach (GameCenterAchievement achievement in a_Achievements)
		{
			string key = PLAYER_PREFS_KEY + achievement.identifier;
			if (achievement.percentComplete > PlayerPrefs.GetFloat(key, 0f))
			{
				PlayerPrefs.SetFloat(key, achievement.percentComplete);
			}
		}
	}
}
