/*
 * Shows the conquest map: one icon per conquest battle, placed from its map coordinates and
 * revealed one at a time from its unlock state. The map pivot slides toward the first unlocked
 * battle, clamped so the map edges stay on screen. Tapping an unlocked battle's icon queues an NPC
 * dialog that leads to the battle picker and adds the battle to Game.mBattles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FormConquest : MonoBehaviour
{
	private const float MAP_WIDTH = 2048;
	private const float MAP_HEIGHT = 768;
	private const float MAP_CUSHION = 0.1f;
	
	// Inspector:
	public Transform BattleRoot;
	public Transform BattleMap;
	public Transform Pivot;
	public Camera GuiCamera;
	
	/// <summary>
	/// Created once, on the first showing, in the same order as ConquestDictionary's battles, so
	/// index i matches battle i and Unlocks.eConquestBattles[i].
	/// </summary>
	private List<GameObject> BattleIcons = new List<GameObject>();
	
	// Members:
	private int nIconShowIndex;
	private float fMinPivotX;
	private float fMaxPivotX;
	private Vector3 vBattlePos;
		
	// -------------------------------------------
	// Unity Interface:
	// -------------------------------------------
	void Start()
	{
		Gui.Forms[16] = transform;
		Gui.SetVisible(transform, false);
	}
	// -------------------------------------------
	void Update()
	{
		Vector3 vTempPivotPos = Pivot.localPosition;
        // Eases the pivot toward -vBattlePos.x at a rate of 4 per second. At 60 frames per second,
        // each frame closes about 4/60, or 6.7%, of the remaining gap.
        float dir = (-vBattlePos.x - Pivot.localPosition.x);
        vTempPivotPos.x += dir * Time.deltaTime * 4.0f;
		Pivot.localPosition = vTempPivotPos;
	}
	// -------------------------------------------
	void OnDestroy()
	{
		Gui.Forms[16] = null;
	}
	// -------------------------------------------
	void OnEnable()
	{
		if (Gui.Forms[16] == null) return;
		
		// Data:
		if (Unlocks.eConquestBattles[0] == Unlocks.eConquestState.None) Unlocks.eConquestBattles[0] = Unlocks.eConquestState.Unlocked;
		
		// GameObjects:
		if (BattleIcons.Count == 0)
		{
			// The map renderer's world bounds give the area that battle coordinates are mapped
			// onto.
			Vector3 vMin = BattleMap.renderer.bounds.min;
			Vector3 vMax = BattleMap.renderer.bounds.max;
			
			int nBattleCount = ConquestDictionary.instance.GetConquestCount();
			for (int i = 0; i < nBattleCount; i++)
			{
				TaskNode theBattle = ConquestDictionary.instance.GetConquestBattle(i);
				// Battle coordinates are in a 2048 by 768 map space. An x of 1024 lands midway
				// across the bounds, and y is flipped, so y = 0 is the top edge.
				float fGuiX = Mathf.Lerp(vMin.x, vMax.x, theBattle.mAt.x / MAP_WIDTH);
				float fGuiY = Mathf.Lerp(vMax.y, vMin.y, theBattle.mAt.y / MAP_HEIGHT);
				float fGuiZ = BattleRoot.position.z;
			
				// Each icon is spawned from the Resources prefab at the mapped world position and
				// parented under BattleRoot.
				GameObject goNewBattle = (GameObject)Instantiate(Resources.Load("Prefabs/Gui/Conquest/BattleIcon"), new Vector3(fGuiX, fGuiY, fGuiZ), Quaternion.identity);
				goNewBattle.transform.parent = BattleRoot;
				BattleIcons.Add(goNewBattle);
			}
		}
		
		// Gui:
		for (int i = 0; i < BattleIcons.Count; i++)
		{
			Gui.SetVisible(BattleIcons[i].transform, false);
		}
				
		// All icons start hidden, then ShowBattle reveals one every 0.15 seconds, starting after
		// 0.4 seconds.
		nIconShowIndex = 0;
		InvokeRepeating("ShowBattle", 0.4f, 0.15f);
		
		if (Time.frameCount > 5 && PlayerPrefs.GetInt("ConquestTutorial") == 0)
		{
			PlayerPrefs.SetInt("ConquestTutorial", 1);

			TaskNode Tut = TaskDictionary.instance.GetTaskNode("Conquest Tutorial 01");

			if (Tut != null)
			{
				TaskManager.ProcessTask(Tut);
			}
		}		
		
		Vector3 vScaleSize = GuiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height/2, 0)) - 
			                 GuiCamera.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
		// vScaleSize.x is half the screen width in world units, so the pivot may move by the map's
		// half-width minus that, less a cushion. For example, extents 10 and a half-screen of 4
		// give a range of -5.9 to 5.9.
		fMinPivotX = -(BattleMap.renderer.bounds.extents.x - vScaleSize.x) + MAP_CUSHION;
		fMaxPivotX = +(BattleMap.renderer.bounds.extents.x - vScaleSize.x) - MAP_CUSHION;
		// The target is the first Unlocked battle's icon; if none is unlocked, vBattlePos keeps
		// its previous value.
		for (int i = 0; i < Unlocks.eConquestBattles.Length; i++)
		{
			if (Unlocks.eConquestBattles[i] == Unlocks.eConquestState.Unlocked) 
			{
				vBattlePos = BattleIcons[i].transform.localPosition;
				vBattlePos.x = Mathf.Clamp(vBattlePos.x, fMinPivotX, fMaxPivotX);
				break;
			}
		}
	}
	// -------------------------------------------
	void OnDisable()
	{
		// Stops the reveal if the form is hidden before every icon has been shown.
		CancelInvoke("ShowBattle");
	}
	// -------------------------------------------
	void ShowBattle()
	{
		if (nIconShowIndex < BattleIcons.Count)
		{
			// Battles in state None, or beyond the unlock array, stay hidden but still use up one
			// tick.
			if (nIconShowIndex < Unlocks.eConquestBattles.Length && Unlocks.eConquestBattles[nIconShowIndex] > Unlocks.eConquestState.None)
			{
				Transform thePopper = BattleIcons[nIconShowIndex].transform;	
				Gui.SetVisible(thePopper, true);
				
				// Unlocked battles fidget and hide their completed badge; any other shown state
				// hides the battle button, so it cannot be started.
				if (Unlocks.eConquestBattles[nIconShowIndex] == Unlocks.eConquestState.Unlocked)
				{
					thePopper.animation.PlayQueued("BattleIconFidget");
					Gui.SetVisible(thePopper.FindChild("bnCompleted"), false);
				}
				else
				{
					Gui.SetVisible(thePopper.FindChild("bnBattle"), false);
				}
			}			
		}
		else
		{
			// Once past the last icon, the repeating reveal stops itself.
			CancelInvoke("ShowBattle");
		}
		nIconShowIndex++;
	}
	// -------------------------------------------
	void SetupBattle(int inSelIndex)
	{
		TaskNode theWhenTask = ConquestDictionary.instance.GetConquestBattle(inSelIndex);
		// The battle's index is stored in nWhenValue on the conquest task before it is queued.
		theWhenTask.nWhenValue = inSelIndex;
		
		// An NPC dialog with the battle's text and picture is queued in Game.mGuis; completing it
		// shows the battle picker, and form slot 6 is shown now.
		TaskNode Info = new TaskNode(eVerb.Show, eEntity.Gui_NPC);
		Info.sString = theWhenTask.sString;
		Info.sPic = theWhenTask.sPic;
		Info.sComplete = new List<TaskNode>();
        Info.sComplete.Add(new TaskNode(eVerb.Show, eEntity.Gui_BattlePicker));

        Game.mGuis.Add(Info);
		
		Gui.SetVisible(Gui.Forms[6], true);
		
		// Needed for win/lose type conditions:
        FormBattle.nBattleIndex = Game.mBattles.Count;
        // The index is read before the Add, so it points at the entry just appended;
        // FormBattlePicker reads its battle from this index.
        Game.mBattles.Add(theWhenTask);
	}
	// -------------------------------------------
	// Gui Events:
	// -------------------------------------------
	void GuiClose()
	{
		Gui.SetVisible(transform, false);
		
		TaskManager.CompleteGuiTask(eEntity.Gui_Conquest);
	}
	// -------------------------------------------
	void GuiBattle()
	{
		// Battle buttons are children of the icon objects, so the focused control's parent is
		// compared with each icon.
		GameObject goFocused = Gui.FocusControl.parent.gameObject;
		
		int nTriggeredIndex = -1;
		for (int i = 0; i < BattleIcons.Count; i++)
		{
			if (BattleIcons[i] == goFocused)
			{
				nTriggeredIndex = i;
				break;
			}
		}
		Debug.Log("GuiBattle " + nTriggeredIndex);
		// Only battles still in the Unlocked state start; completed or hidden ones are ignored.
		if (nTriggeredIndex >= 0 && Unlocks.eConquestBattles[nTriggeredIndex] == Unlocks.eConquestState.Unlocked)
		{
			SetupBattle(nTriggeredIndex);
		}
	}
}
