using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// the army, battle and conquest jobs (A1-A7) as a player runs them: from "GameScene" through "Battle" and back
public class BattleJobTests : GameSession
{
	public BattleJobTests()
	{
		NewGame();
	}

	//nCount units of a kind in the paid army, then the city past its first tutorial page and its name
	static void City(eEntity inUnit, int nCount)
	{
		for (int i = 0; i < nCount; i++)
		{
			Game.mPaidArmy.Add(inUnit);
		}
		StartCity();
	}

	//the army form's skirmish (its enemies drawn after nSeed) with nCount of the first group enlisted
	static void Skirmish(int nSeed, int nCount)
	{
		Tap("FormHud/bnArmy");
		UnityHost.Seed(nSeed);
		Tap("FormArmy/BnBattle");
		Assert.True(Visible(Gui.eForms.BattlePicker));
		for (int i = 0; i < nCount; i++)
		{
			Tap("FormBattlePicker/PlayerIcon0/bnPlus");
		}
	}

	//past the tutorial's quest, when it waited behind the forms just closed
	static void PastQuest()
	{
		UnityHost.Run(1.5f);
		if (Visible(Gui.eForms.Quest))
		{
			Tap("FormQuest/BnContinue");
			UnityHost.Run(1.5f);
		}
	}

	static void Battle()
	{
		Assert.Contains("now in Loader", Tap("FormBattlePicker/BnBattle"));
		UnityHost.Run(3f);
		Assert.Equal("Battle", Application.loadedLevelName);
	}

	//taps the first living enemy (the next own unit fires at it, then the enemy answers) until a side is down;
	//each shot's damage to its target goes to mShots
	static void Fight(List<KeyValuePair<eEntity, float>> mShots)
	{
		for (int n = 0; n < 50 && FormBattle.mEnemyUnits.Exists(u => u.fHP > 0f) && FormBattle.mPlayerUnits.Exists(u => u.fHP > 0f); n++)
		{
			BattleUnit theEnemy = FormBattle.mEnemyUnits.Find(u => u.fHP > 0f);
			float fHP = theEnemy.fHP;
			TapAt(theEnemy);
			UnityHost.Run(4.1f);
			mShots.Add(new KeyValuePair<eEntity, float>(theEnemy.theEntity, fHP - theEnemy.fHP));
		}
	}

