// stand-in of the Unity project's city scene ("GameScene"): its objects, cameras, forms and inspector values, built in code
using UnityEngine;

public static class SceneCity
{
	//depth of each GUI layer under the anchor: a nearer (smaller) one is hit first by the GUI raycast
	internal const float Z_SCREEN = 4f;
	internal const float Z_BLOCK = 3f;
	internal const float Z_ICONS = 2f;
	internal const float Z_POPUP = 0f;
	internal const float Z_HIGHLIGHT = -1f;
	internal const float Z_CONTEXTUAL = -2f;
	internal const float Z_THINKING = -3f;
	internal const float Z_PROMPT = -4f;

	//the screen is 15 x 10 GUI units (x -7.5..7.5, y -5..5): the HUD keeps the top row and the bottom row
	//(y -4.5), quest icons the left column, the prompt's buttons the row at y -3.4, popups the middle
	public static void BuildCity()
	{
		Camera theGuiCam;
		Transform ui = GuiRoot(out theGuiCam);
		SceneKit.SoundManager();
		GuiObject(theGuiCam, Prompt(ui));

		//managers; Economy starts before WorldNavControls sets up the grid (Economy.Start clears the registries)
		SceneKit.Add<Economy>("Economy");
		TaskManager theTasks = SceneKit.Add<TaskManager>("TaskManager");
		theTasks.LoadSaveGame = true;
		theTasks.LoadScripts = true;
		theTasks.ShowTutorials = true;
		SceneKit.Add<TaskTest>(theTasks.gameObject, t => t.TaskManager = theTasks);
		SceneKit.Add<TerrainMaster>("TerrainMaster");
		SceneKit.Add<ParticleController>("themainMAN!@");
		SceneKit.Add<QuestTracker>("QuestTracker");
		SceneKit.Add<OptionsManager>("OptionsManager");
		World();

		//screen forms
		FormHud theHud = Hud(ui);
		Transform theOrigin = Icons(ui);
		BlockOut(ui);
		UISnapper theSnapper = SceneKit.Add<UISnapper>("UISnapper");
		theSnapper.Camera = theGuiCam.gameObject;
		theSnapper.SnapLeft = new GameObject[] { theOrigin.gameObject };
		theSnapper.LeftOffset = new Vector2[] { new Vector2(0.2f, 0.1f) };
		theSnapper.SnapRight = new GameObject[] { theHud.transform.FindChild("XP").gameObject };
		theSnapper.RightOffset = new Vector2[] { new Vector2(0.3f, 0.1f) };

		//popups
		HudBuild(ui);
		Army(ui);
		Market(ui);
		Exchange(ui);
		Npc(ui);
		Quest(ui);
		Rewards(ui);
		BattlePicker(ui);
		Mercenary(ui);
		ExplorePicker(ui);
		ExploreStatus(ui);
		ExploreResults(ui);
		Conquest(ui, theGuiCam);
		IngameOptions(ui);
		CityName(ui);
		Highlight(ui);
		Contextual(ui);
		Thinking(ui);
	}

	//-- shared with the battle scene -------------------

	//the GUI camera "MasterGui" (with the run-time atlas the forms' pictures use) and the anchor the forms
	//hang under: FormContextual reads its camera from its parent's parent
	internal static Transform GuiRoot(out Camera outCam)
	{
		outCam = SceneKit.Cam("MasterGui", true, 0f, 1000f, -20f);
		Rect[] theRects = new Rect[80];
		for (int i = 0; i < theRects.Length; i++)
		{
			theRects[i] = new Rect((i % 10) * 0.1f, (i / 10) * 0.125f, 0.1f, 0.125f);
		}
		Material theMat = new Material(Shader.Find("Unlit/Transparent"));
		theMat.mainTexture = new Texture2D(1024, 1024);
		SceneKit.Add<RunTimeAtlas>(outCam.gameObject, a =>
		{
			a.theTempUVArray = theRects;
			a.theTempMat = theMat;
			a.theTextures = new Texture2D[0];
		});
		GameObject theAnchor = SceneKit.Obj("Anchor", outCam.transform, 0f, 0f, 10f);
		theAnchor.layer = SceneKit.GuiLayer;
		return theAnchor.transform;
	}

	internal static void GuiObject(Camera inGuiCam, Transform inPrompt)
	{
		Gui theGui = SceneKit.Add<Gui>("Gui");
		theGui.GuiCamera = inGuiCam;
		theGui.Prompt = inPrompt;
	}

