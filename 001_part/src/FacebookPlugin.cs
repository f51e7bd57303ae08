/*
 * Wraps an Android Java class through Unity's JNI bridge. The constructor fetches the current
 * Unity activity and passes it, with an application ID, to the class's static Init. Later calls
 * forward login, logout, the status check and posting to that class's static methods, and a post
 * is sent only while the status check returns true.
 */
using UnityEngine;

public class FacebookPlugin
{
	/// <summary>
	/// <para>
		/// Our Class Plugin Object from our Android code related to Facebook
	/// </para>
	/// </summary>
	AndroidJavaClass class_PluginTest = new AndroidJavaClass( "com.Aldaza.Zorro.ProjectZorroActivity" );
	
	AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	AndroidJavaObject obj_Activity;
	
	public FacebookPlugin( string sApplicationID )
	{
		this.obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		this.class_PluginTest.CallStatic("Init", this.obj_Activity, sApplicationID);
		
		return;
	}
	
	public bool isAuthLoggedIn()
	{
		return this.class_PluginTest.CallStatic<bool>("GetStatus");
	}
	
	public void TryToPost(string sMessage)
	{
		if ( this.isAuthLoggedIn() )
			this.class_PluginTest.CallStatic( "Post", sMessage );
	}
	
	public void Login()
	{
		this.class_PluginTest.CallStatic( "Login" );
	}
	
	public void Logout()
	{
		this.class_PluginTest.CallStatic( "Logout" );
	}
}
