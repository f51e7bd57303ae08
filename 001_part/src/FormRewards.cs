/*
 * Shows a reward screen with the Gui_Rewards task text, a faction picture and one icon per entry
 * in Game.mRewards. It closes itself after fifteen seconds unless Continue comes first. Closing
 * completes the task and saves both locally and to the server. Disabling destroys the icons and
 * cancels the timer, so each opening starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormRewards : MonoBehaviour
{
	public Transform Pic;
	public TextMesh	Label;
	public Transform ResultsRoot;

	bool bFirstRun = true;
	List<GameObject>	mResultIcons = new List<GameObject>();
	
	void Start()
	{
		Gui.Forms[(int)eGui.Rewards] = transform;
		Gui.SetVisible(transform, false);
	}
	
	void OnDestroy()
	{
		Gui.Forms[(int)eGui.Rewards] = null;
	}

	void OnEnable()
	{
		// The first enable plays no reward music.
		if( !bFirstRun )
			Sound.PlaySound( Sound.eSoundID.eRewardMusic );
		bFirstRun = false;
		
		TaskNode task = TaskManager.GetGuiTask(eEntity.Gui_Rewards);
		if (task != null)
		{
			if (task.sString != null)
				Label.text  = task.sString;

			if ( Game.bIsMemberOfCoalition )
				RunTimeAtlas.SetTexture(Pic, eTextureList.NPC_Coalition);
			else
				RunTimeAtlas.SetTexture(Pic, eTextureList.NPC_Underground);
			
			/* Flurry Analytics */
			if ( Label.text.Contains("Completed") )
			{
				AppControllerFlurryBinding.Flurry_trackEvent("QuestCompleted");
			}
		}
		
		for ( int i = 0; i < Game.mRewards.Count; i++ )
		{
			// Icons are placed 2 units apart and centered on ResultsRoot, so three rewards land at
			// -2, 0 and +2.
			Vector3 calcPos = ResultsRoot.position + Vector3.right * i * 2f;
			calcPos += Vector3.left * (Game.mRewards.Count-1) * 1f;
			GameObject iconGO = SetupResultIcon(Game.mRewards[i], calcPos, ResultsRoot);
			mResultIcons.Add(iconGO);
		}

		this.Invoke("GuiContinue", 15f);
	}

	void OnDisable()
	{
		for ( int i = 0; i < mResultIcons.Count; i++ )
		{
			Object.Destroy(mResultIcons[i]);
		}
		mResultIcons.Clear();
		
		CancelInvoke("GuiContinue");
	}

	public static GameObject SetupResultIcon(TaskNode inNode, Vector3 inPos, Transform inParent)
	{
		GameObject iconGO = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Gui/Rewards/Icon"), inPos, Quaternion.identity);
		
		eTextureList eTex;
		
		if (Entity.DictionaryIcons.TryGetValue(inNode.eEntity, out eTex))
		{
			RunTimeAtlas.SetTexture(iconGO.transform.FindChild("pcPic"), eTex);
		}
		
		iconGO.transform.FindChild("lbItem").GetComponent<TextMesh>().text = Entity.GetKeyByValue(inNode.eEntity);
		iconGO.transform.FindChild("lbQuantity").GetComponent<TextMesh>().text = inNode.nQuantity.ToString();
		
		iconGO.transform.parent = inParent;
		
		// Rewards whose verb is Destroy get an X drawn over the icon.
		if ( inNode.eVerb == eVerb.Destroy )
		{
			GameObject xGO = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Gui/Rewards/X"), inPos, Quaternion.identity);
			xGO.transform.parent = iconGO.transform;
		}
		
		return iconGO;
	}

	void GuiContinue()
	{
		Gui.SetVisible(transform, false);
		
		TaskManager.CompleteGuiTask(eEntity.Gui_Rewards);
		SaveManager.Save(SaveManager.eSaveType.SaveLocalAndServer, null);
	}
}
