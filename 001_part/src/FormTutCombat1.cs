/*
 * First combat tutorial page; OK hides it and opens the second page.
 */
using UnityEngine;

public class FormTutCombat1 : MonoBehaviour
{
	void Start()
	{
		Gui.Forms[(int)eGui.TutCombat1] = transform;
		Gui.SetVisible(transform, false);
	}
	
	void OnDestroy()
	{
		Gui.Forms[(int)eGui.TutCombat1] = null;
	}
	
	void GuiOK()
	{
		Gui.SetVisible(transform, false);
		Gui.SetVisible(Gui.Forms[(int)eGui.TutCombat2], true);
	}
}
