/*
 * Facebook panel whose only working handler, LoginFB, asks an existing Facebook plugin to log in;
 * unlike FormMainMenu.LoginFB it never creates the plugin, so it does nothing when none exists.
 */
using UnityEngine;

public class FormMainMenuFB : MonoBehaviour 
{
    public string sLevelToLoad;
    public Transform theFBButton;

    private bool[] bActive;

	// Use this for initialization
	void Start() 
    {
	}

    void OnEnable()
    {

    }
	
	// Update is called once per frame
	void Update() 
    {
	
	}

    private void ButtonFB()
    {

    }

    void LoginFB()
    { 
        if ( Game.theFBPlugin != null ) {
            Game.theFBPlugin.Login();
        }
    }

    private void GuiBttnDwn() 
    {
    }

    private void GuiBttnExit() 
    {
    }

    private void CheckActiveBttnDwn() 
    {
    }
    
    private void CheckActiveBttnExit() 
    {
    }
}
