using UnityEngine;

public class AppControllerFlurryBinding
{
	/// <summary>
	/// Java handles are cached in static fields so that every binding call after the first reuses
	/// them instead of looking the classes up again.
	/// </summary>
	private static AndroidJavaClass theUnityPlayer;
    private static AndroidJavaObject theUnityContext;
    private static AndroidJavaClass theFlurryClass;
	private static string theAPIKey = "YOUR_FLURRY_API_KEY";

    public static void CheckFlurryStatus()
    {
		if( theUnityPlayer == null )
        {
			theUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		// The activity is read from the UnityPlayer class, so the player must be resolved first;
		// each handle is only fetched while its field is still null.
		if( theUnityContext == null )
        {
        	theUnityContext = theUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		if( theFlurryClass == null )
        {
        	theFlurryClass = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		}
	}
	public static void Flurry_trackEvent( string eventNameIN )
	{
		CheckFlurryStatus();
		theFlurryClass.CallStatic( "logEvent", eventNameIN );
	}
	/// <summary>
	/// When bTimed is true, the event stays open until Flurry_endTrackEventTimed is called with the
	/// same name.
	/// </summary>
	public static void Flurry_trackEventTimed( string eventNameIN, bool bTimed )
	{
		CheckFlurryStatus();
		theFlurryClass.CallStatic( "logEvent", eventNameIN, bTimed );
	}
	public static void Flurry_endTrackEventTimed( string eventNameIN )
	{
		// theFlurryClass is not initialised here, so another binding call must have run first.
		theFlurryClass.CallStatic( "endTimedEvent", eventNameIN );
	}
	public static void StartSession()
	{
		CheckFlurryStatus();
		// The session is opened against the current Unity activity.
		theFlurryClass.CallStatic( "onStartSession", theUnityContext, theAPIKey );
	}

	public static void EndSession()
	{
		CheckFlurryStatus();
		theFlurryClass.CallStatic( "onEndSession", theUnityContext );
	}
}