	//the scene's one prompt (Forms[32]): its buttons' messages go to Gui
	internal static Transform Prompt(Transform ui)
	{
		Transform t = Form(ui, "FormPrompt", Z_PROMPT);
		SceneKit.Text(t, "lbText", "", 0f, 1f);
		Bn(t, "Bttn1", "GuiPromptButton1", -1.3f, -3.4f);
		Bn(t, "Bttn2", "GuiPromptButton2", 1.3f, -3.4f);
		return t;
	}

	internal static void Thinking(Transform ui)
	{
		Transform t = Form(ui, "FormThinking", Z_THINKING);
		SceneKit.Add<FormThinking>(t.gameObject, f => f.Message = SceneKit.Text(t, "Message", "", 0f, 0f));
	}

	//a pop-up menu at a screen point; a tap beside its icons cancels it
	internal static void Contextual(Transform ui)
	{
		Transform t = Form(ui, "FormContextual", Z_CONTEXTUAL);
		SceneKit.Button(t, "bnCancel", "GuiCancel", 0f, 0f, string.Empty, 15.5f, 10.5f).transform.localPosition = new Vector3(0f, 0f, 0.5f);
		Transform thePos = SceneKit.Obj("PosRoot", t).transform;
		Transform theFrame = SceneKit.Obj("Frame", thePos, 0f, 0.1f, 0f).transform;
		NineSliceButton theSlice = SceneKit.Add<NineSliceButton>(SceneKit.Obj("Slice", theFrame), s => s.size = new Vector2(2.75f, 4f));
		theSlice.gameObject.AddComponent<MeshRenderer>();
		Transform theTitle = SceneKit.Obj("TitleRoot", thePos, 0f, 1.6f, 0f).transform;
		SceneKit.Add<FormContextual>(t.gameObject, f =>
		{
			f.PosRoot = thePos;
			f.Frame = theFrame;
			f.theSlice = theSlice;
			f.Label = SceneKit.Text(thePos, "Label", "", 0f, -1.3f);
			f.TitleRoot = theTitle;
			f.TitleBack = Pic(theTitle, "TitleBack", 0f, 0f);
			f.Title = SceneKit.Text(theTitle, "Title", "", 0f, 0f);
			f.IconsRoot = SceneKit.Obj("IconsRoot", thePos, 0f, 0.3f, 0f).transform;
		});
	}

	internal static void Market(Transform ui)
	{
		Transform t = Form(ui, "FormMarket", Z_POPUP);
		Bn(t, "bnResources", "ResourcesButton", -4.2f, 3.5f, "Resources");
		Bn(t, "bnCivilian", "CivilianBuildingsButton", -1.6f, 3.5f, "Civilian");
		Bn(t, "bnMilitary", "MilitaryBuildingButton", 1f, 3.5f, "Military");
		Close(t, "GuiClose");
		Transform[] theSlots = new Transform[8];
		for (int i = 0; i < theSlots.Length; i++)
		{
			Transform s = Bn(t, "Slot" + (i + 1), "GuiCategory" + (i + 1), -4.2f + (i % 4) * 2.8f, i < 4 ? 2.1f : 0.4f, string.Empty, 2.6f, 1.4f);
			Pic(s, "pcPic", -0.8f, 0f);
			SceneKit.Text(s, "lbDollar", "", 0.5f, -0.4f);
			Pic(s, "salePic", 0.9f, 0.5f);
			SceneKit.Text(s, "salelb", "", 0.9f, 0.5f);
			SceneKit.Text(s, "lbDescription", "", 0.9f, 0.2f);
			Pic(s, "pcPurpleFrame", 0f, 0f);
			Pic(s, "saleTJ", -0.9f, 0.5f);
			theSlots[i] = s;
		}
		Bn(t, "bnExchange", "Exchange", -2f, -2.3f, "Exchange");
		Bn(t, "bnOffers", "ShowOffers", 2f, -2.3f, "Free Aether");
		SceneKit.Filled<FormMarket>(t.gameObject, f =>
		{
			f.theSlots = theSlots;
			f.theLeftArrow = Bn(t, "theLeftArrow", "GuiLeft", -4.6f, -1.2f, "<", 1.4f);
			f.theRightArrow = Bn(t, "theRightArrow", "GuiRight", 4.6f, -1.2f, ">", 1.4f);
			f.theText = SceneKit.Text(t, "theText", "", 0f, -1.2f);
			f.AetherTotalText = SceneKit.Text(t, "AetherTotalText", "", -2.4f, -1.2f);
			f.GoldTotalText = SceneKit.Text(t, "GoldTotalText", "", 2.4f, -1.2f);
		});
	}

