using UnityEngine;

/// <summary>
/// Wraps the Java OpenFeint class: the constructor initializes it with the game's keys, then the
/// dashboard, the sign-in state and achievement unlocks go through it.
/// </summary>
public class OpenFeintPlugin
{
	// Facilitates communication between a single Java file and Unity3D code.
	
	private AndroidJavaClass cls_UnityPlayer;
	private AndroidJavaObject obj_Activity;
	private AndroidJavaClass cls_OpenFeint;
	
	//nOrientation is handed to the Java side as is (1: GameUtility.eOrientation.eLandscape)
	public OpenFeintPlugin(string sName, string sProductKey, string sProductSecret, string sAppID, int nOrientation)
	{
		JavaVM.AttachCurrentThread();
		
		// Get a reference to the instance of the Activity that's running currently.
		cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Get a reference to the Java class that we want to talk to.
		cls_OpenFeint = new AndroidJavaClass("com.Aldaza.OpenFeint.OpenFeintActivity");
		cls_OpenFeint.CallStatic("Init", obj_Activity, sName, sProductKey, sProductSecret, sAppID, nOrientation);
	}
	
	public void OpenDashboard()
	{
		cls_OpenFeint.CallStatic("OpenDashboard");
	}
	
	public bool isUserLoggedIn()
	{
		return cls_OpenFeint.CallStatic<bool>("isUserLoggedIn");
	}
	
	public void UnlockAchievement(int nAchievementID)
	{
		cls_OpenFeint.CallStatic("UnlockAchievement", nAchievementID);
	}
}
