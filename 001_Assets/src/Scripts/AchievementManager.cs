using System.Collections.Generic;
using UnityEngine;

// Reports the player's achievements to the platform (Game Center / Google Play Games), once each:
// an achievement the platform accepted is remembered, one it refused is reported again the next time it is earned.
public static class AchievementManager
{
	public enum ACHIEVEMENT
	{
		ACH_FIRST,
		ACH_MAXBET
	}

	private const string GrantedKeyPrefix = "achievement.";

	private static HashSet<ACHIEVEMENT> m_Reporting = new HashSet<ACHIEVEMENT>();

	public static void GrantAchievement(ACHIEVEMENT achievement)
	{
		string grantedKey = GrantedKeyPrefix + achievement;
		if (PlayerPrefs.GetInt(grantedKey, 0) != 0 || m_Reporting.Contains(achievement))
		{
			return;
		}

		m_Reporting.Add(achievement);
		Social.ReportProgress(achievement.ToString(), 100.0, success =>
		{
			m_Reporting.Remove(achievement);
			if (success)
			{
				Debug.LogFormat("Achievement {0} granted", achievement);
				PlayerPrefs.SetInt(grantedKey, 1);
			}
		});
	}
}
