using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// the main-menu jobs (M1-M8) driven by the player's commands, against the server stand-in
public class MainMenuJobTests : GameSession
{
	//a city saved earlier on this device, in the game's own save format; answers its game id
	int SaveCity(string inName, int inGold)
	{
		string sSave = " ";
		SaveManager.SaveString(ref sSave, "entity", "game");
		SaveManager.SaveInt(ref sSave, "team", 1);
		SaveManager.SaveNewline(ref sSave);
		SaveManager.SaveString(ref sSave, "entity", "economy");
		SaveManager.SaveInt(ref sSave, "gold", inGold);
		SaveManager.SaveInt(ref sSave, "level", 1);
		SaveManager.SaveNewline(ref sSave);
		string sReply = Post("PutSave.php", new Dictionary<string, string> {
			{ "uuid", SystemInfo.deviceUniqueIdentifier }, { "gid", "0" }, { "name", inName }, { "save", sSave } });
		return int.Parse(((Hashtable)MiniJSON.JsonDecode(sReply))["GameID"].ToString());
	}

	//two cities, the second saved later (the server answers them latest first), then the main menu
	void BootWithTwoCities(out int nOld, out int nNew)
	{
		nOld = SaveCity("Oldtown", 111);
		Thread.Sleep(1100);
		nNew = SaveCity("Newtown", 222);
		Boot();
	}