	internal static void Rewards(Transform ui)
	{
		Transform t = Form(ui, "FormRewards", Z_POPUP);
		Bn(t, "bnContinue", "GuiContinue", 0f, -1.8f, "Continue");
		SceneKit.Filled<FormRewards>(t.gameObject, f =>
		{
			f.Pic = Pic(t, "Pic", -3.5f, 1.5f);
			f.Label = SceneKit.Text(t, "Label", "", 1f, 2.5f);
			f.ResultsRoot = SceneKit.Obj("ResultsRoot", t, 0f, 0.3f, 0f).transform;
		});
	}

	//-- builders ------------------------------------------

	//a form object under the anchor at its depth
	internal static Transform Form(Transform ui, string name, float z)
	{
		return SceneKit.Obj(name, ui, 0f, 0f, z).transform;
	}

	//a GUI control (see SceneKit.Button)
	internal static Transform Bn(Transform parent, string name, string message, float x, float y, string label = null, float w = 2f, float h = 0.8f)
	{
		return SceneKit.Button(parent, name, message, x, y, label, w, h).transform;
	}

	internal static Transform Close(Transform form, string message)
	{
		return Bn(form, "bnClose", message, 4.6f, 3.6f, "Close", 1.6f);
	}

	//a picture the run-time atlas can set (MeshFilter and renderer)
	internal static Transform Pic(Transform parent, string name, float x, float y)
	{
		Transform t = SceneKit.Part<MeshRenderer>(parent, name).transform;
		t.localPosition = new Vector3(x, y, 0f);
		return t;
	}

	//a bar scaled along x by its Pivot
	internal static Progressbar Bar(Transform parent, string name, float x, float y)
	{
		GameObject go = SceneKit.Obj(name, parent, x, y, 0f);
		Transform thePivot = Pic(go.transform, "Pivot", 0f, 0f);
		return SceneKit.Add<Progressbar>(go, p => p.Pivot = thePivot);
	}

	//an army group's icon: its picture and count, with the -/+ controls when it can be enlisted
	static Transform UnitIcon(Transform parent, string name, float x, float y, bool inButtons)
	{
		Transform t = SceneKit.Obj(name, parent, x, y, 0f).transform;
		Pic(t, "pcPic", -0.8f, 0f);
		SceneKit.Text(t, "lbUnits", "", 0.2f, 0f);
		if (inButtons)
		{
			Bn(t, "bnMinus", "GuiMinus", 1.4f, 0f, "-", 0.9f);
			Bn(t, "bnPlus", "GuiPlus", 2.4f, 0f, "+", 0.9f);
		}
		return t;
	}

	static Transform[] Pics(Transform parent, string name, int count, float x, float y, float step)
	{
		Transform[] theArray = new Transform[count];
		for (int i = 0; i < count; i++)
		{
			theArray[i] = Pic(parent, name + i, x + i * step, y);
		}
		return theArray;
	}

	//-- the city's world -----------------------------------

