/*
 * Second combat tutorial page; OK hides it and tells the HUD to start the boost tutorial.
 */
using UnityEngine;

public class FormTutCombat2 : MonoBehaviour
{
	void Start()
	{
		Gui.Forms[(int)eGui.TutCombat2] = transform;
		Gui.SetVisible(transform, false);
	}
	
	void OnDestroy()
	{
		Gui.Forms[(int)eGui.TutCombat2] = null;
	}
	
	void GuiOK()
	{
		Gui.SetVisible(transform, false);
		Gui.Forms[(int)eGui.HUD].SendMessage("DoBoostTutorial");
	}
}
