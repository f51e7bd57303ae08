// stand-in of the Unity project's battle scene ("Battle"): its objects, cameras, forms and inspector values, built in code
using UnityEngine;

//the field lies on the ground plane y 0 around the origin, the player's squad left and the enemy right, seen by
//the battle camera from the front, 20 degrees down; the GUI (as in the city) gives the whole screen to a touch
//area that FormBattle reads through the battle camera, with the boosters button at the bottom right
public static class SceneBattle
{
	public static void BuildBattle()
	{
		Camera theGuiCam;
		Transform ui = SceneCity.GuiRoot(out theGuiCam);
		SceneKit.SoundManager();
		SceneCity.GuiObject(theGuiCam, SceneCity.Prompt(ui));

		//the battle camera
		Camera theCam = SceneKit.Cam("Main Camera", false, 0f, 5f, -13.7f);
		theCam.transform.eulerAngles = new Vector3(20f, 0f, 0f);
		theCam.gameObject.AddComponent<CameraShake>();

		//the field
		Transform theField = SceneKit.Obj("BattleField").transform;
		Transform thePlayer = SceneKit.Obj("PlayerRoot", theField, -4.5f, 0f, 0f).transform;
		Transform theEnemy = SceneKit.Obj("EnemyRoot", theField, 4.5f, 0f, 0f).transform;
		Transform theBack = SceneCity.Pic(theField, "BgBack", 0f, 8f);
		theBack.localPosition = new Vector3(0f, 8f, 14f);
		theBack.localScale = new Vector3(60f, 25f, 1f);
		Transform theGround = SceneCity.Pic(theField, "BgGround", 0f, 0f);
		theGround.localEulerAngles = new Vector3(90f, 0f, 0f);
		theGround.localScale = new Vector3(60f, 30f, 1f);
		BoxCollider theGroundBox = SceneKit.Add<BoxCollider>(SceneKit.Obj("ColliderGround", theField), b => b.size = new Vector3(60f, 0.1f, 30f));
		BoxCollider theBackBox = SceneKit.Add<BoxCollider>(SceneKit.Obj("ColliderBack", theField, 0f, 5f, 8f), b => b.size = new Vector3(60f, 20f, 0.1f));
		Transform theStart = SceneKit.Obj("SelectStart", theField).transform;
		SceneCity.Pic(theStart, "Ring", 0f, 0f);
		Transform theEnd = SceneKit.Obj("SelectEnd", theField).transform;
		SceneCity.Pic(theEnd, "Ring", 0f, 0f);
		Transform theLine = SceneCity.Pic(theField, "SelectLine", 0f, 0f);
		Transform theTarget = SceneCity.Pic(theField, "SelectTarget", 0f, 0f);

		//the battle form (slot 11): the touch area behind its controls
		Transform t = SceneCity.Form(ui, "FormBattle", SceneCity.Z_SCREEN);
		GameObject theArea = SceneKit.Obj("TouchArea", t, 0f, 0f, 1f);
		SceneKit.Add<BoxCollider>(theArea, b => b.size = new Vector3(15.5f, 10.5f, 0.2f));
		Touch theTouch = SceneKit.Add<Touch>(theArea, a => a.RayCamera = theCam);
		SceneCity.Bn(t, "bnBoosters", "GuiBoosters", 6.3f, -4.4f, "Boosters", 1.8f);
		Transform theBoost = SceneKit.Obj("BoostRoot", t, -5.5f, 3.8f, 0f).transform;
		Transform theResult = SceneKit.Obj("ResultRoot", t, 0f, 2.5f, 0f).transform;
		SceneKit.Text(theResult, "lbText");
		SceneKit.Add<FormBattle>(t.gameObject, f =>
		{
			f.PlayerRoot = thePlayer;
			f.EnemyRoot = theEnemy;
			f.BoostRoot = theBoost;
			f.BoostIcon = SceneCity.Pic(theBoost, "BoostIcon", 0f, 0f);
			f.ResultRoot = theResult;
			f.BgBack = theBack;
			f.BgGround = theGround;
			f.SelectStart = theStart;
			f.SelectEnd = theEnd;
			f.SelectLine = theLine;
			f.SelectTarget = theTarget;
			f.SelectTouch = theTouch;
			f.ColliderGround = theGroundBox;
			f.ColliderBack = theBackBox;
			f.MainCamera = theCam;
		});

		Boosters(ui, theGuiCam);
		Tutorial<FormTutCombat1>(ui, "FormTutCombat1");
		Tutorial<FormTutCombat2>(ui, "FormTutCombat2");
		SceneCity.Market(ui);
		SceneCity.Rewards(ui);
		SceneCity.Contextual(ui);
		SceneCity.Thinking(ui);
	}

	//eight boosters in two rows; a booster's select control is its child
	static void Boosters(Transform ui, Camera inGuiCam)
	{
		Transform t = SceneCity.Form(ui, "FormCombatBoosters", SceneCity.Z_POPUP);
		Transform[] theBoosters = new Transform[(int)eCombatBooster.Max];
		for (int i = 0; i < theBoosters.Length; i++)
		{
			Transform b = SceneKit.Obj(((eCombatBooster)i).ToString(), t, -4.2f + (i % 4) * 2.8f, i < 4 ? 2.4f : 0.8f, 0f).transform;
			SceneKit.Text(b, "lbTitle", "", 0f, 0.5f);
			SceneCity.Pic(b, "pcFrame", 0f, 0f);
			SceneCity.Pic(b, "pcDisabled", 0f, 0f);
			SceneCity.Bn(b, "bnSelect", "GuiSelect", 0f, 0f, string.Empty, 2.4f, 1.2f);
			theBoosters[i] = b;
		}
		SceneCity.Close(t, "GuiClose");
		SceneKit.Add<FormCombatBoosters>(t.gameObject, f =>
		{
			f.BnBoost = SceneCity.Bn(t, "BnBoost", "GuiBoost", 0f, -2.2f, "Boost");
			f.Boosters = theBoosters;
			f.Highlight = SceneCity.Pic(t, "Highlight", 0f, 0f);
			f.Description = SceneKit.Text(t, "Description", "", 0f, -0.6f);
			f.GuiCamera = inGuiCam;
			f.theAetherAmount = SceneKit.Text(t, "theAetherAmount", "", -4f, -1.6f);
		});
	}

	//a combat tutorial page: its text and OK
	static void Tutorial<T>(Transform ui, string name) where T : Component
	{
		Transform t = SceneCity.Form(ui, name, SceneCity.Z_POPUP);
		SceneKit.Text(t, "lbText", "", 0f, 1f);
		SceneCity.Bn(t, "bnOK", "GuiOK", 0f, -1.8f, "OK");
		t.gameObject.AddComponent<T>();
	}
}