	static void World()
	{
		//the ground the cursor's rays hit (grid layer 11), under the 24 x 24 cells of 14.95
		GameObject theGround = SceneKit.Obj("Ground");
		theGround.layer = 11;
		SceneKit.Add<BoxCollider>(theGround, b => b.size = new Vector3(400f, 1f, 400f));

		//one dimmer per 4 x 4 block of cells, enabled while the block is locked
		Transform theDimmer = SceneKit.Obj("GridDimmer", null, -7.475f, 0.6f, -7.475f).transform;
		theDimmer.localScale = new Vector3(1.495f, 1f, 1.495f);
		for (int x = 0; x < 6; x++)
		{
			for (int z = 0; z < 6; z++)
			{
				Transform d = SceneKit.Obj("Dimmer" + x + z, theDimmer, -100f + 40f * x, 0f, -100f + 40f * z).transform;
				d.localScale = new Vector3(40f, 1f, 40f);
				d.gameObject.AddComponent<MeshFilter>();
				d.gameObject.AddComponent<MeshRenderer>();
				d.gameObject.AddComponent<DimmerMatch>();
			}
		}

		//the scenery hidden while a building is dragged
		GameObject theClusters = SceneKit.Obj("ClusterControl");
		GameObject[] theParts = new GameObject[3];
		for (int i = 0; i < theParts.Length; i++)
		{
			theParts[i] = SceneKit.Part<MeshRenderer>(theClusters.transform, "Cluster" + i).gameObject;
			theParts[i].transform.position = new Vector3(-230f + 230f * i, 0f, 230f);
			theParts[i].GetComponent<MeshFilter>().sharedMesh = new Mesh();
		}
		SceneKit.Add<Meshcombiner>(theClusters, m => m.pObjects2Combine = theParts);

		//the world camera: the first child of its handle, looking down on the grid's middle
		Transform theHandle = SceneKit.Obj("CameraHandle", null, -100f, 95f, -100f).transform;
		Camera theCam = SceneKit.Cam("Main Camera", false, -100f, 95f, -100f);
		theCam.transform.parent = theHandle;
		theCam.transform.localPosition = Vector3.zero;
		theCam.transform.localEulerAngles = new Vector3(35f, 45f, 0f);
		theCam.orthographic = true;
		theCam.orthographicSize = 50f;

		SceneKit.Add<CursorControls>("CursorControls");
		SceneKit.Add<WorldNavControls>("WorldNavControls").theCam = theCam.transform;
	}

	//-- the city's forms ----------------------------------

	static FormHud Hud(Transform ui)
	{
		Transform t = Form(ui, "FormHud", Z_SCREEN);
		//behind every control: a touch here goes to the world
		GameObject theWorld = SceneKit.Obj("WorldCollider", t, 0f, 0f, 1f);
		SceneKit.Add<BoxCollider>(theWorld, b => b.size = new Vector3(15.5f, 10.5f, 0.2f));
		Bn(t, "XP", "GuiXP", 6.7f, 4.4f, "XP", 1.2f);
		Bn(t, "bnBuild", "GuiBuild", -6.3f, -4.5f, "Build");
		Bn(t, "bnArmy", "GuiArmy", -4.1f, -4.5f, "Army");
		Bn(t, "bnMarket", "GuiMarket", -1.9f, -4.5f, "Market");
		Bn(t, "bnExchange", "GuiExchange", 0.3f, -4.5f, "Exchange");
		Bn(t, "bnOptions", "GuiOptions", 2.5f, -4.5f, "Options");
		Bn(t, "bnMap", "GuiMap", 4.7f, -4.5f, "Map");
		Transform theDrop = SceneKit.Obj("XPDropdown", t, 5f, 3f, 0f).transform;
		Transform theBlue = SceneKit.Obj("TheBlueFlag", t, 0f, 2.8f, 0f).transform;
		Transform theRed = SceneKit.Obj("TheRedFlag", t, 0f, 2.8f, 0f).transform;
		SceneKit.Text(theBlue, "lbValue");
		SceneKit.Text(theRed, "lbValue");
		return SceneKit.Add<FormHud>(t.gameObject, f =>
		{
			f.WorldCollider = theWorld.transform;
			f.TextEnergy = SceneKit.Text(t, "TextEnergy", "", -6.2f, 4.5f);
			f.TextGold = SceneKit.Text(t, "TextGold", "", -3.6f, 4.5f);
			f.TextAether = SceneKit.Text(t, "TextAether", "", -1f, 4.5f);
			f.TextPopulation = SceneKit.Text(t, "TextPopulation", "", 1.6f, 4.5f);
			f.TextXP = SceneKit.Text(t, "TextXP", "", 4f, 4.5f);
			f.ProgressEnergy = Bar(t, "ProgressEnergy", -6.2f, 3.9f);
			f.ProgressEnergyProgress = Bar(t, "ProgressEnergyProgress", -6.2f, 3.6f);
			f.ProgressXP = Bar(t, "ProgressXP", 4f, 3.9f);
			f.XPDropdown = theDrop;
			f.XPDropdownText = SceneKit.Text(theDrop, "XPDropdownText");
			f.TheBlueFlag = theBlue;
			f.TheRedFlag = theRed;
		});
	}

	//quest icons stack up from the origin at the left edge
	static Transform Icons(Transform ui)
	{
		Transform t = Form(ui, "FormIcons", Z_ICONS);
		Transform theOrigin = Pic(t, "OriginPic", -6.8f, -2.9f);
		SceneKit.Add<FormIcons>(t.gameObject, f => f.OriginPic = theOrigin.gameObject);
		return theOrigin;
	}

