using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// the engine is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// what each job test starts from: the server stand-in in-process on a free port, the engine reset, the
// player's scenes, and the game's clocks as at a fresh start (frames run game time ahead of the server's)
public abstract class GameSession : IDisposable
{
	protected string sDir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
	protected string sServer;
	WebApplication theServer;

	protected GameSession()
	{
		int nPort = FreePort();
		theServer = Servers.Start(nPort, sDir);
		UnityHost.Reset();
		UnityHost.PlayerPrefsFile = Path.Combine(sDir, "prefs.txt");
		sServer = "http://127.0.0.1:" + nPort + "/";
		Game.sServerURL = sServer;
		DeviceTokenHolder.sPushTokenURL = sServer + "PutToken.php?";
		Facebook.sGraphURL = sServer + "graph/";
		Scenes.Register();
		FreshClock();
		//as a fresh start of the game
		Game.nServerGameID = -1;
		Game.mGameIDs.Clear();
	}

	//a local port nothing listens on
	protected static int FreePort()
	{
		TcpListener theFree = new TcpListener(IPAddress.Loopback, 0);
		theFree.Start();
		int nPort = ((IPEndPoint)theFree.LocalEndpoint).Port;
		theFree.Stop();
		return nPort;
	}

	static void FreshClock()
	{
		Game.nServerTime = 0;
		Economy.fUpdateTime = 0;
		Economy.nNextTree = 0;
		SaveManager.nSecondsSinceSave = 0;
	}

	//a new game, as the faction form's Start sets it
	protected static void NewGame()
	{
		TaskDictionary.ClearDictionary();
		Game.Reset();
		Unlocks.Reset();
		TaskTest.Reset();
		Game.theGLAchievements = new GL_Achievements();
		SaveManager.bRestoreFromBattle = false;
		Game.bIsMemberOfCoalition = true;
		Game.nServerGameID = 0;
		PlayerPrefs.SetString("CityName", SaveManager.GetRandCityName());
	}

	//the new game's city past its welcome and its name; without tutorials the tutorial stops after the name
	protected static void StartCity(bool bTutorials = true)
	{
		Application.LoadLevel("GameScene");
		GameObject.Find("TaskManager").GetComponent<TaskManager>().ShowTutorials = bTutorials;
		UnityHost.Run(2f);
		PastTheName();
	}

	//the city's welcome dialog, then its name as offered
	static void PastTheName()
	{
		Tap("FormNPC/bnContinue");
		UnityHost.Run(1.5f);
		Tap("FormCityName/bnApply");
		UnityHost.Run(1.5f);
	}

