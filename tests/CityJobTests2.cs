using UnityEngine;
using Xunit;

// city jobs C8 to C14 driven from the player: taps on the HUD, on cells (their screen points) and on the popup's icons
public class CityJobTests2 : GameSession
{
	public CityJobTests2()
	{
		UnityHost.Seed(1);
		//the tutorial's popups stay away
		NewGame();
		StartCity(false);
	}

	//-- the player's side ----------------------

	//the popup's icon labelled inLabel (its first line)
	static Transform Icon(string inLabel)
	{
		foreach (Transform t in Gui.Forms[(int)Gui.eForms.Contextual].GetComponent<FormContextual>().IconsRoot)
		{
			if (t.FindChild("lbItem").GetComponent<TextMesh>().text.Split('\n')[0] == inLabel)
			{
				return t;
			}
		}
		return null;
	}

	static int Cost(string inLabel)
	{
		return int.Parse(Icon(inLabel).FindChild("lbCost").GetComponent<TextMesh>().text);
	}

	static Grid At(int x, int y)
	{
		return GridMaster.theGrid[x, y];
	}

	//-- C8 ---------------------------------------

	[Fact]
	public void HurryFinishesConstructionForGold()
	{
		BuildingClass b = Place(12, 12, eEntity.Bld_DwellingI, false);
		TapCell(12, 12);
		Assert.Contains("construction. " + (b.nActionComplete - Game.nServerTime) + " seconds left.", Popup());

		//too little gold: the price popup, still building
		Economy.nGold = 2;
		Refused("Hurry Building", "You Need: 5 Gold");
		Commands.Do("wait 1");
		Assert.False(At(12, 12).theTileData.theUnitClass.bFinishedBuilding);

		Economy.nGold = 200;
		SetEnergy(20);
		TapCell(12, 12);
		int nCost = Cost("Hurry Building");
		TapIcon("Hurry Building");
		Commands.Do("wait 2");
		Assert.True(At(12, 12).theTileData.theUnitClass.bFinishedBuilding);
		Assert.Equal(200 - nCost, Economy.nGold);
		Assert.Equal(19, Economy.nEnergy);
		Assert.Equal(100, Economy.nPopulation);
		Assert.Empty(UnityHost.Exceptions);
	}

	//the building at 12,12 set to work on inItem of its inMenu, then its popup again, hurrying for nCost
	static void Started(string inMenu, string inItem, int nCost)
	{
		TapCell(12, 12);
		TapIcon(inMenu);
		TapIcon(inItem);
		TapCell(12, 12);
		Assert.Equal(nCost, Cost("Hurry Progress"));
	}

