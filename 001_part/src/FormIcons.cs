/*
 * Keeps a column of task icons in sync with Game.mIcons. Update compares the shown task list with
 * Game.mIcons by reference and order, and on any difference destroys all icons and rebuilds them
 * from the prefab. mIcons and mTasks are parallel lists and always change together. Tapping an
 * icon opens the quest, battle or danger form for its task, or for other verbs completes the task
 * and removes it from both Game.mIcons and the local lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormIcons : MonoBehaviour
{
	/// <summary>
	/// Icons past this count are still created but kept hidden.
	/// </summary>
	private const int			MAX_ICONS = 5;
	
	//------------------------------
	private List<GameObject>	mIcons = new List<GameObject>();
	private List<TaskNode>		mTasks = new List<TaskNode>();
	public GameObject			OriginPic;
	
	//---------------
	void Start ()
	{
		Gui.Forms[(int)eForm.Icons] = transform;
		OriginPic.active = false;
	}
	
	//--------------------
	void OnDestroy()
	{
		Gui.Forms[(int)eForm.Icons] = null;
	}
	
	//---------------------
	void OnEnable()
	{
	}
	
	//--------------------
	void Update()
	{
		bool bMismatch = false;
		
		// Any change in count or order causes a full rebuild rather than an incremental update.
		if (Game.mIcons.Count > mTasks.Count)
		{		
			bMismatch = true;
		}
		
		else if (Game.mIcons.Count < mTasks.Count)
		{		
			bMismatch = true;
		}
		
		else
		{
			for (int nIndex = 0; nIndex < Game.mIcons.Count; nIndex++)
			{
				if (Game.mIcons[nIndex] != mTasks[nIndex])
				{
					bMismatch = true;
					break;
				}
			}
		}
		
		if (bMismatch)
		{
			Clear();
			for (int nIndex = 0; nIndex < Game.mIcons.Count; nIndex++)
			{
				AddIcon( Game.mIcons[nIndex] );
			}
		}
	}
	
	//-----------
	public void Clear()
	{
		for (int nIndex = 0; nIndex < mIcons.Count; nIndex++)
		{
			Destroy(mIcons[nIndex]);
		}
		
		mIcons.Clear();
		mTasks.Clear();
	}
	
	//--------------------------------------
	private void AddIcon( TaskNode inTask )
	{
		// The prefab is loaded from Resources and placed at OriginPic, which is only a template
		// position and is deactivated in Start.
		GameObject TheIcon = (GameObject)Instantiate(Resources.Load("Prefabs/Gui/Icons/QuestIcon"),
										OriginPic.gameObject.transform.position,
										Quaternion.identity); // Create button prefab

		if ( inTask.sIcon != eTextureList.Unassigned )
			RunTimeAtlas.SetTexture( TheIcon.transform.FindChild("pcPic"), inTask.sIcon );

		TheIcon.transform.parent = transform;

		int nCounter = mIcons.Count;

		mIcons.Add( TheIcon );
		mTasks.Add( inTask );

                // Each icon stacks 1.2 units above the previous one, e.g. the sixth icon (nCounter
                // 5) sits 6.0 above the origin and is hidden because 5 is not below MAX_ICONS.
                TheIcon.transform.position = OriginPic.transform.position + (Vector3.up * (float)nCounter * 1.2f);
		Gui.SetVisible( TheIcon.transform, nCounter < MAX_ICONS );
	}
	
	//-------------------------------------
	private void RemoveIcon( int inIndex )
	{
		Destroy( mIcons[inIndex] );
		mIcons.RemoveAt( inIndex );
		mTasks.RemoveAt( inIndex );
	}
	
	//--------------------------------------------
	private bool GetTaskIconed( TaskNode inTask )
	{
		for ( int nIndex = 0; nIndex < mTasks.Count; nIndex++)
		{
			if ( mTasks[nIndex] == inTask )
			{
				return true;
			}
		}
		
		return false;
	}
	
	//--------------------------------------------
	private bool GetTaskActive( TaskNode inTask )
	{
		for (int nIndex = 0; nIndex < Game.mIcons.Count; nIndex++)
		{
			if (Game.mIcons[nIndex] == inTask)
			{
				return true;
			}
		}
		
		return false;
	}
	
	//-------------
	private void GuiIcon()
	{
        int nIndex =-1;
		for (int i = 0; i < mIcons.Count; i++)
        {
			// The tapped control is a child of the icon, so its parent identifies which icon was
			// pressed.
			if ( Gui.FocusControl.parent == mIcons[i].transform )
            {
            	nIndex = i;
            	break;
			}                 
		}
        
		if (nIndex >= 0)
		{
			if (mTasks[nIndex].eVerb == eVerb.Quest)
			{
				Debug.Log("1");
				// Defaults to the first quest when the task is not found in Game.mQuests.
				FormQuest.nQuestIndex = 0;
				for (int nTask = 0; nTask < Game.mQuests.Count; nTask++)
				{
					if ( Game.mQuests[nTask] == mTasks[nIndex] )
					{
						FormQuest.nQuestIndex = nTask;
						break;
					}
				}
				
				if ( false == Gui.GetVisible( Gui.Forms[(int)eForm.Quest] ) )
				{
					Gui.SetVisible( Gui.Forms[(int)eForm.Quest], true );
				}
			}

			else if (mTasks[nIndex].eVerb == eVerb.Battle)
			{
				Debug.Log("2");
				for (int nTask = 0; nTask < Game.mBattles.Count; nTask++)
				{
					if ( Game.mBattles[nTask] == mTasks[nIndex] )
					{
						FormBattle.nBattleIndex = nTask;
						break;
					}
				}
				
				if ( false == Gui.GetVisible( Gui.Forms[(int)eForm.Battle] ) )
				{
					Gui.SetVisible( Gui.Forms[(int)eForm.Battle], true );
				}
			}
			
			else if (mTasks[nIndex].eVerb == eVerb.Explore)
			{
				Debug.Log("3");
				if ( false == Gui.GetVisible( Gui.Forms[(int)eForm.DangerMessage] ) )
				{
					Gui.SetVisible( Gui.Forms[(int)eForm.DangerMessage], true );
				}
			}
			
			else
			{
				Debug.Log("4");
				// Removing from Game.mIcons as well as the local lists keeps both in step, so the
				// next Update finds no mismatch and does not rebuild.
				TaskManager.ProcessTaskComplete( mTasks[nIndex] );
				Game.mIcons.Remove( mTasks[nIndex] );
				RemoveIcon(nIndex);
			}
		}
	}
}