	//the startup scene, then the main menu
	protected static void Boot()
	{
		Application.LoadLevel("Startup");
		UnityHost.Run(2.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	//a new Coalition city from a fresh boot, up to its first dialog; bNamed: past it and the city's name (saved to the server)
	protected static void NewCity(bool bNamed = true)
	{
		Boot();
		Tap("FormMain/New");
		Tap("FormFaction/Coalition");
		Tap("FormFaction/Start");
		UnityHost.Run(3f);
		Assert.Equal("GameScene", Application.loadedLevelName);
		if (bNamed)
		{
			PastTheName();
			Assert.True(Game.nServerGameID > 0);
		}
	}

	//the game's save as the server keeps it
	protected string SaveFile
	{
		get { return Path.Combine(sDir, "games", Game.nServerGameID + ".save"); }
	}

	//a form posted to the server stand-in; answers its reply
	protected static string Post(string inPath, Dictionary<string, string> inFields)
	{
		using (HttpClient theClient = new HttpClient())
		{
			HttpResponseMessage theReply = theClient.PostAsync(Game.sServerURL + inPath, new FormUrlEncodedContent(inFields)).Result;
			theReply.EnsureSuccessStatusCode();
			return theReply.Content.ReadAsStringAsync().Result;
		}
	}

	//aether credited to this game on the server, as the Tapjoy side does
	protected static void Credit(int nAmount)
	{
		Post("credit", new Dictionary<string, string> { { "gameid", Game.nServerGameID.ToString() }, { "amount", nAmount.ToString() } });
	}

	public void Dispose()
	{
		UnityHost.Reset();
		FreshClock();
		theServer.StopAsync().GetAwaiter().GetResult();
		theServer.DisposeAsync().AsTask().GetAwaiter().GetResult();
		Directory.Delete(sDir, true);
	}

	//a tap as the player makes it; the test fails when it found nothing to tap
	protected static string Tap(string inWhere)
	{
		string s = Commands.Do("tap " + inWhere);
		Assert.StartsWith("tapped", s);
		return s;
	}

	protected static string Text(string inPath)
	{
		bool bActive;
		return Commands.Find(inPath, out bActive).GetComponent<TextMesh>().text;
	}

	protected static bool Visible(Gui.eForms inForm)
	{
		return Gui.GetVisible(Gui.Forms[(int)inForm]);
	}

	protected static UIButton.eState State(string inPath)
	{
		bool bActive;
		return Commands.Find(inPath, out bActive).GetComponent<UIButton>().state;
	}

	//a tap where the object shows (units and icons share their paths with others)
	protected static string TapAt(Component inWhat)
	{
		Vector2 v;
		string sWhy;
		Assert.True(Commands.ScreenPoint(inWhat.gameObject, out v, out sWhy), sWhy);
		return Tap(string.Format(CultureInfo.InvariantCulture, "{0},{1}", v.x, v.y));
	}

	//-- the city -------------------------------

	//a cell's middle at its screen point
	protected static string Cell(int x, int y)
	{
		Vector3 v = Camera.main.WorldToScreenPoint(GridMaster.GetPos(x, y) + new Vector3(7.475f, 0f, 7.475f));
		return (int)v.x + "," + (int)v.y;
	}

	//a tap on a cell; the world acts on it the frame after the finger lifts
	protected static void TapCell(int x, int y)
	{
		Tap(Cell(x, y));
		UnityHost.Run(0.1f);
	}

	//a tap on the popup's icon labelled so (the first line of its label), as the player reads it
	protected static void TapIcon(string inLabel)
	{
		Tap("FormContextual/" + inLabel);
	}

	//the popup's icon labelled so, refused with a popup that says sWhy, closed with its Okay
	protected static void Refused(string inLabel, string sWhy)
	{
		TapIcon(inLabel);
		Assert.Contains(sWhy, Popup());
		TapIcon("Okay");
	}

	//the popup's text and its icons' labels, "" when it is hidden
	protected static string Popup()
	{
		FormContextual f = Gui.Forms[(int)Gui.eForms.Contextual].GetComponent<FormContextual>();
		string s = Gui.GetVisible(f.transform) ? f.Label.text : string.Empty;
		foreach (Transform t in f.IconsRoot)
		{
			s += " | " + t.FindChild("lbItem").GetComponent<TextMesh>().text;
		}
		return s;
	}

	//setup only: a building as a saved city holds it (no price, no checks); finished, it is done in the 2 s it waits
	protected static BuildingClass Place(int x, int y, eEntity inEntity, bool bFinished = true)
	{
		SaveManager.bIsLoading = true;
		BuildingClass b = (BuildingClass)GridMaster.Build(x, y, inEntity);
		SaveManager.bIsLoading = false;
		if (bFinished)
		{
			b.nActionComplete = Game.nServerTime - 1;
			UnityHost.Run(2f);
		}
		return b;
	}

	//setup only: energy set to n, its next point a whole period (150 s of server time) away; the game's first update
	//leaves that point anywhere in the period, as the server's clock reads
	protected static void SetEnergy(int n)
	{
		Economy.nEnergy = n;
		Economy.nLastEnergy = Game.nServerTime;
	}

	//minutes at the player's --step 0.5: game time runs ahead of the server's clock, so the 5-minute save (whose
	//answer sets the server's time) is held off
	protected static void Wait(float inSeconds)
	{
		SaveManager.nSecondsSinceSave = 0;
		UnityHost.Run(inSeconds, 0.5f);
	}
}
