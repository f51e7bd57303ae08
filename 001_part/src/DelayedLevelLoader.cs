/*
 * Waits fDelay seconds after its scene starts, then loads sLevelToLoad; on start it also creates
 * the shared plugin objects kept in static Game fields.
 */
using UnityEngine;

public class DelayedLevelLoader : MonoBehaviour
{
	public float fDelay;
	public string sLevelToLoad;
	public bool bCheckAutoLoad;
	public string sLevelToAutoLoad;
	
	private float fTotalTime;
	private bool bTimeExpired;
	
	// Use this for initialization
	void Start ()
	{
		startupPlugins ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (bTimeExpired) {
			Application.LoadLevel (sLevelToLoad);
		} else {
			fTotalTime += Time.deltaTime;
			// Expiry is only flagged here; the load is requested on the following frame.
			bTimeExpired = fTotalTime >= fDelay;
		}
	}
	
	/// <summary>
	/// Each plugin is created only while its Game field is null, so repeated calls reuse the
	/// existing instances.
	/// </summary>
	public static void startupPlugins ()
	{
		if (Game.theOFPlugin == null) {
			Game.theOFPlugin = new OpenFeintPlugin ("Gaslight", "YOUR_OPENFEINT_GAME_KEY", "YOUR_OPENFEINT_GAME_SECRET", "YOUR_OPENFEINT_GAME_ID", 1); // GAME_KEY, GAME_SECRET, GAME_ID
		}
		
		if (Game.theTapJoyInstance == null) {
			Game.theTapJoyInstance = new TapJoyPlugIn ("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");		
		}
		
		if (Game.theFBPlugin == null) {
			Game.theFBPlugin = new FacebookPlugin ("YOUR_FACEBOOK_APP_ID");
		}
		
		if (Game.theIAPPlugin == null) {
			Game.theIAPPlugin = new IAP ();
		}
	}
}
