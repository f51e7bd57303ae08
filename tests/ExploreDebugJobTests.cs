using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// exploration (E1, E2) and the debug screens and keys (D1 to D3), driven through the player's scenes
public class ExploreDebugJobTests : GameSession
{
	public ExploreDebugJobTests()
	{
		NewGame();
	}

	//the city past its welcome and its name, with a paid army of four squads and a longrifle
	static void ArmyCity()
	{
		for (int i = 0; i < 4; i++)
		{
			Game.mPaidArmy.Add(eEntity.Unit_RebelSquad);
		}
		Game.mPaidArmy.Add(eEntity.Unit_Longrifles);
		StartCity();
	}

	//the explore icon is the newest quest icon, on top of the stack
	static void TapExploreIcon()
	{
		GameObject theTop = UnityHost.AllGameObjects().Where(go => go.name == "QuestIcon(Clone)" && go.active).OrderBy(go => go.transform.position.y).Last();
		TapAt(theTop.transform.FindChild("bnIcon"));
	}

	//E1: the army form's Explore opens the picker; resource, units and hours; the explore icon opens the status form
	[Fact]
	public void ExplorationSentFromTheArmyFormShowsOnTheStatusForm()
	{
		ArmyCity();
		Tap("FormHud/bnArmy");
		Tap("FormArmy/BnExplore");
		Assert.True(Gui.GetVisible(Gui.Forms[(int)Gui.eForms.ExplorePicker]));
		Assert.Equal("0 / 4", Text("FormExplorePicker/PlayerIcon0/lbUnits"));

		//no unit enlisted: Explore only shows its Accept state and the tap does nothing
		Assert.Equal(UIButton.eState.Accept, Gui.Forms[12].FindChild("BnExplore").GetComponent<UIButton>().state);
		Tap("FormExplorePicker/BnExplore");
		Assert.True(Gui.GetVisible(Gui.Forms[12]));
		Assert.Empty(Game.mExplorations);

		//two squads and the longrifle for gold over 7 hours (the hours stop at 6 below)
		Tap("FormExplorePicker/PlayerIcon0/bnPlus");
		Tap("FormExplorePicker/PlayerIcon0/bnPlus");
		Tap("FormExplorePicker/PlayerIcon1/bnPlus");
		Tap("FormExplorePicker/ResGold/bnGold");
		Tap("FormExplorePicker/bnTimeMinus");
		Assert.Equal("6h 0m 0s", Text("FormExplorePicker/ResourceTimeText"));
		Tap("FormExplorePicker/bnTimePlus");
		Assert.Equal("72.5%", Text("FormExplorePicker/ResourceChanceText"));
		Assert.Equal("35%", Text("FormExplorePicker/ResourceDangerText"));
		Assert.Equal("7h 0m 0s", Text("FormExplorePicker/ResourceTimeText"));
		Tap("FormExplorePicker/BnExplore");

		Assert.False(Gui.GetVisible(Gui.Forms[12]));
		TaskNode theTrip = Assert.Single(Game.mExplorations);
		Assert.Equal(eEntity.Res_Gold, theTrip.eEntity);
		Assert.Equal(7 * 3600, theTrip.nTime);
		Assert.Equal(new[] { eEntity.Unit_RebelSquad, eEntity.Unit_RebelSquad }, Game.mPaidArmy);
		Assert.Contains(theTrip, Game.mIcons);

		//the tutorial's quest form comes up first; then the explore icon shows the trip's row
		UnityHost.Run(1.5f);
		Tap("FormQuest/BnContinue");
		TapExploreIcon();
		UnityHost.Run(1.5f);
		Assert.True(Gui.GetVisible(Gui.Forms[(int)Gui.eForms.ExploreStatus]));
		Assert.StartsWith("6h 59m", Text("FormExploreStatus/Explore0/lbTime"));
		string sShow = Commands.Do("show");
		Assert.Contains("Explore0/ExploreUnitIcon(Clone)/lbX: \"x2\"", sShow);
		Assert.Contains("Explore0/ExploreUnitIcon(Clone)/lbX: \"x1\"", sShow);
		Tap("FormExploreStatus/BnClose");

		//a resource already being explored can't be picked again: the picker starts on population
		Tap("FormHud/bnArmy");
		Tap("FormArmy/BnExplore");
		Assert.False(Gui.Forms[12].FindChild("ResGold/bnGold").gameObject.active);
		Assert.True(Gui.Forms[12].FindChild("ResGold/pcDisabled").gameObject.active);
		Assert.Equal("75%", Text("FormExplorePicker/ResourceChanceText"));
		Assert.Equal("0 / 2", Text("FormExplorePicker/PlayerIcon0/lbUnits"));
		Assert.Empty(UnityHost.Exceptions);
	}

