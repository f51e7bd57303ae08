/*
 * Handles purchase responses. CheckPurchaseListen raises the static evnt_CheckPurchase, each
 * enabled instance subscribes its logging handler in OnEnable, and Hide completes the GUI task and
 * closes the purchase prompt.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour {
	
	//-- Data fields ---------------------------
	
	// event signature
	public delegate void CheckPurchaseEventHandler( string sServerResponse );
	
	// event (instance of the delegate)
	public static event CheckPurchaseEventHandler evnt_CheckPurchase;
	
	public void CheckPurchaseListen(string sServerResponse)
	{
		// Raising an event that has no subscribers would throw, so the call only happens when at
		// least one handler is attached.
		if (evnt_CheckPurchase != null)
		{
			evnt_CheckPurchase(sServerResponse);
		}
	}
	
	void Awake()
	{
		// The object is kept across scene loads, so its subscription stays attached.
		DontDestroyOnLoad(this);
	}
	
	//-- Methods -------------------------------
	void OnEnable()
	{		
		evnt_CheckPurchase += CheckPurchase;		
	}
	
	void OnDisable()
	{		
		evnt_CheckPurchase -= CheckPurchase;		
	}
	
	void CheckPurchase(string sServerMessage)
	{
		Debug.Log("Got Server Response");
	}	
	
	public void Hide(string sHide)
	{
		TaskManager.CompleteGuiTask(eEntity.None);
		Gui.SetVisible(Gui.Forms[Gui.ROOT_PROMPT_IAP], false);
	}
}
