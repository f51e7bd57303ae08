/*
 * Builds the pre-battle screen, where the player picks how many of each paid army unit type to
 * send against the current battle's enemy force. OnEnable regroups Game.mPaidArmy and the battle
 * task's subtasks into UnitTaskGroup lists and pulls in FormMercenary's picked mercenaries and
 * cost. It then fills the icons, unit rows and battle button from those lists. The plus and minus
 * clicks change one group's nEnlisted and refresh the same views. GuiBattle turns the groups into
 * FormBattle's entity lists, charges the mercenary cost, saves and loads the battle scene through
 * the Loader scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FormBattlePicker : MonoBehaviour
{
	// Static stuff:
	public static List<UnitTaskGroup> mPlayerGroups = new List<UnitTaskGroup>();
	public static List<UnitTaskGroup> mEnemyGroups = new List<UnitTaskGroup>();
	
	/// <summary>
	/// Upper limit on enlisted units plus mercenaries, set in OnEnable to the enemy unit count;
	/// GuiPlus refuses to go past it.
	/// </summary>
	public static int nPlayerMax = 0;
	/// <summary>
	/// Sum of nEnlisted over the player groups, recomputed by ShowPlayerUnits and read by GuiPlus
	/// for the cap check.
	/// </summary>
	public static int nPlayerCount = 0;
	public static int nEnemyCount = 0;
	public static int nMercCost = 0;

	/// <summary>
	/// Cleared in OnEnable before FormMercenary.SelectInThePicker runs; its count afterwards
	/// becomes nNumMercs, and GuiBattle adds each entry to the battle's player entities.
	/// </summary>
	public static List<eEntity> mMercs = new List<eEntity>();

	// Inspector:
	public TextMesh MercCost;
	public Transform BnBattle;
	public Transform[] PlayerIcons;
	public Transform[] EnemyIcons;
	public Transform[] PlayerUnits;
	public Transform[] EnemyUnits;
	public Material RegDude;
	public Material MercDude;
	
	// Members:
	private int nNumMercs;
	
	// -------------------------------------------
	// Unity Interface:
	// -------------------------------------------
	void Start()
	{
		// Registers this form in slot 9 of the shared form table so other code can show or hide
		// it, then starts hidden.
		Gui.Forms[9] = transform;
		Gui.SetVisible(transform, false);
	}	
	// -------------------------------------------
	void OnEnable()
	{	
		// Slot 9 is empty until Start has run, so an enable that comes before registration skips
		// all setup.
		if (Gui.Forms[9] == null) return;
		
	    if (Game.mBattles.Count > 0)
		{
			TaskNode theTask = Game.mBattles[FormBattle.nBattleIndex];
			
			if (theTask != null)
			{
				// Old enlisted units should remain enlisted if possible:
				int[] _EnlistedUnits = new int[mPlayerGroups.Count];
				// Saved counts are matched back by list position, not by entity, so they only land
				// on the right unit type if GroupEntities returns the groups in the same order as
				// before.
				for (int i = 0; i < _EnlistedUnits.Length; i++) _EnlistedUnits[i] = mPlayerGroups[i].nEnlisted;
				
				UnitTaskGroup.GroupEntities(Game.mPaidArmy, ref mPlayerGroups);
				for (int i = 0; i < _EnlistedUnits.Length; i++) mPlayerGroups[i].nEnlisted = _EnlistedUnits[i];
				
				// Enemy groups are rebuilt from the battle task on every showing, with every enemy
				// unit enlisted.
				SetupEnemyClasses(ref mEnemyGroups, theTask);
				
			    mMercs.Clear();
		    	FormMercenary.SelectInThePicker();
				nMercCost = FormMercenary.nMercCost;	//the charge goes with the mercenaries picked up here
			
				// Initialize:
			    nNumMercs = mMercs.Count;
				
				// A zero cost hides the label entirely rather than showing "Mercenary Cost: 0".
				if (FormMercenary.nMercCost == 0)
				{
					MercCost.gameObject.active = false;
				}
				else
				{
					MercCost.gameObject.active = true;
					MercCost.text = "Mercenary Cost: " + FormMercenary.nMercCost;
				}

				// Only as many icons as there are groups are filled; spare icon slots are hidden.
				for (int i = 0; i < PlayerIcons.Length; i++)
				{
					if (i < mPlayerGroups.Count)
					{
						SetupPlayerIcon(PlayerIcons[i], mPlayerGroups[i]);
					}
					else
					{
						Gui.SetVisible(PlayerIcons[i], false);
					}
				}
				
				for (int i = 0; i < EnemyIcons.Length; i++)
				{
					if (i < mEnemyGroups.Count)
					{
						SetupEnemyIcon(EnemyIcons[i], mEnemyGroups[i]);
					}
					else
					{
						Gui.SetVisible(EnemyIcons[i], false);
					}
				}

				// ShowEnemyUnits must run before the next assignment, because it is what sets
				// nEnemyCount.
				ShowPlayerUnits();
				ShowEnemyUnits(theTask);
				SetupBattleButton();
				
				// The player can field at most as many units as the enemy has; with
				// SetupBattleButton requiring at least that many, the fielded total ends up
				// exactly equal. For example, 5 enemies and 2 mercenaries allow exactly 3
				// enlisted.
				nPlayerMax = nEnemyCount;
			}
		}
		
		// Tutorials:
		if (Time.frameCount > 5 && PlayerPrefs.GetInt("BattlePickerTutorial") == 0)
		{
			// The flag is written before the tutorial task runs, so it fires at most once. The
			// frame count check keeps an enable in the first few frames from triggering it or
			// setting the flag.
			PlayerPrefs.SetInt("BattlePickerTutorial", 1);

			TaskNode Tut = TaskDictionary.instance.GetTaskNode("Battle Tutorial 01");

			if (Tut != null)
			{
				TaskManager.ProcessTask(Tut);
			}
		}	
	}
	// -------------------------------------------
	void SetupEnemyClasses(ref List<UnitTaskGroup> outSortedGroups, TaskNode inTask)
	{
		// Replaces the caller's list contents in place, so the static mEnemyGroups reference stays
		// the same.
		outSortedGroups.Clear();
		
		// Convert to a flat entity list:
		List<eEntity> theEntities = new List<eEntity>();
		for (int i = 0; i < inTask.mSubtasks.Count; i++)
		{
			// Expands each subtask into one entry per unit; a subtask of quantity 3 adds its
			// entity three times, so GroupEntities can count them.
			for (int j = 0; j < inTask.mSubtasks[i].nQuantity; j++) theEntities.Add(inTask.mSubtasks[i].eEntity);
		}
		
		// Group and initialize enlisted:
		UnitTaskGroup.GroupEntities(theEntities, ref outSortedGroups);
		// Enemy groups are always fully enlisted, so their icons read "n / n".
		for (int i = 0; i < outSortedGroups.Count; i++) outSortedGroups[i].nEnlisted = outSortedGroups[i].nCount;
	}
	// -------------------------------------------
	void ShowPlayerUnits()
	{
		// Counts enlisted regular units; mercenaries are added separately through nNumMercs.
		int nPlayerUnitThreatCount = 0;
		for (int i = 0; i < mPlayerGroups.Count; i++) 
		{
			nPlayerUnitThreatCount += mPlayerGroups[i].nEnlisted;
		}
		
		for (int i = 0; i < PlayerUnits.Length; i++)
		{
			if (i < nPlayerUnitThreatCount + nNumMercs)
			{
				// The UVs are reset to the full square before each texture is set, for every
				// visible slot.
				PlayerUnits[i].GetComponent<MeshFilter>().mesh.uv = PxUtil.GenericSquareUV(0,0,1);	
				Gui.SetVisible(PlayerUnits[i], true);
				
				// Regular units fill the first slots, then mercenaries follow. With 3 enlisted and
				// 2 mercs, slots 0 to 2 get RegGuy, 3 and 4 get MercGuy, and the rest are hidden.
				if (i < nPlayerUnitThreatCount)
				{
					RunTimeAtlas.SetTexture(PlayerUnits[i], eTextureList.RegGuy);
				}
				else
				{
					RunTimeAtlas.SetTexture(PlayerUnits[i], eTextureList.MercGuy);
				}
			}
			else
			{
				Gui.SetVisible(PlayerUnits[i], false);
			}
		}
		// Stores only the regular count; GuiPlus adds mMercs.Count to it itself.
		nPlayerCount = nPlayerUnitThreatCount;
	}
	// -------------------------------------------
	void ShowEnemyUnits(TaskNode theTask)
	{
		// Totals the subtask quantities; this is the same number SetupEnemyClasses enlists.
		int enemyUnitCount = 0;
		// Go through the list of units
		// Add the units based on their allocation
		for (int i = 0; i < theTask.mSubtasks.Count; i++) 
		{
			enemyUnitCount += theTask.mSubtasks[i].nQuantity;
		}
		
		for (int i = 0; i < PlayerUnits.Length; i++)
		{
			if (i < enemyUnitCount)
			{
				Gui.SetVisible(EnemyUnits[i], true);
			}
			else
			{
				Gui.SetVisible(EnemyUnits[i], false);
			}
		}
		// OnEnable copies this into nPlayerMax.
		nEnemyCount = enemyUnitCount;
	}
	// -------------------------------------------	
	void SetupPlayerIcon(Transform inRoot, UnitTaskGroup inUnitGroup)
	{
		eTextureList outTex;
		// An entity without an icon entry keeps whatever picture the icon had before; only the
		// count label is updated.
		if (Entity.DictionaryIcons.TryGetValue(inUnitGroup.eEntity, out outTex))
		{
			RunTimeAtlas.SetTexture(inRoot.FindChild("pcPic"), outTex);
		}
		
		SetupPlayerUnitStats(inRoot, inUnitGroup);
	}	
	// -------------------------------------------		
	void SetupPlayerUnitStats(Transform inRoot, UnitTaskGroup inUnitGroup)
	{
		inRoot.FindChild("lbUnits").GetComponent<TextMesh>().text = inUnitGroup.nEnlisted.ToString() + " / " + inUnitGroup.nCount.ToString();
	}
	// -------------------------------------------
	void SetupEnemyIcon(Transform inRoot, UnitTaskGroup inUnitGroup)
	{
		eTextureList outTex;
		if (Entity.DictionaryIcons.TryGetValue(inUnitGroup.eEntity, out outTex))
		{
			RunTimeAtlas.SetTexture(inRoot.FindChild("pcPic"), outTex);
		}

		inRoot.FindChild("lbUnits").GetComponent<TextMesh>().text = inUnitGroup.nEnlisted.ToString() + " / " + inUnitGroup.nCount.ToString();
	}	
	// -------------------------------------------
	void SetupBattleButton()
	{
	    int nPlayerUnitCount = 0;
	    for (int i = 0; i < mPlayerGroups.Count; i++) nPlayerUnitCount += mPlayerGroups[i].nEnlisted;
		
		int nEnemyUnitCount = 0;
		for (int i = 0; i < mEnemyGroups.Count; i++) nEnemyUnitCount += mEnemyGroups[i].nEnlisted;
		
		// The button is disabled while enlisted units plus mercenaries number fewer than the
		// enlisted enemies. For example, 2 enlisted and 1 merc against 4 enemies leaves it
		// disabled.
		BnBattle.SendMessage("SetState", nPlayerUnitCount + nNumMercs < nEnemyUnitCount ? UIButton.eState.Disabled : UIButton.eState.Normal);
	}
	// -------------------------------------------
	int GetIconGuiIndex()
	{	
		for (int i = 0; i < PlayerIcons.Length; i++)
		{
			// The plus and minus buttons are children of an icon, so the focused control's parent
			// identifies which group was clicked; -1 means no icon matched.
			if (Gui.FocusControl.parent == PlayerIcons[i]) return i;
		}
		
		return -1;
	} 
	// -------------------------------------------
	// Click Events:
	// -------------------------------------------
	void GuiClose()
	{
		if (FormBattle.nBattleIndex < Game.mBattles.Count)
		{
			// Closing only drops Skirmish and Conquest battles from Game.mBattles, and only when
			// the index is in range; other battle kinds stay queued.
			if (Game.mBattles[FormBattle.nBattleIndex].eVerb == eVerb.Skirmish ||
				Game.mBattles[FormBattle.nBattleIndex].eVerb == eVerb.Conquest)
			{
				Game.mBattles.RemoveAt(FormBattle.nBattleIndex);
			}
		}
		
		GuiHideForm();
	}
	// -------------------------------------------
	void GuiHideForm()
	{
		// Clearing the groups means the next OnEnable has no saved enlisted counts to restore.
		mPlayerGroups.Clear();
		
		Gui.SetVisible(transform, false);
		
		// Calls Init on the mercenary form in slot 10 each time this form closes.
		Gui.Forms[10].GetComponent<FormMercenary>().Init();
		
		TaskManager.CompleteGuiTask(eEntity.Gui_BattlePicker);
	}
	// -------------------------------------------
	void GuiMerc()
	{
		Gui.SetVisible(transform, false);
		Gui.SetVisible(Gui.Forms[10], true);
	}
	// -------------------------------------------
	void GuiBattle()
	{
	    int nPlayerUnitCount = 0;
	    for (int i = 0; i < mPlayerGroups.Count; i++) nPlayerUnitCount += mPlayerGroups[i].nEnlisted;
		
	    // Nothing happens unless at least one unit, regular or mercenary, is being sent.
	    if (nPlayerUnitCount + nNumMercs > 0)
		{
			for(int i = 0; i < nNumMercs; ++i)
			{
				// The achievement status check runs once per hired mercenary.
				Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.MyLifeForHire).CheckStatus();
			}
			
			// Làm da task
			TaskNode theTask = Game.mBattles[FormBattle.nBattleIndex];
			
			TaskManager.CompleteGuiTask(eEntity.Gui_BattlePicker);
			
			// The battle's player list is rebuilt as one entry per enlisted unit, regular units
			// first and then mercenaries.
			FormBattle.mPlayerEntities.Clear();
			for (int i = 0; i < mPlayerGroups.Count; i++) 
			{
				for (int j = 0; j < mPlayerGroups[i].nEnlisted; j++) FormBattle.mPlayerEntities.Add(mPlayerGroups[i].eEntity);
				// Passes the group's enlisted count, along with the paid army and the battle task
				// by reference, to TaskManager.EnlistUnitsToTask.
				TaskManager.EnlistUnitsToTask(mPlayerGroups[i].eEntity, ref Game.mPaidArmy, ref theTask, mPlayerGroups[i].nEnlisted);
			}
			
			for (int i = 0; i < mMercs.Count; i++)
			{
				FormBattle.mPlayerEntities.Add(mMercs[i]);
			}
			
			// The enemy list is rebuilt the same way from the fully enlisted enemy groups.
			FormBattle.mEnemyEntities.Clear();
			for (int i = 0; i < mEnemyGroups.Count; i++) 
			{
				for (int j = 0; j < mEnemyGroups[i].nEnlisted; j++) FormBattle.mEnemyEntities.Add(mEnemyGroups[i].eEntity);
			}
			
			// This has to come after the loops above, because GuiHideForm clears mPlayerGroups.
			GuiHideForm();
			
			// The mercenary charge is taken from gold only here, when the battle actually starts,
			// and the static cost is then zeroed.
			Economy.nGold -= nMercCost;
			nMercCost = 0;
			
			SaveManager.Save(SaveManager.eSaveType.SaveLocalOnly, null);
			
			FormLoader.sNextSceneName = "Battle";
			// The battle scene is reached through the Loader scene, which is told the next scene
			// name first.
			Application.LoadLevel("Loader");
		}
	}
	// -------------------------------------------
	void GuiPlus()
	{
		int nTriggeredIndex = GetIconGuiIndex();
		// A group can grow only while it has spare units (nEnlisted below nCount) and the total
		// with mercenaries is still under nPlayerMax.
		if (nTriggeredIndex >= 0 && 
			(mPlayerGroups[nTriggeredIndex].nEnlisted < mPlayerGroups[nTriggeredIndex].nCount) &&
		    nPlayerCount + mMercs.Count < nPlayerMax)
		{
			mPlayerGroups[nTriggeredIndex].nEnlisted++;
			SetupPlayerUnitStats(PlayerIcons[nTriggeredIndex], mPlayerGroups[nTriggeredIndex]);
			ShowPlayerUnits();
			SetupBattleButton();
		}
	}
	// -------------------------------------------
	void GuiMinus()
	{
		int nTriggeredIndex = GetIconGuiIndex();
		// Enlisted counts never drop below zero.
		if (nTriggeredIndex >= 0 && (mPlayerGroups[nTriggeredIndex].nEnlisted > 0))
		{
			mPlayerGroups[nTriggeredIndex].nEnlisted--;
			SetupPlayerUnitStats(PlayerIcons[nTriggeredIndex], mPlayerGroups[nTriggeredIndex]);
			ShowPlayerUnits();
			SetupBattleButton();
		}
	}
}
