using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// the tasks, quests and achievements (jobs T1 to T3) played from a new game, against the server stand-in
public class TaskJobTests : GameSession
{
	public TaskJobTests()
	{
		UnityHost.Seed(1);
		QuestTracker.state = 0;
		QuestTracker.primaryTimer = QuestTracker.ancillaryTimer = 0f;
		Game.theGLAchievements = new GL_Achievements();
	}

	//the player's commands, each carried out
	static void Play(params string[] inLines)
	{
		foreach (string s in inLines)
		{
			string sAnswer = Commands.Do(s);
			Assert.False(sAnswer.StartsWith("can't"), s + ": " + sAnswer);
		}
	}

	//the tutorial's first steps after the city's name: Build and a household placed mid-screen and finished
	static void FirstHousehold()
	{
		Play("tap FormHud/bnBuild", "wait 1", "tap FormMarket/Slot1", "wait 1.5", "tap FormQuest/BnContinue", "tap 240,160", "wait 32");
	}

	[Fact]
	public void TutorialRunsItsDialogsQuestsAndRewards()
	{
		NewCity(false);
		Assert.Contains("Welcome, Governor!", Text("FormNPC/Label"));
		Play("tap FormNPC/bnContinue", "wait 1.5");
		Assert.True(Visible(Gui.eForms.CityName));
		Play("tap FormCityName/bnApply", "wait 1.5");
		Assert.Equal("Tap Build to see what you can build.", Text("FormHighlight/TextRoot/Text"));
		//Build ends the highlight step: its completion queues the household quest, shown once the market closes
		Play("tap FormHud/bnBuild", "wait 1");
		Assert.False(Visible(Gui.eForms.Highlight));
		Play("tap FormMarket/Slot1", "wait 1.5");
		Assert.Equal("Place a Household", Text("FormQuest/Task0/lbMessage"));
		Assert.Contains(Game.mTaskLog, t => t.sTaskName == "Battle Tutorial 00");
		Play("tap FormQuest/BnContinue", "tap 240,160", "wait 32");

		//built: the quest's rewards, then the next quest in the chain (with this seed, the random quest they start is a household)
		Assert.Equal("Quest Completed!\nHere are your rewards:", Text("FormRewards/Label"));
		UnityHost.Seed(8);
		Play("tap FormRewards/bnContinue", "wait 1.5");
		Assert.Equal("Build a Mill", Text("FormQuest/Task0/lbMessage"));
		int nGold = Economy.nGold;
		Play("tap FormQuest/BnContinue", "wait 16");
		Assert.Equal(nGold + 100, Economy.nGold);
		//the battle tutorial waited for a population of 10: now it is an icon
		Assert.DoesNotContain(Game.mTaskLog, t => t.sTaskName == "Battle Tutorial 00");
		Assert.Contains(Game.mIcons, t => t.sTaskName == "Battle Tutorial 00");

		//a mill hurried, its wheat grown and harvested: the rewards, then the quest just queued, not a random one before it
		Play("tap FormHud/bnBuild", "wait 1", "tap FormMarket/Slot2", "wait 1.5", "tap 200,160", "wait 2", "tap 200,160", "wait 1",
			"tap FormContextual/Hurry Building", "wait 2", "tap 200,160", "wait 1", "tap FormContextual/Production", "wait 1", "tap FormContextual/Wheat");
		Post("clock", new Dictionary<string, string> { { "seconds", "600" } });
		Play("pause", "resume", "wait 1", "tap 200,160", "wait 2", "tap FormRewards/bnContinue", "wait 1.5");
		Assert.Equal("Explore for gold", Text("FormQuest/Task0/lbMessage"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void MarketTutorialWaitsForItsGoldThenOpensTheMarket()
	{
		NewCity();
		//no dialog waits, but with 200 gold the task stays in the log; the exchange brings 500
		Assert.Empty(Game.mGuis);
		Assert.Contains(Game.mTaskLog, t => t.sTaskName == "Market Tutorial 01");
		Play("tap FormHud/bnExchange", "wait 1.5");
		for (int i = 0; i < 10; i++)
		{
			Play("tap FormExchange/bnGold");
		}
		Play("tap FormExchange/BnExchange", "wait 1.5");
		Assert.Equal(500, Economy.nGold);
		//the quest queued by the highlight step first, then the task whose gold is there, then its market
		Play("tap FormQuest/BnContinue", "wait 1.5");
		Assert.Equal("The treasury is full.\nSpend gold in the Market.", Text("FormNPC/Label"));
		Play("tap FormNPC/bnContinue", "wait 1.5");
		Assert.True(Visible(Gui.eForms.Market));
		Play("tap FormMarket/bnClose", "wait 1.5");
		Assert.Empty(Game.mGuis);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void RandomQuestFollowsActionsAndIsReplaced()
	{
		NewCity();
		FirstHousehold();
		//the tutorial's rewards start the random quests: with this seed, one more household
		UnityHost.Seed(8);
		Play("tap FormRewards/bnContinue", "wait 1", "tap FormQuest/BnContinue", "wait 10");
		TaskNode theQuest = QuestTracker.instance.primaryQuest.task;
		TaskNode theBuild = theQuest.mSubtasks[0];
		Assert.Equal(eEntity.Bld_DwellingI, theBuild.eEntity);
		TapIcon(theQuest);
		Assert.Equal(theBuild.sString, Text("FormQuest/Task0/lbMessage"));

		//placing it is not finishing it: no progress until it is built
		Play("tap FormQuest/BnContinue", "tap FormHud/bnBuild", "wait 1", "tap FormMarket/Slot1", "wait 1.5", "tap 200,160", "wait 2");
		Assert.Equal(0, theBuild.nProgress);
		Play("wait 30");
		Assert.Equal(1, theBuild.nProgress);
		Assert.Equal("Quest Completed!\nHere are your rewards:", Text("FormRewards/Label"));

		//setup: a second random quest, as the tutorial's last rewards start one (with this seed, a household too), and its aether
		UnityHost.Seed(8);
		QuestTracker.instance.RunQuests();
		TaskNode theOther = QuestTracker.instance.ancillaryQuest.task;
		Credit(5);
		//a second household, done half a minute after the first, completes it
		Play("tap FormRewards/bnContinue", "wait 1.5", "tap FormHud/bnBuild", "wait 1", "tap FormContextual/bnCancel", "tap FormMarket/Slot1", "wait 1.5",
			"tap 280,160", "wait 50");
		Assert.True(theOther.completed);

		//done: another random quest comes two minutes after the first, the second moving up with its own timer
		Play("tap FormRewards/bnContinue", "wait 90");
		Assert.DoesNotContain(theQuest, Game.mQuests);
		Assert.NotNull(QuestTracker.instance.ancillaryQuest);
		Assert.Contains(QuestTracker.instance.ancillaryQuest.task, Game.mIcons);
		TaskNode theFresh = QuestTracker.instance.ancillaryQuest.task;
		//the second is replaced as its own two minutes end, and the fresh quest moves up unfinished
		Play("wait 35");
		Assert.Same(theFresh, QuestTracker.instance.primaryQuest.task);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void RandomSkirmishStaysTheQuestThroughItsLostBattle()
	{
		NewCity();
		FirstHousehold();
		//with this seed the random quest is a skirmish: a battle, so the tutorial's mill quest is the last of the quests
		UnityHost.Seed(1);
		Play("tap FormRewards/bnContinue", "wait 1", "tap FormQuest/BnContinue", "wait 10");
		TaskNode theQuest = QuestTracker.instance.primaryQuest.task;
		Assert.Equal(eVerb.Battle, theQuest.eVerb);

		//setup: two soldiers (as many as the enemy fields), past the combat tutorial
		PlayerPrefs.SetInt("TutCombat1", 1);
		Game.mPaidArmy.Add(eEntity.Unit_RebelSquad);
		Game.mPaidArmy.Add(eEntity.Unit_RebelSquad);
		//its icon's battle lost: back in the city the skirmish is still the tracker's quest, not the mill's
		TapIcon(theQuest);
		Play("tap FormBattlePicker/PlayerIcon0/bnPlus", "tap FormBattlePicker/PlayerIcon0/bnPlus", "tap FormBattlePicker/BnBattle", "wait 3");
		for (int n = 0; n < 50 && FormBattle.mPlayerUnits.Exists(u => u.fHP > 0f); n++)
		{
			TapAt(FormBattle.mEnemyUnits.Find(u => u.fHP > 0f));
			Play("wait 4.1");
		}
		Assert.Equal("Defeat!", Text("FormBattle/ResultRoot/lbText"));
		Play("wait 8");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Same(theQuest, QuestTracker.instance.primaryQuest.task);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void AchievementsCountThenUnlockAndSaveWhenSignedIn()
	{
		NewCity();
		FirstHousehold();
		Play("tap FormRewards/bnContinue", "wait 1", "tap FormQuest/BnContinue", "wait 2");
		//signed out (the stand-in's answer): the household and the quest are counted all the same
		Assert.Equal(1, Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.AllInTheFamily).GrabCurrentCount);
		Assert.Equal(1, Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.StayWhileListen).GrabCurrentCount);
		Assert.DoesNotContain(UnityHost.Logged, s => s.Contains("UnlockAchievement"));

		//signed in: an institute (its aether earned on the server, loaded as the market opens) unlocks Higher Learning
		UnityHost.JavaAnswers["com.Aldaza.OpenFeint.OpenFeintActivity.isUserLoggedIn"] = a => true;
		Credit(20);
		Play("tap FormHud/bnBuild", "wait 1");
		Assert.Equal("You received 20 Aether", Text("FormContextual/PosRoot/IconsRoot/Icon(Clone)/lbItem"));
		Play("tap FormContextual/bnCancel", "tap FormMarket/Slot4", "wait 1.5", "tap 280,160", "wait 62");
		Assert.True(Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.HigherLearning).GrabStatus);
		Assert.Contains(UnityHost.Logged, s => s.Contains("OpenFeintActivity.UnlockAchievement(1322962)"));

		//saved with the game as the player logs out, and loaded back with it by a fresh start's Continue
		Play("tap FormHud/bnOptions", "wait 1", "tap FormIngameOptions/bnLogOut", "wait 3");
		string sSave = File.ReadAllText(SaveFile);
		Assert.Contains("HigherLearning=\"1\" ", sSave);
		Assert.Contains("AllInTheFamilyCount=\"1\" ", sSave);
		Game.theGLAchievements = new GL_Achievements();
		Play("tap FormMain/Continue", "wait 5");
		Assert.True(Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.HigherLearning).GrabStatus);
		Assert.Equal(1, Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.AllInTheFamily).GrabCurrentCount);
		//the random quest's icon comes back under its category's name, as the tracker knows it
		Assert.Contains(Game.mIcons, t => t.sTaskName == "Skirmish");
		Assert.Empty(UnityHost.Exceptions);
	}

	//a quest icon: they stack up from the origin in Game.mIcons' order
	static void TapIcon(TaskNode inTask)
	{
		bool bActive;
		Transform theOrigin = Commands.Find("FormIcons/OriginPic", out bActive).transform;
		Vector3 v = Commands.CameraFor(theOrigin.gameObject).WorldToScreenPoint(theOrigin.position + Vector3.up * 1.2f * Game.mIcons.IndexOf(inTask));
		Play("tap " + (int)v.x + "," + (int)v.y);
	}
}