	//a blank screen over the HUD and the world until the first tutorial task (or 15 seconds)
	static void BlockOut(Transform ui)
	{
		GameObject go = SceneKit.Obj("BlockOut", ui, 0f, 0f, Z_BLOCK);
		SceneKit.Add<BoxCollider>(go, b => b.size = new Vector3(15.5f, 10.5f, 0.2f));
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BlockOutOnStart>();
	}

	static void HudBuild(Transform ui)
	{
		Transform t = Form(ui, "FormHudBuild", Z_POPUP);
		string[] theNames = { "Dwelling", "Mill", "Market", "Institute", "Archives", "Capitol", "Garrison", "Workshop", "Airfield" };
		TextMesh[] thePrices = new TextMesh[theNames.Length];
		for (int i = 0; i < theNames.Length; i++)
		{
			UIButton b = SceneKit.Button(t, "bn" + theNames[i], "Gui" + theNames[i], "GuiGrow", "GuiShrink", -3.4f + (i % 3) * 3.4f, 2.4f - (i / 3) * 1.2f, theNames[i]);
			thePrices[i] = SceneKit.Text(b.transform, "lbPrice", "", 0f, -0.5f);
		}
		Close(t, "GuiClose");
		Transform theAnim = SceneKit.Obj("Anim", t).transform;
		theAnim.gameObject.AddComponent<Animation>();
		SceneKit.Add<FormHudBuild>(t.gameObject, f => f.Anim = theAnim);
		SceneKit.Add<BuildPriceSetter>(t.gameObject, p =>
		{
			p.Dwelling = thePrices[0];
			p.Mill = thePrices[1];
			p.Market = thePrices[2];
			p.Institute = thePrices[3];
			p.Archives = thePrices[4];
			p.Capitol = thePrices[5];
			p.Garrison = thePrices[6];
			p.Workshop = thePrices[7];
			p.Airfield = thePrices[8];
		});
	}

	static void Army(Transform ui)
	{
		Transform t = Form(ui, "FormArmy", Z_POPUP);
		Transform[] theUnpaid = new Transform[3];
		for (int i = 0; i < theUnpaid.Length; i++)
		{
			theUnpaid[i] = UnitIcon(t, "Unpaid" + i, -3f + i * 3f, 2.4f, false);
			SceneKit.Text(theUnpaid[i], "lbCost", "", 0.2f, -0.35f);
			Bn(theUnpaid[i], "bnPay", "GuiUnpaid", 0f, -0.8f, "Pay", 1.8f, 0.6f);
		}
		Transform[] thePaid = new Transform[6];
		for (int i = 0; i < thePaid.Length; i++)
		{
			thePaid[i] = UnitIcon(t, "Paid" + i, -4.5f + i * 1.8f, 0.3f, false);
		}
		Close(t, "GuiClose");
		Bn(t, "bnConquest", "GuiConquest", 0f, -2.3f, "Conquest");
		SceneKit.Filled<FormArmy>(t.gameObject, f =>
		{
			f.UnpaidIcons = theUnpaid;
			f.PaidIcons = thePaid;
			f.UnpaidLeft = Bn(t, "UnpaidLeft", "GuiUnpaidLeft", -5f, 2.4f, "<", 1f);
			f.UnpaidRight = Bn(t, "UnpaidRight", "GuiUnpaidRight", 5f, 2.4f, ">", 1f);
			f.BnPayAll = Bn(t, "BnPayAll", "GuiPayAll", -3.6f, -1.2f, "Pay All");
			f.BnExplore = Bn(t, "BnExplore", "GuiExplore", 0f, -1.2f, "Explore");
			f.BnBattle = Bn(t, "BnBattle", "GuiBattle", 3.6f, -1.2f, "Skirmish");
			f.GoldText = SceneKit.Text(t, "GoldText", "", -4f, 3.6f);
			f.PayAllText = SceneKit.Text(t, "PayAllText", "", -3.6f, -1.8f);
		});
	}

	static void Exchange(Transform ui)
	{
		Transform t = Form(ui, "FormExchange", Z_POPUP);
		Bn(t, "bnMinus", "GuiMinus", -2f, 0.3f, "-");
		Bn(t, "bnGold", "GuiGold", 2f, 0.3f, "+");
		Close(t, "GuiClose");
		SceneKit.Add<FormExchange>(t.gameObject, f =>
		{
			f.BnExchange = Bn(t, "BnExchange", "GuiExchange", 0f, -1.2f, "Exchange");
			f.TextAmountAether = SceneKit.Text(t, "TextAmountAether", "", -2f, 1.5f);
			f.TextAmountGold = SceneKit.Text(t, "TextAmountGold", "", 2f, 1.5f);
		});
	}

