using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Economy : MonoBehaviour {
	public enum ePrice { Aether, Gold }; //the currency of a priced popup icon, kept in TaskNode.nProgress

	static string resPath = "Prefabs/Collectable";
	
	public static int nGold = 350;
	public static int nEnergy = 20;
	public static int nAether = 35;
	public static int nPopulation = 0;
	
	public static int nAllowedLevel = 1;
	public static int nInstituteLevel = 0;

	static float fResSpawnRangeX = 35f;
	static float fResSpawnRangeY = 80f;
	
	public static int nEnergyDelay = 150;
	public static int nLastEnergy = 0;
	public static double fUpdateTime;
	
	public static int nLowRange = 2;
	public static int nHighRange = 4;
	
	public static int nNextTree = 0;
	
	public static bool bTechUnlocked = false;	//items that past a certian building level are unlocked
	public static bool bPopulationBonus = false;	//items that past a certian building level are unlocked
	public static ArrayList aCurrentlyResearchingTechs = new ArrayList();
	public static ArrayList aUniqueBuildings = new ArrayList();
	public static int[] nLevelSpecificBuildingRegistry = new int[324];

    public static ArrayList aMilBuildings = new ArrayList();

    public static int[] theUpgrades = new int[11];

	//Default Values in here
	public static void Reset(){
        nEnergy = 20;
        nPopulation = 0;
        nAether = 10;
        nGold = 200;

        nInstituteLevel = 0;
        nAllowedLevel = 1;
        nLastEnergy = 0;

        bTechUnlocked = false;
        bPopulationBonus = false;

        aMilBuildings = new ArrayList();

        nLevelSpecificBuildingRegistry = new int[324];
        aCurrentlyResearchingTechs = new ArrayList();
        aUniqueBuildings = new ArrayList();
        theUpgrades = new int[11];

        Leveling.InitLevelingData(ref Game.mLevelingData);
	}
	
	void Start() {
        //standard reset
        nPopulation = 0;

        GeneralPlugins.StopLoadIcon();

        aUniqueBuildings = new ArrayList();
        nLevelSpecificBuildingRegistry = new int[324];
        aMilBuildings = new ArrayList();

        Leveling.SetLevelingData(ref Game.mLevelingData);
	}

	public static float GetPercent(){
		// Fraction of the current energy period that has passed. With 75 of 150 seconds elapsed it
		// is 0.5. Once a full period is overdue it reports 0 instead of a value above 1.
		float mPercent = (float)(Game.nServerTime - nLastEnergy) / (float)(nEnergyDelay);
		if(mPercent > 1) {
			mPercent = 0f;
		}
		return mPercent;	
	}

	public static bool HasBuilt(eEntity theEnt){
		if (nLevelSpecificBuildingRegistry[(int)theEnt] > 0){
			return true;
		}
		return false;
	}

    public static bool EnergyCheck(){
        if (nEnergy > 0) {
            return true;
		}
        else{
			Gui.SetVisible(Gui.Forms[17], false);
			
			//mouse focused popup
			TaskNode[] theNodes = new TaskNode[1];
			theNodes[0] = new TaskNode();
			theNodes[0].sString = "Okay";
			theNodes[0].sPic = eTextureList.OK;
			
			List<Gui.TaskEvent> TaskCallBacks = new List<Gui.TaskEvent>();
			TaskCallBacks.Add(new Gui.TaskEvent(GridMaster.DoNothing));
			
			// The wait shown is the time until the next point: nLastEnergy + nEnergyDelay -
			// nServerTime.
			Gui.ShowContextualPopup(WorldNavControls.vMouseOld, theNodes, TaskCallBacks.ToArray(), "You need more energy.\nTry skirmishing to gain experience.\nWait " + CivBuildingActions.GetFormattedTime(nLastEnergy + nEnergyDelay - Game.nServerTime) + ".");

			//error tone
			Sound.PlaySound(Sound.eSoundID.eError);
			return false;
        }
	}
	
	public static bool TechUnlocked(eEntity theEnt, int level){
		// Global upgrades are gated individually, by institute level or by the building level
		// passed in. Every other entity falls through to the shared bTechUnlocked flag.
		if(WarBuildingActions.IsGlobalUpgrade(theEnt)) {	//i hate this, but what else can one do... this is a hack
			switch(theEnt){
			case eEntity.Tech_WarKnowledge:
				if(nInstituteLevel >= 3){
					return true;
				}
				return false;
			case eEntity.Tech_Boost_Heal:
				if(nInstituteLevel >= 1){
					return true;
				}
				return false;

			case eEntity.Tech_Boost_Courage:
				if(nInstituteLevel >= 2){
					return true;
				}
				return false;

			case eEntity.Tech_Boost_Haste:
				if(nInstituteLevel >= 3){
					return true;
				}
				return false;

			case eEntity.Tech_Boost_Eagle_Eye:
				if(nInstituteLevel >= 4){
					return true;
				}
				return false;

			case eEntity.Tech_Boost_Critical:
				// Critical needs exactly institute level 5. A higher institute level fails this
				// check.
				if(nInstituteLevel == 5){
					return true;
				}
				return false;

			case eEntity.Tech_Boost_Repair :
			case eEntity.Tech_Boost_Reinforce :
			case eEntity.Tech_Boost_Skyfire :
				if(level >= 3){
					return true;
				}
				return false;

			default:
				// Workshop upgrades are gated by how many times this slot was already upgraded. At
				// 0 upgrades the building needs level 2, at 1 it needs level 4, at 2 it needs
				// level 5, and level 1 never qualifies.
				if((int) theEnt >= (int) eEntity.Wrks_DF_Attack && (int) theEnt <= (int) eEntity.Wrks_AA_Haste){
					if(level == 1){
						return false;
					}
					// The index is the offset from Wrks_DF_Attack, so theUpgrades must hold one
					// slot per entity in the Wrks_DF_Attack..Wrks_AA_Haste range. It holds 11.
					int nIndex = (int)theEnt - (int)eEntity.Wrks_DF_Attack;
					switch(theUpgrades[nIndex]){
					case 0:
						if(level >= 2){
							return true;
						}
						return false;
					case 1:
						if(level >= 4){
							return true;
						}
						return false;
					case 2:
						if(level == 5){
							return true;
						}
						return false;
					}
				}
				// A global upgrade with no rule here, or an upgrade count beyond 2, logs an error
				// but is still reported as unlocked.
				Debug.LogError("THIS SHOULD NOT HAPPEN: " + theEnt);
				return true;
			}
		}
		return bTechUnlocked;
	}

    void Update() {
		// Energy regenerates one point per nEnergyDelay seconds of server time. With nEnergyDelay
		// 150 and 400 seconds elapsed, nDifference is 2 and nLastEnergy advances by 300, so the
		// leftover 100 seconds still count toward the next point.
		if (nLastEnergy < Game.nServerTime - nEnergyDelay) {
			int nDifference = (Game.nServerTime - nLastEnergy) / nEnergyDelay;	//should give us how many times the thing should've been called.
			
			nDifference = Mathf.Max(nDifference, 0);	//so it doesn't go negative
	
	        // Regeneration never pushes energy above the level cap, but energy already above the
	        // cap is lowered to it here.
	        nEnergy = Mathf.Min(nEnergy + nDifference, GetMaxEnergy(ref Game.mLevelingData));
			// Advance by whole delay periods rather than setting to nServerTime, so partial
			// progress toward the next point is kept.
			nLastEnergy += (nDifference*nEnergyDelay);	//so it's actually accurate
		}
        // Building timers are scanned at most about twice per server second, not every frame,
        // because ManageTimers walks the whole grid.
        if (fUpdateTime < Game.nServerTime) {
            fUpdateTime = Game.nServerTime + 0.5;
            ManageTimers();
        }

	}

    public static void CheckInactivity(){
    }
	
	/// <summary>
	/// Gets the UV coordinates of one tile of the 4x4 atlas, for resources and buildings.
	/// </summary>
	/// <returns>
	/// The four UV coordinates of the tile.
	/// </returns>
	/// <param name='x'>
	/// The x coordinate for starting the UV Mapping
	/// </param>
	/// <param name='y'>
	/// The y coordinate for starting the UV Mapping
	/// </param>
	public static Vector2[] GetTheUV4(int x, int y){
		Vector2[] theV2 = new Vector2[4];
		
		// Each tile of the 4x4 atlas covers 0.25 of the UV space. Tile (1,3) spans u 0.25 to 0.5
		// and v 0.75 to 1.0. Vertex order is bottom-left, bottom-right, top-left, top-right.
		theV2[0] = new Vector2(x*.25f	,y*.25f);
		theV2[1] = new Vector2((x+1)*.25f	,y*.25f);
		theV2[2] = new Vector2(x*.25f	,(y+1)*.25f);
		theV2[3] = new Vector2((x+1)*.25f	,(y+1)*.25f);
		
		return theV2;
	}
	
	static int GetRange(int nQuant) {
		if(nQuant < 100) {
			// Unity's integer Random.Range excludes the upper bound, so with the defaults this
			// returns 2 or 3.
			return Random.Range(nLowRange, nHighRange);
		} else if(nQuant < 200) {
			return Random.Range((int) (nLowRange*1.5f), (int) (nHighRange*1.5f));
		} else {
			return Random.Range(nLowRange*2, nHighRange*2);
		}
	}
	
	static int GetType(int nQuant) {
		// Drop icon size by quantity: 1 gives type 1, 2 to 4 gives type 2, and 5 or more gives
		// type 3.
		int nType = 1;
		
		if(nQuant > 4) {
			nType = 3;
		} else if (nQuant > 1) {
			nType = 2;
		}
		
		return nType;
	}
	
	static void PlayDropSound() {
		// The upper bound is exclusive, so the result is 1 or 2 and always matches a case.
		int nRandom = Random.Range(1, 3);
		
		switch(nRandom) {
		case 1:
			Sound.PlaySound(Sound.eSoundID.eUnitDrop1);
			break;
			
		case 2:
			Sound.PlaySound(Sound.eSoundID.eUnitDrop2);
			break;
		}
	}

	public static void DoSpecificBuildingFunctions(int x, int y, eEntity theEnt, bool bBuilt){
		BuildingClass theBuilding = GridMaster.theGrid[x,y].theGameObject.GetComponent<BuildingClass>();

		if(!bBuilt){
			// On demolition, the tech this building was researching is released from the queue so
			// it can be queued again.
			if(theBuilding && aCurrentlyResearchingTechs.Contains(theBuilding.eDoingThisNow)){
				aCurrentlyResearchingTechs.Remove(theBuilding.eDoingThisNow);
			}
		}
		
		if((int)theEnt <= (int)eEntity.Bld_DwellingX && (int)theEnt >= (int)eEntity.Bld_DwellingI){
			// Dwelling tier 1 to 10 scales housing. Tier 3 adds 300 people, or 330 if upgrade slot
			// 1 is researched. Removal subtracts the same amount, so that upgrade flag must not
			// change between build and removal.
			int i = ((int)theEnt - (int)eEntity.Bld_DwellingI) + 1;
			int popPerHouse = 100;
			if(theBuilding.bUpgradeResearched[1]){
				popPerHouse = 110;
			}
			if(bBuilt){
				nPopulation += popPerHouse * i;
			}
			else{
				nPopulation -= popPerHouse * i;
			}
		}
		else if((int)theEnt <= (int)eEntity.Bld_InstituteX && (int)theEnt >= (int)eEntity.Bld_InstituteI){
			int i = ((int)theEnt - (int)eEntity.Bld_InstituteI) +1;
			nInstituteLevel = i;
			if(bBuilt){
				if(i >= 2){
					bPopulationBonus = true;
				}
				if(i >= 3){
					bTechUnlocked = true;
				}
				switch(i){
				case 1:
				case 2:
					// Institute tiers 1 and 2 allow one building level above their own. From tier
					// 3 on, the allowed level equals the tier.
					nAllowedLevel = i+1;
					break;
				default:
					nAllowedLevel = i;
					break;
				}
			}else{
				// Any institute removal resets every institute-derived unlock, not just the
				// removed tier.
				nInstituteLevel = 0;
				nAllowedLevel = 1;
				bPopulationBonus = false;
				bTechUnlocked = false;
			}
		}
        else if(GridMaster.ReduceToLevelOne(theEnt) == eEntity.Bld_GarrisonI || GridMaster.ReduceToLevelOne(theEnt) == eEntity.Bld_WorkshopI || GridMaster.ReduceToLevelOne(theEnt) == eEntity.Bld_AirfieldI) {
            if(bBuilt)
            {
                // Entries are stored at level one so upgrades of a building count as the same
                // type. Each completed build adds another entry.
                aMilBuildings.Add(GridMaster.ReduceToLevelOne(theEnt));
                if(aMilBuildings.Contains(eEntity.Bld_GarrisonI) && aMilBuildings.Contains(eEntity.Bld_WorkshopI) && aMilBuildings.Contains(eEntity.Bld_AirfieldI))
                {
                    Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.ReadyForWar).CheckStatus();
                }
            }
            else
            {
                // ArrayList.Remove drops one occurrence, matching one Add per build.
                aMilBuildings.Remove(GridMaster.ReduceToLevelOne(theEnt));
            }
        }
	}

	public static void GiveGold(int nQuantity, Vector3 theStart) {
		
		PlayDropSound();
		
		int nRange = 1;
		int nType = GetType(nQuantity);
		
		// nRange is fixed at 1, so each call spawns a single drop carrying the whole quantity.
		for(int i = 0; i < nRange; i++) {
			GameObject theRes = (GameObject)Instantiate(Resources.Load(resPath));
			// The drop is tilted to face the camera and thrown upward with a random horizontal
			// spread before it settles.
			theRes.transform.eulerAngles = new Vector3(30, 45, 0);
			theRes.rigidbody.velocity = new Vector3(Random.Range(-fResSpawnRangeX, fResSpawnRangeX), 4, Random.Range(-fResSpawnRangeY, fResSpawnRangeY));
			theRes.transform.position = theStart + new Vector3(0,3,0);
			
			CollectableControl theControl = theRes.GetComponent<CollectableControl>();

			if(nType == 1){
				theRes.GetComponent<MeshFilter>().mesh.uv = GetTheUV4(1,3);
			} else if(nType == 2) {
				theRes.GetComponent<MeshFilter>().mesh.uv = GetTheUV4(1,2);
			} else if(nType == 3) {
				theRes.GetComponent<MeshFilter>().mesh.uv = GetTheUV4(2,3);
			}
			
			theControl.nQuantity = nQuantity;
			theControl.eBonusType = eEntity.Res_Gold;
		}
	}
	
	public static void GiveAether(int nQuantity, Vector3 theStart) {
		
		PlayDropSound();
		
		int nRange = 1;
		
		for(int i = 0; i < nRange; i++) {
			GameObject theRes = (GameObject)Instantiate(Resources.Load(resPath));
			theRes.transform.eulerAngles = new Vector3(30, 45, 0);
			theRes.rigidbody.velocity = new Vector3(Random.Range(-fResSpawnRangeX, fResSpawnRangeX), 4, Random.Range(-fResSpawnRangeY, fResSpawnRangeY));
			theRes.transform.position = theStart + new Vector3(0,3,0);
			
			CollectableControl theControl = theRes.GetComponent<CollectableControl>();
			theRes.GetComponent<MeshFilter>().mesh.uv = GetTheUV4(0,3);
			theControl.nQuantity = nQuantity;
			theControl.eBonusType = eEntity.Res_Aether;
		}
	}
	
	public static void GivePopulation(int nQuantity, Vector3 theStart) {
		
		PlayDropSound();
		
		int nRange = 1;

		
		for(int i = 0; i < nRange; i++) {
			GameObject theRes = (GameObject)Instantiate(Resources.Load(resPath));
			theRes.transform.eulerAngles = new Vector3(30, 45, 0);
			theRes.rigidbody.velocity = new Vector3(Random.Range(-fResSpawnRangeX, fResSpawnRangeX), 4, Random.Range(-fResSpawnRangeY, fResSpawnRangeY));
			theRes.transform.position = theStart + new Vector3(0,3,0);
			
			CollectableControl theControl = theRes.GetComponent<CollectableControl>();
			theRes.GetComponent<MeshFilter>().mesh.uv = GetTheUV4(1,1);
			theControl.nQuantity = nQuantity;
			theControl.eBonusType = eEntity.Res_Population;
		}
	}
	
	public static void GiveEnergy(int nQuantity, Vector3 theStart) {
		
		PlayDropSound();
		
		int nRange = 1;

		
		for(int i = 0; i < nRange; i++) {
			GameObject theRes = (GameObject)Instantiate(Resources.Load(resPath));
			theRes.transform.eulerAngles = new Vector3(30, 45, 0);
			theRes.rigidbody.velocity = new Vector3(Random.Range(-fResSpawnRangeX, fResSpawnRangeX), 4, Random.Range(-fResSpawnRangeY, fResSpawnRangeY));
			theRes.transform.position = theStart + new Vector3(0,3,0);
			
			CollectableControl theControl = theRes.GetComponent<CollectableControl>();
			theRes.GetComponent<MeshFilter>().mesh.uv = GetTheUV4(0,0);
			theControl.nQuantity = nQuantity;	
			theControl.eBonusType = eEntity.Res_Energy;
		}
	}
	//gives exp
	public static void GiveExp(int nQuantity, Vector3 theStart) {
		
		PlayDropSound();
		
		int nRange = 1;
		
		Vector3 theNewStart = theStart + new Vector3(0,3,0);
		
		for(int i = 0; i < nRange; i++) {
            GameObject theRes = (GameObject)Instantiate(Resources.Load(resPath));

            theRes.transform.eulerAngles = new Vector3(30, 45, 0);
            theRes.rigidbody.velocity = new Vector3(Random.Range(-fResSpawnRangeX, fResSpawnRangeX), 4, Random.Range(-fResSpawnRangeY, fResSpawnRangeY));
            theRes.transform.position = theNewStart;
            
            CollectableControl theControl = theRes.GetComponent<CollectableControl>();
            theRes.GetComponent<MeshFilter>().mesh.uv = GetTheUV4(0,2);            
            theControl.nQuantity = nQuantity;
            theControl.eBonusType = eEntity.Res_XP;
		}
		ParticleController.PlaceParticle(ParticleController.eParticleType.eBurst, theNewStart, new Vector3(-12,1,0), new Vector3(12,30,0), 0, 90, 0, 0, true);
	}
	
	public static void ManageTimers() {

        if(nGold > 100000) {
            Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.Hoarder).CheckStatus();
        }
        if(nPopulation > 10000) {
            Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.CommunityManager).CheckStatus();
        }
        BuildingClass theBuilding;
        for(int x = 0; x < GridMaster.width; x++) {
            for(int z = 0; z < GridMaster.height; z++) {
                if(GridMaster.theGrid[x,z].theGameObject != null){
                    if (GridMaster.theGrid[x, z].theGameObject.GetComponent<BuildingClass>()) {
                        theBuilding = (BuildingClass)GridMaster.theGrid[x, z].theTileData.theUnitClass;
                        if (theBuilding.bWaitingForAction == false) {
                            //decide if it is time to play the 2nd animation			
                            if (theBuilding.bFinishedBuilding == false && (theBuilding.nActionComplete - Game.nServerTime < theBuilding.nBuildTime / 2)) {
                                theBuilding.PlayBuildAnim();
                            }
                            if (theBuilding.nActionComplete < Game.nServerTime) {
                                //build event
                                HandleCompletion(x, z);
                            }
                        } else if (GridMaster.theGrid[x,z].alertGameObject == null) {
                            if ((WarBuildingClass)(theBuilding.gameObject.GetComponent<WarBuildingClass>())) {
                                WarBuildingActions.SetInactiveIcon(x, z);
                            } else if (theBuilding.theEntity != eEntity.Bld_CapitolI) {
                                CivBuildingActions.SetInactiveIcon(x, z, false);
                            }
                        }
                    }
                }
            }
		}
		if(Game.nServerTime > nNextTree) {
			// The next tree is scheduled 7200 to 21600 seconds ahead.
			nNextTree = Game.nServerTime + UnityEngine.Random.Range(7200,21600);	//so between every 2-6 hours
			MakeATree();
		}
        //loading is over
        SaveManager.bIsLoading = false;

	}
	
	static void MakeATree() {
		//random generation stuff
		int min = 9000;

		int tx = 0;
		int ty = 0;
		// Up to 9000 random tiles are tried. If none is free, the last one tried is passed on
		// anyway.
		while(true){
			min--;
			tx = UnityEngine.Random.Range(0,GridMaster.width);
			ty = UnityEngine.Random.Range(0,GridMaster.height);
			if(GridMaster.theGrid[tx, ty].theGameObject == null && GridMaster.Disallowed(tx,ty) == false) {
				break;
			}
			if(min <= 0){
				break;
			}
		}
		GridMaster.FixThisTree(tx, ty, true);		
	}
	
	static void HandleCompletion(int x, int z) {
        if(Gui.Forms[17].gameObject.active && (int)GridMaster.lastClick.x == x && (int)GridMaster.lastClick.y == z) {
            Gui.SetVisible(Gui.Forms[17], false);
        }
        BuildingClass theBuilding = ((BuildingClass)(GridMaster.theGrid[x, z].theTileData.theUnitClass));
        // Set first so that ManageTimers will not call completion again for this building.
        theBuilding.bWaitingForAction = true;
        if (theBuilding.bFinishedBuilding == false) {
            // Completion of construction applies the building's effects once. Later completions
            // handle whatever job the building was doing instead.
            DoSpecificBuildingFunctions(x, z, GridMaster.theGrid[x, z].theTileData.theUnitClass.theEntity, true);
            Game.UpdateMercList(theBuilding.theEntity);

            GridMaster.theGrid[x, z].theTileData.theUnitClass.bFinishedBuilding = true;

            CheckBuildAchievements(GridMaster.theGrid[x, z].theTileData.theUnitClass.theEntity);
            if ((CivBuildingClass)(GridMaster.theGrid[x, z].theGameObject.GetComponent<CivBuildingClass>())) {
                CivBuildingActions.DoOnBuild(x, z);
            } else if ((WarBuildingClass)(GridMaster.theGrid[x, z].theGameObject.GetComponent<WarBuildingClass>())) {
                WarBuildingActions.DoOnBuild(x, z);
            }
            theBuilding.PlayNextIdle();
            if (theBuilding.level > 1) {
                // Level 1 buildings give 2 XP. Higher levels give level + 2, so level 4 gives 6.
                GiveExp(theBuilding.level + 2, GridMaster.GetPos(x, z));
            } else {
                GiveExp(2, GridMaster.GetPos(x, z));
            }
        } else if (theBuilding.eDoingThisNow != eEntity.Unknown) {
            if ((CivBuildingClass)(GridMaster.theGrid[x, z].theGameObject.GetComponent<CivBuildingClass>())) {
                CivBuildingActions.HandleCompleteCiv(x, z);
            } else if ((WarBuildingClass)(GridMaster.theGrid[x, z].theGameObject.GetComponent<WarBuildingClass>())) {
                WarBuildingActions.DoOnFinish(x, z);
            }
		}
	}
	
	/// <summary>
	/// Hurries up and checks resources if it's possible, also will charge you if you don't tell it not to.
	/// </summary>
	/// <returns>
	/// A number based on the status, 
	/// -1 for nothing to do, (for merc building burning in internal)
	/// 0 for pass
	/// -2 for fail
	/// </returns>
	/// <param name='theBuilding'>
	/// If the building cost something or if the merc ability has value.
	/// </param>
	/// <param name='bJustThePriceMaam'>
	/// Is just the price maam, if so the what was calculated is returned, but resources are not hurt.
	/// </param>
	public static int HurryResCheck(BuildingClass theBuilding, bool bJustThePriceMaam){
		bool bIsTech = false;//its neat because mercs upgrades will finish faster as well
		int nCost = 0;
		int ret = 0;
		if(theBuilding.bFinishedBuilding == false) {
			//150 per 900 seconds remaining, no matter what level.
			nCost = (int)(150 * ( (theBuilding.nActionComplete - Game.nServerTime)/ 900.0f));
		}
		//if it's a merc building and curently making mercs.
		else if(theBuilding.gameObject.GetComponent<WarBuildingClass>() && theBuilding.eDoingThisNow <(eEntity)300) {
			nCost = ((GameObject)Resources.Load(GridMaster.GetResPath(theBuilding.eDoingThisNow))).GetComponent<UnitBaseClass>().resourceCost / 2;
		}
		if((int) theBuilding.eDoingThisNow >= 300){	//it's a technology upgrade
			bIsTech = true;
			// This overrides any unit or build cost computed above, so techs are always hurried
			// for half their aether price.
			nCost = Economy.GetTechCosts(theBuilding.eDoingThisNow, true) /2;	//half for hurrying up
		}
		if(bJustThePriceMaam){
			ret = nCost;
		}
		else if(nCost == 0){
			// Zero cost means nothing to hurry. The -1 result can still become -2 below if the
			// charge fails.
			ret = -1;
		}
		if(bJustThePriceMaam == false) {
			if(bIsTech == true){
				if(nAether >= nCost){
					nAether -= nCost;
				}
				else{
					ret = -2;
				}
			}
			else if(nGold >= nCost){
				nGold -= nCost;
			}
			else{
				ret = -2;
			}
		}
		if(ret == -2){
			if(bIsTech){
				Economy.NotEnoughResources(nCost, eEntity.Res_Aether, true);	//can definitely go to the market
			}
			else{
				Economy.NotEnoughResources(nCost, eEntity.Res_Gold, true);
			}
		}
		return ret;
	}

    //economy
    
	public static void NotEnoughResources(int cost, eEntity theResource, bool bCanShowMarketLink){
		TaskNode[] theNodes;
		if(theResource == eEntity.Res_Population || bCanShowMarketLink == false){
			theNodes = new TaskNode[1];
		} else{
			theNodes = new TaskNode[2];
		}
		theNodes[0] = new TaskNode();
		theNodes[0].sString = "Okay";
		if(theResource == eEntity.Res_Gold) {
			theNodes[0].sPic = eTextureList.MultiGold;
		} else if(theResource == eEntity.Res_Population){
			theNodes[0].sPic = eTextureList.Population;
		} else if(theResource == eEntity.Res_Aether) {
			theNodes[0].sPic = eTextureList.MultiAether;
		}
		
		List<Gui.TaskEvent> TaskCallBacks = new List<Gui.TaskEvent>();
		TaskCallBacks.Add(new Gui.TaskEvent(GridMaster.DoNothing));
		
		if(theResource != eEntity.Res_Population && bCanShowMarketLink){
			theNodes[1] = new TaskNode();
			theNodes[1].sString = "Market";
			theNodes[1].sPic = eTextureList.MarketIcon;
			TaskCallBacks.Add(new Gui.TaskEvent(GotoMarket));
		}
		string theFormText = "";
		if(theResource == eEntity.Res_Population){
			theFormText = "You don't have enough people yet.\nYou Need: " + cost;
		} else{
			theFormText = "You can't afford that yet.\nYou Need: " + cost + " " + Entity.GetKeyByValue(theResource);
		}
		Gui.ShowContextualPopup(new Vector2(Screen.width/2, Screen.height/2), theNodes, TaskCallBacks.ToArray(), theFormText);
	}
	
	
	public static bool HurryUp(int x, int y) {
		
		BuildingClass theBuilding = ((BuildingClass)(GridMaster.theGrid[x, y].theTileData.theUnitClass));
		int nHurryResult = 0;
		
		// Only buildings with time still left can be hurried. Energy is checked first, and one
		// point is spent only when payment succeeds.
		if (theBuilding.nActionComplete - Game.nServerTime > 0) {

            if (EnergyCheck())
            {
                if ((nHurryResult = HurryResCheck(theBuilding, false)) == 0)
                {
                    //decrease energy and hurry that crap up yo.
                    nEnergy--;
                    // Setting completion to now lets the next ManageTimers pass finish the job.
                    GridMaster.theGrid[x, y].theTileData.theUnitClass.nActionComplete = Game.nServerTime;
                    ((BuildingClass)(GridMaster.theGrid[x, y].theTileData.theUnitClass)).UpdateProgressbar();
                }
            }

		}
		
		return false;
	}
	
	public static bool CheckTechTree(eEntity theEnt, bool test) {
		bool bRet = true;
		GameObject theGO = (GameObject)Resources.Load(GridMaster.GetResPath(theEnt));
		CivBuildingClass theCivBuilder;
		WarBuildingClass theWarBuilder;	BattleUnit theUnitBuilder;
		
		string sMessage = "You haven't researched that! ";
		
		if((theCivBuilder = theGO.GetComponent<CivBuildingClass>())) {
			if(theCivBuilder.level > nAllowedLevel) {
				// Institutes may be built above the allowed level, since they are what raises it.
				if((int)theEnt >= (int)eEntity.Bld_InstituteI && (int)theEnt <= (int)eEntity.Bld_InstituteX){
				} else{
					bRet = false;
				}
			}
		}
		else if((theWarBuilder = theGO.GetComponent<WarBuildingClass>())) {
			if(theWarBuilder.level > nAllowedLevel) {
				bRet = false;
			}
			if(!CheckWarBuildingTree(theEnt)){
				// The prerequisite named is the building whose entity value comes just before this
				// one at level one.
				sMessage = "You need to build a\n" + Entity.GetKeyByValue(GridMaster.ReduceToLevelOne((eEntity)((int)GridMaster.ReduceToLevelOne(theEnt) - 1))) + " first";
				bRet = false;
			}
		}
		else if(!(theUnitBuilder = theGO.GetComponent<BattleUnit>())) {
			// Trees bypass the popup. Units and unknown prefabs pass with bRet still true.
			if(theGO.GetComponent<Tree>()){
				return true;
			}
		}
		
		TaskNode[] theNodes = new TaskNode[1];
		theNodes[0] = new TaskNode();
		theNodes[0].sString = "Okay";
		theNodes[0].sPic = eTextureList.ErrorExclaim;
		
			
		List<Gui.TaskEvent> TaskCallBacks = new List<Gui.TaskEvent>();
		TaskCallBacks.Add(new Gui.TaskEvent(GridMaster.DoNothing));
		
		if(!bRet) {
			//error tone
			Sound.PlaySound(Sound.eSoundID.eError);
			if(test){
				Gui.ShowContextualPopup(new Vector2(Screen.width/2, Screen.height/2), theNodes, TaskCallBacks.ToArray(), sMessage);
			}else{
				Gui.ShowContextualPopup(WorldNavControls.vMouseOld, theNodes, TaskCallBacks.ToArray(), sMessage);
			}
		}
		
		return bRet;
	}
	
	public static bool CheckWarBuildingTree(eEntity theEnt) {
		bool bRet = true;
		
		if(theEnt == eEntity.Bld_WorkshopI && !aMilBuildings.Contains(eEntity.Bld_GarrisonI)){
			return false;
		}
		if(theEnt == eEntity.Bld_AirfieldI && !aMilBuildings.Contains(eEntity.Bld_WorkshopI)){
			return false;
		}
		
		return bRet;
	}

	public static bool CheckUnique(eEntity theEnt, bool test){
		bool bRet = !aUniqueBuildings.Contains(GridMaster.ReduceToLevelOne(theEnt));
		
		if(!bRet) {
			TaskNode[] theNodes = new TaskNode[1];
			theNodes[0] = new TaskNode();
			theNodes[0].sString = "Okay";
			theNodes[0].sPic = eTextureList.ErrorExclaim;
			
				
			List<Gui.TaskEvent> TaskCallBacks = new List<Gui.TaskEvent>();
			TaskCallBacks.Add(new Gui.TaskEvent(GridMaster.DoNothing));
			
			string sMessage = "You can only\nhave one of those.";
			
			if(!bRet) {
				//error tone
				Sound.PlaySound(Sound.eSoundID.eError);
				if(test){
					Gui.ShowContextualPopup(new Vector2(Screen.width/2, Screen.height/2), theNodes, TaskCallBacks.ToArray(), sMessage);
				}else{
					Gui.ShowContextualPopup(WorldNavControls.vMouseOld, theNodes, TaskCallBacks.ToArray(), sMessage);
				}
			}
		}	
		return bRet;
	}
	
    public static bool BuildAllowed(eEntity theEnt, bool test) {
		if(!EnergyCheck()){
			return false;
		}
		if(!CheckUnique(theEnt, test)){
			return false;	//no double checking a tree either
		}
		if(!CheckTechTree(theEnt, test)){
			return false;	//no double checking a tree either
		}
        GameObject theGO = (GameObject)Resources.Load(GridMaster.GetResPath(theEnt));
        int nLocalPop = nPopulation; //local population variable for modifying
		
		if(bPopulationBonus){
			// A 3% population bonus applies only to this requirement check. It is never added to
			// nPopulation.
			nLocalPop = (int)(nLocalPop * 1.03);	//this uses local resource count because here you really don't have extra people
		}
		
        int nCost = theGO.GetComponent<UnitBaseClass>().resourceCost;
        // Battle units cost gold, and everything else costs aether along with a population
        // requirement.
        bool bGold = ((BattleUnit)theGO.GetComponent<BattleUnit>() != null) ? true : false;
        int nPop = 0;

        if(!bGold) {
            nPop = theGO.GetComponent<BuildingClass>().nPopRequirement;
        }


        int nHasResources;

        if(bGold) {
            nHasResources = nGold;
        } else {
            nHasResources = nAether;
        }

        //check if we have extra population, if we do, decrease energy and build
        if(!test && nCost <= nHasResources && nPop <= nLocalPop) {
			nEnergy--;
            if(bGold) {
                nGold -= nCost;
            } else {
                nAether -= nCost;
            }
            return true;
        } else if(nCost > nHasResources || nPop > nLocalPop) {
			// Compared with the bonused population, so when the bonus covers the gap, the cost
			// message is shown instead.
			if(nPop > nLocalPop){
				NotEnoughResources(nPop, eEntity.Res_Population, false);
			}
            else if(bGold){
				NotEnoughResources(nCost, eEntity.Res_Gold, true);
			}
			else{
				NotEnoughResources(nCost, eEntity.Res_Aether, true);
			}
			//error tone
			Sound.PlaySound(Sound.eSoundID.eError);
            return false;
        } else {

            return true;
        }
    }
	
	public static void GotoMarket(TaskNode theNode){
		Gui.SetVisible(Gui.Forms[17], false);
		if(Gui.GetVisible(Gui.Forms[3])) {
			Gui.SetVisible(Gui.Forms[3], false);
		}
		if(Gui.GetVisible(Gui.Forms[10])) {
			Gui.SetVisible(Gui.Forms[10], false);
		}
		Transform mNav = Gui.Forms[0];
		if(mNav) {
			mNav.SendMessage("GuiMarket");
		}
	}
	
	public static int GetMaxEnergy(ref Leveling.LevelingData Data) {
		// Max energy is 20 plus half the level, capped at 60. Level 25 gives 32.
		return Mathf.Min(20 + Mathf.FloorToInt(Data.nLevel/2), 60);
	}
	public static float CurrencyExchange(int level, eEntity theResType) {
		eEntity theCurrencyType = theResType;
		switch(theCurrencyType) {
			case eEntity.Res_Gold:
				// Rate for gold is 10, or 4 at level 100. Other resources give 0.
				if(level == 100){
					return 4;
				}
				return 10;
		}
		return 0;
	}
	
	public static void Save(ref string ioSaveString){
		SaveManager.SaveString(ref ioSaveString, "entity", "economy");
		SaveManager.SaveInt(ref ioSaveString, "gold", nGold);
		SaveManager.SaveInt(ref ioSaveString, "aether", nAether);
		SaveManager.SaveInt(ref ioSaveString, "energy", nEnergy);
		SaveManager.SaveInt(ref ioSaveString, "lastEnergy", nLastEnergy);
		SaveManager.SaveInt(ref ioSaveString, "level", Game.mLevelingData.nLevel);
		SaveManager.SaveInt(ref ioSaveString, "xpFloor", Game.mLevelingData.nFloor);
		SaveManager.SaveInt(ref ioSaveString, "xpCeiling", Game.mLevelingData.nCeiling);
		SaveManager.SaveInt(ref ioSaveString, "nextTree", nNextTree);

        #region array Saving
		SaveManager.SaveIntArray(ref ioSaveString, "upgradeArray", theUpgrades);
        #endregion
		SaveManager.SaveNewline (ref ioSaveString);
	}
	
	public static void Load(ref string ioSaveString){
		nGold = SaveManager.LoadInt(ref ioSaveString, "gold", 0);
		nAether = SaveManager.LoadInt(ref ioSaveString, "aether", 0);
		nEnergy = SaveManager.LoadInt(ref ioSaveString, "energy", 0);
		nLastEnergy = SaveManager.LoadInt(ref ioSaveString, "lastEnergy", 0);
		//refill any turns earned while offline.
		int nDifference = (Game.nServerTime - nLastEnergy) / nEnergyDelay;
		nLastEnergy += (nDifference*nEnergyDelay);
		nEnergy += nDifference;
		// Level, floor and ceiling default to 0, 0 and 100 when the keys are missing.
		Game.mLevelingData.nLevel = SaveManager.LoadInt(ref ioSaveString, "level", 0);
		Game.mLevelingData.nFloor = SaveManager.LoadInt(ref ioSaveString, "xpFloor", 0);
		Game.mLevelingData.nCeiling = SaveManager.LoadInt(ref ioSaveString, "xpCeiling", 100);
        // The cap is read once the saved level is loaded.
        nEnergy = Mathf.Min(nEnergy, GetMaxEnergy(ref Game.mLevelingData));
		nNextTree = SaveManager.LoadInt(ref ioSaveString, "nextTree", 0);
        #region array loading
		// The current array is passed as the fallback, so a missing key keeps the in-memory
		// upgrades.
		theUpgrades = SaveManager.LoadIntArray(ref ioSaveString, "upgradeArray", theUpgrades);
        #endregion
	}
	
	
	/// <summary>
	/// Gets the tech costs, all the places that mention getting tech costs does so through this function, 
	/// it has a nice thing in it so that you can have the price, instead of getting it, so keep that in check 
	/// when upgrading tech prices.
	/// </summary>
	/// <remarks>
	/// gets the tech cost for each specific type of tech, use this to get the cost of any tech, there is no further checking needed
	/// </remarks>
	/// <returns>
	/// The tech costs.
	/// </returns>
	/// <param name='theEnt'>
	/// The entity that is going to looked up, this should probably be a tech.
	/// </param>
	/// <param name='justTheCostMaam'>
	/// If this is true, we are asking for the cost, if it's false it was a special call to check the resources needed for a certian tech 
	/// it gets them and then determines if they are "briefed" in the school, or declines a request if 
	/// it has already been queued.
	/// </param>
	public static int GetTechCosts(eEntity theEnt, bool justTheCostMaam){
		switch(theEnt){
		case eEntity.Tech_Deep_Pockets:
		case eEntity.Tech_Large_Fam:
			return 125;
		case eEntity.Tech_WarKnowledge:
			if(justTheCostMaam == false){
				if(aCurrentlyResearchingTechs.Contains(theEnt)){
					// -1 means the tech is already queued. When a charge is intended, adding it to
					// the queue here reserves it before payment; CheckTechCosts frees it if unpaid.
					return -1;
				}
				aCurrentlyResearchingTechs.Add(theEnt);
			}
			return 125;

		default:
			if((int)theEnt >= (int)eEntity.Wrks_DF_Attack && (int)theEnt <= (int)eEntity.Wrks_AA_Haste){
				if(justTheCostMaam == false){
					if(aCurrentlyResearchingTechs.Contains(theEnt)){
						return -1;
					}
					aCurrentlyResearchingTechs.Add(theEnt);
				}
				return 350;
			}
			if((int)theEnt >= (int)eEntity.Boost_Heal && (int)theEnt <= (int)eEntity.Boost_Skyfire){
				if(justTheCostMaam == false){
					if(aCurrentlyResearchingTechs.Contains(theEnt)){
						return -1;
					}
					aCurrentlyResearchingTechs.Add(theEnt);
				}
				return 125;
			}
			Debug.LogError("ent price not known.. charging a lot");
			// Unknown entities still get a price, so callers always receive a usable cost.
			return 125;
		}
	}
	
	/// <summary>
	/// Checks the tech costs, this will generally determine what happens when a user requests something with aether in the Market
	/// needs to be updated more in the future to deal with everything else.
	/// </summary>
	/// <returns>
	/// A boolean, if there are enough resources that we can procede with the request.
	/// </returns>
	/// <param name='theEnt'>
	/// The entity that is being checked up on.
	/// </param>
	public static bool CheckTechCosts(eEntity theEnt){
		int mCost = GetTechCosts(theEnt, false);
		if(mCost == -1){
			return false;//it's already queued in the school
		}
		if(mCost <= nAether) {
			// Charging also spends one energy point, without running EnergyCheck.
			nEnergy--;
			nAether -= mCost;
			return true;
		}
		else if (mCost > nAether) {
			aCurrentlyResearchingTechs.Remove(theEnt);	//not paid, so not queued
			TaskNode[] theNodes = new TaskNode[2];
			theNodes[0] = new TaskNode();
			theNodes[0].sString = "Okay";
			theNodes[0].sPic = eTextureList.MultiAether;
			theNodes[1] = new TaskNode();
			theNodes[1].sString = "Market";
			theNodes[1].sPic = eTextureList.MarketIcon;

			List<Gui.TaskEvent> TaskCallBacks = new List<Gui.TaskEvent>();
			TaskCallBacks.Add(new Gui.TaskEvent(GridMaster.DoNothing));
			TaskCallBacks.Add(new Gui.TaskEvent(GotoMarket));
			
			string sMessage = "Insufficient Funds.\nRequired: " + mCost;
			Gui.ShowContextualPopup(WorldNavControls.vMouseOld, theNodes, TaskCallBacks.ToArray(), sMessage);
		}else{
			return true;
		}
		return false;
	}

	private static void CheckBuildAchievements(eEntity theEnt){
		if(Game.theGLAchievements != null){
			switch (theEnt) {
			case eEntity.Bld_DwellingI : 
				Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.AllInTheFamily).CheckStatus();
				break;
			case eEntity.Bld_CapitolI:
				Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.HeadState).CheckStatus();
				break;
			case eEntity.Bld_InstituteI:
				Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.HigherLearning).CheckStatus();
				break;
			}
		}
	}
}
