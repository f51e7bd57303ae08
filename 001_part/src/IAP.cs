using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps the Java purchase class: the constructor initializes it and keeps the instance handle.
/// </summary>
public class IAP
{
	// Facilitates communication between a single Java file and Unity3D code.
	
	private AndroidJavaClass cls_UnityPlayer;
	private AndroidJavaObject obj_Activity;
	private AndroidJavaClass cls_IAP;
	private AndroidJavaObject obj_IAP;
	
	[DllImport ("__Internal")]
	private static extern void PurchaseAether(string sItemID, int nAmount);

	public IAP() 
	{
		JavaVM.AttachCurrentThread();
		
		// Get a reference to the instance of the Activity that's running currently.
		cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// Get a reference to the Java class that we want to talk to.
		cls_IAP = new AndroidJavaClass("com.Aldaza.IAP.IAPActivity");
		
		// Init must run before getIAPInstance, because the instance is fetched only after it.
		cls_IAP.CallStatic("Init", obj_Activity);
		
		Debug.Log("Gettin the Data");
		obj_IAP = cls_IAP.CallStatic<AndroidJavaObject>("getIAPInstance");
	}
	
	// Purchase Aether
	public void PurchaseAetherAmount(string sIAPID, int nAmount)
	{		
		StartPurchase(sIAPID);
	}
	
	// Purchase Aether
	private void StartPurchase(string sItemID)
	{		
		// If the instance could not be fetched, purchases are skipped without an error.
		if (null != obj_IAP)
		{
			obj_IAP.Call("InitPurchase", sItemID);
		}
	}
	
	public void Test()
	{
	}
}