	//E2: when the time is up the results form shows the rolls' story; Continue pays out, buries the lost and saves
	[Fact]
	public void ExplorationResultsPayOutAndBuryTheLost()
	{
		ArmyCity();
		Tap("FormHud/bnArmy");
		Tap("FormArmy/BnExplore");
		for (int i = 0; i < 4; i++)
		{
			Tap("FormExplorePicker/PlayerIcon0/bnPlus");
		}
		Tap("FormExplorePicker/ResAether/bnAether");
		Tap("FormExplorePicker/BnExplore");
		UnityHost.Run(1.5f);
		Tap("FormQuest/BnContinue");
		int nAether = Economy.nAether;

		//the last seconds of the 6 hours; with this seed the trip succeeds and two of the four squads are lost
		Game.mExplorations[0].nTime = 2;
		UnityHost.Seed(3);
		UnityHost.Run(2.5f);
		Assert.True(Gui.GetVisible(Gui.Forms[(int)Gui.eForms.ExploreResults]));
		string sStory = Text("FormExploreResults/TextDescription").Replace("\n", " ");
		Assert.Contains("returned successful but 2 Rebel Squads have perished", sStory);
		Assert.Contains("You received 135 Aether Crystal!", sStory);
		Assert.Contains("ResultsRoot/Icon(Clone)/lbQuantity: \"135\"", Commands.Do("show"));

		//Continue: the squads come home, the two lost are struck off, the aether drops (picked up after 15 s), the game is saved
		Tap("FormExploreResults/bnClose");
		UnityHost.Run(16f);
		Assert.Equal(new[] { eEntity.Unit_Longrifles, eEntity.Unit_RebelSquad, eEntity.Unit_RebelSquad }, Game.mPaidArmy.OrderBy(e => e.ToString()));
		Assert.Empty(Game.mExplorations);
		Assert.DoesNotContain(Game.mIcons, t => t.eVerb == eVerb.Explore);
		Assert.Equal(nAether + 135, Economy.nAether);
		Assert.Contains("Rebel Squad=\"2\"", File.ReadAllText(SaveFile));

		//the longrifle sent alone and lost (this seed, after the tutorial's dialog): a trip that loses every unit brings nothing back
		Tap("FormHud/bnArmy");
		Tap("FormArmy/BnExplore");
		Tap("FormExplorePicker/PlayerIcon0/bnPlus");
		Tap("FormExplorePicker/ResAether/bnAether");
		Tap("FormExplorePicker/BnExplore");
		Game.mExplorations[0].nTime = 2;
		UnityHost.Run(2.5f);
		Tap("FormNPC/bnContinue");
		UnityHost.Seed(5);
		UnityHost.Run(2.5f);
		Assert.Contains("have all perished", Text("FormExploreResults/TextDescription"));
		Tap("FormExploreResults/bnClose");
		UnityHost.Run(16f);
		Assert.Equal(nAether + 135, Economy.nAether);
		Assert.Equal(new[] { eEntity.Unit_RebelSquad, eEntity.Unit_RebelSquad }, Game.mPaidArmy);
		Assert.Empty(UnityHost.Exceptions);
	}

