/*
 * Shows an NPC message box filled from the pending Gui_NPC task's text and picture when it opens,
 * and completes that task when the player continues.
 */
using UnityEngine;

public class FormNPC : MonoBehaviour
{
	public Transform Pic;
	public TextMesh	Label;
	
	void Start()
	{
		Gui.Forms[(int)eGui.NPC] = transform;
		Gui.SetVisible(transform, false);
	}
	
	void OnDestroy()
	{
		Gui.Forms[(int)eGui.NPC] = null;
	}

	void OnEnable()
	{
		TaskNode task = TaskManager.GetGuiTask(eEntity.Gui_NPC);
		if (task != null)
		{
			if (task.sString != null)
				Label.text = task.sString;
			
			if (task.sPic != eTextureList.Unassigned)
				RunTimeAtlas.SetTexture(Pic, task.sPic);
		}	
	}
	
	void GuiContinue()
	{
		Gui.SetVisible(transform, false);
		TaskManager.CompleteGuiTask(eEntity.Gui_NPC);
	}
}
