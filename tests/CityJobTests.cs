using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

// city jobs C1 to C7 driven from the player: the HUD and market buttons, cells at their screen points, the popup's icons
// by their labels
public class CityJobTests : GameSession
{
	public CityJobTests()
	{
		UnityHost.Seed(7);
		NewGame();
		StartCity();
	}

	//-- the player's side ----------------------

	static void Do(params string[] inLines)
	{
		foreach (string s in inLines)
		{
			Assert.DoesNotContain("can't", Commands.Do(s));
		}
	}

	static void TapOn(UnitBaseClass b)
	{
		TapCell((int)b.theGridLocation.x, (int)b.theGridLocation.y);
	}

	//the Build button's market page, the building named so, then the cell
	static void Buy(string inName, int x, int y)
	{
		Do("tap FormHud/bnBuild", "wait 1.5", "tap FormMarket/" + inName);
		if (WorldNavControls.theOp == eOperation.Build)
		{
			TapCell(x, y);
		}
	}

	//the free spot nearest the screen's middle for a building of that size
	static Vector2 Free(int inSize)
	{
		Vector2 vBest = new Vector2(99f, 99f);
		for (int x = 8; x < 15; x++)
		{
			for (int y = 8; y < 15; y++)
			{
				if ((inSize == 1 ? GridMaster.Check(x, y) : GridMaster.Check2by2(x, y)) && Mathf.Abs(x - 11) + Mathf.Abs(y - 11) < Mathf.Abs(vBest.x - 11) + Mathf.Abs(vBest.y - 11))
				{
					vBest = new Vector2(x, y);
				}
			}
		}
		return vBest;
	}

	//setup only: the building at the free spot nearest the screen's middle, finished when its build time is over
	static BuildingClass Place(eEntity inEntity)
	{
		Vector2 v = Free(((GameObject)Resources.Load(GridMaster.GetResPath(inEntity))).GetComponent<BuildingClass>().sizeOnBoard);
		BuildingClass b = Place((int)v.x, (int)v.y, inEntity, false);
		Later(b.nBuildTime + 1);
		return b;
	}

	//the player away for a while: the server's clock moves on to the game's time (waits run faster than real
	//time) plus inSeconds, and the game reads it when it comes back
	static void Later(int inSeconds)
	{
		int nAhead;
		using (HttpClient c = new HttpClient())
		{
			nAhead = Game.nServerTime + inSeconds - int.Parse(c.GetStringAsync(Game.sServerURL + "GetTime.php").Result);
		}
		Post("clock", new Dictionary<string, string> { { "seconds", nAhead.ToString() } });
		Do("pause", "resume", "wait 1");
	}

	static int Trees()
	{
		int n = 0;
		for (int x = 0; x < GridMaster.width; x++)
		{
			for (int y = 0; y < GridMaster.height; y++)
			{
				if (GridMaster.theGrid[x, y].theGameObject && GridMaster.theGrid[x, y].theGameObject.GetComponent<Tree>())
				{
					Assert.False(GridMaster.Disallowed(x, y));
					Assert.False(x >= 11 && x < 15 && y >= 11 && y < 15);
					n++;
				}
			}
		}
		return n;
	}

	//-- C1 ---------------------------------------

