using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// the market, currency and saving jobs (K1-K4, S1, S2) driven by the player's commands, against the server stand-in
public class MarketSaveJobTests : GameSession
{
	public MarketSaveJobTests()
	{
		UnityHost.Seed(1);
		Game.nLastSavePlayTime = 0;
		SaveManager.bRestoreFromBattle = false;
		FormMarket.theAllMarketArray = null;
	}

	static bool Shown(string inPath)
	{
		bool bActive;
		Commands.Find(inPath, out bActive);
		return bActive;
	}

	string ServerSave()
	{
		return File.ReadAllText(SaveFile);
	}

	//a household bought in the market's civilian page and placed in the middle of the screen
	static void PlaceHousehold()
	{
		Tap("FormHud/bnMarket");
		Commands.Do("wait 1");
		Tap("FormMarket/bnCivilian");
		Assert.Equal("Household", Text("FormMarket/Slot1/lbDescription"));
		Tap("FormMarket/Slot1");
		Assert.False(Shown("FormMarket"));
		Commands.Do("tap 240,160");
		Commands.Do("wait 1");
		Assert.Equal(1, Economy.nLevelSpecificBuildingRegistry[(int)eEntity.Bld_DwellingI]);
		Tap("FormQuest/BnClose");
	}

	[Fact]
	public void MarketListsPagesAndCategoriesAndBuys()
	{
		NewCity();
		Tap("FormHud/bnMarket");
		Commands.Do("wait 1");
		//the server's items after the Tapjoy entry, 8 to a page
		int nPages = (FormMarket.theAllMarketArray.Length + 1 + 7) / 8;
		Assert.True(nPages >= 2);
		Assert.Equal("Page: 1 of " + nPages, Text("FormMarket/theText"));
		Assert.Equal("Free!!", Text("FormMarket/Slot1/lbDescription"));
		Assert.Equal("10 Aether", Text("FormMarket/Slot2/lbDollar"));
		Assert.Equal("$1.99", Text("FormMarket/Slot7/lbDollar"));
		Tap("FormMarket/theRightArrow");
		Assert.Equal("Page: 2 of " + nPages, Text("FormMarket/theText"));
		Assert.Equal("Household", Text("FormMarket/Slot1/lbDescription"));
		Assert.True(Shown("FormMarket/theLeftArrow"));
		Tap("FormMarket/bnMilitary");
		Assert.Equal("Page: 1 of 1", Text("FormMarket/theText"));
		Assert.Equal("Quarters", Text("FormMarket/Slot1/lbDescription"));
		Assert.Equal("Airfield", Text("FormMarket/Slot3/lbDescription"));
		//each building the build menu offers, at its prefab's price
		foreach (eEntity e in new[] { eEntity.Bld_DwellingI, eEntity.Bld_MillI, eEntity.Bld_MarketI, eEntity.Bld_InstituteI, eEntity.Bld_Archives, eEntity.Bld_CapitolI, eEntity.Bld_GarrisonI, eEntity.Bld_WorkshopI, eEntity.Bld_AirfieldI })
		{
			Assert.Equal(((GameObject)Resources.Load(GridMaster.GetResPath(e))).GetComponent<BuildingClass>().resourceCost, System.Array.Find(FormMarket.theAllMarketArray, m => m.eEntity == e)?.fCost);
		}
		Tap("FormMarket/bnClose");

		//a building for 5 aether, placed on the grid (energy 20 -> 19)
		PlaceHousehold();
		Assert.Equal(5, Economy.nAether);

		//50 aether for 150 experience is more than the 5 held: the popup says so and nothing is spent
		Tap("FormHud/bnMarket");
		Commands.Do("wait 1");
		Tap("FormMarket/bnResources");
		Assert.Equal("Experience", Text("FormMarket/Slot5/lbDescription"));
		Tap("FormMarket/Slot5");
		Assert.Contains("You can't afford that yet", Text("FormContextual/PosRoot/Label"));
		Assert.Equal(5, Economy.nAether);
		Assert.Equal(1, Game.mLevelingData.nLevel);
		Tap("FormContextual/bnCancel");

		//with 55 aether it is bought as experience: one level at the ceiling of 100, the other 50 carried over
		Economy.nAether = 55;
		int nFloor = Game.mLevelingData.nFloor;
		Tap("FormMarket/Slot5");
		Assert.Equal(5, Economy.nAether);
		Assert.Equal(2, Game.mLevelingData.nLevel);
		Assert.Equal(nFloor + 50, Game.mLevelingData.nFloor);

		//an energy refill for 5 aether tops energy up to its cap, not past it
		SetEnergy(19);
		Tap("FormMarket/Slot3");
		Assert.Equal(0, Economy.nAether);
		Assert.Equal(Economy.GetMaxEnergy(ref Game.mLevelingData), Economy.nEnergy);
		Commands.Do("wait 1");
		Assert.Equal("0", Text("FormMarket/AetherTotalText"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void InAppPurchaseCreditsOnlyOnThePaidReply()
	{
		NewCity();
		Tap("FormHud/bnMarket");
		Commands.Do("wait 1");
		Tap("FormMarket/bnResources");

		//energy is full: the heart container is refused before billing is asked
		Assert.Equal("Heart Container", Text("FormMarket/Slot8/lbDescription"));
		Tap("FormMarket/Slot8");
		Assert.Contains("You have full energy", Text("FormContextual/PosRoot/Label"));
		Tap("FormContextual/bnCancel");
		Assert.DoesNotContain(UnityHost.Logged, s => s.Contains("InitPurchase"));

		//the billing stand-in answers nothing: no aether
		Tap("FormMarket/Slot6");
		Assert.Contains(UnityHost.Logged, s => s.Contains("IAPActivity.InitPurchase(aether_125)"));
		Commands.Do("wait 2");
		Assert.Equal(10, Economy.nAether);

		//the test's own paid reply, as the Java side sends it: credited once and saved to the server
		GameObject.Find("IAPManager").SendMessage("CheckPurchaseListen", "aether_125");
		GameObject.Find("IAPManager").SendMessage("CheckPurchaseListen", "aether_125");
		Commands.Do("wait 1");
		Assert.Equal(135, Economy.nAether);
		Assert.Contains("aether=\"135\"", ServerSave());
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void ExchangeTurnsAetherIntoGold()
	{
		NewCity();
		Tap("FormHud/bnExchange");

		//nothing chosen: the exchange does nothing and the form stays
		Tap("FormExchange/BnExchange");
		Assert.True(Shown("FormExchange"));
		Assert.Equal(10, Economy.nAether);

		Tap("FormExchange/bnGold");
		Tap("FormExchange/bnGold");
		Tap("FormExchange/bnGold");
		Tap("FormExchange/bnMinus");
		Assert.Equal("-2", Text("FormExchange/TextAmountAether"));
		Assert.Equal("60", Text("FormExchange/TextAmountGold"));
		Tap("FormExchange/BnExchange");
		Assert.False(Shown("FormExchange"));
		Assert.Equal(8, Economy.nAether);
		Assert.Equal(260, Economy.nGold);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TapjoyOffersPointsAndServerAether()
	{
		NewCity();

		//aether credited on the server for this game arrives when the market opens
		Credit(25);
		Tap("FormHud/bnMarket");
		Commands.Do("wait 1");
		Assert.Equal(35, Economy.nAether);
		Assert.Contains("Tapjoy Alliance", Text("FormContextual/PosRoot/Label"));
		Tap("FormContextual/bnCancel");

		//the market's free-aether entry opens the offer wall
		Tap("FormMarket/Slot1");
		Assert.Contains(UnityHost.Logged, s => s.Contains("TapJoyActivity.ShowOffers()"));
		Tap("FormMarket/bnClose");

		//back in the main menu the Tapjoy panel spends the points the Java side reports
		Tap("FormHud/bnOptions");
		Tap("FormIngameOptions/bnLogOut");
		Commands.Do("wait 2");
		GameObject.Find("TapJoyPlugInManager").SendMessage("CheckTapPointsListen", "150");
		Tap("FormMain/Tapjoy");
		Commands.Do("wait 2");
		Assert.True(Shown("FormTapjoy"));
		Assert.Equal("Tapjoy: 150", Text("FormTapjoy/TextTapjoy"));

		//240 points for 24 aether is more than 150: that button is off and sends nothing
		Tap("FormTapjoy/Buy24");
		Assert.DoesNotContain(UnityHost.Logged, s => s.Contains("SpendTapPoints"));
		Tap("FormTapjoy/Buy10");
		Assert.Contains(UnityHost.Logged, s => s.Contains("TapJoyActivity.SpendTapPoints(100)"));
		GameObject.Find("TapJoyPlugInManager").SendMessage("CheckTapPointsListen", "50");
		Assert.Equal(45, Economy.nAether);
		Assert.Contains(UnityHost.Logged, s => s.Contains("TapJoyActivity.GetTapPoints()"));
		GameObject.Find("TapJoyPlugInManager").SendMessage("CheckTapPointsListen", "50");
		Assert.Equal("Tapjoy: 50", Text("FormTapjoy/TextTapjoy"));
		Assert.Equal(UIButton.eState.Disabled, State("FormTapjoy/Buy10"));
		Assert.Equal(UIButton.eState.Normal, State("FormTapjoy/Buy1"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void SaveOnPauseAndContinueCatchesUp()
	{
		NewCity();
		PlaceHousehold();
		Game.mPaidArmy.Add(eEntity.Unit_RebelSquad);
		Game.mPaidArmy.Add(eEntity.Unit_RebelSquad);
		Economy.nEnergy = 5;
		Commands.Do("wait 10");
		Commands.Do("pause");
		Commands.Do("resume");

		//the pause saved the play time and the household still under way
		string sSave = ServerSave();
		Assert.True(int.Parse(Regex.Match(sSave, "playTime=\"(\\d+)\"").Groups[1].Value) >= 10);
		Assert.Matches("entity=\"Household 1\"[^\n]* isBuilt=\"0\"", sSave);
		Assert.Equal(sSave, PlayerPrefs.GetString("save"));

		//saved a day ago, as the server keeps it
		int nTime = int.Parse(Regex.Match(sSave, " time=\"(\\d+)\"").Groups[1].Value);
		int nLastEnergy = int.Parse(Regex.Match(sSave, "lastEnergy=\"(\\d+)\"").Groups[1].Value);
		sSave = sSave.Replace(" time=\"" + nTime + "\"", " time=\"" + (nTime - 86400) + "\"").Replace("lastEnergy=\"" + nLastEnergy + "\"", "lastEnergy=\"" + (nLastEnergy - 86400) + "\"");
		File.WriteAllText(SaveFile, sSave);

		//Continue from the main menu, the other faction picked and the picker closed: the Loader, then the
		//city from the server
		Boot();
		Tap("FormMain/New");
		Tap("FormFaction/Underground");
		Tap("FormFaction/Close");
		Tap("FormMain/Continue");
		Commands.Do("wait 3");
		Assert.Equal("GameScene", Application.loadedLevelName);
		//energy regrown over the day up to its cap, the paid army unpaid on the new day
		Assert.Equal(Economy.GetMaxEnergy(ref Game.mLevelingData), Economy.nEnergy);
		Assert.Empty(Game.mPaidArmy);
		Assert.Equal(2, Game.mUnpaidArmy.Count);
		Assert.False(Shown("FormNPC"));

		//the household comes back unfinished, is finished on time, and the tutorial's next step follows
		Assert.Equal(1, Economy.nLevelSpecificBuildingRegistry[(int)eEntity.Bld_DwellingI]);
		Assert.Equal(0, Economy.nPopulation);
		//the game's clock ran ahead of the server's in the first session: wait out the difference too
		for (int i = 0; i < 120 && Economy.nPopulation == 0; i++)
		{
			Commands.Do("wait 1");
		}
		Assert.Equal(100, Economy.nPopulation);
		Commands.Do("wait 2");
		Tap("FormRewards/bnContinue");
		Commands.Do("wait 2");
		Tap("FormQuest/BnClose");
		Commands.Do("wait 2");
		Assert.Contains(Game.mIcons, t => t.sTaskName == "Battle Tutorial 00");
		//the save's own faction script goes on
		Economy.nGold = 500;
		Commands.Do("wait 2");
		Assert.Equal("The treasury is full.\nSpend gold in the Market.", Text("FormNPC/Label"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void LogOutOfflineRetriesTheSave()
	{
		NewCity();
		//a level-20 city (energy cap 30) holding 28 energy, above the level-1 cap of 20
		Game.mLevelingData.nLevel = 20;
		SetEnergy(28);
		Tap("FormHud/bnOptions");
		Commands.Do("offline");
		Tap("FormIngameOptions/bnLogOut");
		Assert.Contains("Unable to save", Text("FormPrompt/lbText"));

		//Retry while still offline asks again; once online it saves and goes to the main menu
		Tap("FormPrompt/Bttn1");
		Assert.True(Shown("FormPrompt"));
		Assert.Equal("GameScene", Application.loadedLevelName);
		Economy.nGold = 321;
		Commands.Do("online");
		Tap("FormPrompt/Bttn1");
		Commands.Do("wait 2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("gold=\"321\"", ServerSave());

		//Continue after a fresh start: the saved level's cap keeps the 28 energy
		Boot();
		Tap("FormMain/Continue");
		Commands.Do("wait 3");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(20, Game.mLevelingData.nLevel);
		Assert.Equal(28, Economy.nEnergy);
		Assert.Empty(UnityHost.Exceptions);
	}
}
