/*
 * Runs the main menu. Update looks up the Gui, the GUI camera and the options form by name until
 * each is found, runs Gui touch handling, and eases the camera toward the current section's
 * position. The Transition methods change which forms are visible and call SetCurrentControl,
 * which stores the section in static state and picks the camera target. A coroutine started in
 * Start checks reachability every two seconds and hides the New and Continue buttons while
 * offline.
 */
using UnityEngine;
using System.Collections;

public class MainMenuManager : MonoBehaviour {
 
	private Gui theGUI;
	/// <summary>
	/// These fields are static, so they are shared by every instance and are reachable from the
	/// static Transition methods.
	/// </summary>
	private static FormMainMenuOptions pOptions;
	private static FormMainMenu theMainMenu;
	private Transform pGUICam;
	public enum eMenuControl {eInvalid, eMainMenu, eOptions, eTapJoy, eAbout};
	private static Vector3 vTargetLoc;
	
	/// <summary>
	/// The main menu, options and about sections share one position, so only the TapJoy section
	/// moves the camera; the others differ only in which forms are shown.
	/// </summary>
	private static Vector3 vMainMenuLoc = new Vector3(0, 0, -20);
	private static Vector3 vOptionsLoc = new Vector3(0, 0, -20);
	private static Vector3 vTapjoyLoc = new Vector3(17.5f, 0, -20);
	private static Vector3 vAboutLoc = new Vector3(0, 0, -20);	
	private static eMenuControl eCurControl;
	private Vector2 vStartLoc;
	private eMenuControl eOnTouchMenuControl;
	
	void Start()
	{		
		eCurControl = eMenuControl.eMainMenu;
		vTargetLoc = vMainMenuLoc;
		StartCoroutine(CheckDataConnection());		
	}
	
	void Update () 
	{
		if (null == theGUI)
		{
			// GameObject.Find searches by name. It is repeated every frame until the reference is
			// set.
			theGUI = GameObject.Find("Gui").GetComponent<Gui>();
		}
		
		theGUI.DoGUITouchUpdate();
		
		if (null == pGUICam)
		{
			pGUICam = GameObject.Find("MasterGui").transform;
		}
		
		UpdateCameraLocation();
		
		// The options form is synchronized once, when it is first found.
		if (null == pOptions)
		{						
			GameObject theGO = GameObject.Find("FormOptions");
			if (theGO)
			{
				pOptions = theGO.GetComponent<FormMainMenuOptions>();
				if (pOptions)
				{
					pOptions.SynchronizeButtonVisualStates();
				}
				
			}			
		}
	}
	
	public static void SetCurrentControl(eMenuControl eControl)
	{
		eCurControl = eControl;
		SetTargetLocation(eControl);
	}
	
	public static eMenuControl GetCurrentControl()
	{
		return eCurControl;
	}
	
	private static void SetTargetLocation(eMenuControl eControl)
	{
		switch (eControl)
		{
		case eMenuControl.eMainMenu:
			vTargetLoc = vMainMenuLoc;
			break;
		case eMenuControl.eOptions:
			vTargetLoc = vOptionsLoc;
			break;
		case eMenuControl.eAbout:
			vTargetLoc = vAboutLoc;
			break;
		case eMenuControl.eTapJoy:
			vTargetLoc = vTapjoyLoc;
			break;
		default:
			break;
		}
	}
	
	private void UpdateCameraLocation()
	{
		if (pGUICam)
		{
			Vector3 vCurLoc = pGUICam.position;
			
			if (Vector3.Distance(vCurLoc, vTargetLoc) >= .01f)
			{
				// The camera covers deltaTime×5 of the remaining gap each frame, about 8% at 60
				// fps. It snaps to the target once it is within 0.01.
				pGUICam.position = Vector3.Lerp(vCurLoc, vTargetLoc, Time.deltaTime * 5);	
			}
			else
			{
				pGUICam.position = vTargetLoc;
			}
		}
	}
	
