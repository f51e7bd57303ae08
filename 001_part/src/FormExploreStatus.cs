/*
 * Lists the running explorations, one row each with a resource picture, unit icons and remaining
 * time, and resizes its frame to the number of rows. OnEnable fills the rows from
 * Game.mExplorations, lays out the frame, buttons and title, and starts a once-per-second refresh
 * of the time labels. OnDisable stops the refresh and destroys the spawned unit icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormExploreStatus : MonoBehaviour
{
	public const float STATUS_DIST_Y = 1.57f;
	public const float CLOSE_OFFSET_Y = 1.057f;
	public const float TITLE_OFFSET_Y = -2.376f;
	public const float CONTINUE_OFFSET_Y = -1.5f;
	/// <summary>
	/// Frame height for four rows; each missing row takes off STATUS_DIST_Y, so two rows give 8.32
	/// - 3.14 = 5.18.
	/// </summary>
	public const float FRAME_BASE_SCALE_Y = 8.32f;
	
	public Transform StatusCenter;
	public Transform[] ExploreNodes;
	public Transform PcFrame;
	public Transform BnClose;
	public Transform BnContinue;
	public Transform Title;
	
	private int nNumVisible = 1;
	private List<GameObject> mIcons = new List<GameObject>();
	
	void Start()
	{
		Gui.Forms[(int)Gui.eForms.ExploreStatus] = transform;
		Gui.SetVisible(transform, false);
	}
	void OnDestroy()
	{
		Gui.Forms[(int)Gui.eForms.ExploreStatus] = null;
	}
	void OnEnable()
	{
		//set rows to display
		nNumVisible = Game.mExplorations.Count;
		// Nodes past the number of explorations are hidden.
		for (int i = 0; i < ExploreNodes.Length; i++)
		{
			if (i < nNumVisible)
			{
				SetupExploreRow(ExploreNodes[i], Game.mExplorations[i]);
			}
			else
			{
				Gui.SetVisible(ExploreNodes[i], false);
			}
		}
		
		//set position, decourations, and scale
		UpdateFormScaleAndPositions();
		
		//update timers
		InvokeRepeating("UpdateTimes", 1.0f, 1.0f);
	}
	void OnDisable()
	{
		//clear timers
		CancelInvoke("UpdateTimes");
		
		//clear icons for next round
		for (int i = 0; i < mIcons.Count; i++)
		{
			Destroy(mIcons[i]);
		}
		mIcons.Clear();
	}
	void UpdateFormScaleAndPositions()
	{
		//set positions
		for (int i = 0; i < ExploreNodes.Length; i++)
		{
			// Rows are stacked STATUS_DIST_Y apart and centred on StatusCenter; three rows sit at
			// +1.57, 0 and -1.57.
			ExploreNodes[i].position = StatusCenter.position + (Vector3.up * (((nNumVisible - 1) * STATUS_DIST_Y * 0.5f) - (STATUS_DIST_Y * i)));
		}
	
		//set scale
		PcFrame.localScale = new Vector3(PcFrame.localScale.x, FRAME_BASE_SCALE_Y - STATUS_DIST_Y * (4 - nNumVisible), PcFrame.localScale.z);
	
		//set close and confirm position
		BnClose.position    = new Vector3(   BnClose.position.x, StatusCenter.position.y + (((nNumVisible - 1) * STATUS_DIST_Y * 0.5f) + CLOSE_OFFSET_Y), BnClose.position.z);
		// The continue button sits CONTINUE_OFFSET_Y below the last visible row, while the close
		// button and title are offset from the top row's height.
		BnContinue.position = StatusCenter.position + (Vector3.up * (((nNumVisible - 1) * STATUS_DIST_Y * 0.5f) - (STATUS_DIST_Y * (nNumVisible - 1)) + CONTINUE_OFFSET_Y));
		
		//title position
		Title.position      = new Vector3( Title.position.x, StatusCenter.position.y + (((nNumVisible - 1) * STATUS_DIST_Y * 0.5f) + TITLE_OFFSET_Y), Title.position.z);
	}
	/// <summary>
	/// Rereads each visible row's time from nTime; this method does not change nTime itself.
	/// </summary>
	void UpdateTimes()
	{
		//update times
		for (int i = 0; i < ExploreNodes.Length; i++)
		{
			if (i < Game.mExplorations.Count)
			{
				SetupExploreTime(ExploreNodes[i], Game.mExplorations[i]);
			}
		}
	}
	
	void SetupExploreRow(Transform inRoot, TaskNode inTask)
	{
		eTextureList texIndex;
		if (Entity.DictionaryIcons.TryGetValue(inTask.eEntity, out texIndex))
			RunTimeAtlas.SetTexture(inRoot.FindChild("pcResource"), texIndex);
		
		// The placeholder only marks where unit icons start, so it is hidden; icons run leftward
		// from it 0.75 apart, one per unit group.
		inRoot.FindChild("pcIconPos").renderer.enabled = false;
		Vector3 vPos = inRoot.FindChild("pcIconPos").position;
		
		for (int j = 0; j < inTask.mSubtasks.Count; j++)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Gui/ExploreStatus/ExploreUnitIcon"), vPos + (Vector3.left * j * .75f), Quaternion.identity);
			go.transform.parent = inRoot;
			if (Entity.DictionaryIcons.TryGetValue(inTask.mSubtasks[j].eEntity, out texIndex))
				RunTimeAtlas.SetTexture(go.transform.FindChild("pcPic"), texIndex);
			
			go.transform.FindChild("lbX").GetComponent<TextMesh>().text = ("x" + inTask.mSubtasks[j].nQuantity.ToString());
			mIcons.Add(go);
		}
		
		//lbTime
		SetupExploreTime(inRoot, inTask);
	}
	void SetupExploreTime(Transform inRoot, TaskNode inTask)
	{
		inRoot.FindChild("lbTime").GetComponent<TextMesh>().text = PxUtil.FormatTime(inTask.nTime);
	}
	void GuiClose()
	{
		Gui.SetVisible(transform, false);
	}
}
