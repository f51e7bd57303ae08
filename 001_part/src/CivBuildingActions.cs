/*
 * Builds the tap menus for civil buildings and applies what their timed actions yield. Handle
 * stores the tapped building in the static theBuildingClass and shows a popup whose option array
 * and callback list are filled in the same order. The callbacks it offers, such as Production,
 * Research, PickProduction, Market and ResearchCiv, later read that field, so Handle must run
 * before any of them. Choosing an action sets eDoingThisNow, nActionComplete and
 * bWaitingForAction; HandleCompleteCiv and DoOnHarvest later pay out gold, experience or
 * population, mark research done and swap the tile's alert icon through SetInactiveIcon. Durations
 * and mill payouts depend on where an entity sits in the building's eAvailableActions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public static class CivBuildingActions {
	/// <summary>
	/// Building tapped last in Handle, shared by the menu callbacks, GetTheTime and GetMillInfo;
	/// HandleCompleteCiv swaps it briefly and puts the old value back.
	/// </summary>
	public static CivBuildingClass theBuildingClass;

	/// <summary>
	/// Shows the popup for the building at grid cell (x, y): the construction popup when built is
	/// false, a choice menu when nothing runs, a harvest when an action has finished and waits, and
	/// the busy menu otherwise. The unit on that tile is cast to CivBuildingClass, so it must be a
	/// civil building.
	/// </summary>
	public static void Handle (int x, int y, bool built)
	{
		// Set before anything else, so every callback the popup offers acts on this building.
		theBuildingClass = (CivBuildingClass)GridMaster.theGrid [x, y].theTileData.theUnitClass;
		if (built)
		{
			GridMaster.PlaySoundForBuilding(GridMaster.theGrid [x, y].theTileData.theUnitClass.theEntity);
			if (theBuildingClass.bWaitingForAction)
			{
				// Zero in eDoingThisNow means nothing is running, so the menu offers a new action;
				// a nonzero value with bWaitingForAction set is a finished action waiting to be
				// collected.
				if ((int)theBuildingClass.eDoingThisNow == 0)
				{
					// i is 1 when the building has actions, reserving slot 0 for them; j counts
					// Move and Delete, plus one each for Upgrade and Research. Example: three
					// actions, upgradable at level 2 and with upgrades gives j = 5: Production,
					// Move, Upgrade, Delete, Research.
					int i = 0;
					if (theBuildingClass.eAvailableActions.Length > 0)
					{
						i = 1;
					}

					int j = 2 + i;

					if (theBuildingClass.bUpgradable && theBuildingClass.level < 5)
					{
						j++;
					}

					if (theBuildingClass.eAvailableUpgrades.Length > 0)
					{
						j++;
					}

					TaskNode[] taskOptions = new TaskNode[j];
					// Each callback is added in the same order as its option, so index n of
					// taskEvents belongs to taskOptions[n].
					List<Gui.TaskEvent> taskEvents = new List<Gui.TaskEvent>();
					if (i == 1)
					{
						// Several actions get a Production entry that opens the full list; a
						// single action is offered directly in slot 0.
						if (theBuildingClass.eAvailableActions.Length > 1)
						{
							taskOptions[0] = new TaskNode();
							taskOptions[0].sString = "Production";
							taskOptions[0].sPic = eTextureList.PlantCrops;
							taskOptions[0].eEntity = eEntity.Gui_Unknown;
							taskEvents.Add(new Gui.TaskEvent(Production));
						}
						else
						{
							Debug.Log(theBuildingClass.eAvailableActions[0] + " " + theBuildingClass.theEntity);
							taskOptions[0] = new TaskNode();
							taskOptions[0].eEntity = theBuildingClass.eAvailableActions[0];
							taskOptions[0].sString = Entity.GetKeyByValue(taskOptions[0].eEntity);
							
							// A None action aborts the whole menu with only a warning, and no
							// popup is shown.
							if ((int)taskOptions[0].eEntity == 0)
							{
								Debug.LogWarning("Warning - The Entity is None");
								return;
							}
							// Expand shows a cost of 500 with progress zero in its option.
							if (taskOptions[0].eEntity == eEntity.Action_Expand)
							{
								taskOptions[0].nQuantity = 500;
								taskOptions[0].nProgress = 0;
							}
							taskOptions[0].sPic = Entity.DictionaryIcons[taskOptions[0].eEntity];
							taskEvents.Add(Decide(taskOptions[0].eEntity));
						}
					}
					
					// Move sits right after the action slot: index 1 with actions, 0 without.
					taskOptions[i] = new TaskNode ();
					taskOptions [i].sString = "Move";
					taskOptions [i].sPic = eTextureList.Move;
					taskOptions [i].eEntity = eEntity.Gui_Unknown;
					taskEvents.Add (new Gui.TaskEvent (GridMaster.Move));

					int k = i + 1;
					if (theBuildingClass.bUpgradable && theBuildingClass.level < 5) {
						taskOptions [k] = new TaskNode ();
						taskOptions [k].sString = "Upgrade";
						taskOptions [k].sPic = eTextureList.Upgrade;
						taskOptions [k].eEntity = eEntity.Gui_Unknown;
						// The next level's price is the resourceCost on the prefab whose entity
						// value is one above this building's.
						taskOptions [k].nQuantity = ((GameObject)Resources.Load (GridMaster.GetResPath (theBuildingClass.theEntity + 1))).GetComponent<BuildingClass> ().resourceCost;
						taskOptions [k].nProgress = 0;
						taskEvents.Add (new Gui.TaskEvent (GridMaster.LevelBuild));
						k++;
					}
				
					taskOptions [k] = new TaskNode ();
					taskOptions [k].sString = "Delete";
					taskOptions [k].sPic = eTextureList.Delete;
					taskOptions [k].eEntity = eEntity.Gui_Unknown;
					taskEvents.Add(new Gui.TaskEvent (GridMaster.Destroy));
					k++;
					// Research takes the last slot, which j counted only when the building has
					// upgrades.
					if (theBuildingClass.eAvailableUpgrades.Length > 0) {
						taskOptions [k] = new TaskNode ();
						taskOptions [k].sString = "Research";
						taskOptions [k].sPic = eTextureList.Research;
						taskOptions [k].eEntity = eEntity.Gui_Unknown;
						taskEvents.Add (new Gui.TaskEvent (Research));
					}
					// Unlike the busy popups, this one passes 0 as the time left.
					Gui.ShowContextualPopup (WorldNavControls.vMouseOld, taskOptions, taskEvents.ToArray (), "What do you\nwant to produce?", Entity.GetKeyByValue(theBuildingClass.theEntity), 0);
				}
				else
				{
					// Collecting a finished action costs one energy; when EnergyCheck fails, the
					// tap does nothing.
					if (Economy.EnergyCheck())
					{
						--Economy.nEnergy;
						DoOnHarvest(x, y);
					}
				}
				return;
			}
			else
			{
				// Busy menu: j starts at 3 for Okay, Move and Delete. Hurry is left out while
				// eDoingThisNow is in 200 to 205 or is Res_Gold or Action_Tourism, and Research is
				// offered only while the running entity is below 300. These counts must match the
				// fills below, since k indexes into an array of exactly j.
				int i = 1;
				int j = 3;

				if (theBuildingClass.bUpgradable && theBuildingClass.level < 5)
				{
					j++;
				}
				if (theBuildingClass.eAvailableUpgrades.Length > 0 && (int) theBuildingClass.eDoingThisNow < 300)
				{
					j++;
				}
				if ((int)theBuildingClass.eDoingThisNow < 200 || (int)theBuildingClass.eDoingThisNow > 205)
				{
					if (theBuildingClass.eDoingThisNow != eEntity.Res_Gold && theBuildingClass.eDoingThisNow != eEntity.Action_Tourism)
					{
						j++;
					}
				}


				TaskNode[] taskOptions = new TaskNode[j];

				List<Gui.TaskEvent> taskEvents = new List<Gui.TaskEvent>();

				taskOptions[0] = new TaskNode();
				taskOptions[0].sString = "Okay";
				taskOptions[0].sPic = eTextureList.OK;
				taskEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));
				
				taskOptions[1] = new TaskNode();
				taskOptions[i].sString = "Move";
				taskOptions[i].sPic = eTextureList.Move;
				taskOptions[i].eEntity = eEntity.Gui_Unknown;
				taskOptions[1 + i] = new TaskNode();
				taskEvents.Add(new Gui.TaskEvent(GridMaster.Move));
				// k is the next free slot after Okay and Move.
				int k = i + 1;

				if (theBuildingClass.bUpgradable && theBuildingClass.level < 5)
				{
					taskOptions[k] = new TaskNode();
					taskOptions[k].sString = "Upgrade";
					taskOptions[k].nQuantity = ((GameObject)Resources.Load (GridMaster.GetResPath (theBuildingClass.theEntity + 1))).GetComponent<BuildingClass> ().resourceCost;
					taskOptions[k].nProgress = 0;
					taskOptions[k].sPic = eTextureList.Upgrade;
					taskOptions[k].eEntity = eEntity.Gui_Unknown;
					taskEvents.Add(new Gui.TaskEvent(GridMaster.LevelBuild));
					k++;
				}
				
				taskOptions[k] = new TaskNode();
				taskOptions[k].sString = "Delete";
				taskOptions[k].sPic = eTextureList.Delete;
				taskOptions[k].eEntity = eEntity.Gui_Unknown;
				taskEvents.Add(new Gui.TaskEvent(GridMaster.Destroy));
				k++;


				if ((int)theBuildingClass.eDoingThisNow < 200 || (int)theBuildingClass.eDoingThisNow > 205)
				{
					if (theBuildingClass.eDoingThisNow != eEntity.Res_Gold && theBuildingClass.eDoingThisNow != eEntity.Action_Tourism)
					{
						taskOptions[k] = new TaskNode();
						taskOptions[k].sString = "Hurry Progress";
						// The hurry price comes from Economy.HurryResCheck for this building.
						taskOptions[k].nQuantity = Economy.HurryResCheck(theBuildingClass, true);
						taskOptions[k].nProgress = 1;
						taskOptions[k].sPic = eTextureList.Hurry;
						taskEvents.Add(new Gui.TaskEvent(GridMaster.HurryProgress));
						k++;
					}
				}
				
				if (theBuildingClass.eAvailableUpgrades.Length > 0 && (int)theBuildingClass.eDoingThisNow < 300)
				{
					taskOptions[k] = new TaskNode();
					taskOptions[k].sString = "Research";
					taskOptions[k].sPic = eTextureList.Research;
					taskOptions[k].eEntity = eEntity.Gui_Unknown;
					taskEvents.Add(new Gui.TaskEvent(Research));
				}

				// The last argument is the seconds left, nActionComplete minus the server time.
				Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskOptions, taskEvents.ToArray(),
				                        "This building is\nstill busy. {0} left.", Entity.GetKeyByValue(theBuildingClass.theEntity), (theBuildingClass.nActionComplete - Game.nServerTime));
			}
		}
		else
		{
			//Construction is still going on
			Sound.PlaySound(Sound.eSoundID.eConstruction);
			// Still under construction: only Okay and a hurry option, priced and timed the same
			// way as in the busy menu.
			TaskNode[] taskOptions = new TaskNode[2];
			taskOptions[0] = new TaskNode();
			taskOptions[0].sString = "Okay";
			taskOptions[0].sPic = eTextureList.OK;
			taskOptions[1] = new TaskNode();
			taskOptions[1].sString = "Hurry Building";
			taskOptions[1].nQuantity = Economy.HurryResCheck(theBuildingClass, true);
			taskOptions[1].nProgress = 1;
			taskOptions[1].sPic = eTextureList.Hurry;
			List<Gui.TaskEvent> taskEvents = new List<Gui.TaskEvent>();
			taskEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));
			taskEvents.Add(new Gui.TaskEvent(GridMaster.HurryProgress));
			Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskOptions, taskEvents.ToArray(),
			                        "This building is still under\nconstruction. {0} left.", Entity.GetKeyByValue(theBuildingClass.theEntity), (theBuildingClass.nActionComplete - Game.nServerTime));
		}
	}

	/// <summary>
	/// Gold per collection by level: 1 gives 50 and 5 gives 350; any other level falls back to 50.
	/// </summary>
	private static int GetTaxMoney(int level)
	{
		switch (level)
		{
		case 1:
			return 50;
		case 2:
			return 100;
		case 3:
			return 150;
		case 4:
			return 225;
		case 5:
			return 350;
		default:
			return 50;
		}
	}
	
	/// <summary>
	/// Applies what the finished action at (x, y) yields and sets the building's next state. Crops
	/// are logged as a Collect action, and the alert icon and its repeating particle are removed.
	/// The branch is then chosen by the building's entity range: archives, mills, dwellings, or any
	/// other building except the capitol.
	/// </summary>
	private static void DoOnHarvest(int x, int y)
	{
		CivBuildingClass theBuilding = (CivBuildingClass)GridMaster.theGrid [x, y].theTileData.theUnitClass;
		ParticleController partController = GameObject.Find ("themainMAN!@").GetComponent<ParticleController> ();
		if (Entity.GetIsCrop(theBuilding.eDoingThisNow))
		{
			Game.AddAction(eVerb.Collect, theBuilding.eDoingThisNow);
			Debug.Log("Collect: " + theBuilding.eDoingThisNow);
		}
		if (GridMaster.theGrid [x, y].alertGameObject != null)
		{
			UnityEngine.Object.Destroy (GridMaster.theGrid [x, y].alertGameObject);
			if (partController)
			{
				partController.RemoveReOccuringParticleWithGridLoc(new Vector2(x,y));
			}
		}
		
		// Archives restart their first action at once instead of waiting for the player, and
		// always give 4 experience.
		if (theBuilding.theEntity >= eEntity.Bld_Archives1 && theBuilding.theEntity <= eEntity.Bld_Archives5)
		{
			if (theBuilding.eDoingThisNow == eEntity.Tech_Large_Fam)
			{
				// 10 points per level
				Economy.nPopulation += theBuilding.level * 10;
			}
			else if ((int) theBuilding.eDoingThisNow < 300)
			{
				// Tax comes from GetTaxMoney and is raised 20% when the building's first upgrade
				// is researched and another 10% when the capitol exists, truncating each time:
				// level 3 gives 150, then 180, then 198. Entities of 300 or above other than
				// Tech_Large_Fam pay nothing here.
				int income = GetTaxMoney(theBuilding.level);
				if (theBuilding.bUpgradeResearched[0])
				{
					income = (int) (income * 1.2f);
				}
				if (Economy.aUniqueBuildings.Contains(eEntity.Bld_CapitolI))
				{
					income = (int) (income * 1.1f);
				}
				Economy.GiveGold(income, GridMaster.GetPos(x, y));
			}
			theBuilding.bWaitingForAction = false;
			theBuilding.eDoingThisNow = theBuilding.eAvailableActions[0];
			// GetTheTime looks in theBuildingClass's actions, which both callers point at this
			// building before calling here.
			theBuilding.nActionComplete = Game.nServerTime + GetTheTime(theBuilding.eDoingThisNow);
			Economy.GiveExp(4, GridMaster.GetPos(x, y));
			
		}
		else if (theBuilding.theEntity >= eEntity.Bld_MillI && theBuilding.theEntity <= eEntity.Bld_MillV)
		{
			// Mills wait for the player to choose again after each collection. Level 3 with the
			// finished action at index 2 and the first upgrade researched gives 3 × 125 × 1.2 =
			// 450 gold and 5 experience.
			Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.GoldFarmer).CheckStatus();
			theBuilding.bWaitingForAction = true;
			float bonus = 1;
			if (theBuilding.bUpgradeResearched[0])
			{
				bonus = 1.2f;
			}
			// GetMillInfo reads theBuildingClass, not theBuilding; both callers set it to this
			// building first.
			Economy.GiveExp(GetMillInfo(theBuilding.eDoingThisNow, false), GridMaster.GetPos(x,y));
			Economy.GiveGold((int)(theBuilding.level * GetMillInfo(theBuilding.eDoingThisNow, true) * bonus), GridMaster.GetPos(x, y));
			SetInactiveIcon(x, y, false);
			theBuilding.eDoingThisNow = eEntity.None;
			
		}
		else if (theBuilding.theEntity >= eEntity.Bld_DwellingI && theBuilding.theEntity <= eEntity.Bld_DwellingV)
		{
			theBuilding.eDoingThisNow = eEntity.None;
			theBuilding.bWaitingForAction = true;
			// Points grow with the level to the power 1.5 plus a tenth of the level, truncated.
			// Level 1 gives 9 + 1 = 10 points and 5 experience; level 4 gives 9 + 8 = 17 points
			// and 8 experience.
			int points = 9 + (int) (Mathf.Pow(theBuilding.level, 1.5f) + (theBuilding.level * 0.1));
			int expE = points / 2;
			Economy.GivePopulation(points, GridMaster.GetPos(x, y));
			Economy.GiveExp(expE, GridMaster.GetPos(x, y));
			SetInactiveIcon(x, y, false);

		}
		else
		{
			// Other buildings pay 15 gold per level plus GetTheTime of the building's own entity.
			// When that entity is not among the actions its index counts as 0 and the time is 300,
			// so level 2 gives 330 gold. The capitol gets nothing here.
			if (theBuilding.theEntity != eEntity.Bld_CapitolI)
			{
				Game.AddAction(eVerb.Finish, theBuilding.eDoingThisNow);
				theBuilding.eDoingThisNow = eEntity.None;
				theBuilding.bWaitingForAction = true;
				Economy.GiveExp(1, GridMaster.GetPos(x, y));
				Economy.GiveGold(15 * theBuilding.level + GetTheTime(theBuilding.theEntity), GridMaster.GetPos(x, y));
				SetInactiveIcon(x, y, false);
			}
		}
		
	}

	/// <summary>
	/// Marks the research held in eDoingThisNow as done. Values 300 to 304 set this building's flag
	/// at the matching index of eAvailableUpgrades. Values 316 to 323 set one of eight global
	/// combat boosts, so 318 sets index 2. Any other value counts as a purchasable upgrade: it
	/// leaves the researching list, and its counter, indexed from Tech_Royal_Roads, goes up by one.
	/// </summary>
	public static void HandleTechFinish(int x, int y)
	{
		CivBuildingClass theBuilding = (CivBuildingClass)GridMaster.theGrid[x, y].theTileData.theUnitClass;
		if ((int)theBuilding.eDoingThisNow >= 300 && (int)theBuilding.eDoingThisNow < 305)
		{
			// With no match no flag changes; a duplicate entry marks only the first match.
			for (int i = 0; i < theBuilding.eAvailableUpgrades.Length; i++)
			{
				if (theBuilding.eAvailableUpgrades[i] == theBuilding.eDoingThisNow)
				{
					theBuilding.bUpgradeResearched[i] = true;
					break;
				}
			}
		}
		else if ((int) theBuilding.eDoingThisNow >= 316 && (int) theBuilding.eDoingThisNow <= 323)
		{
			Unlocks.bCombatBoosts[(int)theBuilding.eDoingThisNow - 316] = true;
		}
		else
		{
			//purchasable upgrades
			Economy.aCurrentlyResearchingTechs.Remove(theBuilding.eDoingThisNow);
			Economy.theUpgrades[(int)theBuilding.eDoingThisNow - (int)eEntity.Tech_Royal_Roads]++;
		}
	}

	/// <summary>
	/// Called when the running action at (x, y) completes. Research from 300 to 323 is applied and
	/// then harvested at once, with no player tap. Any other action, except on the capitol, only
	/// shows the ready-to-harvest icon and waits for Handle.
	/// </summary>
	public static void HandleCompleteCiv(int x, int y)
	{
		CivBuildingClass theBuilding = (CivBuildingClass)GridMaster.theGrid[x, y].theTileData.theUnitClass;
		Game.AddAction(eVerb.Finish, theBuilding.eDoingThisNow);
		Debug.Log("Finish: " + theBuilding.eDoingThisNow);
		if ((int)theBuilding.eDoingThisNow >= 300 && (int)theBuilding.eDoingThisNow <= 323)
		{
			HandleTechFinish(x, y);
			// DoOnHarvest's times and payouts read theBuildingClass's actions: this building's, then
			// the tapped one's again
			CivBuildingClass theTapped = theBuildingClass;
			theBuildingClass = theBuilding;
			DoOnHarvest(x, y);
			theBuildingClass = theTapped;
		}
		else if (theBuilding.theEntity != eEntity.Bld_CapitolI)
		{
			SetInactiveIcon(x, y, true);
		}
	}
	
	
	/// <summary>
	/// Replaces the tile's alert object with a new icon taken from the first child of the Tree1
	/// prefab. It then attaches the matching repeating particle: gold harvest for dwellings,
	/// harvest for other ready buildings, and the eHighRenderQueueStart type when the building is
	/// not ready.
	/// </summary>
	public static void SetInactiveIcon(int x, int y, bool bReadyToHarvest)
	{
		BuildingClass theUnit = (BuildingClass)GridMaster.theGrid[x, y].theTileData.theUnitClass;

		// Only the cell at the unit's own grid location gets an icon; other cells that point at
		// the same unit are skipped.
		if (theUnit.theGridLocation != new Vector2(x, y))
		{
			return;
		}

		if (GridMaster.theGrid [x, y].alertGameObject != null)
		{
			GameObject.Destroy(GridMaster.theGrid [x, y].alertGameObject);
		}
		ParticleController partController = GameObject.Find ("themainMAN!@").GetComponent<ParticleController> ();
		if (partController)
		{
			partController.RemoveReOccuringParticleWithGridLoc(new Vector2(x,y));
		}
		
		GameObject theTree = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Prefabs/Units/Tree1"));
		GridMaster.theGrid [x, y].alertGameObject = theTree.transform.GetChild(0).gameObject;
		GridMaster.theGrid [x, y].alertGameObject.name = "icon";
		Transform srcTransform = GridMaster.theGrid [x, y].theChildGO.transform;
		Transform destTransform = GridMaster.theGrid [x, y].alertGameObject.transform;
		// The ManageVisibleStack component from the prefab is removed from the icon before the
		// icon is reparented under the tile's game object.
		UnityEngine.Object.Destroy (GridMaster.theGrid [x, y].alertGameObject.GetComponent<ManageVisibleStack> ());
		destTransform.eulerAngles = Vector3.zero;
		destTransform.parent = GridMaster.theGrid [x, y].theGameObject.transform;
		UnityEngine.Object.Destroy (theTree);	//the rest of the tree is not needed
		// The icon is placed a hundredth above the tile's child object in z, and its rotation is
		// cleared again after reparenting.
		destTransform.localPosition = new Vector3 (0, 0, srcTransform.localPosition.z + 0.01f);
		destTransform.localEulerAngles = Vector3.zero;
		if (partController)
		{
			if (bReadyToHarvest)
			{
				if (GridMaster.ReduceToLevelOne(theUnit.theEntity) == eEntity.Bld_DwellingI)
				{
					partController.PlaceReOccurringParticle(ParticleController.eParticleType.eGoldHarvest, GridMaster.theGrid[x, y].alertGameObject.transform, new Vector2(x,y));
				}
				else
				{
					partController.PlaceReOccurringParticle(ParticleController.eParticleType.eHarvest, GridMaster.theGrid[x, y].alertGameObject.transform, new Vector2(x,y));
				}
			}
			else
			{
				partController.PlaceReOccurringParticle(ParticleController.eParticleType.eHighRenderQueueStart, GridMaster.theGrid[x, y].alertGameObject.transform, new Vector2(x, y));
			}
		}
		// The scale is divided by the building's sizeOnBoard, so larger buildings get a smaller
		// local scale: a size of 2 gives 5.3.
		Vector3 icoSize = new Vector3(10.6f, 1, 10.6f);
		icoSize /= theUnit.sizeOnBoard;
		GridMaster.theGrid [x, y].alertGameObject.transform.localScale = icoSize;
		GridMaster.theGrid [x, y].alertGameObject.active = false;
	}

	/// <summary>
	/// Runs when construction finishes and logs a Finish action. Archives start their first action
	/// with completion one second later, so it is ready almost at once. Other buildings, except
	/// Bld_Archives and the capitol, get the idle icon.
	/// </summary>
	public static void DoOnBuild (int x, int y)
	{
		eEntity theEntity = GridMaster.theGrid [x, y].theTileData.theUnitClass.theEntity;
		CivBuildingClass theBuilding = (CivBuildingClass)GridMaster.theGrid [x, y].theTileData.theUnitClass;
		Game.AddAction(eVerb.Finish, theEntity);
		if (theEntity >= eEntity.Bld_Archives1 && theEntity <= eEntity.Bld_Archives5) {
			theBuilding.eDoingThisNow = theBuilding.eAvailableActions[0];
			theBuilding.bWaitingForAction = false;
			theBuilding.nActionComplete = Game.nServerTime + 1;
			
		} else if (theEntity != eEntity.Bld_Archives && theEntity != eEntity.Bld_CapitolI) {
			SetInactiveIcon (x, y, false);
		}

	}
	
	/// <summary>
	/// Turns seconds into text, hours first. 7325 gives "2h 2m 5s", 7200 gives "2 hours" and 120
	/// gives "2 minutes". Exactly 3600 is not above 3600, so it shows "60 minutes".
	/// </summary>
	public static string GetFormattedTime(int seconds)
	{
		string retString = string.Empty;

		int temp;
		if (seconds > 3600)
		{
			temp = seconds / 3600;
			if ((seconds % 3600) != 0)
			{
				retString += temp + "h ";
				seconds -= (temp * 3600);
			}
			else
			{
				retString = temp + " hours";
				return retString;
			}
		}
		// Exactly 60 seconds is not above 60, so it shows "60 seconds". 3660 shows "1h 60 seconds".
		if (seconds > 60)
		{
			temp = seconds / 60;
			if ((seconds % 60) != 0)
			{
				seconds -= (temp * 60);
				retString += temp + "m " + seconds + "s";
				return retString;
			}
			else
			{
				retString += temp + " minutes";
				return retString;
			}
		}
		retString += seconds + " seconds";
		return retString;
	}
	
	/// <summary>
	/// Second-level menu that lists every action of theBuildingClass, each labelled with its name
	/// and its duration from GetTheTime. It hides Gui.Forms[17] before showing its own popup, like
	/// the other callbacks do.
	/// </summary>
	public static void Production(TaskNode theNode)
	{
		Gui.SetVisible(Gui.Forms[17], false);
		
		int size = theBuildingClass.eAvailableActions.Length;
		int newSize = size;
		
		TaskNode[] taskOptions = new TaskNode[newSize];
		
		List<Gui.TaskEvent> taskEvents = new List<Gui.TaskEvent>();

		for (int i = 0; i < size; ++i)
		{
			taskOptions[i] = new TaskNode();
			taskOptions[i].eEntity = theBuildingClass.eAvailableActions[i];
			taskOptions[i].sString = Entity.GetKeyByValue(taskOptions[i].eEntity) + "\n" + GetFormattedTime(GetTheTime(taskOptions[i].eEntity));
			
			// A None action stops the menu after Gui.Forms[17] has already been hidden, so no
			// popup is shown.
			if ((int)taskOptions[i].eEntity == 0)
			{
				Debug.LogWarning("Warning - The Entity is None");
				return;
			}
			taskOptions[i].sPic = Entity.DictionaryIcons[taskOptions[i].eEntity];
			taskEvents.Add(Decide(taskOptions[i].eEntity));
		}
		Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskOptions, taskEvents.ToArray(),
		                        "What do you\nwant to produce?", Entity.GetKeyByValue(theBuildingClass.theEntity), 0);	
	}
	
	/// <summary>
	/// Lists the building's upgrades plus an Okay entry in the last slot. Each upgrade is shown as
	/// Researched, as Not unlocked yet, or with its name, its cost and a callback from Decide; the
	/// first two do nothing when picked.
	/// </summary>
	public static void Research(TaskNode theNode)
	{
		Gui.SetVisible(Gui.Forms[17], false);
		
		int size = theBuildingClass.eAvailableUpgrades.Length;
		int newSize = size + 1;
		
		TaskNode[] taskOptions = new TaskNode[newSize];
		
		List<Gui.TaskEvent> taskEvents = new List<Gui.TaskEvent>();
		
		for (int i = 0; i < size; ++i){
			taskOptions[i] = new TaskNode();
			taskOptions[i].eEntity = theBuildingClass.eAvailableUpgrades[i];
			if ((int)taskOptions[i].eEntity == 0){
				Debug.LogWarning("Warning - The Entity is None");
				return;
			}
			// Researched means this building's flag for that index below 314, the global combat
			// boost for 316 and up, and a purchase counter of 3 or more for 314 and 315.
			if ((int)taskOptions[i].eEntity < 314 && theBuildingClass.bUpgradeResearched[i] || 
			    (int)taskOptions[i].eEntity >= 316 && Unlocks.bCombatBoosts[(int) taskOptions[i].eEntity - 316] ||
			    (int)taskOptions[i].eEntity >= 314 && (int)taskOptions[i].eEntity <= 315 && Economy.theUpgrades[(int)taskOptions[i].eEntity - (int)eEntity.Tech_Royal_Roads] >= 3)
			{
				taskOptions[i].sString = "Researched";
				taskEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));
			}
			else if (!Economy.TechUnlocked(taskOptions[i].eEntity, theBuildingClass.level))
			{
				taskOptions[i].sString = "Not unlocked yet";
				taskEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));
			}
			else
			{
				taskEvents.Add(Decide(taskOptions[i].eEntity));
				taskOptions[i].sString = Entity.GetKeyByValue(taskOptions[i].eEntity);
				taskOptions[i].nQuantity = Economy.GetTechCosts(taskOptions[i].eEntity, true);
			}
			taskOptions[i].sPic = Entity.DictionaryIcons[taskOptions[i].eEntity];
			taskOptions[i].nProgress = 0;
		}

			taskOptions[newSize - 1] = new TaskNode();
			taskOptions[newSize - 1].sString = "Okay";
			taskOptions[newSize - 1].sPic = eTextureList.OK;
			taskEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));
		Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskOptions, taskEvents.ToArray(),
		                        "Available research:", Entity.GetKeyByValue(theBuildingClass.theEntity), 0);	
	}
	
	/// <summary>
	/// Starts the chosen action on theBuildingClass with the duration from GetTheTime. Mills skip
	/// both the energy check and the energy cost; other buildings spend one energy. The tile whose
	/// alert is removed is found through GridMaster.lastClick, not through theBuildingClass, so
	/// both must refer to the same building.
	/// </summary>
	public static void PickProduction(TaskNode theNode)
	{
		if (GridMaster.ReduceToLevelOne(theBuildingClass.theEntity) != eEntity.Bld_MillI && !Economy.EnergyCheck())
		{
			return;
		}
		Gui.SetVisible(Gui.Forms[17], false);
		theBuildingClass.eDoingThisNow = theNode.eEntity;
		theBuildingClass.nActionComplete = Game.nServerTime + GetTheTime (theNode.eEntity);
		theBuildingClass.bWaitingForAction = false;

		Grid theGrid = GridMaster.theGrid[(int)GridMaster.lastClick.x, (int)GridMaster.lastClick.y];

		if (GridMaster.ReduceToLevelOne(theGrid.theTileData.theUnitClass.theEntity) != eEntity.Bld_MillI)
		{
			--Economy.nEnergy;
		}
		if (GridMaster.theGrid[(int)GridMaster.lastClick.x, (int)GridMaster.lastClick.y].alertGameObject != null)
		{
			UnityEngine.Object.Destroy(theGrid.alertGameObject);
		}
	}

	/// <summary>
	/// Returns the value for what type of resource will be given in the end for the specific level mill
	/// </summary>
	private static int GetMillInfo(eEntity theEnt, bool bMoney)
	{
		// The index of theEnt in theBuildingClass's actions picks the amount; the last match wins,
		// and an entity not found counts as index 0. Gold runs 35, 70, 125, 200, 300, then 450
		// from index 5 up; experience runs 3, 4, 5, 10, 15, then 20.
		int entIndex = 0;

		for (int i = 0; i < theBuildingClass.eAvailableActions.Length; ++i)
		{
			if (theEnt == theBuildingClass.eAvailableActions[i])
			{
				entIndex = i;
			}
		}

		if (bMoney)
		{
			switch(entIndex)
			{
			case 0:
				return 35;
			case 1:
				return 70;
			case 2:
				return 125;
			case 3:
				return 200;
			case 4:
				return 300;
			default:
				return 450;
			}
		}
		//Now for the experience portion
		switch(entIndex)
		{
		case 0:
			return 3;
		case 1:
			return 4;
		case 2:
			return 5;
		case 3:
			return 10;
		case 4:
			return 15;
		default:
			return 20;
		}
	}
	
	/// <summary>
	/// Duration in seconds. Res_Gold gives 1200 and Action_Tourism 86400 whatever the building;
	/// otherwise the index in theBuildingClass's actions gives 300, 1200, 3600, 10800, 21600, then
	/// 43200 from index 5, with an unlisted entity counted as index 0. timeMultiplier is 1, so it
	/// leaves every value unchanged.
	/// </summary>
	private static int GetTheTime(eEntity theEnt)
	{
		int timeMultiplier = 1;
		if (theEnt == eEntity.Res_Gold)
		{
			return 1200 / timeMultiplier;
		}
		if (theEnt == eEntity.Action_Tourism)
		{
			return 86400 / timeMultiplier;
		}
		int entIndex = 0;
		for (int i = 0; i < theBuildingClass.eAvailableActions.Length; ++i)
		{
			if (theEnt == theBuildingClass.eAvailableActions[i])
			{
				entIndex = i;
			}
		}
		switch (entIndex)
		{
		case 0:
			return 300 / timeMultiplier;
		case 1:
			return 1200 / timeMultiplier;
		case 2:
			return 3600 / timeMultiplier;
		case 3:
			return 10800 / timeMultiplier;
		case 4:
			return 21600 / timeMultiplier;
		default:
			return 43200 / timeMultiplier;
		}
	}
	
	/// <summary>
	/// Spends one energy, zooms the camera out to size 85 and switches the world controls to the
	/// Expand operation; without energy nothing changes.
	/// </summary>
	public static void Expansion(TaskNode theNode)
	{
		if (!Economy.EnergyCheck())
		{
			return;
		}
		Camera.main.orthographicSize = 85f;
		Gui.SetVisible(Gui.Forms[17], false);
		WorldNavControls.theOp = eOperation.Expand;
		--Economy.nEnergy;
	}
	
	/// <summary>
	/// Works like PickProduction, but always needs and spends one energy, mills included.
	/// </summary>
	public static void Market(TaskNode theNode)
	{
		if (Economy.EnergyCheck())
		{
			Gui.SetVisible(Gui.Forms[17], false);
			theBuildingClass.eDoingThisNow = theNode.eEntity;
			theBuildingClass.nActionComplete = Game.nServerTime + GetTheTime (theNode.eEntity);
			theBuildingClass.bWaitingForAction = false;
			--Economy.nEnergy;
			if (GridMaster.theGrid[(int)GridMaster.lastClick.x, (int)GridMaster.lastClick.y].alertGameObject != null)
			{
				UnityEngine.Object.Destroy(GridMaster.theGrid[(int)GridMaster.lastClick.x, (int)GridMaster.lastClick.y].alertGameObject);
			}
		}
	}

	/// <summary>
	/// Starts research on theBuildingClass when Economy.CheckTechCosts passes, first removing the
	/// building's child named icon; every research takes 3600 seconds.
	/// </summary>
	public static void ResearchCiv(TaskNode theNode)
	{
		Gui.SetVisible(Gui.Forms[17], false);
		if (Economy.CheckTechCosts(theNode.eEntity))
		{
			Transform iconTransform = theBuildingClass.transform.FindChild("icon");
			if (iconTransform != null)
			{
				GameObject.Destroy(iconTransform.gameObject);
			
			}
			theBuildingClass.eDoingThisNow = theNode.eEntity;
			theBuildingClass.bWaitingForAction = false;
			theBuildingClass.nActionComplete = Game.nServerTime + 3600;
		}
	}
	
	/// <summary>
	/// Picks the menu callback for an entity. Action_Expand goes to Expansion, Action_Tourism to
	/// Market and 300 to 323 to ResearchCiv; everything else goes to PickProduction, including
	/// Res_Gold after an error log.
	/// </summary>
	private static Gui.TaskEvent Decide(eEntity theEnt)
	{
		if (theEnt == eEntity.Action_Expand)
		{
			return new Gui.TaskEvent(Expansion);
		}
		if (theEnt == eEntity.Res_Gold)
		{
			Debug.LogError("THIS SHOULD NOT HAPPEN TELL DANA");
		}
		else if (theEnt == eEntity.Action_Tourism)
		{
			return new Gui.TaskEvent(Market);
		}
		else if ((int)theEnt >= 300 && (int)theEnt <= 323)
		{
			return new Gui.TaskEvent(ResearchCiv);
		}
		return new Gui.TaskEvent(PickProduction);
	}
}