	//M1: the plugin wrappers at once, the main menu after the loader's delay
	[Fact]
	public void BootStartsThePluginsThenTheMainMenu()
	{
		Game.theOFPlugin = null;
		Game.theTapJoyInstance = null;
		Game.theFBPlugin = null;
		Game.theIAPPlugin = null;
		Application.LoadLevel("Startup");
		UnityHost.Run(0.5f);
		Assert.Equal("Startup", Application.loadedLevelName);
		Assert.NotNull(Game.theOFPlugin);
		Assert.NotNull(Game.theTapJoyInstance);
		Assert.NotNull(Game.theFBPlugin);
		Assert.NotNull(Game.theIAPPlugin);
		UnityHost.Run(0.6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(UnityHost.Exceptions);
	}

	//M2: the saved cities from the server, the latest one's name, and the auto-login into it
	[Fact]
	public void MainMenuShowsTheLatestCityAndLogsIntoIt()
	{
		int nOld, nNew;
		BootWithTwoCities(out nOld, out nNew);
		Assert.Contains("Found 2 GameSave(s)", UnityHost.Logged);
		Assert.Equal("Newtown", Text("FormMain/CityName"));
		Assert.Equal(nNew, Game.nServerGameID);
		Assert.Equal(UIButton.eState.Normal, State("FormMain/New"));
		Assert.Equal(UIButton.eState.Normal, State("FormMain/Continue"));
		Assert.False(Visible(Gui.eForms.Thinking));

		//with auto-login on, the next start logs into the latest city by itself
		Tap("FormMain/Options");
		Tap("FormOptions/AutoLogin");
		Assert.Equal("Enabled", Text("FormOptions/AutoLogin/AutoOpt"));
		Boot();
		Assert.True(Visible(Gui.eForms.Thinking));
		Assert.Equal("Logging In...", Text("FormThinking/Message"));
		UnityHost.Run(3.5f);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(nNew, Game.nServerGameID);
		Assert.Equal(222, Economy.nGold);
		Assert.Empty(UnityHost.Exceptions);
	}

	//M2 with the server out of reach while online: no cities, New still set up
	[Fact]
	public void UnreachableServerStillSetsUpNew()
	{
		Game.sServerURL = "http://127.0.0.1:" + FreePort() + "/";
		Boot();
		Assert.Equal(UIButton.eState.Normal, State("FormMain/New"));
		Assert.Equal(UIButton.eState.Disabled, State("FormMain/Continue"));
		Assert.Empty(UnityHost.Exceptions);
	}

	//M2 offline: the data-connection prompt instead of New and Continue, until the connection is back
	[Fact]
	public void OfflineMainMenuAsksForADataConnection()
	{
		PlayerPrefs.SetString("CityName", "Portside");
		Commands.Do("offline");
		Boot();
		Assert.True(Visible(Gui.eForms.Prompt));
		Assert.Contains("data connection", Text("FormPrompt/lbText"));
		Assert.Equal("Portside", Text("FormMain/CityName"));
		Assert.Contains("can't tap", Commands.Do("tap FormMain/New"));
		//the 2 s recheck with the prompt still up leaves New and Continue off
		Commands.Do("wait 2.5");
		Assert.True(Visible(Gui.eForms.Prompt));
		Assert.Contains("can't tap", Commands.Do("tap FormMain/New"));
		Tap("FormPrompt/Bttn1");
		Assert.False(Visible(Gui.eForms.Prompt));

		Commands.Do("online");
		Commands.Do("wait 2");
		Tap("FormMain/New");
		Assert.True(Visible(Gui.eForms.Faction));
		Assert.Empty(UnityHost.Exceptions);
	}

	//M3: Options and About replace the main panel with Back on the camera; About rolls the credits
	[Fact]
	public void PanelsOpenAndTheCreditsRoll()
	{
		Boot();
		Tap("FormMain/Options");
		Assert.True(Visible(Gui.eForms.MainMenuOptions));
		Assert.True(Visible(Gui.eForms.MainMenuBack));
		Assert.False(Visible(Gui.eForms.MainMenu));
		Tap("FormBack/Back");
		Assert.True(Visible(Gui.eForms.MainMenu));
		Assert.False(Visible(Gui.eForms.MainMenuOptions));
		Assert.False(Visible(Gui.eForms.MainMenuBack));

		Tap("FormMain/About");
		Assert.True(Visible(Gui.eForms.About));
		Commands.Do("wait 2");
		Func<string, GameObject> Line = s => UnityHost.AllGameObjects().FirstOrDefault(go => go.GetComponent<TextMesh>() != null && go.GetComponent<TextMesh>().text == s);
		Assert.True(Line("** Programming **").transform.position.y > Line("Alex Morrow - Programmer").transform.position.y);
		Assert.True(Line("** Programming **").transform.position.y > -1f);
		Assert.Equal(new Vector3(0f, 0f, -20f), GameObject.Find("MasterGui").transform.position);
		Tap("FormBack/Back");
		Commands.Do("wait 0.1");
		Assert.Null(Line("** Programming **"));
		Assert.True(Visible(Gui.eForms.MainMenu));
		Assert.Empty(UnityHost.Exceptions);
	}

	//M4: the options kept in PlayerPrefs and applied to Sound; muted sound plays nothing; the in-game form reads them
	[Fact]
	public void OptionsAreKeptAndAppliedToSound()
	{
		Boot();
		UnityHost.Played.Clear();
		Tap("FormMain/Options");
		Assert.Contains("eAccept", UnityHost.Played);
		Tap("FormOptions/Sound");
		Tap("FormOptions/Music");
		Tap("FormOptions/FBPost");
		Assert.Equal("Muted", Text("FormOptions/Sound/SoundOpt"));
		Assert.Equal("Muted", Text("FormOptions/Music/MusicOpt"));
		Assert.Equal("Off", Text("FormOptions/FBPost/FBPushOpt"));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundMuted"));
		Assert.Equal(2, PlayerPrefs.GetInt("FBPost"));
		UnityHost.Played.Clear();
		Tap("FormBack/Back");
		Tap("FormMain/New");
		Assert.True(Visible(Gui.eForms.Faction));
		Assert.Empty(UnityHost.Played);

		//the in-game options form shows the kept values and turns sound back on
		Tap("FormFaction/Start");
		Commands.Do("wait 3");
		Tap("FormHud/bnOptions");
		Assert.Equal("Muted", Text("FormIngameOptions/InfoSound"));
		Assert.Equal("Off", Text("FormIngameOptions/InfoFBPost"));
		Tap("FormIngameOptions/bnSound");
		Tap("FormIngameOptions/bnMusic");
		Assert.Equal("On", Text("FormIngameOptions/InfoSound"));
		Assert.Equal("On", Text("FormIngameOptions/InfoMusic"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundMuted"));
		Tap("FormIngameOptions/bnClose");
		UnityHost.Played.Clear();
		Tap("FormHud/bnExchange");
		Tap("FormExchange/bnGold");
		Tap("FormExchange/BnExchange");
		Assert.Contains("ePurchase", UnityHost.Played);
		Assert.Empty(UnityHost.Exceptions);
	}

	//M5: with no saved city Continue is disabled (its tap reaches nothing); New, a faction, its tutorial
	[Fact]
	public void NewGameStartsTheFactionsTutorial()
	{
		PlayerPrefs.SetInt("MarketTutorial", 1);
		Boot();
		Assert.Contains("Found 0 GameSave(s)", UnityHost.Logged);
		Assert.Equal(UIButton.eState.Disabled, State("FormMain/Continue"));
		UnityHost.Played.Clear();
		Tap("FormMain/Continue");
		Assert.Empty(UnityHost.Played);
		Assert.False(Visible(Gui.eForms.CityPicker));

		Tap("FormMain/New");
		Assert.Contains("eAccept", UnityHost.Played);
		Tap("FormFaction/Close");
		Assert.False(Visible(Gui.eForms.Faction));
		Tap("FormMain/New");
		Tap("FormFaction/Coalition");
		Assert.True(Game.bIsMemberOfCoalition);
		Tap("FormFaction/Underground");
		Assert.False(Game.bIsMemberOfCoalition);
		Assert.Contains("now in Loader", Commands.Do("tap FormFaction/Start"));
		Assert.Equal(0, PlayerPrefs.GetInt("MarketTutorial"));
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("CityName"));
		Assert.Equal(0, Game.nServerGameID);

		Commands.Do("wait 3");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.True(Visible(Gui.eForms.NPC));
		Assert.Contains("The Underground", Text("FormNPC/Label"));
		Assert.Empty(UnityHost.Exceptions);
	}

	//M6: with two cities Continue opens the picker, latest first; the older one picked loads from its save
	[Fact]
	public void ContinuePicksACityAndLoadsIt()
	{
		int nOld, nNew;
		BootWithTwoCities(out nOld, out nNew);
		Tap("FormMain/Continue");
		Assert.True(Visible(Gui.eForms.CityPicker));
		Assert.Equal("Newtown", Text("FormCityPicker/City1/lbText"));
		Assert.Equal("Oldtown", Text("FormCityPicker/City2/lbText"));
		Assert.Contains("can't tap", Commands.Do("tap FormCityPicker/City3"));

		Assert.Contains("now in Loader", Commands.Do("tap FormCityPicker/City2"));
		Assert.Equal(nOld, Game.nServerGameID);
		Assert.Equal("Oldtown", PlayerPrefs.GetString("CityName"));
		Commands.Do("wait 3");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(111, Economy.nGold);
		Assert.Equal("111", Text("FormHud/TextGold"));
		Assert.Empty(UnityHost.Exceptions);
	}

	//M6 with GetSave.php failing: its long error page is not loaded as the city, the new city's trees stay
	[Fact]
	public void ContinueDoesNotLoadAFailedSave()
	{
		int nOld, nNew;
		BootWithTwoCities(out nOld, out nNew);
		//a server that answers its time, and anything else with an error page
		Game.sServerURL = "http://127.0.0.1:" + FreePort() + "/";
		using (HttpListener theFailing = new HttpListener())
		{
			theFailing.Prefixes.Add(Game.sServerURL);
			theFailing.Start();
			Task.Run(() =>
			{
				while (theFailing.IsListening)
				{
					HttpListenerContext c = theFailing.GetContext();
					bool bTime = c.Request.Url.AbsolutePath == "/GetTime.php";
					c.Response.StatusCode = bTime ? 200 : 500;
					byte[] b = Encoding.UTF8.GetBytes(bTime ? "1000" : "<html><body>500 Internal Server Error</body></html>");
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
			});
			Tap("FormMain/Continue");
			Assert.Contains("now in Loader", Commands.Do("tap FormCityPicker/City2"));
			Commands.Do("wait 3");
		}
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Contains(GridMaster.theGrid.Cast<Grid>(), g => g.theTileData.eSpaceType == eSpaceType.Tree);
		Assert.Empty(UnityHost.Exceptions);
	}

	//M7: the load icon, then the next scene after the delay; with no next scene set it warns and stays
	[Fact]
	public void LoaderShowsTheIconThenLoadsTheNextScene()
	{
		FormLoader.sNextSceneName = null;
		Application.LoadLevel("Loader");
		UnityHost.Run(1.5f);
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Contains("Error - NextSceneName not set", UnityHost.Logged);

		FormLoader.sNextSceneName = "MainMenu";
		Application.LoadLevel("Loader");
		UnityHost.Run(0.5f);
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Contains(UnityHost.Logged, s => s.Contains("GeneralActivity.LoadingScreenIcon"));
		UnityHost.Run(0.6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(UnityHost.Exceptions);
	}

	//a new game up to the tutorial's city-name step, the keyboard open on the name
	static void OpenCityName()
	{
		Boot();
		Tap("FormMain/New");
		Tap("FormFaction/Start");
		Commands.Do("wait 3");
		Tap("FormNPC/bnContinue");
		Commands.Do("wait 1.5");
		Assert.True(Visible(Gui.eForms.CityName));
		Assert.Equal(PlayerPrefs.GetString("CityName"), Text("FormCityName/CityName"));
		Tap("FormCityName/CityName");
	}

	//M8: the typed name is kept and the new city saved to the server under it
	[Fact]
	public void TheTutorialNamesTheCity()
	{
		OpenCityName();
		Commands.Do("type Rivermouth");
		Tap("FormCityName/bnApply");
		Assert.False(Visible(Gui.eForms.CityName));
		Assert.Equal("Rivermouth", PlayerPrefs.GetString("CityName"));
		Commands.Do("wait 1");
		Assert.True(Game.nServerGameID > 0);
		Assert.Equal("Rivermouth", Game.mGameIDs.Single().sCityName);
		Assert.Empty(UnityHost.Exceptions);
	}

	//M8 checks: empty, too long and rude names are refused with a prompt; offline, the save prompt's Retry saves again
	[Fact]
	public void CityNameChecksAndTheSaveRetry()
	{
		OpenCityName();
		string[] sNames = { "", new string('a', 33), "Old Heck Town" };
		string[] sPrompts = { "at least 1 character", "longer than 32", "invalid words" };
		for (int i = 0; i < sNames.Length; i++)
		{
			Commands.Do("type " + sNames[i]);
			Tap("FormCityName/bnApply");
			Assert.Contains(sPrompts[i], Text("FormPrompt/lbText"));
			Tap("FormPrompt/Bttn1");
			Assert.False(Visible(Gui.eForms.Prompt));
			Assert.True(Visible(Gui.eForms.CityName));
		}
		Assert.Equal(0, Game.nServerGameID);

		Commands.Do("type " + new string('b', 32));
		Commands.Do("offline");
		Tap("FormCityName/bnApply");
		Assert.False(Visible(Gui.eForms.CityName));
		Assert.Equal("Retry", Text("FormPrompt/Bttn1"));
		Commands.Do("online");
		Tap("FormPrompt/Bttn1");
		Commands.Do("wait 1");
		Assert.True(Game.nServerGameID > 0);
		Assert.Equal(new string('b', 32), Game.mGameIDs.Single().sCityName);
		Assert.Empty(UnityHost.Exceptions);
	}
}
