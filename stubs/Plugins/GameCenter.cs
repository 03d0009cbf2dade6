// Stands in for the iOS Game Center plugin (GameCenterBinding, GameCenterManager,
// GameCenterLeaderboardTimeScope). Headless stand-in written from the game's calls: the player is
// signed in; each achievement and score reported and each board shown is printed.
using System;
using System.Globalization;

public enum GameCenterLeaderboardTimeScope
{
	Today,
	Week,
	AllTime
}

public static class GameCenterManager
{
	// Never raised: every report succeeds.
#pragma warning disable 0067
	public static event Action<string> reportAchievementFailed;
#pragma warning restore 0067
	public static event Action<string> reportAchievementFinished;

	internal static void RaiseReportAchievementFinished(string achievementId)
	{
		if (reportAchievementFinished != null) reportAchievementFinished(achievementId);
	}
}

public static class GameCenterBinding
{
	public static bool isGameCenterAvailable() { return true; }

	public static bool isPlayerAuthenticated() { return true; }

	public static void reportAchievement(string achievementId, float percentComplete)
	{
		Console.WriteLine("[gamecenter] achievement " + achievementId + " " + percentComplete.ToString(CultureInfo.InvariantCulture) + "%");
		GameCenterManager.RaiseReportAchievementFinished(achievementId);
	}

	public static void showCompletionBannerForAchievements()
	{
	}

	public static void reportScore(long score, string leaderboardId)
	{
		Console.WriteLine("[gamecenter] score " + score + " -> " + leaderboardId);
	}

	public static void showAchievements()
	{
		Console.WriteLine("[gamecenter] achievements board shown");
	}

	public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope timeScope, string leaderboardId)
	{
		Console.WriteLine("[gamecenter] leaderboard " + leaderboardId + " (" + timeScope + ") shown");
	}
}