	static void Npc(Transform ui)
	{
		Transform t = Form(ui, "FormNPC", Z_POPUP);
		Bn(t, "bnContinue", "GuiContinue", 3f, -1.8f, "Continue");
		SceneKit.Add<FormNPC>(t.gameObject, f =>
		{
			f.Pic = Pic(t, "Pic", -3.5f, 1f);
			f.Label = SceneKit.Text(t, "Label", "", 1f, 1f);
		});
	}

	static void Quest(Transform ui)
	{
		RowsForm<FormQuest>(ui, "FormQuest", "QuestCenter", "Task", 3, r =>
		{
			Pic(r, "pcPic", -3.5f, 0f);
			SceneKit.Text(r, "lbMessage", "", -1f, 0.3f);
			SceneKit.Text(r, "lbProgress", "", 3f, 0f);
		}, "GuiContinue", (f, c, r, p, bc, bn) => { f.QuestCenter = c; f.TaskRoots = r; f.PcFrame = p; f.BnClose = bc; f.BnContinue = bn; });
	}

	//a form that places its rows, frame and buttons from its center: the rows inRow0.. (inParts makes a row's
	//parts), the frame, the center, Close and Continue (both send inMessage), handed to the form's fields by inSet
	static void RowsForm<T>(Transform ui, string inForm, string inCenter, string inRow, int nRows, System.Action<Transform> inParts, string inMessage,
		System.Action<T, Transform, Transform[], Transform, Transform, Transform> inSet) where T : Component
	{
		Transform t = Form(ui, inForm, Z_POPUP);
		Transform[] theRows = new Transform[nRows];
		for (int i = 0; i < nRows; i++)
		{
			theRows[i] = SceneKit.Obj(inRow + i, t).transform;
			inParts(theRows[i]);
		}
		Transform theFrame = Pic(t, "PcFrame", 0f, 1f);
		theFrame.localScale = new Vector3(11f, 8.32f, 1f);
		Transform theCenter = SceneKit.Obj(inCenter, t, 0f, 1f, 0f).transform;
		Transform theClose = Bn(t, "BnClose", inMessage, 4.6f, 3f, "Close", 1.6f);
		Transform theContinue = Bn(t, "BnContinue", inMessage, 0f, -1.2f, "Continue");
		SceneKit.Filled<T>(t.gameObject, f => inSet(f, theCenter, theRows, theFrame, theClose, theContinue));
	}

	static void BattlePicker(Transform ui)
	{
		Transform t = Form(ui, "FormBattlePicker", Z_POPUP);
		Transform[] thePlayer = new Transform[4];
		Transform[] theEnemy = new Transform[4];
		for (int i = 0; i < thePlayer.Length; i++)
		{
			thePlayer[i] = UnitIcon(t, "PlayerIcon" + i, -4f, 2.6f - i * 1.1f, true);
			theEnemy[i] = UnitIcon(t, "EnemyIcon" + i, 3.2f, 2.6f - i * 1.1f, false);
		}
		Close(t, "GuiClose");
		Bn(t, "bnMerc", "GuiMerc", -1.4f, -2.5f, "Mercenaries");
		SceneKit.Add<FormBattlePicker>(t.gameObject, f =>
		{
			f.MercCost = SceneKit.Text(t, "MercCost", "", 0f, 3.6f);
			f.BnBattle = Bn(t, "BnBattle", "GuiBattle", 1.4f, -2.5f, "Battle!");
			f.PlayerIcons = thePlayer;
			f.EnemyIcons = theEnemy;
			f.PlayerUnits = Pics(t, "PlayerUnit", 8, -5.2f, -1.7f, 0.5f);
			f.EnemyUnits = Pics(t, "EnemyUnit", 8, 1.6f, -1.7f, 0.5f);
		});
	}

