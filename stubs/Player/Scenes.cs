// stand-in of the Unity project's scenes and build settings: each scene the code loads, built in code
using UnityEngine;

// Build order (Application.loadedLevel): 0 Startup, 1 MainMenu, 2 Loader, 3 GameScene, 4 Battle
// (QuestTracker keeps itself only from level 3 on). "GameScene" and "Battle" are built in SceneCity.cs
// and SceneBattle.cs.
public static class Scenes
{
	public const string FirstScene = "Startup";

	public static void Register()
	{
		UnityHost.RegisterScene("Startup", BuildStartup);
		UnityHost.RegisterScene("MainMenu", BuildMainMenu);
		UnityHost.RegisterScene("Loader", BuildLoader);
		UnityHost.RegisterScene("GameScene", SceneCity.BuildCity);
		UnityHost.RegisterScene("Battle", SceneBattle.BuildBattle);
		UnityHost.RegisterScene("Debug", BuildDebug);
		SignIns();
	}

	//the Java side's sign-in services: Facebook's Login() signs the user in and Logout() out; opening
	//OpenFeint's dashboard signs the user in there
	static void SignIns()
	{
		const string FB = "com.Aldaza.Zorro.ProjectZorroActivity.", OF = "com.Aldaza.OpenFeint.OpenFeintActivity.";
		bool bFacebook = false, bOpenFeint = false;
		UnityHost.JavaAnswers[FB + "Login"] = a => bFacebook = true;
		UnityHost.JavaAnswers[FB + "Logout"] = a => bFacebook = false;
		UnityHost.JavaAnswers[FB + "GetStatus"] = a => bFacebook;
		UnityHost.JavaAnswers[OF + "OpenDashboard"] = a => bOpenFeint = true;
		UnityHost.JavaAnswers[OF + "isUserLoggedIn"] = a => bOpenFeint;
	}

	//-- Startup: the plugins, then the main menu; the objects that live across scenes
	static void BuildStartup()
	{
		SceneKit.Add<DelayedLevelLoader>(SceneKit.Obj("DelayedLevelLoader"), d =>
		{
			d.fDelay = 1f;
			d.sLevelToLoad = "MainMenu";
			d.sLevelToAutoLoad = string.Empty;
		});
		SceneKit.Add<IAPManager>("IAPManager");
		SceneKit.Add<TapJoyPlugInManager>("TapJoyPlugInManager");
		SceneKit.Add<DeviceTokenHolder>("DeviceTokenHolder");
		SceneKit.Add<QuestTracker>("QuestTracker");
	}

	//-- MainMenu: the GUI camera shows 6 x 4 units around (0, 0); Tapjoy's panel sits at x 17.5
	const float W = 1.2f, H = 0.4f;

	//a main-menu button with the press feedback of its form (BttnUV on it)
	static Transform Bn(Transform inForm, string inName, string inMessage, float x, float y, bool bFeedback)
	{
		UIButton b = SceneKit.Button(inForm, inName, inMessage, x, y, inName, W, H);
		if (bFeedback)
		{
			b.sMessageDown = "GuiBttnDwn";
			b.sMessageExit = "GuiBttnExit";
		}
		b.gameObject.AddComponent<BttnUV>().vUV_Offsets = new Vector2(1f, 0.5f);
		return b.transform;
	}