	public static void TransitionToOptions()
	{	
		// The guard keeps the forms from being re-shown when the section is already active. The
		// focused button is untoggled in either case.
		if (GetCurrentControl() != eMenuControl.eOptions)
		{
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_OPTIONS_ROOT], true );
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_OPTIONS], true );
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_ROOT], false );
			SetCurrentControl(eMenuControl.eOptions);
			
			if (pOptions)
			{
				pOptions.SynchronizeButtonVisualStates();
			}
		}
		
		Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
	}
	
	public static void TransitionToTapjoy()
	{	
		if (GetCurrentControl() != eMenuControl.eTapJoy)
		{
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_OPTIONS_ROOT], true );
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_TAPJOY], true );
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_ROOT], false );
			SetCurrentControl(eMenuControl.eTapJoy);
			
			if (pOptions)
			{
				pOptions.SynchronizeButtonVisualStates();
			}
		}
		
		Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
	}
	
	public static void TransitionToAbout()
	{
		if (GetCurrentControl() != eMenuControl.eAbout)
		{
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_OPTIONS_ROOT], true );	
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_ABOUT], true );
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_ROOT], false );	
			SetCurrentControl(eMenuControl.eAbout);
		}			
		
		Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
	}
	
	public static void TransitionToMainRoot()
	{
		if (GetCurrentControl() != eMenuControl.eMainMenu)
		{
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_OPTIONS_ROOT], false);	
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_ABOUT], false);
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_OPTIONS], false);	
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_TAPJOY], false);
			Gui.SetVisible(Gui.Forms[Gui.MAINMENU_ROOT], true);
			SetCurrentControl(eMenuControl.eMainMenu);
		}
		
		Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
	}
	
	IEnumerator CheckDataConnection()
	{
		while(true)
		{
			// The prompt is shown only while the prompt form is inactive, so polling every two
			// seconds doesn't stack prompts. The New and Continue buttons come back once any
			// connection is reachable.
			if (Application.internetReachability == NetworkReachability.NotReachable && !Gui.Forms[Gui.MAINMENU_PROMPT].gameObject.active)
			{
				Gui.ShowPromptOK("A data connection is required to\nplay Gaslight. Please turn on wifi\nor 3G access in your device settings.", "Close", null);
				TurnOffOnNewContinueButtons(UIButton.eState.Disabled, false);
			}
			else if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				TurnOffOnNewContinueButtons(UIButton.eState.Normal, true);
			}
			
			yield return new WaitForSeconds(2.0f);
		}
	}
	
	void HandleSwipes()
	{		
		if (Input.touchCount > 0 )
		{
			if (Input.touches[0].phase == TouchPhase.Began)
			{		
				vStartLoc = Input.touches[0].position;
				// The section is recorded at touch start, so a swipe counts only if the section is
				// unchanged when the touch ends.
				eOnTouchMenuControl = GetCurrentControl();
				Debug.Log(eOnTouchMenuControl);
			}			
			else if (Input.touches[0].phase == TouchPhase.Ended && eOnTouchMenuControl != eMenuControl.eInvalid)
			{
				Vector2 vEndLoc = Input.touches[0].position;
				float fDist = Vector2.Distance(vStartLoc, vEndLoc);
				// A swipe must cover at least 200 pixels in any direction. Only its horizontal
				// sign picks the transition.
				if (fDist >= 200)
				{
					if (GetCurrentControl() == eOnTouchMenuControl)
					{					
						if (eOnTouchMenuControl == eMenuControl.eMainMenu)
						{
							// On the main menu, a right-to-left swipe opens Options and a
							// left-to-right swipe opens About. About returns on right-to-left and
							// Options returns on left-to-right.
							if (vStartLoc.x > vEndLoc.x)
							{								
								Debug.Log("Swipped Left");
								TransitionToOptions();
								// Marking the touch invalid means one touch triggers at most one
								// transition.
								eOnTouchMenuControl = eMenuControl.eInvalid;								
								Debug.Log("Dist: " + fDist);
							}
							else
							{
								Debug.Log("Swipped Right");
								TransitionToAbout();
								eOnTouchMenuControl = eMenuControl.eInvalid;
								Debug.Log("Dist: " + fDist);
							}
						}
						else if (eOnTouchMenuControl == eMenuControl.eAbout)
						{
							
							if (vStartLoc.x > vEndLoc.x)
							{								
								TransitionToMainRoot();				
								eOnTouchMenuControl = eMenuControl.eInvalid;
								Debug.Log("Dist: " + fDist);
							}						
						}
						else if (eOnTouchMenuControl == eMenuControl.eOptions)
						{
							if (vStartLoc.x < vEndLoc.x)
							{								
								TransitionToMainRoot();
								eOnTouchMenuControl = eMenuControl.eInvalid;								
								Debug.Log("Dist: " + fDist);
							}
						}
					}
				}
			}
		}		
	}
	
	private void TurnOffOnNewContinueButtons(UIButton.eState theState, bool bOnOff)
	{
		GameObject theGO = GameObject.Find("FormMain");
		if (theGO)
		{
			// The static theMainMenu is refreshed on every call. Only bOnOff affects the buttons
			// here.
			theMainMenu = theGO.transform.GetComponent<FormMainMenu>();
			if (null != theMainMenu)
			{
				theMainMenu.BnNew.gameObject.SetActiveRecursively(bOnOff);
				theMainMenu.BnContinue.gameObject.SetActiveRecursively(bOnOff);
			}
		}
	}
}
