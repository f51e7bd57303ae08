using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// what each job test starts from: the server stand-in in-process on a free port, the engine reset, the
// player's scenes, and the game's clocks as at a fresh start (frames run game time ahead of the server's)
public abstract class GameSession : IDisposable
{
	protected string sDir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
	protected string sServer;
	WebApplication theServer;

	protected GameSession()
	{
		TcpListener theFree = new TcpListener(IPAddress.Loopback, 0);
		theFree.Start();
		int nPort = ((IPEndPoint)theFree.LocalEndpoint).Port;
		theFree.Stop();
		theServer = Servers.Start(nPort, sDir);
		UnityHost.Reset();
		UnityHost.PlayerPrefsFile = Path.Combine(sDir, "prefs.txt");
		sServer = "http://127.0.0.1:" + nPort + "/";
		Game.sServerURL = sServer;
		DeviceTokenHolder.sPushTokenURL = sServer + "PutToken.php?";
		Facebook.sGraphURL = sServer + "graph/";
		Scenes.Register();
		FreshClock();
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

	//the new game's city past its welcome and its name
	protected static void StartCity()
	{
		Application.LoadLevel("GameScene");
		UnityHost.Run(2f);
		Tap("FormNPC/bnContinue");
		UnityHost.Run(1.5f);
		Tap("FormCityName/bnApply");
		UnityHost.Run(1.5f);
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
}