	static void BuildMainMenu()
	{
		Camera theCam = SceneKit.Cam("MasterGui", true, 0f, 0f, -20f);
		theCam.orthographicSize = 2f;

		//forms that register in Start come first, so their Start hides them before others show them
		SceneKit.Thinking("FormThinking", -3f);
		Gui theGui = SceneKit.Add<Gui>("Gui");
		theGui.Prompt = SceneKit.Prompt("FormPrompt", -2f, W, H);
		theGui.GuiCamera = theCam;
		SceneKit.SoundManager();
		SceneKit.Add<OptionsManager>("OptionsManager");
		SceneKit.Add<TaskTest>("TaskTest");

		//FormMain (slot 20)
		Transform tMain = SceneKit.Obj("FormMain").transform;
		FormMainMenu theMain = tMain.gameObject.AddComponent<FormMainMenu>();
		theMain.sLevelToLoad = "Loader";
		theMain.CityName = SceneKit.Text(tMain, "CityName", "", 0f, 1.0f);
		theMain.BnNew = Bn(tMain, "New", "GuiNewGame", -1.5f, 0.3f, true);
		theMain.BnContinue = Bn(tMain, "Continue", "GuiContinue", 1.5f, 0.3f, true);
		theMain.theTapjoyButton = Bn(tMain, "Tapjoy", "GuiTapjoy", -2.2f, 1.6f, true);
		theMain.theFBButton = Bn(tMain, "Facebook", "LoginFB", 2.2f, 1.6f, true);
		Bn(tMain, "Options", "GuiOptions", -2.2f, -1.5f, true);
		Bn(tMain, "About", "GuiAbout", -0.75f, -1.5f, true);
		Bn(tMain, "OpenFeint", "OpenOF", 0.75f, -1.5f, true);
		Bn(tMain, "Web", "ShowObderex", 2.2f, -1.5f, true);
		SceneKit.Fill(theMain);

		//FormFaction (slot 29), over FormMain: the two factions swap sides at random, Selector marks the pick
		Transform tFaction = SceneKit.Obj("FormFaction", null, 0f, 0f, -1f).transform;
		SceneKit.Filled<FormMainMenuFaction>(tFaction.gameObject, f =>
		{
			f.LevelToLoad = "Loader";
			f.Factions = new Transform[] {
				Bn(tFaction, "Underground", "GuiFact0", -1.5f, -0.6f, false),
				Bn(tFaction, "Coalition", "GuiFact1", 1.5f, -0.6f, false) };
			f.Selector = SceneKit.Obj("Selector", tFaction, -1.5f, -0.2f, 0f).transform;
			Bn(tFaction, "Start", "GuiStart", 0f, 1.0f, false);
			Bn(tFaction, "Close", "GuiClose", 2.2f, 1.0f, false);
		});

		//FormCityPicker (slot 27), over FormMain: three rows, each with lbText, lbTime and lbSlot
		Transform tPicker = SceneKit.Obj("FormCityPicker", null, 0f, 0f, -1f).transform;
		SceneKit.Filled<FormCityPicker>(tPicker.gameObject, f =>
		{
			f.BnCities = new Transform[3];
			float[] fRows = { 1.0f, 0.3f, -0.4f };
			for (int i = 0; i < 3; i++)
			{
				f.BnCities[i] = Bn(tPicker, "City" + (i + 1), "GuiCity" + (i + 1), 0f, fRows[i], false);
				SceneKit.Text(f.BnCities[i], "lbText");
				SceneKit.Text(f.BnCities[i], "lbTime");
				SceneKit.Text(f.BnCities[i], "lbSlot");
			}
			f.BnUp = Bn(tPicker, "Up", "GuiUp", 2.2f, 1.0f, false);
			f.BnDown = Bn(tPicker, "Down", "GuiDown", 2.2f, -0.4f, false);
			Bn(tPicker, "Close", "GuiClose", -2.2f, 1.0f, false);
		});

		//FormOptions (slot 23) and FormAbout (slot 25) replace FormMain; FormBack (slot 24) rides on the camera
		Transform tOptions = SceneKit.Obj("FormOptions").transform;
		SceneKit.Filled<FormMainMenuOptions>(tOptions.gameObject, f =>
		{
			string[] sNames = { "Sound", "Music", "AutoLogin", "FBPost" };
			string[] sMessages = { "GuiMuteSound", "GuiMuteMusic", "GuiAutoLogin", "GuiFBPost" };
			string[] sTexts = { "SoundOpt", "MusicOpt", "AutoOpt", "FBPushOpt" };
			f.ButtonObj = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				f.ButtonObj[i] = Bn(tOptions, sNames[i], sMessages[i], i % 2 == 0 ? -1.5f : 1.5f, i < 2 ? 1.0f : 0f, true);
				SceneKit.Text(f.ButtonObj[i], sTexts[i]);
			}
		});

		Transform tAbout = SceneKit.Obj("FormAbout").transform;
		tAbout.gameObject.AddComponent<FormMainMenuAbout>();
		SceneKit.Text(tAbout, "lbTitle", "About", 0f, 1.7f);

		Transform tBack = SceneKit.Obj("FormBack", theCam.transform, 0f, 0f, 20f).transform;
		tBack.gameObject.AddComponent<FormMainMenuBack>();
		Bn(tBack, "Back", "GuiMainBack", -2.2f, -1.5f, true);

		//the credits rise from the bottom of the About panel; CreditLine is the line copied for each entry
		GameObject theSpawner = SceneKit.Obj("CreditsSpawner", null, 0f, -2f, -0.5f);
		SceneKit.Add<CreditsSpawner>(theSpawner, c =>
		{
			GameObject theLine = SceneKit.Text(theSpawner.transform, "CreditLine").gameObject;
			theLine.AddComponent<Rigidbody>().useGravity = false;
			c.CreditLine = theLine;
		});

		//FormTapjoy (slot 30) on its own panel
		Transform tTapjoy = SceneKit.Obj("FormTapjoy", null, 17.5f, 0f, 0f).transform;
		SceneKit.Filled<FormMainMenuTapjoy>(tTapjoy.gameObject, f =>
		{
			int[] nAmounts = { 1, 10, 24, 70, 150, 320, 900, 2000 };
			f.AEtherButtons = new AEtherButtonData[nAmounts.Length];
			for (int i = 0; i < nAmounts.Length; i++)
			{
				AEtherButtonData theData = new AEtherButtonData();
				theData.nAEtherAmount = nAmounts[i];
				theData.nTapJoyCost = nAmounts[i] * 10;
				theData.sTitle = nAmounts[i] + " AEther";
				theData.theButton = SceneKit.Button(tTapjoy, "Buy" + nAmounts[i], "Buy" + nAmounts[i], -1.5f + 1.5f * (i % 3), 1.0f - 0.6f * (i / 3), theData.sTitle, W, H);
				theData.theButton.sMessageDown = "GuiBttnDwn";
				f.AEtherButtons[i] = theData;
			}
			f.ShowOffersButton = SceneKit.Button(tTapjoy, "ShowOffers", "ShowOffers", 1.5f, -0.2f, "Offers", W, H);
			f.TextAEther = SceneKit.Text(tTapjoy, "TextAEther", "", -1.5f, 1.7f);
			f.TextTapjoy = SceneKit.Text(tTapjoy, "TextTapjoy", "", 1.5f, 1.7f);
		});

		SceneKit.Add<MainMenuManager>("MainMenuManager");
	}

	//-- Debug (started with --scene Debug, not in the build order): the OnGUI debug screens
	static void BuildDebug()
	{
		SceneKit.Add<TestExplore>("TestExplore").style = new GUIStyle();
		SceneKit.Add<OFUnityTest>("OFUnityTest");
	}

	//-- Loader: the load icon, then FormLoader.sNextSceneName
	static void BuildLoader()
	{
		SceneKit.Cam("MasterGui", true, 0f, 0f, -20f);
		SceneKit.Add<FormLoader>("FormLoader").TimeDelay = 1f;
	}
}
