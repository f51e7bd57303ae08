/*
 * Holds a push device token and uploads it once. ListenForToken stores the token and raises a
 * flag; Update starts the upload only when the flag is set, the network is reachable and the token
 * is non-empty, then clears the flag. The object survives scene loads and destroys itself after
 * the request completes.
 */
using UnityEngine;
using System.Collections;

public class DeviceTokenHolder : MonoBehaviour
{
	private string sThisToken;
	private bool bSendToken;
	public static string sPushTokenURL = "http://push.example/PutToken.php?";
	private string sTokenStartTag = "DeviceToken=";
	private string sDeviceIDStart = "&DeviceID=";
	private string sPlatformStart = "&Platform=";
	
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		sThisToken = string.Empty;
		bSendToken = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (bSendToken && (Application.internetReachability != NetworkReachability.NotReachable) && sThisToken.Length > 0) {
			StartCoroutine (SavePushDeviceToken (sThisToken, SaveManager.GetUUID ()));
			bSendToken = false;
		}
	}
	
	private void ListenForToken (string sToken)
	{
		sThisToken = sToken;
		Debug.Log ("!!!!! GOT TOKEN !!!!! : " + sThisToken);
		bSendToken = true;
	}
	
	IEnumerator SavePushDeviceToken (string sToken, string sUUID)
	{		
		string sPlatform = "IOS";
		sPlatform = "ANDROID";
		// The request is a GET whose query carries the token, the device UUID from SaveManager and
		// the platform.
		string sTotalTokenString = sPushTokenURL + sTokenStartTag + sToken;
		sTotalTokenString = sTotalTokenString + sDeviceIDStart + sUUID;
		sTotalTokenString = sTotalTokenString + sPlatformStart + sPlatform;
		Debug.Log ("Pushing Token: " + sTotalTokenString);
		WWW theWWWSaveToken = new WWW (sTotalTokenString);
		yield return theWWWSaveToken;
		Destroy (this.gameObject);
	}
}