	//D1: TestExplore's screen in the debug scene: each button adds a random result, newest first; Clear empties it
	[Fact]
	public void TestExploreScreenListsRandomResults()
	{
		Application.LoadLevel("Debug");
		UnityHost.Run(0.1f);
		Assert.Contains("Precious Metals", UnityHost.GuiLabels);
		Assert.StartsWith("clicked", Commands.Do("gui Treasure"));
		Commands.Do("gui Population");
		Commands.Do("wait 0.1");
		TestExplore theScreen = GameObject.Find("TestExplore").GetComponent<TestExplore>();
		Assert.Equal(2, theScreen.explorations.Count);
		Assert.StartsWith("The troops you sent to", theScreen.explorations[0].finalDescription);
		Assert.Equal(theScreen.explorations[1].finalDescription, UnityHost.GuiLabels[0]);
		Assert.Equal(theScreen.explorations[0].finalDescription, UnityHost.GuiLabels[1]);
		Commands.Do("gui Clear");
		Commands.Do("wait 0.1");
		Assert.Equal("Population", UnityHost.GuiLabels[0]);
		Assert.Empty(UnityHost.Exceptions);
	}

	//D2: OFUnityTest's screen: each button calls the OpenFeint SDK with the screen's fields
	[Fact]
	public void OpenFeintScreenCallsTheSdk()
	{
		Application.LoadLevel("Debug");
		UnityHost.Run(0.1f);
		Commands.Do("gui Achievements");
		Commands.Do("gui Update Achievement");
		Commands.Do("gui Submit High Score");
		Commands.Do("gui Refresh Game Feed");
		Assert.Equal(new[] {
			"java: com.openfeint.api.unity.OpenFeintUnity.launchDashboard(1)",
			"java: com.openfeint.api.unity.OpenFeintUnity.updateAchievement(1238372, 10, true)",
			"java: com.openfeint.api.unity.OpenFeintUnity.submitHighScore(100, 191863)",
			"java: com.openfeint.api.unity.OpenFeintUnity.refreshGameFeed()" }, UnityHost.Logged.Where(s => s.StartsWith("java: com.openfeint")));
		Assert.Empty(UnityHost.Exceptions);
	}

	//D3: the debug keys left in live scripts of the city
	[Fact]
	public void DebugKeysInTheCity()
	{
		ArmyCity();

		//Space: 90 XP (FormHud) and a camera flight to a random cell (WorldNavControls)
		Transform theHandle = GameObject.Find("CameraHandle").transform;
		Vector3 vCam = theHandle.position;
		int nXP = Game.mLevelingData.nFloor;
		Commands.Do("key Space");
		Commands.Do("wait 5");
		Assert.Equal(nXP + 90, Game.mLevelingData.nFloor);
		Assert.NotEqual(vCam, theHandle.position);

		//1 to 3: the quest form shows that many rows (the tutorial's quest comes up once the army form closes)
		Tap("FormHud/bnArmy");
		Tap("FormArmy/bnClose");
		Commands.Do("wait 1.5");
		Assert.True(Gui.GetVisible(Gui.Forms[(int)Gui.eForms.Quest]));
		Commands.Do("key Alpha1");
		Assert.False(Gui.GetVisible(Gui.Forms[7].FindChild("Task1")));
		Commands.Do("key Alpha3");
		Assert.True(Gui.GetVisible(Gui.Forms[7].FindChild("Task2")));

		//C: the scenery clusters are combined into ClusterControl's mesh and hidden
		Commands.Do("key C");
		Assert.False(Commands.Find("ClusterControl/Cluster0", out bool bActive).active);
		Assert.NotNull(GameObject.Find("ClusterControl").GetComponent<MeshFilter>().sharedMesh);

		//arrows: the quest icons' origin snaps back to the left edge; the y offsets moved it and the XP bar once, at the start
		Transform theOrigin = Commands.Find("FormIcons/OriginPic", out bActive).transform;
		Transform theXP = Commands.Find("FormHud/XP", out bActive).transform;
		Vector3 vOrigin = theOrigin.position, vXP = theXP.position;
		theOrigin.position = new Vector3(0f, vOrigin.y, vOrigin.z);
		Commands.Do("key LeftArrow");
		Commands.Do("key RightArrow");
		Assert.Equal(vOrigin, theOrigin.position);
		Assert.Equal(vXP, theXP.position);

		//F logs the options; D deletes every PlayerPrefs key
		Commands.Do("key F");
		Assert.Contains(UnityHost.Logged, s => s.StartsWith("Sound Muted: "));
		Assert.True(PlayerPrefs.HasKey("CityName"));
		Commands.Do("key D");
		Assert.False(PlayerPrefs.HasKey("CityName"));
		Assert.Empty(UnityHost.Exceptions);
	}
}
