// Stands in for the OpenFeint SDK's static Unity API that the Unity project kept in its Assets.
using UnityEngine;

/// <summary>
/// Each call goes to the SDK's Java class (so the engine stand-in logs it); nothing answers back.
/// </summary>
public static class OpenFeint
{
	public enum eDashboardPage
	{
		Leaderboards,
		Achievements,
	}

	public enum eOFPlatform
	{
		Android = 1,
	}

	public static string releaseVersionString = "1.0";

	private static AndroidJavaClass cls_OpenFeint;

	private static AndroidJavaClass GetJavaClass()
	{
		if (cls_OpenFeint == null)
			cls_OpenFeint = new AndroidJavaClass("com.openfeint.api.unity.OpenFeintUnity");
		return cls_OpenFeint;
	}

	public static void LaunchDashboard()
	{
		GetJavaClass().CallStatic("launchDashboard");
	}

	public static void LaunchDashboard(eDashboardPage ePage)
	{
		GetJavaClass().CallStatic("launchDashboard", (int)ePage);
	}

	public static void UnlockAchievement(string sAchievementID)
	{
		GetJavaClass().CallStatic("unlockAchievement", sAchievementID);
	}

	public static void UpdateAchievement(string sAchievementID, int nPercentComplete, bool bShowNotification)
	{
		GetJavaClass().CallStatic("updateAchievement", sAchievementID, nPercentComplete, bShowNotification);
	}

	public static void SubmitHighScore(long nScore, string sLeaderboardID)
	{
		GetJavaClass().CallStatic("submitHighScore", nScore, sLeaderboardID);
	}

	public static void InGameNotification(string sText, string sImageName)
	{
		GetJavaClass().CallStatic("inGameNotification", sText, sImageName);
	}

	public static void SwitchGameFeed()
	{
		GetJavaClass().CallStatic("switchGameFeed");
	}

	public static void RefreshGameFeed()
	{
		GetJavaClass().CallStatic("refreshGameFeed");
	}

	public static void SwitchCustomizeGameFeed()
	{
		GetJavaClass().CallStatic("switchCustomizeGameFeed");
	}
}
