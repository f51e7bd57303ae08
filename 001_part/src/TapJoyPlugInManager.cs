using UnityEngine;

/// <summary>
/// Receives Tapjoy point replies as Unity messages and passes them on through a static event. The
/// Java side sends the new point total as text to CheckTapPointsListen.
/// </summary>
public class TapJoyPlugInManager : MonoBehaviour
{
	// event signature
	public delegate void CheckPointsEventHandler(string sServerResponse);
	
	// event (instance of the delegate)
	public static event CheckPointsEventHandler evnt_CheckTapPoints;
	
	public void CheckTapPointsListen(string sServerResponse)
	{
		if (evnt_CheckTapPoints != null)
		{
			evnt_CheckTapPoints(sServerResponse);
		}
	}
	
	void Awake()
	{
		// Kept across scene loads so the messages still find this object.
		DontDestroyOnLoad(this);
	}
}