	[Fact]
	public void ArmyIsPaidByUnitOrAllAndANewDayLeavesItUnpaid()
	{
		Game.mUnpaidArmy.AddRange(new eEntity[] { eEntity.Unit_RebelSquad, eEntity.Unit_RebelSquad, eEntity.Unit_Gunship, eEntity.Unit_Gunship, eEntity.Unit_Goliath });
		City(eEntity.Unit_RebelSquad, 0);
		Tap("FormHud/bnArmy");
		Assert.Equal("(340 Gold)", Text("FormArmy/PayAllText"));
		Assert.Equal(UIButton.eState.Grey, State("FormArmy/BnBattle"));
		Tap("FormArmy/Unpaid0/bnPay");
		Assert.Equal(190, Economy.nGold);
		Assert.Equal("x1", Text("FormArmy/Unpaid0/lbUnits"));
		Assert.Equal("x1", Text("FormArmy/Paid0/lbUnits"));

		//one unit paid: the army can explore and fight
		Assert.Equal(UIButton.eState.Normal, State("FormArmy/BnExplore"));
		Assert.Equal(UIButton.eState.Normal, State("FormArmy/BnBattle"));

		//pay all runs out of gold before the Goliath
		Tap("FormArmy/BnPayAll");
		Assert.Equal(0, Economy.nGold);
		Assert.Equal("140", Text("FormArmy/Unpaid0/lbCost"));
		Assert.Equal(new List<eEntity> { eEntity.Unit_Goliath }, Game.mUnpaidArmy);
		Assert.Equal(4, Game.mPaidArmy.Count);

		//the Goliath paid on its own: nothing is left for Pay All
		Economy.nGold = 140;
		Tap("FormArmy/Unpaid0/bnPay");
		Assert.Empty(Game.mUnpaidArmy);
		Assert.Equal(UIButton.eState.Grey, State("FormArmy/BnPayAll"));
		Tap("FormArmy/bnClose");

		//saved on pause; the city continued from a save of the day before owes its upkeep again
		Commands.Do("pause");
		UnityHost.Run(1f);
		Commands.Do("resume");
		string sSave = SaveFile;
		File.WriteAllText(sSave, new Regex("time=\"(\\d+)\"").Replace(File.ReadAllText(sSave), m => "time=\"" + (long.Parse(m.Groups[1].Value) - 86400) + "\"", 1));
		Application.LoadLevel("GameScene");
		UnityHost.Run(3f);
		Assert.Empty(Game.mPaidArmy);
		Assert.Equal(5, Game.mUnpaidArmy.Count);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void SkirmishFromTheArmyFormFollowsConquestProgress()
	{
		City(eEntity.Unit_RebelSquad, 8);

		//no conquest won: an easy one, 2 or 3 light, normal or vehicle units, which one own unit can't take on
		Skirmish(1, 1);
		Assert.InRange(FormBattlePicker.nEnemyCount, 2, 3);
		Assert.All(Game.mBattles[0].mSubtasks, t => Assert.Contains(t.eEntity, new[] { eEntity.Unit_RebelSquad, eEntity.Unit_RockHound, eEntity.Unit_TunnelRat }));
		Assert.Equal(UIButton.eState.Disabled, State("FormBattlePicker/BnBattle"));
		Assert.Contains("now in GameScene", Tap("FormBattlePicker/BnBattle"));
		Tap("FormBattlePicker/bnClose");
		Assert.Empty(Game.mBattles);

		//two thirds of the conquest won: a hard one of 7 or 8, met unit for unit
		for (int i = 0; i < 20; i++)
		{
			Unlocks.eConquestBattles[i] = Unlocks.eConquestState.Completed;
		}
		Skirmish(1, 8);
		Assert.InRange(FormBattlePicker.nEnemyCount, 7, 8);
		Battle();
		Assert.Equal(FormBattlePicker.nEnemyCount, FormBattle.mEnemyUnits.Count);
		Assert.Equal(FormBattle.mEnemyUnits.Count, FormBattle.mPlayerUnits.Count);
		Assert.All(FormBattle.mPlayerUnits, u => Assert.Equal(eEntity.Unit_RebelSquad, u.theEntity));
		Assert.Equal(8 - FormBattle.mPlayerUnits.Count, Game.mPaidArmy.Count);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void PickerHiresMercenariesForGold()
	{
		Game.mUnitsAvailable4Hire.AddRange(new eEntity[] { eEntity.Unit_IronVanguard, eEntity.Unit_RebelSquad });
		City(eEntity.Unit_RebelSquad, 1);
		Skirmish(1, 1);
		int n = FormBattlePicker.nEnemyCount;
		Assert.Equal(UIButton.eState.Disabled, State("FormBattlePicker/BnBattle"));
		Tap("FormBattlePicker/bnMerc");
		Assert.Equal("$220", Text("FormMercenary/Unit0/lbUnits"));

		//a pick called off with Close leaves no receipt row behind: the next pick is on the first row
		Tap("FormMercenary/Unit1/bnPlus");
		Tap("FormMercenary/bnClose");
		Tap("FormBattlePicker/bnMerc");

		//an IronVanguard is more than the 200 gold
		Tap("FormMercenary/Unit0/bnPlus");
		Assert.Equal("+ 220", Text("FormMercenary/Reciept0"));
		Tap("FormMercenary/BnBuy");
		Assert.Equal("You can't afford that yet.\nYou Need: 220 Gold", Text("FormContextual/PosRoot/Label"));
		Tap("FormContextual/bnCancel");
		Tap("FormMercenary/Unit0/bnMinus");
		for (int i = 1; i < n; i++)
		{
			Tap("FormMercenary/Unit1/bnPlus");
		}
		Assert.Equal("$" + 30 * (n - 1), Text("FormMercenary/theTotalLb"));
		Tap("FormMercenary/BnBuy");
		Assert.True(Visible(Gui.eForms.BattlePicker));
		Assert.Equal("Mercenary Cost: " + 30 * (n - 1), Text("FormBattlePicker/MercCost"));
		Battle();
		Assert.Equal(200 - 30 * (n - 1), Economy.nGold);
		Assert.Equal(n, FormBattle.mPlayerUnits.Count);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void MercenariesDroppedWithTheirSkirmishCostNothing()
	{
		Game.mUnitsAvailable4Hire.Add(eEntity.Unit_RebelSquad);
		City(eEntity.Unit_RebelSquad, 3);
		Skirmish(1, 1);
		Tap("FormBattlePicker/bnMerc");
		Tap("FormMercenary/Unit0/bnPlus");
		Tap("FormMercenary/BnBuy");
		Assert.Equal("Mercenary Cost: 30", Text("FormBattlePicker/MercCost"));
		Tap("FormBattlePicker/bnClose");

		//the next skirmish is fought by own units only
		Skirmish(1, 3);
		Assert.Null(GameObject.Find("FormBattlePicker/MercCost"));
		Battle();
		Assert.Equal(200, Economy.nGold);
	}

	//the damage of an IronVanguard's shot (a vehicle's: x1.5 on light infantry, x0.75 on vehicles) before the 2 to 4 added
	static float Base(eEntity inTarget)
	{
		return 25f * (Entity.GetIsLightInfantryUnit(inTarget) ? 1.5f : Entity.GetIsVehicleUnit(inTarget) ? 0.75f : 1f);
	}

	[Fact]
	public void BattleIsFoughtByDragAndTapAndWonBackToTheCity()
	{
		PlayerPrefs.SetInt("TutCombat1", 1);
		City(eEntity.Unit_IronVanguard, 3);
		Skirmish(2, 3);
		Battle();
		Assert.Empty(Game.mPaidArmy);
		List<eEntity> mEnemies = FormBattle.mEnemyUnits.ConvertAll(u => u.theEntity);
		UnityHost.Seed(2);	//the rolls of a fight with a dodge and a critical

		//a drag from an own unit onto an enemy fires at it; a tap while that shot plays out is not taken
		BattleUnit theEnemy = FormBattle.mEnemyUnits[0];
		float fHP = theEnemy.fHP;
		Vector2 vFrom, vTo;
		string sWhy;
		Commands.ScreenPoint(FormBattle.mPlayerUnits[0].gameObject, out vFrom, out sWhy);
		Commands.ScreenPoint(theEnemy.gameObject, out vTo, out sWhy);
		Assert.StartsWith("dragged", Commands.Do(string.Format(CultureInfo.InvariantCulture, "drag {0},{1} {2},{3}", vFrom.x, vFrom.y, vTo.x, vTo.y)));
		int nPresses = UnityHost.Played.FindAll(s => s == "eTargetPress").Count;
		TapAt(theEnemy);
		Assert.Equal(nPresses, UnityHost.Played.FindAll(s => s == "eTargetPress").Count);
		UnityHost.Run(4.1f);
		List<KeyValuePair<eEntity, float>> mShots = new List<KeyValuePair<eEntity, float>>();
		mShots.Add(new KeyValuePair<eEntity, float>(theEnemy.theEntity, fHP - theEnemy.fHP));

		//taps till the enemy is down: every shot is dodged, hits for its effectiveness plus 2 to 4, or twice that
		Fight(mShots);
		Assert.All(mShots, k =>
		{
			float b = Base(k.Key), d = k.Value;
			Assert.True(d == 0f || (d >= b + 2f && d <= b + 4f) || (d >= 2f * (b + 2f) && d <= 2f * (b + 4f)), k.Key + " took " + d);
		});
		Assert.Contains(mShots, k => k.Value >= 2f * (Base(k.Key) + 2f));
		Assert.Contains("eBattleMiss", UnityHost.Played);
		Assert.Contains(FormBattle.mPlayerUnits, u => u.fHP < u.fMaxHP);
		Assert.Equal("Victory!", Text("FormBattle/ResultRoot/lbText"));

		//back in the city with the survivors and the skirmish's rewards (XP 4, +1 infantry, +2 vehicle)
		UnityHost.Run(8f);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Empty(Game.mBattles);
		Assert.Equal(3, Game.mPaidArmy.Count);
		PastQuest();
		Assert.Equal("Rewards from your Skirmish!", Text("FormRewards/Label"));
		int nXP = 4 + mEnemies.FindAll(Entity.GetIsInfantryUnit).Count + 2 * mEnemies.FindAll(Entity.GetIsVehicleUnit).Count;
		Assert.Contains("lbQuantity: \"" + nXP + "\"", Commands.Do("show"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void LostBattleReturnsToTheCityEmptyHanded()
	{
		PlayerPrefs.SetInt("TutCombat1", 1);
		City(eEntity.Unit_RebelSquad, 4);
		Skirmish(2, 4);
		Battle();
		Fight(new List<KeyValuePair<eEntity, float>>());
		Assert.Equal("Defeat!", Text("FormBattle/ResultRoot/lbText"));
		UnityHost.Run(8f);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Empty(Game.mBattles);
		Assert.Empty(Game.mRewards);
		Assert.Equal(4 - FormBattlePicker.nEnemyCount, Game.mPaidArmy.Count);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void BoostersCostAetherAndRefuseWhatDoesNothing()
	{
		PlayerPrefs.SetInt("TutCombat1", 1);
		for (int i = 0; i < Unlocks.bCombatBoosts.Length; i++)
		{
			Unlocks.bCombatBoosts[i] = true;
		}
		City(eEntity.Unit_IronVanguard, 3);
		Economy.nAether = 300;
		Skirmish(2, 3);
		Battle();

		//no infantry to heal: refused at no cost
		Tap("FormBattle/bnBoosters");
		Assert.Equal("300", Text("FormCombatBoosters/theAetherAmount"));
		Tap("FormCombatBoosters/Heal/bnSelect");
		Tap("FormCombatBoosters/BnBoost");
		Assert.Equal("There are no infantry units\nthat need healing!", Text("FormPrompt/lbText"));
		Tap("FormPrompt/Bttn1");

		//courage: every unit at once for one charge
		Tap("FormCombatBoosters/Courage/bnSelect");
		Tap("FormCombatBoosters/BnBoost");
		UnityHost.Run(1f);
		Assert.Equal(175, Economy.nAether);
		Assert.All(FormBattle.mPlayerUnits, u => Assert.Equal(3, u.GetDamageMult()));

		//critical: the unit tapped, once the boost is applied
		Tap("FormBattle/bnBoosters");
		Tap("FormCombatBoosters/Critical/bnSelect");
		Tap("FormCombatBoosters/BnBoost");
		UnityHost.Run(1f);
		TapAt(FormBattle.mPlayerUnits[1]);
		Assert.Equal("Apply Boost?", Text("FormContextual/PosRoot/Label"));
		TapAt(GameObject.Find("FormContextual/PosRoot/IconsRoot").transform.GetChild(0).FindChild("bnIcon"));
		Assert.Equal(50, Economy.nAether);
		Assert.Equal(6, FormBattle.mPlayerUnits[1].GetDamageMult());
		Assert.Equal(3, FormBattle.mPlayerUnits[0].GetDamageMult());

		//50 aether left: a booster picked asks to buy aether
		Tap("FormBattle/bnBoosters");
		Tap("FormCombatBoosters/Haste/bnSelect");
		Assert.Equal("No Thanks", Text("FormPrompt/Bttn2"));
		Tap("FormPrompt/Bttn2");
		Assert.False(Visible(Gui.eForms.Prompt));
		Assert.Equal(UIButton.eState.Disabled, State("FormCombatBoosters/BnBoost"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void CombatTutorialHoldsTheFieldThenGivesAFreeCritical()
	{
		City(eEntity.Unit_IronVanguard, 3);
		Skirmish(2, 3);
		Battle();
		Assert.True(Visible(Gui.eForms.CombatTutorial));
		BattleUnit theEnemy = FormBattle.mEnemyUnits[0];
		TapAt(theEnemy);
		UnityHost.Run(2f);
		Assert.Equal(theEnemy.fMaxHP, theEnemy.fHP);
		Assert.DoesNotContain("eTargetPress", UnityHost.Played);

		Tap("FormTutCombat1/bnOK");
		Assert.True(Visible(Gui.eForms.TutCombat2));
		Tap("FormTutCombat2/bnOK");
		UnityHost.Run(1f);
		Assert.All(FormBattle.mPlayerUnits, u => Assert.Equal(2, u.GetDamageMult()));
		Assert.Equal(10, Economy.nAether);
		Assert.Equal(1, PlayerPrefs.GetInt("TutCombat1"));
		Assert.Empty(UnityHost.Exceptions);
	}

	//a tap on the open map's battle n, then on its briefing's Continue; once the map is closed the picker shows
	static void Brief(int n)
	{
		TapAt(GameObject.Find("FormConquest/Pivot/BattleRoot").transform.GetChild(n).FindChild("bnBattle"));
		Assert.Equal(ConquestDictionary.GetDialog(n)[0], Text("FormNPC/Label"));
		Tap("FormNPC/bnContinue");
		Tap("FormConquest/bnClose");
		PastQuest();
		Assert.True(Visible(Gui.eForms.BattlePicker));
	}

	[Fact]
	public void ConquestBattleWonUnlocksTheNextAndItsMercenary()
	{
		for (int i = 0; i < 8; i++)
		{
			Unlocks.eConquestBattles[i] = Unlocks.eConquestState.Completed;
		}
		Unlocks.eConquestBattles[8] = Unlocks.eConquestState.Unlocked;
		PlayerPrefs.SetInt("TutCombat1", 1);
		City(eEntity.Unit_IronVanguard, 3);

		//the map pops up its 30 battles up to the open one, the won ones without their battle button
		Tap("FormHud/bnArmy");
		Tap("FormArmy/bnConquest");
		UnityHost.Run(6f);
		Transform theRoot = GameObject.Find("FormConquest/Pivot/BattleRoot").transform;
		Assert.Equal(30, theRoot.childCount);
		for (int i = 0; i < 30; i++)
		{
			Assert.Equal(i <= 8, theRoot.GetChild(i).gameObject.active);
			Assert.Equal(i == 8, theRoot.GetChild(i).FindChild("bnBattle").gameObject.active);
		}

		//a briefing called off at the picker drops its battle
		Brief(8);
		Tap("FormBattlePicker/bnClose");
		Assert.Empty(Game.mBattles);

		//the mercenaries' ark: two CSA Pirates and a RebelSquad, on the map the HUD's Map button opens
		Tap("FormHud/bnMap");
		UnityHost.Run(2f);
		Assert.True(Visible(Gui.eForms.Conquest));
		Brief(8);
		for (int i = 0; i < 3; i++)
		{
			Tap("FormBattlePicker/PlayerIcon0/bnPlus");
		}
		Battle();
		Assert.Equal(2, FormBattle.mEnemyUnits.FindAll(u => u.theEntity == eEntity.Unit_CSAPirates).Count);
		Fight(new List<KeyValuePair<eEntity, float>>());
		Assert.Equal("Victory!", Text("FormBattle/ResultRoot/lbText"));

		//won: the next battle opens, the pirates are for hire, the conquest's rewards show
		UnityHost.Run(8f);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(Unlocks.eConquestState.Completed, Unlocks.eConquestBattles[8]);
		Assert.Equal(Unlocks.eConquestState.Unlocked, Unlocks.eConquestBattles[9]);
		Assert.Equal(Unlocks.eConquestState.Locked, Unlocks.eConquestBattles[10]);
		Assert.Contains(eEntity.Unit_CSAPirates, Game.mUnitsAvailable4Hire);
		Assert.Equal(3, Game.mPaidArmy.Count);
		PastQuest();
		Assert.Equal("Conquest won!\nHere are your rewards:", Text("FormRewards/Label"));
		Assert.Empty(UnityHost.Exceptions);
	}
}
