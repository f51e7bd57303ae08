// stand-in of the Unity player's start: options, the scenes, the frame loop and the typed commands
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: Player [--server URL] [--push URL] [--graph URL] [--seed N] [--prefs FILE] [--step SECONDS] [--scene NAME]";

	public static int Main(string[] args)
	{
		string sServer = null, sPush = null, sGraph = null, sScene = Scenes.FirstScene;
		for (int i = 0; i < args.Length; i++)
		{
			string sValue = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i])
			{
				case "--server": sServer = sValue; break;
				case "--push": sPush = sValue; break;
				case "--graph": sGraph = sValue; break;
				case "--seed": UnityHost.Seed(int.Parse(sValue, CultureInfo.InvariantCulture)); break;
				case "--prefs": UnityHost.PlayerPrefsFile = sValue; break;
				case "--step": Commands.fStep = float.Parse(sValue, CultureInfo.InvariantCulture); break;
				case "--scene": sScene = sValue; break;
				default:
					Console.Error.WriteLine(Usage);
					return 2;
			}
			if (sValue == null)
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}
			i++;
		}

		//the push-token and Graph addresses follow the game server's unless given
		if (sServer != null)
		{
			if (!sServer.EndsWith("/"))
			{
				sServer += "/";
			}
			Game.sServerURL = sServer;
			DeviceTokenHolder.sPushTokenURL = sServer + "PutToken.php?";
			Facebook.sGraphURL = sServer + "graph/";
		}
		if (sPush != null)
		{
			DeviceTokenHolder.sPushTokenURL = sPush;
		}
		if (sGraph != null)
		{
			Facebook.sGraphURL = sGraph;
		}

		Console.WriteLine("server " + Game.sServerURL + ", push " + DeviceTokenHolder.sPushTokenURL + ", graph " + Facebook.sGraphURL);
		Scenes.Register();
		Application.LoadLevel(sScene);
		Console.WriteLine("loaded " + Application.loadedLevelName + "; " + Commands.Help);

		//typed at a terminal, frames run in real time between commands; piped, only the commands run frames
		bool bRealTime = !Console.IsInputRedirected;
		BlockingCollection<string> mLines = new BlockingCollection<string>();
		Thread theReader = new Thread(() =>
		{
			string s;
			while ((s = Console.ReadLine()) != null)
			{
				mLines.Add(s);
			}
			mLines.CompleteAdding();
		});
		theReader.IsBackground = true;
		theReader.Start();

		Stopwatch theClock = Stopwatch.StartNew();
		double fDue = 0;
		while (!Commands.bQuit)
		{
			string sLine;
			if (bRealTime)
			{
				int nWait = Math.Max(0, (int)((fDue - theClock.Elapsed.TotalSeconds) * 1000));
				if (!mLines.TryTake(out sLine, nWait))
				{
					if (mLines.IsCompleted)
					{
						break;
					}
					// Frames are paced Commands.fStep seconds apart and each one is stepped by
					// that fixed amount, whereas the Unity player measures how long each frame
					// really took.
					UnityHost.Step(Commands.fStep);
					fDue = Math.Max(fDue + Commands.fStep, theClock.Elapsed.TotalSeconds - 1);
					continue;
				}
			}
			else if (!mLines.TryTake(out sLine, Timeout.Infinite))
			{
				break;
			}
			if (!bRealTime)
			{
				Console.WriteLine("> " + sLine);
			}
			string sAnswer = Commands.Do(sLine);
			if (sAnswer.Length > 0)
			{
				Console.WriteLine(sAnswer);
			}
		}
		return 0;
	}
}
