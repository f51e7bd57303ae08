using UnityEngine;

/// <summary>
/// Wraps the Java Tapjoy class: offer wall, actions and tap points. Point totals come back later as
/// a Unity message to TapJoyPlugInManager, whose event keeps GetCurrentPoints up to date.
/// </summary>
public class TapJoyPlugIn
{
	// Facilitates communication between a single Java file and Unity3D code.
	
	private AndroidJavaClass cls_UnityPlayer;
	private AndroidJavaObject obj_Activity;
	private AndroidJavaClass cls_TapJoy;
	
	//the last point total the Java side reported
	private int nCurrentPoints = 0;
	
	public TapJoyPlugIn(string sAppID, string sSecretKey)
	{
		JavaVM.AttachCurrentThread();
		
		// Get a reference to the instance of the Activity that's running currently.
		cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Get a reference to the Java class that we want to talk to.
		cls_TapJoy = new AndroidJavaClass("com.Aldaza.TapJoy.TapJoyActivity");
		cls_TapJoy.CallStatic("Init", obj_Activity, sAppID, sSecretKey);
		
		TapJoyPlugInManager.evnt_CheckTapPoints += UpdatePoints;
	}
	
	public void ActionComplete(string sActionID)
	{
		cls_TapJoy.CallStatic("ActionComplete", sActionID);
	}
	
	public void SetUserID(string sUserID)
	{
		cls_TapJoy.CallStatic("SetUserID", sUserID);
	}
	
	public void ShowOffers()
	{
		cls_TapJoy.CallStatic("ShowOffers");
	}
	
	//the new total arrives later through TapJoyPlugInManager.evnt_CheckTapPoints
	public void SpendTapPoints(int nPoints)
	{
		cls_TapJoy.CallStatic("SpendTapPoints", nPoints);
	}
	
	//asks the Java side; the total arrives later through TapJoyPlugInManager.evnt_CheckTapPoints
	public void GetTapPoints()
	{
		cls_TapJoy.CallStatic("GetTapPoints");
	}
	
	public int GetCurrentPoints()
	{
		return nCurrentPoints;
	}
	
	//a reply that is not a number (an error) keeps the last total
	private void UpdatePoints(string sServerResponse)
	{
		int nPoints;
		if (int.TryParse(sServerResponse, out nPoints))
			nCurrentPoints = nPoints;
	}
}
