/*
 * Maps game-side leaderboard names to Game Center IDs and forwards score reports and leaderboard
 * display through GameCenterBinding. Nothing happens when the name is unknown or Game Center is
 * unavailable.
 */
using UnityEngine;

[System.Serializable]
public class Leaderboard
{
	public string name;
	public string macName;
	public int playphoneID;
}

public class LeaderboardManager : SingletonScript<LeaderboardManager>
{
	public Leaderboard[] leaderboards;

	public void ReportScore(long score, string leaderboardName)
	{
		// The context defaults to 0, but the three-argument overload does not pass it on.
		ReportScore(score, 0, leaderboardName);
	}

	public void ReportScore(long score, long context, string leaderboardName)
	{
		Leaderboard leaderboard = GetLeaderboard(leaderboardName);
		if (leaderboard != null && GameCenterBinding.isGameCenterAvailable())
			GameCenterBinding.reportScore(score, leaderboard.macName);
	}

	public Leaderboard GetLeaderboard(string name)
	{
		// Linear search by exact, case-sensitive name. With duplicates the first match wins, and
		// null is returned when none match.
		foreach (Leaderboard leaderboard in leaderboards)
		{
			if (leaderboard.name == name)
			{
				return leaderboard;
			}
		}
		return null;
	}

	public void ShowLeaderboard(string name)
	{
		Leaderboard leaderboard = GetLeaderboard(name);
		if (leaderboard != null && GameCenterBinding.isGameCenterAvailable())
			GameCenterBinding.showLeaderboard(leaderboard.macName);
	}
}
