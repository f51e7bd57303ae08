using UnityEngine;

// Facilitates communication between a single Java file and Unity3D code.

public class GeneralPlugins
{

	/// <summary>
	/// Handles are refilled on every call, so each method works without any setup call and later
	/// calls overwrite earlier handles.
	/// </summary>
	private static AndroidJavaClass cls_UnityPlayer;
	private static AndroidJavaObject obj_Activity;
	private static AndroidJavaClass cls_Load;
	private static AndroidJavaObject obj_Load;
	
	public static void StartLoadIcon() 
	{
		// Attaches the calling thread to the Java VM before any Java object is touched.
		JavaVM.AttachCurrentThread();
		
		// Get a reference to the instance of the Activity that's running currently.
		cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Get a reference to the Java class that we want to talk to.
		cls_Load = new AndroidJavaClass("com.Aldaza.General.GeneralActivity");
		
		// The current Activity is passed so the Java side can act on the running screen.
		cls_Load.CallStatic("LoadingScreenIcon", obj_Activity);
	}
	
	public static void StopLoadIcon() 
	{
		JavaVM.AttachCurrentThread();
		
		// Get a reference to the instance of the Activity that's running currently.
		cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Get a reference to the Java class that we want to talk to.
		cls_Load = new AndroidJavaClass("com.Aldaza.General.GeneralActivity");
		
		cls_Load.CallStatic("StopLoadingScreenIcon", obj_Activity);
	}
	
	/// <summary>
	/// The address string is passed unchanged to the Java "WebLink" method.
	/// </summary>
	public static void LoadWebPage(string sWebPage)
	{	
		JavaVM.AttachCurrentThread();
		
		// Get a reference to the instance of the Activity that's running currently.
		cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Get a reference to the Java class that we want to talk to.
		cls_Load = new AndroidJavaClass("com.Aldaza.General.GeneralActivity");
		
		cls_Load.CallStatic("WebLink", obj_Activity, sWebPage);
	}
}
