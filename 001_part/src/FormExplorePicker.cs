/*
 * Sets up an exploration: the player picks one of four resource types not already being explored,
 * a duration of 6 to 12 hours and units from the paid army, while the chance, danger and time
 * labels update live. OnEnable rebuilds the unit groups and the default selection from game state.
 * Each button handler changes one value, then recomputes the displays that depend on it.
 * GuiExplore turns the choices into an Explore task with one subtask per enlisted group and adds
 * it to Game.mExplorations; FormExploreResults later resolves it with the same tables and the
 * saved hour count.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormExplorePicker : MonoBehaviour
{
	public const int TIME_BASE = 6 * 3600; //6 hours
	public const int TIME_STEP = 3600; //each hour
	public const int HOURS_MIN = 6;//6 hours
	public const int HOURS_MAX = 12;
	
	/// <summary>
	/// This index order is shared by bResourceAvail, ResourceArray, the four resource handlers and
	/// the FormExploreResults tables, so any reorder must be made in all of them.
	/// </summary>
	public static eEntity[] RESOURCE_TYPES = 
	{
		eEntity.Res_Population,
		eEntity.Res_XP,
		eEntity.Res_Gold,
		eEntity.Res_Aether,
	};

	public Transform BnExplore;
	public Transform[] PlayerIcons;
	public Transform [] PlayerUnits;
	public Transform [] ResourceArray;
	public Transform ResourceHighlight;
	
	public TextMesh ResourceChanceText;
	public TextMesh ResourceDangerText;
	public TextMesh ResourceTimeText;
	
	private List<UnitTaskGroup> mPlayerGroups = new List<UnitTaskGroup>();
	
	/// <summary>
	/// One flag per resource type; a flag is false while an exploration of that type is running.
	/// </summary>
	private bool [] bResourceAvail = new bool [4];
	/// <summary>
	/// Stays -1 when no type is free, and GuiExplore then refuses to start.
	/// </summary>
	private int nResourceIndex;
	private int nNumHours;
	
	void Start()
	{
		Gui.Forms[(int)Gui.eForms.ExplorePicker] = transform;
		Gui.SetVisible(transform, false);
	}
	void OnDestroy()
	{
		Gui.Forms[(int)Gui.eForms.ExplorePicker] = null;
	}
	void OnEnable()
	{
		//Town Hall Form should be enabled
		if (!Gui.Forms[(int)Gui.eForms.BuildingTownHall])
			return;
		// Selection and duration reset on every showing; this is skipped when the town hall form
		// is not registered.
		nResourceIndex = -1;
		nNumHours = HOURS_MIN;
		
		//determine groups available
		UnitTaskGroup.GroupEntities(Game.mPaidArmy, ref mPlayerGroups);
		
		//determine which resources are available
		for (int i = 0; i < RESOURCE_TYPES.Length; i++)
		{
			// A type is blocked if any running exploration targets it, and its slot then shows the
			// disabled picture instead.
			bResourceAvail[i] = true;
			for (int j = 0; j < Game.mExplorations.Count; j++)
			{
				if (Game.mExplorations[j].eEntity == RESOURCE_TYPES[i])
				{
					bResourceAvail[i] = false;
					break;
				}
			}
			ResourceArray[i].gameObject.active = bResourceAvail[i];
			ResourceArray[i].parent.Find("pcDisabled").gameObject.active = !bResourceAvail[i];
		}
		// The first free type is selected by default; when none is free the highlight is hidden.
		for (int i = 0; i < bResourceAvail.Length; i++)
		{
			if (bResourceAvail[i])
			{
				SetupResourceType(i);
				break;
			}
		}
		ResourceHighlight.gameObject.active = (nResourceIndex != -1);
		
		//setup player army
		for (int i = 0; i < PlayerIcons.Length; i++)
		{
			// Icons beyond the number of groups are hidden; groups beyond the icon count get no
			// icon, so their units can't be enlisted.
			if (i < mPlayerGroups.Count)
			{
				SetupPlayerIcon(PlayerIcons[i], mPlayerGroups[i]);
			}
			else
			{
				Gui.SetVisible(PlayerIcons[i], false);
			}
		}
		ShowPlayerUnits();
		
		SetupExploreButton();
	}
	
	private void SetupResourceType(int inIndex)
	{
		if (inIndex < 0)
			return;
		nResourceIndex = inIndex;
		ResourceHighlight.position = ResourceArray[nResourceIndex].position;
		
		int nUnitCount = 0;
		for (int i = 0; i < mPlayerGroups.Count; i++)
			nUnitCount += mPlayerGroups[i].nEnlisted;
		// Chance rises 7.5 points per hour above the minimum, and danger falls 5 points per
		// enlisted unit after the first. E.g. Gold (index 2) for 8 hours with 3 units gives 65 +
		// 15 = 80% chance and 45 - 10 = 35% danger; danger never drops below MIN_DANGER.
		float fChance = Mathf.Clamp(FormExploreResults.CHANCE_BASE[nResourceIndex] + FormExploreResults.CHANCE_STEP[nResourceIndex] * (nNumHours - HOURS_MIN), 0.0f, 100.0f);
		float fDanger = Mathf.Clamp((FormExploreResults.DANGER_BASE[nResourceIndex]) - (FormExploreResults.DANGER_STEP[nResourceIndex]) * (nUnitCount - 1), FormExploreResults.MIN_DANGER, 100.0f);
		
		ResourceChanceText.text = fChance.ToString() + "%";
		ResourceDangerText.text = fDanger.ToString() + "%";
		ResourceTimeText.text = PxUtil.FormatTime(nNumHours * TIME_STEP);
	}
	
	private void ShowPlayerUnits()
	{
		int nUnitCount = 0;
		for (int i = 0; i < mPlayerGroups.Count; i++)
			nUnitCount += mPlayerGroups[i].nEnlisted;
		
		// One marker is shown per enlisted unit in total, capped by the number of markers.
		for (int i = 0; i < PlayerUnits.Length; i++)
		{
			if (i < nUnitCount)
				Gui.SetVisible(PlayerUnits[i], true);
			else
				Gui.SetVisible(PlayerUnits[i], false);
		}
	}
	
	void SetupPlayerIcon(Transform inRoot, UnitTaskGroup inArmyGroup)
	{
		eTextureList texIndex;
		if (Entity.DictionaryIcons.TryGetValue(inArmyGroup.eEntity, out texIndex))
			RunTimeAtlas.SetTexture(inRoot.FindChild("pcPic"), texIndex);
		
		SetupPlayerUnitStats(inRoot, inArmyGroup);
	}
	
	void SetupPlayerUnitStats(Transform inRoot, UnitTaskGroup inArmyGroup)
	{
		inRoot.FindChild("lbUnits").GetComponent<TextMesh>().text = inArmyGroup.nEnlisted.ToString() + " / " + inArmyGroup.nCount.ToString();
	}
	
	private void SetupExploreButton()
	{
		int nUnitCount = 0;
		for (int i = 0; i < mPlayerGroups.Count; i++)
			nUnitCount += mPlayerGroups[i].nEnlisted;
		
		
		// The button shows the Accept state until at least one unit is enlisted.
		BnExplore.SendMessage("SetState", (nUnitCount > 0 ? UIButton.eState.Normal : UIButton.eState.Accept));
	}
	
	int GetIconGuiIndex()
	{
		// The plus and minus buttons sit under a group icon, so the focused control's parent
		// identifies the group; -1 means no icon matched.
		for (int i = 0; i < PlayerIcons.Length; i++)
		{
			if (Gui.FocusControl.parent == PlayerIcons[i])
				return i;
		}
		return -1;
	}
	
	void GuiClose()
	{
		Gui.SetVisible(transform, false);
		TaskManager.CompleteGuiTask(eEntity.Gui_ExplorePicker);
	}
	void GuiExplore()
	{
		int nUnitCount = 0;
		for (int i = 0; i < mPlayerGroups.Count; i++)
			nUnitCount += mPlayerGroups[i].nEnlisted;
		
		// Starting requires a selected resource type and at least one enlisted unit.
		if (nResourceIndex >= 0 && nUnitCount > 0)
		{
			Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.Spelunking).CheckStatus();

			Gui.SetVisible(transform, false);
			TaskManager.CompleteGuiTask(eEntity.Gui_ExplorePicker);
			TaskNode task = new TaskNode(eVerb.Explore, RESOURCE_TYPES[nResourceIndex]);
			
			// nWhenValue keeps the hour count so the results form can recompute the success
			// chance.
			task.nTime = (nNumHours * TIME_STEP);
			task.nWhenValue = nNumHours;
			task.sIcon = eTextureList.Explore;
			
			//create army group
			task.mSubtasks = new List<TaskNode>();
			for (int i = 0; i < mPlayerGroups.Count; i++)
			{
				// Only groups with at least one enlisted unit become subtasks, each recording the
				// entity and its enlisted count.
				if (mPlayerGroups[i].nEnlisted > 0)
				{
					task.mSubtasks.Add(new TaskNode(eVerb.Explore, mPlayerGroups[i].eEntity, mPlayerGroups[i].nEnlisted));
					TaskManager.EnlistUnitsToTask(mPlayerGroups[i].eEntity, ref Game.mPaidArmy, ref task, mPlayerGroups[i].nEnlisted);
				}
			}
			Game.mExplorations.Add(task);
			bool bHaveExplore = false;
			// Game.mIcons holds at most one Explore icon however many explorations run; the
			// results form removes it once none remain.
			for (int i = 0; i < Game.mIcons.Count; i++)
			{
				if (Game.mIcons[i].eVerb == eVerb.Explore)
				{
					bHaveExplore = true;
					break;
				}
			}
			if (!bHaveExplore)
				Game.mIcons.Add(task);
			
			//Sound
			Sound.PlaySound(Sound.eSoundID.ePurchase);
		}
	}
	void GuiPlus()
	{
		int nIndex = GetIconGuiIndex();
		// Each group's enlisted count is kept between 0 and its total count.
		if (nIndex >= 0 && mPlayerGroups[nIndex].nEnlisted < mPlayerGroups[nIndex].nCount)
		{
			mPlayerGroups[nIndex].nEnlisted++;
			SetupPlayerUnitStats(PlayerIcons[nIndex], mPlayerGroups[nIndex]);
			ShowPlayerUnits();
			SetupResourceType(nResourceIndex);
			
			SetupExploreButton();
		}
	}
	void GuiMinus()
	{
		int nIndex = GetIconGuiIndex();
		if (nIndex >= 0 && mPlayerGroups[nIndex].nEnlisted > 0)
		{
			mPlayerGroups[nIndex].nEnlisted--;
			SetupPlayerUnitStats(PlayerIcons[nIndex], mPlayerGroups[nIndex]);
			ShowPlayerUnits();
			SetupResourceType(nResourceIndex);
			
			SetupExploreButton();
		}
	}
	void GuiTimePlus()
	{
		// Duration steps by one hour within 6 to 12; the refresh does nothing while no type is
		// selected.
		if (nNumHours < HOURS_MAX)
		{
			nNumHours++;
			SetupResourceType(nResourceIndex);
		}
	}
	void GuiTimeMinus()
	{
		if (nNumHours > HOURS_MIN)
		{
			nNumHours--;
			SetupResourceType(nResourceIndex);
		}
	}
	
	void GuiPopulation()
	{
		// Clicks on unavailable types are ignored, so the highlight never moves onto a type that
		// is already being explored.
		if (bResourceAvail[0])
			SetupResourceType(0);
	}
	void GuiXP()
	{
		if (bResourceAvail[1])
			SetupResourceType(1);
	}
	void GuiGold()
	{
		if (bResourceAvail[2])
			SetupResourceType(2);
	}
	void GuiAether()
	{
		if (bResourceAvail[3])
			SetupResourceType(3);
	}
}