	[Fact]
	public void CityStartsWithTreesAndFourOpenBlocksAndKeepsThemAfterABattle()
	{
		//the HUD's values, and the XP dropdown's range
		Assert.Equal(Economy.nEnergy.ToString(), Text("FormHud/TextEnergy"));
		Assert.Equal(Economy.nGold.ToString(), Text("FormHud/TextGold"));
		Assert.Equal(Economy.nAether.ToString(), Text("FormHud/TextAether"));
		Assert.Equal(Economy.nPopulation.ToString(), Text("FormHud/TextPopulation"));
		Assert.Equal(Game.mLevelingData.nLevel.ToString(), Text("FormHud/TextXP"));
		Tap("FormHud/XP");
		Assert.Equal(Game.mLevelingData.nFloor + " / " + Game.mLevelingData.nCeiling, Text("FormHud/XPDropdown/XPDropdownText"));

		int nTrees = Trees();
		Assert.InRange(nTrees, 20, 60);
		for (int x = 0; x < 6; x++)
		{
			for (int y = 0; y < 6; y++)
			{
				bool bOpen = x >= 2 && x < 4 && y >= 2 && y < 4;
				Assert.Equal(bOpen, GridMaster.bUnLocked[x, y]);
				Assert.Equal(!bOpen, TerrainMaster.TheChildz[x, y].GetComponent<MeshRenderer>().enabled);
			}
		}

		//back from a battle: the city comes from the local save; Economy starts before the grid is filled
		SaveManager.Save(SaveManager.eSaveType.SaveLocalOnly, null);
		SaveManager.bRestoreFromBattle = true;
		Application.LoadLevel("GameScene");
		Do("wait 1");
		Assert.Equal(nTrees, Trees());
		int nCounted = 0;
		for (eEntity e = eEntity.Amb_Tree1; e <= eEntity.Amb_Tree8; e++)
		{
			nCounted += Economy.nLevelSpecificBuildingRegistry[(int)e];
		}
		Assert.Equal(nTrees, nCounted);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C2 ---------------------------------------

	[Fact]
	public void CameraPansAndPinchZoomsAndATapPicksACell()
	{
		TapCell(12, 9);
		Assert.Equal(new Vector2(12, 9), GridMaster.lastClick);
		Assert.True(GameObject.Find("Cursor").active);
		//a locked cell is not taken
		TapCell(7, 12);
		Assert.Equal(new Vector2(12, 9), GridMaster.lastClick);
		//a house's popup opened and closed: the last cell tapped
		BuildingClass theHouse = Place(eEntity.Bld_DwellingI);
		TapOn(theHouse);
		TapIcon("Research");
		TapIcon("Okay");

		Transform theCam = Camera.main.transform;
		Vector3 vStart = theCam.position;
		Do("drag 240,160 340,160", "wait 1");
		Assert.True(theCam.position.x < vStart.x - 20f && theCam.position.z > vStart.z + 20f);
		Assert.Equal(vStart.y, theCam.position.y);

		//fingers together zoom out to the limit, apart zoom in
		Do("drag pinch 240,160 200 60");
		Assert.Equal(75f, Camera.main.orthographicSize);
		Do("drag pinch 240,160 60 150");
		Assert.Equal(45f, Camera.main.orthographicSize, 1);

		//panned to the far side, a tap past the ground's edge picks no cell: the house's popup stays shut
		Do("drag 140,160 440,160", "wait 1", "drag 140,160 440,160", "wait 1", "drag 140,160 440,160", "wait 1");
		Tap("20,300");
		UnityHost.Run(0.1f);
		Assert.Equal(string.Empty, Popup());
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C3 ---------------------------------------

	[Fact]
	public void BuildFromTheMarketChecksAndFinishesInItsTime()
	{
		//the institute needs more people
		Economy.nAether = 60;
		SetEnergy(20);
		Vector2 v = Free(2);
		Buy("Institute", (int)v.x, (int)v.y);
		Assert.Contains("You don't have enough people yet.\nYou Need: 100", Popup());
		TapIcon("Okay");

		//a household on a locked cell is not built; on open land it costs 5 aether and an energy
		Buy("Household", 7, 12);
		Assert.Equal(eOperation.Build, WorldNavControls.theOp);
		v = Free(1);
		TapCell((int)v.x, (int)v.y);
		Grid theCell = GridMaster.theGrid[(int)v.x, (int)v.y];
		Assert.Equal(eSpaceType.Free, GridMaster.theGrid[7, 12].theTileData.eSpaceType);
		Assert.Equal(eEntity.Bld_DwellingI, theCell.theTileData.theUnitClass.theEntity);
		Assert.Equal(55, Economy.nAether);
		Assert.Equal(19, Economy.nEnergy);

		//done after its 30 seconds: housing, and 2 XP once the drop is collected
		Later(25);
		Assert.False(theCell.theTileData.theUnitClass.bFinishedBuilding);
		Later(6);
		Assert.True(theCell.theTileData.theUnitClass.bFinishedBuilding);
		Assert.Equal(100, Economy.nPopulation);
		Wait(16);
		Assert.Equal(2, Game.mLevelingData.nFloor);

		//the institute now, then a second one: unique
		v = Free(2);
		Buy("Institute", (int)v.x, (int)v.y);
		Assert.Equal(eEntity.Bld_InstituteI, GridMaster.theGrid[(int)v.x + 1, (int)v.y + 1].theTileData.theUnitClass.theEntity);
		Assert.Equal(40, Economy.nAether);
		Buy("Institute", 0, 0);
		Assert.Contains("You can only\nhave one of those.", Popup());
		Assert.Equal(40, Economy.nAether);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void LevelTwoOpensTheBuildMenuWithItsPrices()
	{
		//level 2 (setup): its tutorial's tap also ends the Build highlight, whose quest shows first
		Game.mLevelingData.nLevel = 2;
		Do("wait 2.5");
		Assert.StartsWith("You reached level 2!", Text("FormNPC/Label"));
		Do("tap FormNPC/bnContinue", "wait 1.5", "tap FormQuest/BnContinue", "wait 1.5");
		Assert.True(Visible(Gui.eForms.HudBuild));
		int nCost = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_MillI))).GetComponent<BuildingClass>().resourceCost;
		Assert.Equal(nCost.ToString(), Text("FormHudBuild/bnMill/lbPrice"));

		//the mill picked, then its cell: the menu's task is done
		TaskNode theTask = TaskManager.GetGuiTask(eEntity.Gui_HudBuild);
		int nAether = Economy.nAether;
		Do("tap FormHudBuild/bnMill", "wait 0.5");
		Assert.Equal(eOperation.Build, WorldNavControls.theOp);
		Vector2 v = Free(1);
		TapCell((int)v.x, (int)v.y);
		Assert.Equal(eEntity.Bld_MillI, GridMaster.theGrid[(int)v.x, (int)v.y].theTileData.theUnitClass.theEntity);
		Assert.Equal(nAether - nCost, Economy.nAether);
		Assert.True(theTask.completed);
		Assert.False(Visible(Gui.eForms.HudBuild));
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C4 ---------------------------------------

	[Fact]
	public void TappingABuildingShowsItsMenuAndTheTappedIconActs()
	{
		BuildingClass theHouse = Place(eEntity.Bld_DwellingI);
		TapOn(theHouse);
		Assert.Equal("What do you\nwant to produce? | Population | Move | Upgrade | Delete | Research", Popup());
		TapIcon("Research");
		Assert.StartsWith("Available research: | Not unlocked yet | Not unlocked yet | Okay", Popup());
		TapIcon("Okay");
		Assert.Equal(string.Empty, Popup());

		//a busy market counts down its day of tourism, in hours, minutes and seconds
		BuildingClass theMarket = Place(eEntity.Bld_MarketI);
		TapOn(theMarket);
		TapIcon("Encourage Tourism");
		Later(79170);
		TapOn(theMarket);
		Assert.Matches("^This building is\nstill busy\\. 2h [0-9]+ seconds left\\. \\| Okay \\| Move \\| Upgrade \\| Delete$", Popup());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Theory]
	[InlineData(5400, "1h 30 minutes")]
	[InlineData(3660, "1h 60 seconds")]
	public void CountdownTextKeepsItsHours(int nSeconds, string sText)
	{
		Assert.Equal(sText, CivBuildingActions.GetFormattedTime(nSeconds));
	}

	//-- C5 ---------------------------------------

	[Fact]
	public void CivicBuildingsProduceAndTheArchivesTax()
	{
		BuildingClass theMill = Place(eEntity.Bld_MillI);
		TapOn(theMill);
		TapIcon("Production");
		Assert.Equal("What do you\nwant to produce? | Wheat\n5 minutes | Corn\n20 minutes", Popup());
		TapIcon("Wheat");
		int nEnergy = Economy.nEnergy;
		Later(301);

		//no energy left: nothing is collected
		SetEnergy(0);
		TapOn(theMill);
		Assert.StartsWith("You need more energy.", Popup());
		TapIcon("Okay");
		SetEnergy(nEnergy);
		int nGold = Economy.nGold;
		TapOn(theMill);
		Assert.Equal(nEnergy - 1, Economy.nEnergy);
		Assert.Contains(Game.mActions, a => a.eActionVerb == eVerb.Collect && a.eActionEntity == eEntity.Harvest_Wheat);
		Wait(16);
		Assert.Equal(nGold + 35, Economy.nGold);

		//the household's people
		BuildingClass theHouse = Place(eEntity.Bld_DwellingI);
		TapOn(theHouse);
		TapIcon("Population");
		Later(301);
		TapOn(theHouse);
		Wait(16);
		Assert.Equal(100 + 10, Economy.nPopulation);

		//the archives start taxing by themselves and start again on each collection
		BuildingClass theArchives = Place(eEntity.Bld_Archives);
		Assert.Equal(eEntity.Res_Gold, theArchives.eDoingThisNow);
		Later(2);
		nGold = Economy.nGold;
		TapOn(theArchives);
		Wait(16);
		Assert.Equal(nGold + 50, Economy.nGold);
		Assert.Equal(eEntity.Res_Gold, theArchives.eDoingThisNow);
		Assert.False(theArchives.bWaitingForAction);

		//the icons borrowed from trees leave no tree behind: each tree clone stands on the grid
		List<GameObject> mOnGrid = new List<GameObject>();
		foreach (Grid g in GridMaster.theGrid)
		{
			mOnGrid.Add(g.theGameObject);
		}
		Assert.DoesNotContain(UnityHost.AllGameObjects(), go => go.name == "Tree1(Clone)" && !mOnGrid.Contains(go));
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C6 ---------------------------------------

	[Fact]
	public void TheGarrisonTrainsUnitsForGold()
	{
		BuildingClass theGarrison = Place(eEntity.Bld_GarrisonI);
		Assert.Contains(eEntity.Unit_Longrifles, Game.mUnitsAvailable4Hire);
		Economy.nGold = 30;
		TapOn(theGarrison);
		Assert.StartsWith("Which unit do\nyou want to train? | Varian Longrifle | Move", Popup());
		Refused("Varian Longrifle", "You can't afford that yet.\nYou Need: 40 Gold");

		Economy.nGold = 100;
		int nArmy = Game.mPaidArmy.Count;
		TapOn(theGarrison);
		TapIcon("Varian Longrifle");
		Assert.Equal(60, Economy.nGold);
		Assert.Equal(eEntity.Unit_Longrifles, theGarrison.eDoingThisNow);
		Later(31);
		Assert.Equal(nArmy + 1, Game.mPaidArmy.Count);
		Assert.Equal(eEntity.Unit_Longrifles, Game.mPaidArmy[nArmy]);
		Assert.Equal(eEntity.None, theGarrison.eDoingThisNow);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C7 ---------------------------------------

	[Fact]
	public void ResearchAtTheInstituteAndTheGarrison()
	{
		//civic: a combat boost, first without the aether for it
		BuildingClass theInstitute = Place(eEntity.Bld_InstituteI);
		Economy.nAether = 100;
		TapOn(theInstitute);
		TapIcon("Research");
		Assert.Equal("Available research: | Not unlocked yet | Heal | Not unlocked yet | Not unlocked yet | Not unlocked yet | Not unlocked yet | Okay", Popup());
		Refused("Heal", "Insufficient Funds.\nRequired: 125");
		Economy.nAether = 200;
		TapOn(theInstitute);
		TapIcon("Research");
		TapIcon("Heal");
		Assert.Equal(75, Economy.nAether);
		Assert.Equal(eEntity.Tech_Boost_Heal, theInstitute.eDoingThisNow);
		Later(3601);
		Assert.True(Unlocks.bCombatBoosts[0]);

		//military: a levelled upgrade of the whole army
		BuildingClass theGarrison = Place(eEntity.Bld_GarrisonII);
		Economy.nAether = 400;
		TapOn(theGarrison);
		TapIcon("Research");
		TapIcon("Infantry Damage");
		Assert.Equal(50, Economy.nAether);
		Later(8 * 3600 + 1);
		Assert.Equal(1, Economy.theUpgrades[0]);
		TapOn(theGarrison);
		TapIcon("Research");
		Assert.StartsWith("Available research: | Not unlocked yet | Infantry Health\nLevel 1", Popup());
		TapIcon("Okay");

		//the step to level 3, the last one offered (at a level 5 garrison), counts for Harder Better
		BuildingClass theTop = Place(eEntity.Bld_GarrisonV);
		Economy.theUpgrades[0] = 2;
		Economy.nAether = 400;
		TapOn(theTop);
		TapIcon("Research");
		TapIcon("Infantry Damage");
		Later(8 * 3600 + 1);
		Assert.Equal(1, Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.HarderBetter).GrabCurrentCount);
		TapOn(theTop);
		TapIcon("Research");
		Assert.StartsWith("Available research: | Researched | Infantry Health\nLevel 1", Popup());
		Assert.Empty(UnityHost.Exceptions);
	}
}