	static void Mercenary(Transform ui)
	{
		Transform t = Form(ui, "FormMercenary", Z_POPUP);
		Transform[] theUnits = new Transform[8];
		Transform[] theLabels = new Transform[8];
		for (int i = 0; i < theUnits.Length; i++)
		{
			theUnits[i] = UnitIcon(t, "Unit" + i, i < 4 ? -3.9f : 1.1f, 2.6f - (i % 4) * 1.1f, true);
			theLabels[i] = SceneKit.Text(t, "Reciept" + i, "", 5f, 2.6f - i * 0.55f).transform;
		}
		Close(t, "GuiClose");
		SceneKit.Add<FormMercenary>(t.gameObject, f =>
		{
			f.BnBuy = Bn(t, "BnBuy", "GuiBuy", 0f, -2.2f, "Buy");
			f.PlayerUnits = theUnits;
			f.PlayerRecieptLbs = theLabels;
			f.theTotalLb = SceneKit.Text(t, "theTotalLb", "", 3f, -2.2f).transform;
			f.theGold = SceneKit.Text(t, "theGold", "", -4.6f, 3.6f);
		});
	}

	//each resource button shares a parent with its "pcDisabled" picture
	static void ExplorePicker(Transform ui)
	{
		Transform t = Form(ui, "FormExplorePicker", Z_POPUP);
		string[] theNames = { "Population", "XP", "Gold", "Aether" };
		Transform[] theResources = new Transform[theNames.Length];
		for (int i = 0; i < theNames.Length; i++)
		{
			Transform r = SceneKit.Obj("Res" + theNames[i], t, -4.2f + i * 2.8f, 2.6f, 0f).transform;
			Pic(r, "pcDisabled", 0f, 0f);
			theResources[i] = Bn(r, "bn" + theNames[i], "Gui" + theNames[i], 0f, 0f, theNames[i], 2.4f);
		}
		Transform[] theIcons = new Transform[3];
		for (int i = 0; i < theIcons.Length; i++)
		{
			theIcons[i] = UnitIcon(t, "PlayerIcon" + i, -4f, 0.5f - i * 1.1f, true);
		}
		Bn(t, "bnTimeMinus", "GuiTimeMinus", 1.8f, 0.5f, "-", 1f);
		Bn(t, "bnTimePlus", "GuiTimePlus", 4.4f, 0.5f, "+", 1f);
		Close(t, "GuiClose");
		SceneKit.Add<FormExplorePicker>(t.gameObject, f =>
		{
			f.BnExplore = Bn(t, "BnExplore", "GuiExplore", 3f, -1.9f, "Explore");
			f.PlayerIcons = theIcons;
			f.PlayerUnits = Pics(t, "PlayerUnit", 8, 0.5f, -0.6f, 0.5f);
			f.ResourceArray = theResources;
			f.ResourceHighlight = Pic(t, "ResourceHighlight", 0f, 2.6f);
			f.ResourceChanceText = SceneKit.Text(t, "ResourceChanceText", "", -3f, 1.5f);
			f.ResourceDangerText = SceneKit.Text(t, "ResourceDangerText", "", 0f, 1.5f);
			f.ResourceTimeText = SceneKit.Text(t, "ResourceTimeText", "", 3.1f, 0.5f);
		});
	}

	static void ExploreStatus(Transform ui)
	{
		RowsForm<FormExploreStatus>(ui, "FormExploreStatus", "StatusCenter", "Explore", 4, r =>
		{
			Pic(r, "pcResource", -4f, 0f);
			SceneKit.Text(r, "lbTime", "", -2.5f, 0f);
			Pic(r, "pcIconPos", 2.5f, 0f);
		}, "GuiClose", (f, c, r, p, bc, bn) => { f.StatusCenter = c; f.ExploreNodes = r; f.PcFrame = p; f.BnClose = bc; f.BnContinue = bn; });
	}

	static void ExploreResults(Transform ui)
	{
		Transform t = Form(ui, "FormExploreResults", Z_POPUP);
		Bn(t, "bnClose", "GuiClose", 0f, -1.8f, "Continue");
		SceneKit.Add<FormExploreResults>(t.gameObject, f =>
		{
			f.TextDescription = SceneKit.Text(t, "TextDescription", "", 0f, 2.5f);
			f.ResultsRoot = SceneKit.Obj("ResultsRoot", t, 0f, 0.5f, 0f).transform;
		});
	}

