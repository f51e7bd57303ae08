/*
 * Back panel registered as Gui.Forms slot 24 and hidden at start; its handlers toggle the focused
 * button's pressed look, play the accept sound on press, and GuiMainBack returns to the main menu
 * root.
 */
using UnityEngine;

public class FormMainMenuBack : MonoBehaviour 
{
	// Use this for initialization
    void Start() 
    {
        Gui.Forms[24] = this.transform;
        Gui.SetVisible(Gui.Forms[24], false);
	}
	
	// Update is called once per frame
	void Update() 
    {
	}

    void GuiBttnDwn() 
    {
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, true);
        Sound.PlaySound(Sound.eSoundID.eAccept);
    }

    void GuiBttnExit() 
    {
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
    }

    void GuiMainBack() 
    {
        MainMenuManager.TransitionToMainRoot();
    }
}