	[Fact]
	public void HurryPaysGoldForTrainingAndAetherForResearch()
	{
		Place(12, 12, eEntity.Bld_GarrisonII);
		Economy.nAether = 400;
		Started("Research", "Infantry Damage", 175);
		Assert.Equal(50, Economy.nAether);
		Refused("Hurry Progress", "You Need: 175 Aether Crystal");
		Economy.nAether = 200;
		TapCell(12, 12);
		TapIcon("Hurry Progress");
		Commands.Do("wait 2");
		Assert.Equal(25, Economy.nAether);
		Assert.Equal(1, Economy.theUpgrades[0]);

		Started("Production", "Varian Longrifle", 20);
		Assert.Equal(160, Economy.nGold);
		TapIcon("Hurry Progress");
		Commands.Do("wait 2");
		Assert.Equal(140, Economy.nGold);
		Assert.Contains(eEntity.Unit_Longrifles, Game.mPaidArmy);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C9 ---------------------------------------

	[Fact]
	public void UpgradeRaisesBuildingsToTheTopTier()
	{
		Place(12, 12, eEntity.Bld_DwellingIV);
		Place(12, 13, eEntity.Bld_DwellingIV);
		Place(9, 9, eEntity.Bld_InstituteIV);
		((BuildingClass)At(12, 12).theTileData.theUnitClass).bUpgradeResearched[0] = true;
		Assert.Equal(800, Economy.nPopulation);
		Assert.Equal(4, Economy.nInstituteLevel);

		//a tier above the institute's: not researched yet
		Economy.nAether = 400;
		TapCell(12, 12);
		Refused("Upgrade", "You haven't researched that!");

		//too little aether: the institute stays, and stays the only one
		Economy.nAether = 10;
		TapCell(9, 9);
		TapIcon("Upgrade");
		Assert.Equal(eEntity.Bld_InstituteIV, At(9, 9).theTileData.theUnitClass.theEntity);
		Assert.Contains(eEntity.Bld_InstituteI, Economy.aUniqueBuildings.ToArray());
		TapIcon("Okay");
		Economy.nAether = 400;
		TapCell(9, 9);
		TapIcon("Upgrade");
		Assert.Equal(eEntity.Bld_InstituteV, At(9, 9).theTileData.theUnitClass.theEntity);
		Assert.Equal(150, Economy.nAether);
		Economy.nGold = 1000;
		TapCell(9, 9);
		Assert.Equal(150, Cost("Hurry Building"));
		TapIcon("Hurry Building");
		Commands.Do("wait 2");
		Assert.Equal(5, Economy.nInstituteLevel);
		Assert.Equal(5, Economy.nAllowedLevel);
		Assert.True(Economy.TechUnlocked(eEntity.Tech_Boost_Critical, 5));

		TapCell(12, 12);
		TapIcon("Upgrade");
		Assert.Equal(eEntity.Bld_DwellingV, At(12, 12).theTileData.theUnitClass.theEntity);
		TapCell(12, 12);
		TapIcon("Hurry Building");
		Commands.Do("wait 2");
		Assert.Equal(900, Economy.nPopulation);
		Assert.True(((BuildingClass)At(12, 12).theTileData.theUnitClass).bUpgradeResearched[0]);
		//the other dwelling raised too: both counted at the top tier
		Economy.nAether = 400;
		TapCell(12, 13);
		TapIcon("Upgrade");
		Assert.Equal(eEntity.Bld_DwellingV, At(12, 13).theTileData.theUnitClass.theEntity);
		Assert.Equal(2, Economy.nLevelSpecificBuildingRegistry[(int)eEntity.Bld_DwellingV]);
		TapCell(12, 12);
		Assert.Null(Icon("Upgrade"));

		//a new city from the menu: its household waits for an institute of its own again
		NewCity();
		Place(12, 12, eEntity.Bld_DwellingI);
		Economy.nAether = 400;
		TapCell(12, 12);
		Refused("Upgrade", "You haven't researched that!");
		Assert.Equal(eEntity.Bld_DwellingI, At(12, 12).theTileData.theUnitClass.theEntity);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C10 --------------------------------------

	//the first tree on the open land
	static Vector2 Tree()
	{
		for (int x = 8; x < 16; x++)
		{
			for (int y = 8; y < 16; y++)
			{
				if (At(x, y).theTileData.eSpaceType == eSpaceType.Tree)
				{
					return new Vector2(x, y);
				}
			}
		}
		return -Vector2.one;
	}

	[Fact]
	public void MoveCarriesABuildingOrATree()
	{
		Place(12, 12, eEntity.Bld_DwellingI);
		TapCell(12, 12);
		TapIcon("Move");
		Assert.StartsWith("dragged", Commands.Do("drag " + Cell(12, 12) + " " + Cell(10, 13)));
		Commands.Do("wait 1");
		Assert.Equal(eSpaceType.Free, At(12, 12).theTileData.eSpaceType);
		Assert.Equal(eEntity.Bld_DwellingI, At(10, 13).theTileData.theUnitClass.theEntity);
		Assert.Equal(GridMaster.GetPos(10, 13), At(10, 13).theGameObject.transform.position);

		//a tree dragged onto the building goes back
		Vector2 v = Tree();
		int x = (int)v.x, y = (int)v.y;
		GameObject theTree = At(x, y).theGameObject;
		TapCell(x, y);
		Assert.Contains("You can move this tree", Popup());
		TapIcon("Move");
		Commands.Do("drag " + Cell(x, y) + " " + Cell(10, 13));
		Commands.Do("wait 1");
		Assert.Same(theTree, At(x, y).theGameObject);
		Assert.Equal(GridMaster.GetPos(x, y), theTree.transform.position);
		Assert.Equal(eEntity.Bld_DwellingI, At(10, 13).theTileData.theUnitClass.theEntity);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C11 --------------------------------------

	static int Trees()
	{
		int n = 0;
		foreach (Grid g in GridMaster.theGrid)
		{
			n += g.theTileData.eSpaceType == eSpaceType.Tree ? 1 : 0;
		}
		return n;
	}

	[Fact]
	public void DemolishAsksFirstAndTreesNeedLevelThreeAndRegrow()
	{
		Place(12, 12, eEntity.Bld_DwellingI);
		SetEnergy(20);
		TapCell(12, 12);
		TapIcon("Delete");
		Assert.Equal("Are you sure?", Text("FormPrompt/lbText"));
		Commands.Do("tap FormPrompt/Bttn2");
		Assert.Equal(eSpaceType.CivBuilding, At(12, 12).theTileData.eSpaceType);
		TapCell(12, 12);
		TapIcon("Delete");
		Commands.Do("tap FormPrompt/Bttn1");
		Assert.Equal(eSpaceType.Free, At(12, 12).theTileData.eSpaceType);
		Assert.Equal(19, Economy.nEnergy);
		Assert.Equal(0, Economy.nPopulation);

		//a tree: cut from level 3 on, with its own log sound
		Vector2 v = Tree();
		int x = (int)v.x, y = (int)v.y;
		eEntity eTree = At(x, y).theTileData.theUnitClass.theEntity;
		TapCell(x, y);
		TapIcon("Requires Level 3");
		Assert.Equal(eSpaceType.Tree, At(x, y).theTileData.eSpaceType);
		Game.mLevelingData.nLevel = 3;
		TapCell(x, y);
		TapIcon("Cut Down");
		Assert.Equal(eSpaceType.Free, At(x, y).theTileData.eSpaceType);
		Assert.Contains(eTree == eEntity.Amb_Tree1 ? "eLogLight" : "eLogTree" + ((int)eTree - (int)eEntity.Amb_Tree1 + 1), UnityHost.Played);
		Assert.Equal(1, Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.SawingLogs).GrabCurrentCount);
		Assert.Equal(eEntity.Res_XP, GameObject.Find("Collectable(Clone)").GetComponent<CollectableControl>().eBonusType);

		//when the regrowth time comes a tree grows, and the next is 2 to 6 hours away
		int nTrees = Trees();
		Economy.nNextTree = Game.nServerTime;
		Commands.Do("wait 2");
		Assert.Equal(nTrees + 1, Trees());
		Assert.InRange(Economy.nNextTree - Game.nServerTime, 7200 - 2, 21600);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C12 --------------------------------------

	[Fact]
	public void ExpandBuysALockedBlockForAether()
	{
		Place(12, 12, eEntity.Bld_CapitolI);
		SetEnergy(20);
		TapCell(12, 12);
		Assert.Equal(500, Cost("Expand"));
		TapIcon("Expand");
		Assert.Equal(eOperation.Expand, WorldNavControls.theOp);
		Assert.Equal(19, Economy.nEnergy);
		TapCell(16, 12);
		Assert.Contains("You Need: 500 Aether Crystal", Popup());
		Assert.False(GridMaster.bUnLocked[4, 3]);
		TapIcon("Okay");

		Economy.nAether = 600;
		TapCell(12, 12);
		TapIcon("Expand");
		TapCell(16, 12);
		Assert.True(GridMaster.bUnLocked[4, 3]);
		Assert.True(GridMaster.CheckExpansions(19, 15));
		Assert.Equal(100, Economy.nAether);
		Assert.False(GameObject.Find("GridDimmer").transform.FindChild("Dimmer43").renderer.enabled);
		Assert.Equal(eOperation.Interact, WorldNavControls.theOp);

		//kept when the city comes back from a battle, with 31 blocks left to buy
		SaveManager.Save(SaveManager.eSaveType.SaveLocalOnly, null);
		SaveManager.bRestoreFromBattle = true;
		Application.LoadLevel("GameScene");
		Commands.Do("wait 1");
		Assert.True(GridMaster.CheckExpansions(16, 12));
		Assert.Equal(31, TerrainMaster.nUnlocksRemaining);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C13 --------------------------------------

	[Fact]
	public void EnergyEmptyBlocksAndRegrowsToALevelCap()
	{
		Game.mLevelingData.nLevel = 3;
		SetEnergy(1);
		Vector2 v = Tree();
		TapCell((int)v.x, (int)v.y);
		TapIcon("Cut Down");
		Commands.Do("wait 1");
		Assert.Equal("0", Text("FormHud/TextEnergy"));
		v = Tree();
		TapCell((int)v.x, (int)v.y);
		TapIcon("Cut Down");
		Assert.Contains("You need more energy.", Popup());
		Assert.Contains("Wait ", Popup());
		Assert.Equal(eSpaceType.Tree, At((int)v.x, (int)v.y).theTileData.eSpaceType);
		//nor a household's production, nor the capitol's Expand: the same popup, and nothing spent
		Place(14, 14, eEntity.Bld_DwellingI);
		Place(12, 12, eEntity.Bld_CapitolI);
		TapIcon("Okay");
		TapCell(14, 14);
		TapIcon("Population");
		Assert.Contains("You need more energy.", Popup());
		TapIcon("Okay");
		TapCell(12, 12);
		TapIcon("Expand");
		Assert.Contains("You need more energy.", Popup());
		Assert.NotEqual(eOperation.Expand, WorldNavControls.theOp);
		Commands.Do("wait 1");
		Assert.Equal("0", Text("FormHud/TextEnergy"));

		//a point each 150 s of server time, the first one after the wait the popup tells, up to 20 + level / 2
		Wait(Economy.nLastEnergy + Economy.nEnergyDelay - Game.nServerTime + 2);
		Assert.Equal("1", Text("FormHud/TextEnergy"));
		Economy.nEnergy = 21;
		Wait(150f);
		Assert.Equal(21, Economy.nEnergy);
		Game.mLevelingData.nLevel = 10;
		Wait(150f);
		Assert.Equal(22, Economy.nEnergy);
		Assert.Empty(UnityHost.Exceptions);
	}

	//-- C14 --------------------------------------

	[Fact]
	public void DropsAreCollectedAndXpRaisesTheLevel()
	{
		UnityHost.JavaAnswers["com.Aldaza.OpenFeint.OpenFeintActivity.isUserLoggedIn"] = a => true;
		Game.theOFPlugin = new OpenFeintPlugin("Gaslight", "key", "secret", "id", 1);
		Game.mLevelingData.nLevel = 59;
		Game.mLevelingData.nFloor = 99;
		SetEnergy(5);

		//the finished building's experience drop, tapped: level 60, half the cap (49) back, the flag, Hero
		Place(12, 12, eEntity.Bld_DwellingI);
		Commands.Do("wait 2");
		Tap("Collectable(Clone)");
		Assert.Equal(60, Game.mLevelingData.nLevel);
		Assert.Equal(1, Game.mLevelingData.nFloor);
		Assert.Equal(29, Economy.nEnergy);
		Assert.Contains("TheRedFlag/lbValue: \"LEVEL UP!\"", Commands.Show());
		Assert.Equal("60", Text("FormHud/TextXP"));
		Assert.Contains("eLevelUp", UnityHost.Played);
		Assert.Contains("java: com.Aldaza.OpenFeint.OpenFeintActivity.UnlockAchievement(1303402)", UnityHost.Logged);

		//a drop left alone pays 15 s after it falls
		Place(13, 12, eEntity.Bld_DwellingI);
		Commands.Do("wait 12");
		Assert.Equal(1, Game.mLevelingData.nFloor);
		Commands.Do("wait 4");
		Assert.Equal(3, Game.mLevelingData.nFloor);
		Assert.Empty(UnityHost.Exceptions);
	}
}