	//the map scrolls with its pivot; the battle icons hang under BattleRoot
	static void Conquest(Transform ui, Camera inGuiCam)
	{
		Transform t = Form(ui, "FormConquest", Z_POPUP);
		Transform thePivot = SceneKit.Obj("Pivot", t).transform;
		Transform theMap = Pic(thePivot, "BattleMap", 0f, 0f);
		theMap.localPosition = new Vector3(0f, 0f, 0.5f);
		theMap.localScale = new Vector3(20f, 7.5f, 1f);
		Bn(t, "bnClose", "GuiClose", 6.4f, -4.5f, "Close", 1.6f);
		SceneKit.Add<FormConquest>(t.gameObject, f =>
		{
			f.Pivot = thePivot;
			f.BattleMap = theMap;
			f.BattleRoot = SceneKit.Obj("BattleRoot", thePivot).transform;
			f.GuiCamera = inGuiCam;
		});
	}

	static void IngameOptions(Transform ui)
	{
		Transform t = Form(ui, "FormIngameOptions", Z_POPUP);
		Bn(t, "bnMusic", "GuiMuteMusic", -2f, 2f, "Music");
		Bn(t, "bnSound", "GuiMuteSound", -2f, 0.9f, "Sound");
		Bn(t, "bnFBPost", "GuiFBPost", -2f, -0.2f, "Post");
		Bn(t, "bnLogOut", "GuiLogOut", 0f, -1.6f, "Log Out");
		Close(t, "GuiClose");
		SceneKit.Add<FormIngameOptions>(t.gameObject, f =>
		{
			f.Description = SceneKit.Text(t, "Description", "", 0f, 3f);
			f.InfoTextObj = new Transform[]
			{
				SceneKit.Text(t, "InfoMusic", "", 1.5f, 2f).transform,
				SceneKit.Text(t, "InfoSound", "", 1.5f, 0.9f).transform,
				SceneKit.Text(t, "InfoFBPost", "", 1.5f, -0.2f).transform,
			};
		});
	}

	//the name's own label is the control that opens the keyboard
	static void CityName(Transform ui)
	{
		Transform t = Form(ui, "FormCityName", Z_POPUP);
		Transform theName = Bn(t, "CityName", "GuiCityName", 0f, 1.5f, string.Empty, 6f);
		Bn(t, "bnApply", "GuiApply", 0f, -1f, "OK");
		Close(t, "GuiClose");
		SceneKit.Add<FormCityName>(t.gameObject, f =>
		{
			f.CityName = theName.GetComponent<TextMesh>();
			f.Profanity = Resources.Load("Profanity") as TextAsset;
		});
	}

	//the tutorial steps 0 to 3 (taskTime of the dictionaries' highlight tasks) get a hole in the middle and
	//their text by the right edge, with OK below it; the dead zones only mark the hole's edges
	static void Highlight(Transform ui)
	{
		Transform t = Form(ui, "FormHighlight", Z_HIGHLIGHT);
		Transform thePos = SceneKit.Obj("PosRoot", t).transform;
		Pic(thePos, "Arrow", 0f, 0f);
		Transform theHole = Pic(t, "Highlight", 0f, 0f);
		theHole.gameObject.AddComponent<NineSliceButton>();
		Transform theText = SceneKit.Obj("TextRoot", t, 4.4f, -2.2f, 0f).transform;
		SceneKit.Add<FormHighlight>(t.gameObject, f =>
		{
			f.PosRoot = thePos;
			f.Highlight = theHole;
			f.TextRoot = theText;
			f.Text = SceneKit.Text(theText, "Text", "", 0f, 0f);
			f.BnOK = Bn(theText, "BnOK", "GuiOK", 2f, -1.2f, "OK", 1.6f);
			f.Pic = Pic(theText, "Pic", -1.5f, 1f);
			f.DeadLeft = SceneKit.Obj("DeadLeft", t).transform;
			f.DeadRight = SceneKit.Obj("DeadRight", t).transform;
			f.DeadAbove = SceneKit.Obj("DeadAbove", t).transform;
			f.DeadBelow = SceneKit.Obj("DeadBelow", t).transform;
			f.ArrowPos = new Vector2[4];
			f.HolePos = new Vector2[4];
			f.HoleSize = new Vector2[] { new Vector2(2f, 2f), new Vector2(2f, 2f), new Vector2(2f, 2f), new Vector2(2f, 2f) };
			f.TextPos = new Vector2[] { new Vector2(4.4f, -2.2f), new Vector2(4.4f, -2.2f), new Vector2(4.4f, -2.2f), new Vector2(4.4f, -2.2f) };
			f.GuiOverride = new Transform[4];
		});
	}
}
