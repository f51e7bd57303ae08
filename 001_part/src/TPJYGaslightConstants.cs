/// <summary>
/// Groups string constants for two platforms, Android and iOS. Each platform has an app ID, a
/// secret key and three action IDs: one for a completed battle, one for reaching level 2 and one
/// for finishing the tutorial. Callers choose a set by platform through the Android or iOS marker
/// in each name.
/// </summary>
public static class TPJYGaslightConstants
{
	public const string sTJAndroidAppID = "YOUR_ANDROID_APP_ID";
	public const string sTJAndroidAppSecretKey = "YOUR_ANDROID_APP_SECRET_KEY";
	public const string sActionCompleteAndroidBattleComplete = "YOUR_ANDROID_BATTLE_COMPLETE_ACTION_ID";
	public const string sActionCompleteAndroidGotToLevel2 = "YOUR_ANDROID_GOT_TO_LEVEL2_ACTION_ID";
	public const string sActionCompleteAndroidFinishedTutorial = "YOUR_ANDROID_FINISHED_TUTORIAL_ACTION_ID";

	public const string sTJiOSAppID = "YOUR_IOS_APP_ID";
	public const string ssTJiOSAppSecretKey = "YOUR_IOS_APP_SECRET_KEY";
	public const string sActionCompleteiOSBattleComplete = "YOUR_IOS_BATTLE_COMPLETE_ACTION_ID";
	public const string sActionCompleteiOSGotToLevel2 = "YOUR_IOS_GOT_TO_LEVEL2_ACTION_ID";
	public const string sActionCompleteiOSFinishedTutorial = "YOUR_IOS_FINISHED_TUTORIAL_ACTION_ID";
}
