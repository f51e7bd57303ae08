/*
 * Runs one battle screen, from loading the armies to the result. OnEnable turns the static entity
 * lists into sorted and placed BattleUnits, which live in static lists. The caller must fill those
 * entity lists and set nBattleIndex before the component is enabled, and OnDisable destroys and
 * clears everything again. Touch callbacks (GuiSelectDown, GuiSelectDrag, GuiSelectUp) aim a
 * player unit at an enemy, and UnitFire rolls each shot's outcome at once but applies it later
 * through a queue. Boosters either apply to a whole batch or wait for the player to tap a marked
 * unit. Most timing goes through Invoke and InvokeRepeating by method name, so those names must
 * keep matching the methods.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class FormBattle : MonoBehaviour
{
	/// <summary>
	/// Battle is normal play, and Boost means a booster was picked and arrows mark the units it may
	/// be used on. Update sets Win or Lose, and only from Battle.
	/// </summary>
	public enum eBattleState
	{
		Battle,
		Boost,
		Win,
		Lose
	}

	/// <summary>
	/// Tracks one touch gesture: Select after pressing a unit, Drag while the finger is over open
	/// ground, and OverEnemy once it is within DIST_FOR_TARGET of a living enemy.
	/// </summary>
	public enum eTargetState
	{
		None,
		Select,
		Drag,
		OverEnemy
	}

	/// <summary>
	/// Only GetRandomBattleEntities reads this, to choose how many enemies to roll and which
	/// categories they come from.
	/// </summary>
	public enum eBattleDifficulty
	{
		Easy,
		Medium,
		Hard
	}

	/// <summary>
	/// Result of a shot, rolled in UnitFire when the shot is fired and read back by
	/// ProcessFireQueue.
	/// </summary>
	public enum eFireResult
	{
		Miss,
		Damage,
		CriticalDamage
	}

	/// <summary>
	/// One pending shot result, held in mFireQueue for ENEMY_REACT_DELAY seconds so damage appears
	/// after the fire effect has played.
	/// </summary>
	public class DelayedFire
	{
		public eFireResult mResult;
		public BattleUnit mUnitReceiving;
		public BattleUnit mUnitFiring;

		public DelayedFire(eFireResult inResult, BattleUnit inUnitReceiving, BattleUnit inUnitFiring)
		{
			mResult = inResult;
			mUnitReceiving = inUnitReceiving;
			mUnitFiring = inUnitFiring;
		}

	};

	/// <summary>
	/// Index into Game.mBattles for the running battle. Start, GuiShowWin and GuiShowLose all read
	/// it, so it must stay valid until the battle ends.
	/// </summary>
	public static int nBattleIndex;

	/// <summary>
	/// Input army lists, filled before the form is enabled. OnEnable sorts them in place by
	/// GetUnitSize and OnDisable clears them.
	/// </summary>
	public static List<eEntity> mPlayerEntities = new List<eEntity>();
	public static List<eEntity> mEnemyEntities = new List<eEntity>();

	/// <summary>
	/// Built from the entity lists in OnEnable, in the same sorted order. They are static so that
	/// the static UnitTakeDamage can tell which side a unit is on by searching mPlayerUnits.
	/// </summary>
	public static List<BattleUnit> mPlayerUnits = new List<BattleUnit>();
	public static List<BattleUnit> mEnemyUnits = new List<BattleUnit>();

	public Transform PlayerRoot;
	public Transform EnemyRoot;

	public Transform BoostRoot;
	public Transform ResultRoot;

	public Transform BgBack;
	public Transform BgGround;

	public Transform BoostIcon;

	public Transform SelectStart;
	public Transform SelectEnd;
	public Transform SelectLine;
	public Transform SelectTarget;
	public Touch SelectTouch;

	public Collider ColliderGround;
	public Collider ColliderBack;

	public Camera MainCamera;

	/// <summary>
	/// OnEnable forces the ground collider to this height, so the ground raycasts in GuiSelectDrag
	/// hit a plane at y = 0.
	/// </summary>
	private const float GROUND_Y = 0.0f;
	private const float CAMERA_ANGLE = 20.0f;

	private const float SELECT_LINE_SCALAR = 1.0f;
	private const float TARGET_LINE_SCALAR = 1.0f;

	/// <summary>
	/// Shadow height under the unit root, before the shadow is scaled by the unit's fQuadScale.
	/// </summary>
	private const float SHADOW_OFFSET_Y = -0.9f;

	/// <summary>
	/// GetLocalPositions scales formation depth by this, so a slot at z = 1 ends up at z = 2.
	/// </summary>
	private const float DEPTH_MULTIPLIER = 2.0f;

	/// <summary>
	/// World distance within which a drag snaps onto the nearest enemy. It is also the x scale
	/// given to the selection rings.
	/// </summary>
	private const float DIST_FOR_TARGET = 2.0f;

	/// <summary>
	/// Rate for the roll easing in UnitUpdate: each frame closes deltaTime × 4 of the remaining
	/// gap.
	/// </summary>
	private const float TARGET_ROTATE_SPEED = 4.0f;

	/// <summary>
	/// Height of a boost arrow above its unit, added to the unit's fIconOffset.
	/// </summary>
	private const float BOOST_ARROW_Y = 2.5f;

	/// <summary>
	/// Delay between a shot and its result. It is also the spacing between extra haste shots, so
	/// the second shot lands at 1 s and the third at 2 s.
	/// </summary>
	private const float ENEMY_REACT_DELAY = 1.0f;
	/// <summary>
	/// The enemy counter-shot comes this many seconds after a player's main shot, plus one second
	/// for each extra haste shot.
	/// </summary>
	private const float ENEMY_COUNTER_DELAY = 2.0f;

	/// <summary>
	/// Player input stays blocked this long after a main shot, again plus one second per extra
	/// haste shot. It is longer than the counter delay, so the counter resolves first.
	/// </summary>
	private const float INPUT_FREEZE_DELAY = 4.0f;

	private const float BOOST_SOUND_VOLUME = 0.45f;

	private eBattleState mBattleState = eBattleState.Battle;
	private eTargetState mTargetState = eTargetState.None;

	/// <summary>
	/// mTargetPlayer is the player unit whose aim ring is shown and which fires on an OverEnemy
	/// release. mTargetEnemy is the enemy touched or dragged nearest to. mTargetSelected is
	/// whichever unit the last touch landed on.
	/// </summary>
	private BattleUnit mTargetPlayer = null;
	private BattleUnit mTargetEnemy = null;
	private BattleUnit mTargetSelected = null;

	/// <summary>
	/// eCombatBooster.Max stands for no booster chosen. The value is read when boosts are applied
	/// and while Reinforce lets dead units be picked.
	/// </summary>
	private eCombatBooster mSelBoost = eCombatBooster.Max;

	/// <summary>
	/// Round-robin cursors for GetSelUnit. They decide which player unit fires on a tap and which
	/// enemy counter-attacks next.
	/// </summary>
	private int mSelPlayerUnit = 0;
	private int mSelEnemyUnit = 0;

	/// <summary>
	/// Set by a player's main shot and cleared by DoUnfreezeInput. While set, GuiSelectDown and
	/// GuiBoosters ignore input.
	/// </summary>
	private bool bInputFrozen = false;
	/// <summary>
	/// True at the start of each boost batch and cleared by every DoBoostUnit. Because of this, the
	/// Repair sound plays only for the first unit in a batch.
	/// </summary>
	private bool bBoostFirstFlag = false;

	/// <summary>
	/// Resting spot for the camera. FixedUpdate eases toward it while bCamMove is set.
	/// </summary>
	private Vector3 vCamPos;
	private bool bCamMove = false;

	/// <summary>
	/// Effectiveness icons over enemies. They are rebuilt on each press and destroyed on release.
	/// </summary>
	private List<GameObject> mTargetIcons = new List<GameObject>();

	/// <summary>
	/// One shared slot for haste shots. Every pending TakeHasteShot reads these when it runs, so it
	/// fires with whichever pair was stored last.
	/// </summary>
	private BattleUnit mHasteAttacker = null;
	private BattleUnit mHasteTarget = null;

	/// <summary>
	/// Arrows made by ProcessUnitToArrow. DoBoostUnit removes a unit's arrow, and once none are
	/// left the boost mode ends.
	/// </summary>
	private List<GameObject> mBoostArrows = new List<GameObject>();

	/// <summary>
	/// Work queues drained one entry per InvokeRepeating tick, which staggers the visual effects
	/// across units.
	/// </summary>
	private List<BattleUnit> mUnitsToBoost = new List<BattleUnit>();
	private List<BattleUnit> mUnitsToArrow = new List<BattleUnit>();
	/// <summary>
	/// FIFO of rolled shots. Every entry is added together with one ProcessFireQueue call at the
	/// same delay, so entries are applied in the order they were added.
	/// </summary>
	private List<DelayedFire> mFireQueue = new List<DelayedFire>();

	// Use this for initialization
	void Start()
	{
		// Registers this form so the static UnitTakeDamage can reach ShakeCamera through the
		// Gui.Forms table.
		Gui.Forms[(int)Gui.eForms.EnemyBattle] = transform;
		TaskNode battle = Game.mBattles[nBattleIndex];

		int nTime = battle.nTime;

		// Setting 7 or 0 picks a backdrop at random. The integer Random.Range excludes its
		// maximum, so this yields 1 to 6.
		if (nTime == 7 || nTime == 0) // random
		{
			nTime = Random.Range(1, 7);
		}

		switch (nTime)
		{
			// Any value outside 1–6 falls through to the cave backdrop.
			default:
			case 1:
				BgBack.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/cave-background"));
				BgGround.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/cave-background-ground"));
				break;

			case 2:
				BgBack.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/desert-background"));
				BgGround.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/desert-background-ground"));
				break;

			case 3:
				BgBack.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/forest-background"));
				BgGround.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/forest-background-ground"));
				break;

			case 4:
				BgBack.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/hills-background"));
				BgGround.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/hills-background-ground"));
				break;

			case 5:
				BgBack.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/lake-background"));
				BgGround.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/lake-background-ground"));
				break;

			case 6:
				BgBack.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/mountain-background"));
				BgGround.renderer.material = (Material)Instantiate(Resources.Load("Textures/Gui/BattleBacks/Materials/mountain-background-ground"));
				break;
		}

		// Render background object behind particle effects
		BgBack.renderer.material.renderQueue--;
		BgGround.renderer.material.renderQueue--;

		// Unity runs OnEnable before Start, so the unit lists are already filled here. The target
		// is pulled back 0.85 per unit beyond three on the larger side: 5 units move it back 1.7.
		// The camera then jumps 2 forward, and FixedUpdate eases it back out to vCamPos.
		if (MainCamera)
		{
			int nMaxUnits = Mathf.Max(mPlayerUnits.Count, mEnemyUnits.Count);

			vCamPos = MainCamera.transform.position;

			if (nMaxUnits > 3)
			{
				// Move camera back
				vCamPos -= (MainCamera.transform.forward * ((float)(nMaxUnits - 3) * 0.85f));
			}

			// move camera down
			MainCamera.transform.position += (MainCamera.transform.forward * 2.0f);

			bCamMove = true;
		}

		// show battle text
		Invoke("ShowBattleText", 1.5f);
		Invoke("HideBattleText", 3.5f);
	}

	void OnDestroy()
	{
		// Clears the registration made in Start so nothing sends messages to a destroyed form.
		Gui.Forms[(int)Gui.eForms.EnemyBattle] = null;
	}

	void OnEnable()
	{
		Sound.PlaySound(Sound.eSoundID.eBattleMusic, Sound.fMusicVolume, true);

		// Resets the per-battle state in case this form is enabled again after an earlier battle.
		mSelBoost = eCombatBooster.Max;
		mBattleState = eBattleState.Battle;
		mSelPlayerUnit = 0;
		mSelEnemyUnit = 0;

		bInputFrozen = false;

		Gui.SetVisible(BoostRoot, false);

		// Sorting before the units are built hands the first formation slots to the largest units.
		SortEntities(ref mPlayerEntities);
		SortEntities(ref mEnemyEntities);

		for (int nIndex = 0; nIndex < mPlayerEntities.Count; nIndex++)
		{
			mPlayerUnits.Add(CreateBattleUnit(mPlayerEntities[nIndex], false));
		}

		for (int nIndex = 0; nIndex < mEnemyEntities.Count; nIndex++)
		{
			mEnemyUnits.Add(CreateBattleUnit(mEnemyEntities[nIndex], true));
		}

		List<Vector3> vLocalPositions;
		Transform tUnitRoot;

		// Each unit's parent is the "BattleUnit" root made by CreateBattleUnit. Moving that root
		// carries the shadow and health bar along with the unit.
		vLocalPositions = GetLocalPositions(ref mPlayerUnits, false);

		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			tUnitRoot = mPlayerUnits[nIndex].transform.parent;

			tUnitRoot.parent = PlayerRoot;
			tUnitRoot.localPosition = vLocalPositions[nIndex];
		}

		vLocalPositions = GetLocalPositions(ref mEnemyUnits, true);

		for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
		{
			tUnitRoot = mEnemyUnits[nIndex].transform.parent;

			tUnitRoot.parent = EnemyRoot;
			tUnitRoot.localPosition = vLocalPositions[nIndex];
		}

		Gui.SetVisible(SelectStart, false);
		Gui.SetVisible(SelectEnd, false);
		SelectLine.gameObject.active = false;
		SelectTarget.gameObject.active = false;

		((Component)SelectStart.GetChild(0)).renderer.material.shader = Shader.Find("Unlit/Transparent/Colored");
		((Component)SelectEnd.GetChild(0)).renderer.material.shader = Shader.Find("Unlit/Transparent/Colored");
		((Component)SelectLine).renderer.material.shader = Shader.Find("Unlit/Transparent/Colored");
		((Component)SelectTarget).renderer.material.shader = Shader.Find("Unlit/Transparent/Colored");

		Gui.SetVisible(ResultRoot, false);

		// Keeps x and z of the ground collider and sets only its height.
		if (ColliderGround)
		{
			Vector3 vPos = ColliderGround.transform.position;

			ColliderGround.transform.position = new Vector3(vPos.x, GROUND_Y, vPos.z);
		}

		// The combat tutorial shows once. ShowTutorial sets the stored flag, so later battles skip
		// it.
		if (mPlayerUnits.Count > 0 && PlayerPrefs.GetInt("TutCombat1") == 0)
		{
			Invoke("ShowTutorial", 0.5f);
		}

		InvokeRepeating("UpdateUnitAnims", 0.083f, 0.083f); // "fire animation" is 6 sprites long and it's supposed to play 30 frames/second
		// Twice a second, units whose target is missing or dead are given a new one.
		InvokeRepeating("UpdateUnitTargets", 0.5f, 0.5f);

		// A copy is passed so that choosing the first aimed unit does not move the shared cursor
		// mSelPlayerUnit.
		int nSelUnit = mSelPlayerUnit;

		mTargetPlayer = GetSelUnit(ref nSelUnit, mPlayerUnits);
		// Enters Battle state and marks every living enemy with an arrow. Since the state is not
		// Boost, those arrows are set to hide after 3 s.
		CancelBoost(true);
	}

	void OnDisable()
	{
		// Destroys each unit's root object, which takes its shadow and health bar with it.
		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			if (mPlayerUnits[nIndex] != null)
			{
				Destroy(mPlayerUnits[nIndex].transform.parent.gameObject);
			}
		}

		for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
		{
			if (mEnemyUnits[nIndex] != null)
			{
				Destroy(mEnemyUnits[nIndex].transform.parent.gameObject);
			}
		}

		// The lists are static, so they must be emptied here or the next battle would keep these
		// units.
		mPlayerEntities.Clear();
		mEnemyEntities.Clear();
		mPlayerUnits.Clear();
		mEnemyUnits.Clear();

		// Passing false only destroys any effectiveness icons still shown.
		GuiShowEffectiveness(false);

		CancelInvoke("UpdateUnitAnims");
	}

	// Update is called once per frame
	private Gui theGUI = null;

	void Update()
	{
		// The Gui object is looked up once and cached for the later frames.
		if (null == theGUI)
		{
			theGUI = GameObject.Find("Gui").GetComponent<Gui>();
		}

		theGUI.DoGUITouchUpdate();

		UpdateInputTargeting();

		// Updates and counts living units on each side. The counts decide the result below.
		int nNumPlayerUnits = 0;

		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			if (mPlayerUnits[nIndex].fHP > 0.0f)
			{
				UnitUpdate(mPlayerUnits[nIndex], false, Time.deltaTime);
				nNumPlayerUnits++;
			}
		}

		int nNumEnemyUnits = 0;

		for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
		{
			if (mEnemyUnits[nIndex].fHP > 0.0f)
			{
				UnitUpdate(mEnemyUnits[nIndex], true, Time.deltaTime);
				nNumEnemyUnits++;
			}
		}
			
		// The result is checked only in Battle state, so while a booster is being chosen it waits.
		// If both sides are empty in the same frame, the win branch is taken.
		if (mBattleState == eBattleState.Battle && nNumEnemyUnits == 0)
		{
			OptionsManager.PostGaslightFBPost("Won an amazing battle in Gaslight");

			mBattleState = eBattleState.Win;

			// The result text shows at once. Rewards and the scene change follow 5 s later in
			// GuiShowWin.
			Invoke("GuiShowWin", 5.0f);

			Gui.SetVisible(ResultRoot, true);

			ResultRoot.FindChild("lbText").GetComponent<TextMesh>().text = "Victory!";

			Sound.instance.PauseMusicFor(Sound.eSoundID.eMusicWin, Sound.eSoundID.eSoundID_Count, 0.6f);

            if (Game.theTapJoyInstance != null)
            {
				Game.theTapJoyInstance.ActionComplete("TAPJOY_ACTION_ID");
            }
            

		}
		else if (mBattleState == eBattleState.Battle && nNumPlayerUnits == 0)
		{
			mBattleState = eBattleState.Lose;

			// Defeat follows the same pattern, with GuiShowLose called after 5 s.
			Invoke("GuiShowLose", 5.0f);

			Gui.SetVisible(ResultRoot, true);

			ResultRoot.FindChild("lbText").GetComponent<TextMesh>().text = "Defeat!";

			Sound.instance.PauseMusicFor(Sound.eSoundID.eMusicLose, Sound.eSoundID.eSoundID_Count, 0.6f);
        }
	}

	void FixedUpdate()
	{
		if (MainCamera && bCamMove)
		{
			// Each fixed step moves a fraction of the remaining gap, deltaTime × 1.0, so the
			// approach slows as it closes. At a 0.02 s step, it covers 2 % of what is left. Inside
			// FixedUpdate, Unity's deltaTime returns the fixed timestep.
			Vector3 vPosFrom = vCamPos - MainCamera.transform.position;

			MainCamera.transform.position += (vPosFrom * Time.deltaTime * 1.0f);

			// Stops easing once within 0.01 of the target.
			if (vPosFrom.magnitude < 0.01f)
			{
				bCamMove = false;
			}
		}
	}

	void ShowBattleText()
	{
		Gui.SetVisible(ResultRoot, true);

		ResultRoot.FindChild("lbText").GetComponent<TextMesh>().text = "Battle!";
	}

	void HideBattleText()
	{
		Gui.SetVisible(ResultRoot, false);
	}

	/// <summary>
	/// Queues a Critical boost for every player unit with no cost and no eligibility check.
	/// ProcessUnitToBoost then applies them one at a time.
	/// </summary>
	void DoBoostTutorial()
	{
		mSelBoost = eCombatBooster.Critical;

		mUnitsToBoost.Clear();

		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			mUnitsToBoost.Add(mPlayerUnits[nIndex]);
		}

		bBoostFirstFlag = true;

		InvokeRepeating("ProcessUnitToBoost", 0.25f, 0.15f);
	}

	/// <summary>
	/// Heal, Repair and Courage apply at once to every eligible player unit, staggered 0.15 s
	/// apart. Every other booster enters Boost state, marks eligible units on both sides with
	/// arrows, and waits for the player to tap one.
	/// </summary>
	public void DoBoost(eCombatBooster inBoost)
	{
		mSelBoost = inBoost;

		if (inBoost == eCombatBooster.Heal || inBoost == eCombatBooster.Repair || inBoost == eCombatBooster.Courage)
		{
			mUnitsToBoost.Clear();

			for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
			{
				if (GetIsBoostable(mPlayerUnits[nIndex], inBoost, false))
				{
					mUnitsToBoost.Add(mPlayerUnits[nIndex]);
				}
			}

			bBoostFirstFlag = true;

			InvokeRepeating("ProcessUnitToBoost", 0.25f, 0.15f);

			// The 125 Aether is charged once for the whole batch, whether or not any unit
			// qualified.
			Economy.nAether -= 125;

			Sound.PlaySound(Sound.eSoundID.ePurchase);
		}
		else
		{
			mBattleState = eBattleState.Boost;

			// Clears the arrows from any earlier boost mode before marking units for this one.
			for (int nIndex = 0; nIndex < mBoostArrows.Count; nIndex++)
			{
				Destroy(mBoostArrows[nIndex]);
			}
			mBoostArrows.Clear();

			for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
			{
				mPlayerUnits[nIndex].SetBoostArrow(null);
			}

			for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
			{
				mEnemyUnits[nIndex].SetBoostArrow(null);
			}

			mUnitsToArrow.Clear();

			// Player and enemy units are checked with their own side flag. GetIsBoostable uses
			// that flag to keep each booster on its side.
			for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
			{
				if (GetIsBoostable(mPlayerUnits[nIndex], inBoost, false))
				{
					mUnitsToArrow.Add(mPlayerUnits[nIndex]);
				}
			}

			for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
			{
				if (GetIsBoostable(mEnemyUnits[nIndex], inBoost, true))
				{
					mUnitsToArrow.Add(mEnemyUnits[nIndex]);
				}
			}

			if (mUnitsToArrow.Count > 0)
			{
				InvokeRepeating("ProcessUnitToArrow", 0.25f, 0.15f);
			}

			Gui.SetVisible(BoostRoot, true);

			// The icon texture is found by offset from BoostHeal, so eTextureList must list the
			// boost icons in the same order as eCombatBooster.
			RunTimeAtlas.SetTexture(BoostIcon, (eTextureList)((int)eTextureList.BoostHeal + (int)inBoost));
		}
	}

	/// <summary>
	/// Returns to Battle state and removes every boost arrow. With inCreateEnemyArrows set, it then
	/// marks the living enemies again, and those arrows hide after 3 s.
	/// </summary>
	private void CancelBoost(bool inCreateEnemyArrows)
	{
		mBattleState = eBattleState.Battle;

		for (int nIndex = 0; nIndex < mBoostArrows.Count; nIndex++)
		{
			Destroy(mBoostArrows[nIndex]);
		}
		mBoostArrows.Clear();

		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			mPlayerUnits[nIndex].SetBoostArrow(null);
		}

		for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
		{
			mEnemyUnits[nIndex].SetBoostArrow(null);
		}

		Gui.SetVisible(BoostRoot, false);

		if (inCreateEnemyArrows)
		{
			mUnitsToArrow.Clear();

			for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
			{
				if (mEnemyUnits[nIndex].fHP > 0.0f)
				{
					mUnitsToArrow.Add(mEnemyUnits[nIndex]);
				}
			}

			if (mUnitsToArrow.Count > 0)
			{
				InvokeRepeating("ProcessUnitToArrow", 0.25f, 0.15f);
			}
		}
	}

	/// <summary>
	/// Applies the chosen booster to one queued unit per tick and stops repeating once the queue is
	/// empty. mSelBoost is read on every tick rather than captured when the batch starts.
	/// </summary>
	void ProcessUnitToBoost()
	{
		if (mUnitsToBoost.Count > 0)
		{
			DoBoostUnit(mUnitsToBoost[0], mSelBoost, eEntity.None, false);
			mUnitsToBoost.RemoveAt(0);
		}
		
		if (mUnitsToBoost.Count <= 0)
		{
			CancelInvoke("ProcessUnitToBoost");
		}
	}
	
	void ProcessUnitToArrow ()
	{
		if (mUnitsToArrow.Count > 0)
		{
			// Dead units are skipped unless Reinforce is the active boost, since that booster
			// targets the dead.
			if (mUnitsToArrow[0].fHP > 0.0f || (mBattleState == eBattleState.Boost && mSelBoost == eCombatBooster.Reinforce))
			{
				Vector3 vPos = mUnitsToArrow[0].transform.position;
				
				vPos += (Vector3.up * (BOOST_ARROW_Y + mUnitsToArrow[0].fIconOffset));
				
				GameObject goArrow = (GameObject)Instantiate(Resources.Load("Prefabs/BattleUnits/BoostArrow"), vPos, Quaternion.identity);
				
				// Outside Boost state, the arrows only point out enemies, so they are set to hide
				// after 3 s.
				if (mBattleState != eBattleState.Boost)
				{
					goArrow.GetComponentInChildren<BoostIcon>().HideArrowDelayed(mUnitsToArrow[0], 3.0f);
				}
				
				mBoostArrows.Add(goArrow);
				
				mUnitsToArrow[0].SetBoostArrow(goArrow.transform);
			}
			
			// The head entry is removed even when skipped, so the queue always shrinks by one per
			// tick.
			mUnitsToArrow.RemoveAt(0);
		}
		
		if (mUnitsToArrow.Count <= 0)
		{
			CancelInvoke("ProcessUnitToArrow");
		}
	}

	/// <summary>
	/// Eligibility for each booster. Heal needs a living, damaged infantry unit on the player side,
	/// and Repair the same for vehicle or air units. Reinforce needs a dead player unit. Skyfire
	/// needs a living enemy air unit. Courage, Haste, Ghost and Critical need any living player
	/// unit. Any other booster gives false.
	/// </summary>
	public bool GetIsBoostable(BattleUnit inUnit, eCombatBooster inBoost, bool inEnemyFlag)
	{
		switch (inBoost)
		{
			case eCombatBooster.Heal:
				if (inEnemyFlag == false && Entity.GetIsInfantryUnit(inUnit.theEntity) && inUnit.fHP > 0.0f && inUnit.fHP < inUnit.fMaxHP)
				{
					return true;
				}
				break;

			case eCombatBooster.Repair:
				if (inEnemyFlag == false && (Entity.GetIsVehicleUnit(inUnit.theEntity) || Entity.GetIsAirUnit(inUnit.theEntity)) && inUnit.fHP > 0.0f && inUnit.fHP < inUnit.fMaxHP)
				{
					return true;
				}
				break;

			case eCombatBooster.Reinforce:
				if (inEnemyFlag == false && inUnit.fHP <= 0.0f)
				{
					return true;
				}
				break;

			case eCombatBooster.Courage:
				if (inEnemyFlag == false && inUnit.fHP > 0.0f)
				{
					return true;
				}
				break;

			case eCombatBooster.Skyfire:
				if (inEnemyFlag == true && Entity.GetIsAirUnit(inUnit.theEntity) && inUnit.fHP > 0.0f)
				{
					return true;
				}
				break;

			case eCombatBooster.Haste:
			case eCombatBooster.Ghost:
			case eCombatBooster.Critical:
				if (inEnemyFlag == false && inUnit.fHP > 0.0f)
				{
					return true;
				}
				break;
		}

		return false;
	}

	void ShowTutorial()
	{
		Gui.SetVisible(Gui.Forms[(int)Gui.eForms.CombatTutorial], true);

		// Stores the flag so OnEnable will not schedule the tutorial again.
		PlayerPrefs.SetInt("TutCombat1", 1);
	}

	/// <summary>
	/// Advances each living unit one frame in its current animation state, called every 0.083 s.
	/// </summary>
	void UpdateUnitAnims()
	{
		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			if (mPlayerUnits[nIndex].fHP > 0.0f)
			{
				mPlayerUnits[nIndex].PlayNext(mPlayerUnits[nIndex].eAnimState);
			}
		}

		for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
		{
			if (mEnemyUnits[nIndex].fHP > 0.0f)
			{
				mEnemyUnits[nIndex].PlayNext(mEnemyUnits[nIndex].eAnimState);
			}
		}
	}

	void UpdateUnitTargets()
	{
		List<BattleUnit> vTargetableUnits;

		vTargetableUnits = mEnemyUnits;

		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			if (mPlayerUnits[nIndex].fHP > 0.0f)
			{
				// A unit keeps its target until that target dies. UnitPickTarget chooses only for
				// units left without one.
				if (mPlayerUnits[nIndex].GetTarget() == null || mPlayerUnits[nIndex].GetTarget().fHP <= 0.0f)
				{
					int nUnitIndex = UnitPickTarget(mPlayerUnits[nIndex], vTargetableUnits);

					if (nUnitIndex >= 0)
					{
						mPlayerUnits[nIndex].SetTarget(vTargetableUnits[nUnitIndex]);
					}
				}
			}
		}

		vTargetableUnits = mPlayerUnits;

		for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
		{
			if (mEnemyUnits[nIndex].fHP > 0.0f)
			{
				if (mEnemyUnits[nIndex].GetTarget() == null || mEnemyUnits[nIndex].GetTarget().fHP <= 0.0f)
				{
					int nUnitIndex = UnitPickTarget(mEnemyUnits[nIndex], vTargetableUnits);

					if (nUnitIndex >= 0)
					{
						mEnemyUnits[nIndex].SetTarget(vTargetableUnits[nUnitIndex]);
					}
				}
			}
		}
	}

	void UpdateInputTargeting()
	{
		// If the aimed unit has died, the gesture is dropped. During a Reinforce boost it is kept,
		// because there the player taps dead units on purpose.
		if (mTargetState != eTargetState.None && mTargetPlayer != null && mTargetPlayer.fHP <= 0.0f)
		{
			if (mBattleState != eBattleState.Boost || mSelBoost != eCombatBooster.Reinforce)
			{
				mTargetState = eTargetState.None;
			}
		}

		// The start ring follows a living aimed unit. The end ring appears only over an enemy,
		// while the line and target marker show during Drag and OverEnemy.
		Gui.SetVisible(SelectStart, (mTargetPlayer != null) && (mTargetPlayer.fHP > 0.0f));
		Gui.SetVisible(SelectEnd, (mTargetPlayer != null) && (mTargetState == eTargetState.OverEnemy));
		SelectTarget.gameObject.active = ((mTargetPlayer) && ((mTargetState == eTargetState.Drag) || (mTargetState == eTargetState.OverEnemy)));
		SelectLine.gameObject.active = SelectTarget.gameObject.active;

		if (mTargetPlayer != null)
		{
			Vector3 vPos = mTargetPlayer.transform.position;

			SelectStart.position = new Vector3(vPos.x, 0.0f, vPos.z);
			SelectStart.GetChild(0).localScale = new Vector3(DIST_FOR_TARGET, 1.0f, 0.0f);
		}

		Color vColor = (mTargetState == eTargetState.OverEnemy) ? Color.red : Color.green;

		((Component)SelectStart.GetChild(0)).renderer.material.color = vColor;
		((Component)SelectEnd.GetChild(0)).renderer.material.color = vColor;
		((Component)SelectLine).renderer.material.color = vColor;

		// The line is laid flat between the ring and the target marker. It sits at their midpoint,
		// is turned by the ground-plane angle, and is stretched to their distance. From (0,0,0) to
		// (3,0,4), for example, the length is 5 and the yaw is −53.13°.
		Vector3 vPosDelta = SelectTarget.position - SelectStart.position;
		float fAngle = Mathf.Atan2(vPosDelta.z, vPosDelta.x);

		SelectLine.position = (SelectStart.position + SelectTarget.position) * 0.5f;
		SelectLine.rotation = Quaternion.Euler(90.0f, -fAngle * Mathf.Rad2Deg, 0.0f);
		SelectLine.localScale = new Vector3(vPosDelta.magnitude * SELECT_LINE_SCALAR, SelectLine.localScale.y, SelectLine.localScale.z);
	}

	/// <summary>
	/// Builds one battle unit as a root object holding its shadow and its sprite, with the health
	/// bar under the sprite. Callers move, reparent and destroy the unit through its
	/// transform.parent.
	/// </summary>
	public static BattleUnit CreateBattleUnit(eEntity inEntity, bool inIsEnemy)
	{
		string strHealthBarResource = (inIsEnemy) ? "Prefabs/Gui/Battle/HealthbarEnemy" : "Prefabs/Gui/Battle/Healthbar";

		GameObject goUnit = (GameObject)Instantiate(Resources.Load(GridMaster.GetResPath(inEntity)));
		GameObject goHealthBar = (GameObject)Instantiate(Resources.Load(strHealthBarResource), Vector3.zero, Quaternion.Euler(CAMERA_ANGLE, 0, 0.0f));
		GameObject goShadow = (GameObject)Instantiate(Resources.Load("Prefabs/BattleUnits/UnitShadow"));

		BattleUnit script = goUnit.GetComponentInChildren<BattleUnit>();

		// make sure everything is rendered in the right order
		goHealthBar.transform.Find("Pivot/pcProgress").renderer.material.renderQueue++;
		goHealthBar.transform.Find("pcBack").renderer.material.renderQueue += 2;

		RunTimeAtlas.SetTexture(goShadow.transform.FindChild("pcPic"), eTextureList.BattleShadow);
		RunTimeAtlas.SetTexture(goHealthBar.transform.FindChild("pcFrame"), eTextureList.BattleProgressFrame);
		RunTimeAtlas.SetTexture(goHealthBar.transform.FindChild("pcBack"), eTextureList.BattleProgressBack);

		// Attach everything to a single root game object
		GameObject goRoot = new GameObject("BattleUnit");

		goRoot.transform.position = goUnit.transform.position;

		// attach shadow to this
		goShadow.transform.parent = goRoot.transform;
		goShadow.transform.localPosition = new Vector3(0.0f, SHADOW_OFFSET_Y, 0.0f);
		// The shadow is scaled by the same fQuadScale as the sprite so it matches the unit's size.
		goShadow.transform.localScale *= script.fQuadScale;

		// flip graphics for enemy entities
		if (inIsEnemy)
		{
			Vector3 vScale = goRoot.transform.localScale;

			goRoot.transform.localScale = new Vector3(-vScale.x, vScale.y, vScale.z);

			vScale = goUnit.transform.localScale;
			goUnit.transform.localScale = new Vector3(-vScale.x, vScale.y, vScale.z);
		}

		// reorient the quad
		Transform tUnit = goUnit.transform.FindChild("theHouse");

		goUnit.transform.eulerAngles = new Vector3(270.0f, 0, 0);
		tUnit.localPosition = Vector3.zero + Vector3.forward * script.fQuadYOffset;
		tUnit.localScale = new Vector3(2, 1, 2) * script.fQuadScale;

		// Add collider so it can be targeted
		BoxCollider bcCollider = goUnit.AddComponent<BoxCollider>();

		bcCollider.isTrigger = true;
		// The trigger box is what the raycasts in GuiSelectDown and GuiSelectDrag hit when the
		// player taps a unit.
		bcCollider.size = new Vector3(2, 2, 2);

		// attach to parent
		goUnit.transform.parent = goRoot.transform;

		if (goUnit)
		{
			goHealthBar.name = "Healthbar";
			goHealthBar.transform.parent = goUnit.transform;
			// The health bar sits higher for units with a larger fIconOffset.
			goHealthBar.transform.localPosition = new Vector3(0.0f, 0.1f, 1.2f + script.fIconOffset);
		}

		// A random starting idle animation keeps the units from animating in step. The integer
		// Random.Range gives an index from 0 to idle.Length − 1.
		script.SetIdleIndex((int)(Random.Range(0, script.idle.Length)));
		script.PlayNextIdle();
		script.SetHealthbar(goUnit.transform.FindChild("Healthbar").GetComponent<Progressbar>());
		script.SetShadow(goShadow.transform);
		// Full health is taken from the prefab's starting HP here, before any damage. Heal and
		// Repair restore to this value, and the health bar percent divides by it.
		script.fMaxHP = script.fHP;
		// Starts with no damage bonus: a multiplier of 1 and zero turns left on it.
		script.SetDamageMult(1);
		script.SetDamageTurns(0);
		script.GetHealthbar().SetPercent(1.0f);

		return script;
	}

	void UnitUpdate(BattleUnit inUnit, bool inIsEnemyFlag, float inDeltaTime)
	{
		// Eases the sprite's roll toward its target roll. With the roll at 0 and the target at 30,
		// a 0.02 s frame adds 30 × 0.02 × 4 = 2.4°.
		if (inUnit.bRotateToTarget && inUnit.GetTarget() && inUnit.GetCurrentRoll() != inUnit.GetTargetRoll())
		{
			inUnit.SetCurrentRoll(inUnit.GetCurrentRoll() + ((inUnit.GetTargetRoll() - inUnit.GetCurrentRoll()) * Time.deltaTime * TARGET_ROTATE_SPEED));
			inUnit.GetPlane().localRotation = Quaternion.Euler(0.0f, 0.0f, inUnit.GetCurrentRoll());
		}
	}

	void UnitFire(BattleUnit inUnit, bool inIsEnemyFlag, BattleUnit inOverrideTargetUnit, bool inHasteShot)
	{
		// Without an explicit target, the unit picks one from the opposing side with
		// UnitPickTarget. It may find none.
		BattleUnit targetUnit = inOverrideTargetUnit;

		if (targetUnit == null)
		{
			List<BattleUnit> vTargetableUnits = (inIsEnemyFlag) ? mPlayerUnits : mEnemyUnits;
			int nUnitIndex = UnitPickTarget(inUnit, vTargetableUnits);

			if (nUnitIndex >= 0)
			{
				targetUnit = vTargetableUnits[nUnitIndex];
			}
		}
				
		if (targetUnit)
		{
			// The Fire message and the effect play now, while the result waits in mFireQueue for
			// ENEMY_REACT_DELAY.
			inUnit.transform.SendMessage("Fire");

			// Check if receiving unit should dodge
			int nDodge = Random.Range(0, 100);

			// Compare the targets agility and the firing units precision
			int nDodgeRoll = Mathf.Max(targetUnit.nAgility - inUnit.nPrecision, 2);

			CreateFX(inUnit, targetUnit);

			if (nDodgeRoll >= nDodge)
			{
				mFireQueue.Add(new DelayedFire(eFireResult.Miss, targetUnit, inUnit));

				Invoke("ProcessFireQueue", ENEMY_REACT_DELAY);
			}
			else
			{
				// Check for critical damage
				bool bCritical = nDodge >= (100 - inUnit.nPrecision);
				eFireResult eFR = (bCritical) ? eFireResult.CriticalDamage : eFireResult.Damage;

				mFireQueue.Add(new DelayedFire(eFR, targetUnit, inUnit));

				Invoke("ProcessFireQueue", ENEMY_REACT_DELAY);
			}

			// With a haste count of N above 1, N − 1 extra shots are scheduled at 1 s, 2 s and so
			// on. They are marked as haste shots so they do not schedule more.
			if (inHasteShot == false && inUnit.GetHasteCount() > 1)
			{
				mHasteAttacker = inUnit;
				mHasteTarget = targetUnit;

				for (int nIndex = 1; nIndex < inUnit.GetHasteCount(); nIndex++)
				{
					Invoke("TakeHasteShot", ENEMY_REACT_DELAY * nIndex);
				}
			}
		}

		// Only a player's main shot freezes input and schedules the enemy counter. With haste
		// count 2, the counter comes at 3 s and input unfreezes at 5 s.
		if (inIsEnemyFlag == false && inHasteShot == false)
		{
			bInputFrozen = true;

			float fDelayStack = (inUnit.GetHasteCount() - 1);

			Invoke("DoAutoFireAtPlayer", ENEMY_COUNTER_DELAY + fDelayStack);
			Invoke("DoUnfreezeInput", INPUT_FREEZE_DELAY + fDelayStack);
		}
	}

	void TakeHasteShot()
	{
		// Reads the shared haste slot at call time and fires as a haste shot, so it neither chains
		// nor freezes input.
		UnitFire(mHasteAttacker, false, mHasteTarget, true);
	}

	void ProcessFireQueue()
	{
		if (mFireQueue.Count > 0)
		{
			// Show Miss
			if (mFireQueue[0].mResult == eFireResult.Miss || mFireQueue[0].mUnitReceiving.fHP <= 0.0f)
			{
				mFireQueue[0].mUnitReceiving.transform.SendMessage("Dodge", mFireQueue[0].mUnitFiring);
				CreateText(mFireQueue[0].mUnitReceiving, "Missed", Color.white);
				Sound.PlaySound(Sound.eSoundID.eBattleMiss);
			}
			else
			{
				// Process Hit
				UnitTakeDamage(mFireQueue[0].mUnitReceiving, mFireQueue[0].mUnitFiring, mFireQueue[0].mResult == eFireResult.CriticalDamage);
			}

			// Removes the head. Each ProcessFireQueue call consumes exactly one entry.
			mFireQueue.RemoveAt(0);
		}
	}

	int UnitPickTarget(BattleUnit inUnit, List<BattleUnit> inOpposingUnits)
	{
		// the most effective weapon for any given Unit is the weapon that will do 1.5x damage to the target. From a fixed starting point, the 
		// shortest distance to the nearest(ish) most effective target will be used unless another unit has already targeted the most effective and 
		// closest target, in which case - the next most effective, and that’s the new target

		// Maximize damage effectiveness
		if (inUnit.GetTarget() != null && inUnit.GetTarget().fHP > 0.0f)
		{
			for (int nIndex = 0; nIndex < inOpposingUnits.Count; nIndex++)
			{
				if (inOpposingUnits[nIndex] == inUnit.GetTarget())
				{
					return nIndex;
				}
			}
		}
		
		// Finds the best multiplier against any living opponent. Only the values 1.5, 0.75 and 1.0
		// occur, so the exact equality test below is reliable.
		float fDamageEffectiveness = 0.0f;

		for (int nIndex = 0; nIndex < inOpposingUnits.Count; nIndex++)
		{
			if (inOpposingUnits[nIndex].fHP > 0.0f)
			{
				fDamageEffectiveness = Mathf.Max(fDamageEffectiveness, GetDamageEffectiveness(inUnit.theEntity, inOpposingUnits[nIndex].theEntity));
			}
		}
		
		List<int> viEffectiveTargets = new List<int>();
		
		for (int nIndex = 0; nIndex < inOpposingUnits.Count; nIndex++)
		{
			if (inOpposingUnits[nIndex].fHP > 0.0f && GetDamageEffectiveness(inUnit.theEntity, inOpposingUnits[nIndex].theEntity) == fDamageEffectiveness)
			{
				viEffectiveTargets.Add(nIndex);
			}
		}

		int nClosestUnit = -1;
		float fClosestRange = float.PositiveInfinity;

		for (int nIndex = 0; nIndex < viEffectiveTargets.Count; nIndex++)
		{
			int nTargetIndex = viEffectiveTargets[nIndex];
			float fRange = (inUnit.transform.position - inOpposingUnits[nTargetIndex].transform.position).magnitude;

			// Each unit already targeting an opponent adds 10 to that opponent's score. An
			// opponent 4 away with one attacker scores 14, so one 6 away with none wins.
			fRange += (10.0f * inOpposingUnits[nTargetIndex].GetTargetedCount());

			if (fRange < fClosestRange)
			{
				nClosestUnit = nTargetIndex;
				fClosestRange = fRange;
			}
		}

		// Stays −1 when no opponent is alive. Callers check for that before indexing.
		return nClosestUnit;
	}

	/// <summary>
	/// Applies one hit, then runs the death check. With no firing unit, as Skyfire calls it, only
	/// the death check runs.
	/// </summary>
	static void UnitTakeDamage(BattleUnit inUnit, BattleUnit inFiringUnit, bool inCriticalHit)
	{
		if (inFiringUnit != null)
		{

			float fDamageMult = GetDamageEffectiveness(inFiringUnit.theEntity, inUnit.theEntity);

			// Base damage is effectiveness × nDamage × multiplier. For example, 1.5 × 10 × 1 gives
			// 15.
			float fDamageDealt = fDamageMult * (inFiringUnit.nDamage * inFiringUnit.GetDamageMult());

			// A unit not in mPlayerUnits takes an extra 2 to 4, and a player unit takes 1 or 2
			// less, since the integer Random.Range excludes its maximum. The critical doubling
			// comes after this. In the example, 15 + 3 becomes 18, and a critical makes it 36.
			if (mPlayerUnits.IndexOf(inUnit) < 0)
			{
				fDamageDealt += Random.Range(2, 5);
			}
			else
			{
				fDamageDealt -= Random.Range(1, 3);
			}

			if (inCriticalHit)
			{
				fDamageDealt *= 2.0f;
			}
		
			inUnit.fHP -= fDamageDealt;

			CreateParticle(inUnit, inFiringUnit);
			// The shown number is truncated toward zero, so 17.6 displays as "-17 HP".
			CreateText(inUnit, "-" + ((int)fDamageDealt).ToString() + " HP", Color.red);

			// The damage bonus wears off through hits. While turns remain, each damaging hit uses
			// one. At zero, the multiplier resets to 1 after the hit. Courage leaves the turns at
			// 0, so its triple damage lasts one hit, while Critical sets 1000 turns. Misses never
			// reach this code.
			if (inFiringUnit.GetDamageTurns() > 0)
			{
				inFiringUnit.SetDamageTurns(inFiringUnit.GetDamageTurns() - 1);
			}
			else
			{
				inFiringUnit.SetDamageMult(1);
			}
		}

		if (inUnit.fHP <= 0.0f)
		{
			inUnit.GetHealthbar().SetPercent(0.0f);

			// The killer is passed to the Die message, or the unit itself when there is no
			// shooter.
			inUnit.transform.SendMessage("Die", inFiringUnit ? inFiringUnit : inUnit);
			inUnit.DoDie();

			if (inUnit.GetBoostArrow())
			{
				Gui.SetVisible(inUnit.GetBoostArrow(), false);
			}

			// shake the camera for random death
			Gui.Forms[(int)Gui.eForms.EnemyBattle].SendMessage("ShakeCamera");
		}
		else
		{
			inUnit.GetHealthbar().SetPercent(inUnit.fHP / inUnit.fMaxHP);
			inUnit.transform.SendMessage("Damage", inFiringUnit);
		}
	}

	private void ShakeCamera()
	{
		// Runs only through that SendMessage call from UnitTakeDamage.
		MainCamera.GetComponent<CameraShake>().DoCameraShake(1.0f, 0.25f);
	}

	/// <summary>
	/// Spawns the shooter's effect at its FirePt child if it has one, and aims the effect at the
	/// target's HitPt or at the target itself. Units without FireFX show no effect.
	/// </summary>
	static void CreateFX(BattleUnit inUnit, BattleUnit inTarget)
	{
		if (inUnit.FireFX != null)
		{
			Transform FirePt = inUnit.transform.FindChild("FirePt");
			Vector3 vPos = (FirePt) ? FirePt.transform.position : inUnit.transform.position;

			GameObject goFXInst = (GameObject)Instantiate(inUnit.FireFX, vPos, Quaternion.identity);

			if(goFXInst && inTarget)
			{	
				BattleFXItem fxScript = goFXInst.GetComponent<BattleFXItem>();
				Transform HitPt =  inTarget.transform.FindChild("HitPt");
				Vector3 vTargetPos = (HitPt) ? HitPt.transform.position : inTarget.transform.position;
			
				fxScript.Target = vTargetPos;
			}
		}
	}

	static void CreateParticle(BattleUnit inUnit, BattleUnit inFiringUnit)
	{
	}

	static void CreateText(BattleUnit inUnit, string inString, Color inColor)
	{
		Vector3 vPos = inUnit.transform.position;

		// Jitters the text up to 0.8 on x and y so that texts from several hits do not stack
		// exactly.
		vPos.x += Random.Range(-0.8f, 0.8f);
		vPos.y += Random.Range(-0.8f, 0.8f);

		GameObject goText = (GameObject)Instantiate(Resources.Load("Prefabs/BattleUnits/BattleText"), vPos, Quaternion.identity);
		TextMesh script = goText.GetComponentInChildren<TextMesh>();

		if (script)
		{
			script.text = inString;

			// For red, the prefab's own material color is left unchanged, and only other colors
			// are written.
			if (inColor != Color.red)
			{
				((Component)script).renderer.material.color = inColor;
			}
		}
	}

	/// <summary>
	/// Applies one booster to one unit, then shows its icon and effect and removes the unit's
	/// arrow. It charges Aether only when inPurchaseFlag is set, since the batch path in DoBoost
	/// has already paid. Boost mode closes when no arrows remain.
	/// </summary>
	public void DoBoostUnit(BattleUnit inUnit, eCombatBooster inBooster, eEntity inReinforce, bool inPurchaseFlag)
	{
		float fLifetime = 0.0f;

		switch (inBooster)
		{
			case eCombatBooster.Heal:
				Sound.PlaySound(Sound.eSoundID.eBoostHealth, BOOST_SOUND_VOLUME, false);

				inUnit.fHP = inUnit.fMaxHP;
				inUnit.GetHealthbar().SetPercent(1.0f);

				fLifetime = 2.0f;
				break;

			case eCombatBooster.Repair:
				if (bBoostFirstFlag)
				{
					Sound.PlaySound(Sound.eSoundID.eBoostRepair, BOOST_SOUND_VOLUME, false);
				}

				inUnit.fHP = inUnit.fMaxHP;
				inUnit.GetHealthbar().SetPercent(1.0f);

				fLifetime = 2.0f;
				break;

			// Reinforce swaps a dead unit for a new one of the chosen entity. The new unit takes
			// over the old one's parent, position, scale and list slot. The old root is destroyed,
			// and one unit of that entity is taken from the paid army.
			case eCombatBooster.Reinforce:
				Sound.PlaySound(Sound.eSoundID.eBoostReinforce, BOOST_SOUND_VOLUME, false);

				int nUnitIndex = -1;

				for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
				{
					if (mPlayerUnits[nIndex] == inUnit)
					{
						nUnitIndex = nIndex;
						break;
					}
				}

				BattleUnit unitReinforce = CreateBattleUnit(inReinforce, false);

				Transform tOrigRoot = inUnit.transform.parent;
				Transform tSpawnRoot = unitReinforce.transform.parent;

				tSpawnRoot.parent = tOrigRoot.parent;
				tSpawnRoot.localPosition = tOrigRoot.localPosition;
				tSpawnRoot.localScale = tOrigRoot.localScale;

				Destroy(inUnit.transform.parent.gameObject);

				mPlayerUnits[nUnitIndex] = unitReinforce;

				TaskManager.RemoveUnits(inReinforce, ref Game.mPaidArmy, 1);

				// Points the rest of this method at the new unit, so the icon and effect attach to
				// it.
				inUnit = unitReinforce;

				fLifetime = 2.0f;
				break;

			case eCombatBooster.Courage:
				Sound.PlaySound(Sound.eSoundID.eBoostCourage, BOOST_SOUND_VOLUME, false);

				// Triples the multiplier, which stacks with any bonus already present. Because the
				// turns stay as they are, the bonus lasts one damaging hit when the turns are at
				// 0.
				inUnit.SetDamageMult(inUnit.GetDamageMult() * 3);

				fLifetime = 2.0f;
				break;

			case eCombatBooster.Skyfire:
				Sound.PlaySound(Sound.eSoundID.eBoostSkyfire, BOOST_SOUND_VOLUME, false);

				// Skyfire kills outright: HP is set to 0, and UnitTakeDamage runs the death path
				// with no shooter.
				inUnit.fHP = 0.0f;
				inUnit.GetHealthbar().SetPercent(0.0f);

				UnitTakeDamage(inUnit, null, false);

				fLifetime = 2.0f;
				break;

			case eCombatBooster.Haste:
				Sound.PlaySound(Sound.eSoundID.eBoostHaste, BOOST_SOUND_VOLUME, false);

				// Doubles the haste count, so UnitFire adds more delayed extra shots and lengthens
				// the enemy counter delay and the input freeze.
				inUnit.SetHasteCount(inUnit.GetHasteCount() * 2);
				break;

			case eCombatBooster.Ghost:
				Sound.PlaySound(Sound.eSoundID.eBoostGhost);

				// Doubled agility raises the miss threshold in UnitFire. Agility 20 against
				// precision 10 goes from 10 to 30.
				inUnit.nAgility *= 2;
				break;

			case eCombatBooster.Critical:
				Sound.PlaySound(Sound.eSoundID.eBoostCritical, BOOST_SOUND_VOLUME, false);

				inUnit.SetDamageMult(inUnit.GetDamageMult() * 2);
				// 1000 turns keeps the doubled damage for up to 1000 damaging hits, since
				// UnitTakeDamage only resets it at zero.
				inUnit.SetDamageTurns(1000);
				break;

			default:
				break;
		}

		// Show Boost;
		GameObject goIcon = (GameObject)Instantiate(Resources.Load("Prefabs/BattleUnits/BoostIcon"), Vector3.zero, Quaternion.identity);
		Transform tIcon = goIcon.transform.FindChild("pcPic");

		RunTimeAtlas.SetTexture(tIcon, (eTextureList)((int)eTextureList.BoostHeal + (int)inBooster));

		tIcon.GetComponent<BoostIcon>().SetLifetime(inUnit, fLifetime);
		
		// Raises the icon by one render queue step so it draws over the unit sprite.
		tIcon.renderer.material.renderQueue++;

		inUnit.AddBoostIcon(goIcon.transform);
		
		Instantiate(Resources.Load("Prefabs/FX/Boost"), inUnit.transform.position, Quaternion.identity);

		// Remove unit from boostable list
		if (inUnit.GetBoostArrow())
		{
			mBoostArrows.Remove(inUnit.GetBoostArrow().gameObject);
			Destroy(inUnit.GetBoostArrow().gameObject);

			inUnit.SetBoostArrow(null);
		}

		if (inPurchaseFlag)
		{
			Economy.nAether -= 125;
		}

		if (mBoostArrows.Count <= 0)
		{
			CancelBoost(false);
		}

		bBoostFirstFlag = false;
	}

	void GuiBoosters()
	{
		// Opens the boost picker unless input is frozen or the battle has ended.
		if (bInputFrozen)
		{
			return;
		}

		if (mBattleState == eBattleState.Battle || mBattleState == eBattleState.Boost)
		{
			Gui.SetVisible(Gui.Forms[(int)Gui.eForms.BattleBoost], true);
		}
	}

	void GuiSelectDown()
	{
		// Presses are ignored while a modal form is open or after a player shot has frozen input.
		if (Gui.GetIsModalFormVisible() || bInputFrozen)
		{
			return;
		}

		// The touch marker's world position is turned into a screen point and then into a ray from
		// the same camera. Unit colliders are hit-tested against that ray.
		Vector3 vWorldPos = SelectTouch.GetTouchTransform().position;
		Vector3 vScreenPos = SelectTouch.RayCamera.WorldToScreenPoint(vWorldPos);
		Ray rCastRay = SelectTouch.RayCamera.ScreenPointToRay(vScreenPos);

		RaycastHit rhHit;

		BattleUnit unitSelected = null;
		
		int nSelectedIndex = 0;

		bool bEnemySelected = false;

		for (int nIndex = 0; nIndex < mPlayerUnits.Count; nIndex++)
		{
			// Dead player units can be tapped only while a Reinforce boost is waiting for a
			// target.
			if (mPlayerUnits[nIndex].fHP > 0.0f || (mBattleState == eBattleState.Boost && mSelBoost == eCombatBooster.Reinforce))
			{
				if (mPlayerUnits[nIndex].transform.collider.Raycast(rCastRay, out rhHit, 100.0f))
				{
					unitSelected = mPlayerUnits[nIndex];
					nSelectedIndex = nIndex;
					break;
				}
			}
		}

		// Enemies are tested after the players, so a ray crossing both selects the enemy.
		for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
		{
			if (mEnemyUnits[nIndex].fHP > 0.0f)
			{
				if (mEnemyUnits[nIndex].transform.collider.Raycast(rCastRay, out rhHit, 100.0f))
				{
					unitSelected = mEnemyUnits[nIndex];
					bEnemySelected = true;
					break;
				}
			}
		}

		if (unitSelected != null)
		{
			Sound.PlaySound(Sound.eSoundID.eTargetPress, 0.25f, false);

			mTargetState = eTargetState.Select;

			// Pressing a player unit makes it the aimed unit, shows effectiveness icons over the
			// enemies and moves the fire cursor to it. Pressing an enemy clears the aim.
			if (bEnemySelected == false)
			{
				mTargetPlayer = unitSelected;
				mTargetEnemy = null;
				mTargetSelected = unitSelected;
				
				GuiShowEffectiveness(true);

				mSelPlayerUnit = nSelectedIndex;
			}
			else
			{
				mTargetPlayer = null;
				mTargetEnemy = unitSelected;
				mTargetSelected = unitSelected;
			}

			// In Boost mode, pressing a unit without an arrow leaves boost mode.
			if (mBattleState == eBattleState.Boost && (mTargetSelected.GetBoostArrow() == false))
			{
				CancelBoost(false);
			}
		}
	}

	void GuiSelectUp()
	{
		// A release still in Select state means the finger never dragged away, so it counts as a
		// tap.
		if (mTargetState == eTargetState.Select)
		{
			if (mBattleState == eBattleState.Boost && mTargetSelected.GetBoostArrow())
			{
				if (Economy.nAether >= 125)
				{
					mTargetState = eTargetState.None;

					Vector3 vWorldPos = SelectTouch.GetTouchTransform().position;

					// The popup is shifted one unit toward the middle: right when the touch is
					// left of x = 0, left otherwise.
					vWorldPos += ((vWorldPos.x < 0.0f) ? Vector3.right : Vector3.left);

					Vector3 vScreenPos = SelectTouch.RayCamera.WorldToScreenPoint(vWorldPos);

					if (mSelBoost == eCombatBooster.Reinforce)
					{
						if (Game.mPaidArmy.Count > 0)
						{
							List<UnitTaskGroup> vTaskGroups = new List<UnitTaskGroup>();

							// One popup option per entity type in the paid army. Each option calls
							// GuiBoostPickUnit with its entity.
							UnitTaskGroup.GroupEntities(Game.mPaidArmy, ref vTaskGroups);

							TaskNode[] viTasks = new TaskNode[vTaskGroups.Count];
							List<Gui.TaskEvent> vEvents = new List<Gui.TaskEvent>();

							for (int nIndex = 0; nIndex < vTaskGroups.Count; nIndex++)
							{
								viTasks[nIndex] = new TaskNode();
								viTasks[nIndex].eEntity = vTaskGroups[nIndex].eEntity;
								viTasks[nIndex].sString = Entity.GetKeyByValue(vTaskGroups[nIndex].eEntity);

								eTextureList eIcon = eTextureList.Gear;

								Entity.DictionaryIcons.TryGetValue(vTaskGroups[nIndex].eEntity, out eIcon);

								viTasks[nIndex].sPic = eIcon;

								vEvents.Add(GuiBoostPickUnit);
							}

							Gui.ShowContextualPopup(vScreenPos, viTasks, vEvents.ToArray(), "Reinforce");
						}
						else
						{
							Gui.ShowPromptOK("Your paid army is empty!", "OK");
						}
					}
					else
					{
						TaskNode[] viTasks = { new TaskNode("Apply", eTextureList.OK), new TaskNode("Cancel", eTextureList.Delete) };
						Gui.TaskEvent[] viEvents = { GuiBoostApply, GuiBoostCancel };
						
						Gui.ShowContextualPopup(vScreenPos, viTasks, viEvents, "Apply Boost?");
					}
				}
				else
				{
					Gui.ShowPromptOK("You do not have enough Aether!", "OK");
				}
			}
			else if (mTargetEnemy && mTargetEnemy == mTargetSelected)
			{
				DoAutoFireAtEnemy(mTargetEnemy);
			}

			Sound.PlaySound(Sound.eSoundID.eTargetRelease);
		}
		else if (mTargetState == eTargetState.OverEnemy && mTargetPlayer && mTargetEnemy && mTargetPlayer.fHP > 0.0f && mTargetEnemy.fHP > 0.0f)
		{
			Sound.PlaySound(Sound.eSoundID.eTargetRelease, 0.25f, false);

			mTargetPlayer.SetTarget(mTargetEnemy);

			UnitFire(mTargetPlayer, false, mTargetEnemy, false);

			DoPickNextSelPlayer(true);
		}

		// Every release clears the effectiveness icons and ends the gesture.
		GuiShowEffectiveness(false);

		mTargetState = eTargetState.None;
	}

	void GuiSelectDrag()
	{
		if (mTargetState == eTargetState.None)
		{
			return;
		}

		Vector3 vMoveTarget = Vector3.zero;

		Vector3 vWorldPos = SelectTouch.GetTouchTransform().position;
		Vector3 vScreenPos = SelectTouch.RayCamera.WorldToScreenPoint(vWorldPos);

		Ray rCastRay = SelectTouch.RayCamera.ScreenPointToRay(vScreenPos);
		RaycastHit rhHit;

		// While the finger is still on the pressed unit, the gesture stays Select, so releasing
		// there counts as a tap.
		if (mTargetSelected && (mTargetSelected.fHP > 0.0f || (mBattleState == eBattleState.Boost && mSelBoost == eCombatBooster.Reinforce)) && mTargetSelected.transform.collider.Raycast(rCastRay, out rhHit, 100.0f))
		{
			mTargetState = eTargetState.Select;
		}
		else if (ColliderGround.Raycast(rCastRay, out rhHit, 100.0f) || ColliderBack.Raycast(rCastRay, out rhHit, 100.0f))
		{
			// Dragging onto the ground or the backdrop cancels a pending boost.
			if (mBattleState == eBattleState.Boost)
			{
				CancelBoost(false);
			}

			vMoveTarget = rhHit.point;
			vMoveTarget.y = 0.0f;
			
			// Keeps the drag point no deeper than the backdrop collider.
			vMoveTarget.z = Mathf.Min(vMoveTarget.z, ColliderBack.transform.position.z);

			BattleUnit unitSelected = null;
			float fTargetDistance = float.PositiveInfinity;
		
			for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
			{
				if (mEnemyUnits[nIndex].fHP > 0.0f)
				{
					Vector3 vPos = mEnemyUnits[nIndex].transform.position;

					float fDistance = (vPos - vMoveTarget).magnitude;

					if (fDistance < fTargetDistance)
					{
						fTargetDistance = fDistance;
						unitSelected = mEnemyUnits[nIndex];
					}
				}
			}

			// If we're really close to the thing, snap the target pos to it
			if ((unitSelected != null) && (fTargetDistance <= DIST_FOR_TARGET))
			{
				Vector3 vTargetPos = unitSelected.transform.position;

				SelectEnd.position = new Vector3(vTargetPos.x, 0.0f, vTargetPos.z);
				SelectEnd.GetChild(0).localScale = new Vector3(DIST_FOR_TARGET, 1.0f, 0.0f);

				mTargetEnemy = unitSelected;
				mTargetState = eTargetState.OverEnemy;

				SelectTarget.position = SelectEnd.position;
			}
			else
			{
				mTargetEnemy = unitSelected;
				mTargetState = eTargetState.Drag;

				SelectTarget.position = vMoveTarget;
			}
		}
	}

	/// <summary>
	/// Round-robin picker. It returns the first living unit at or after inSelIndex, wrapping
	/// around, and leaves inSelIndex just past that unit. With three units, index 1, unit 1 dead
	/// and unit 2 alive, it returns unit 2 and sets the index to 0. It gives null when the list is
	/// empty or every unit is dead.
	/// </summary>
	BattleUnit GetSelUnit(ref int inSelIndex, List<BattleUnit> inUnits)
	{
		BattleUnit tSelUnit = null;
		int nNumUnitsChecked = 0;

		while (tSelUnit == null && nNumUnitsChecked < inUnits.Count)
		{
			if (inSelIndex < inUnits.Count && inUnits[inSelIndex].fHP > 0.0f)
			{
				tSelUnit = inUnits[inSelIndex];
			}
			else
			{
				nNumUnitsChecked++;
			}

			inSelIndex++;

			if (inSelIndex >= inUnits.Count)
			{
				inSelIndex = 0;
			}
		}

		return tSelUnit;
	}

	void DoUnfreezeInput()
	{
		bInputFrozen = false;
	}

	void DoAutoFireAtEnemy(BattleUnit inEnemyUnit)
	{
		// The shared cursor is passed by ref, so each tap-to-fire moves the rotation on to the
		// next living unit.
		BattleUnit tSelUnit = GetSelUnit(ref mSelPlayerUnit, mPlayerUnits);

		if (tSelUnit)
		{
			UnitFire(tSelUnit, false, inEnemyUnit, false);

			// Looks ahead without moving the cursor, so the aim ring moves to the unit that will
			// fire next.
			DoPickNextSelPlayer(false);
		}
	}

	void DoAutoFireAtPlayer()
	{
		// The enemy cursor chooses the attacker, and UnitPickTarget chooses its victim.
		BattleUnit tSelUnit = GetSelUnit(ref mSelEnemyUnit, mEnemyUnits);

		if (tSelUnit)
		{
			UnitFire(tSelUnit, true, null, false);
		}
	}

	/// <summary>
	/// Points the aim ring at the living unit at or after the cursor. With true, the cursor is also
	/// moved past it. After a drag shot, the cursor sits on the unit that just fired, so the ring
	/// stays on that unit while the next tap uses the following one.
	/// </summary>
	void DoPickNextSelPlayer(bool inUpdateIndex)
	{
		int nIndex = mSelPlayerUnit;

		BattleUnit tUnit = GetSelUnit(ref nIndex, mPlayerUnits);
		
		if (inUpdateIndex)
		{
			mSelPlayerUnit = nIndex;
		}

		if (tUnit)
		{
			mTargetPlayer = tUnit;
		}
	}

	void GuiBoostApply(TaskNode inTaskNode)
	{
		Gui.SetVisible(Gui.Forms[(int)Gui.eForms.Generic], false);

		// Skyfire goes to the touched enemy, and every other booster to the aimed player unit.
		if (mTargetEnemy && mSelBoost == eCombatBooster.Skyfire)
		{
			DoBoostUnit(mTargetEnemy, mSelBoost, eEntity.None, true);
		}
		else if (mTargetPlayer)
		{
			DoBoostUnit(mTargetPlayer, mSelBoost, eEntity.None, true);
		}
	}

	void GuiBoostCancel(TaskNode inTaskNode)
	{
		Gui.SetVisible(Gui.Forms[(int)Gui.eForms.Generic], false);
	}

	void GuiBoostPickUnit(TaskNode inTaskNode)
	{
		Gui.SetVisible(Gui.Forms[(int)Gui.eForms.Generic], false);

		// mTargetPlayer is the dead unit tapped in GuiSelectDown, and the chosen entity replaces
		// it.
		DoBoostUnit(mTargetPlayer, mSelBoost, inTaskNode.eEntity, true);
	}

	void GuiShowEffectiveness(bool inVisible)
	{
		// Old icons are always destroyed first, so calling this with false only clears them.
		for (int nIndex = 0; nIndex < mTargetIcons.Count; nIndex++)
		{
			Destroy(mTargetIcons[nIndex]);
		}

		mTargetIcons.Clear();

		if (inVisible)
		{
			for (int nIndex = 0; nIndex < mEnemyUnits.Count; nIndex++)
			{
				if (mEnemyUnits[nIndex].fHP > 0.0f)
				{
					// Needs a non-null mTargetPlayer. The aimed unit's multiplier picks a plus,
					// minus or neutral icon for each living enemy.
					float fEffectiveness = GetDamageEffectiveness(mTargetPlayer.theEntity, mEnemyUnits[nIndex].theEntity);

					string strResourcePath;

					if (fEffectiveness > 1.0f)
					{
						strResourcePath = "Prefabs/BattleUnits/TargetPlus";
					}
					else if (fEffectiveness < 1.0f)
					{
						strResourcePath = "Prefabs/BattleUnits/TargetMinus";
					}
					else
					{
						strResourcePath = "Prefabs/BattleUnits/TargetZero";
					}

					Transform tUnitRoot = mEnemyUnits[nIndex].transform.parent;

					GameObject goIcon = (GameObject)Instantiate(Resources.Load(strResourcePath), tUnitRoot.position, Quaternion.Euler(CAMERA_ANGLE, 0, 0.0f));

					mTargetIcons.Add(goIcon);
				}
			}
		}
	}

	/// <summary>
	/// Counters give 1.5: vehicle over light infantry, air over normal infantry, light infantry
	/// over air and normal infantry over vehicle. Two units of the same class give 0.75, and
	/// anything else 1.0. Despite the parameter names, callers pass the attacker first and the
	/// defender second, whichever side each is on.
	/// </summary>
	public static float GetDamageEffectiveness(eEntity inPlayerEntity, eEntity inEnemyEntity)
	{
		if ((Entity.GetIsVehicleUnit(inPlayerEntity) && Entity.GetIsLightInfantryUnit(inEnemyEntity)) ||
		    (Entity.GetIsAirUnit(inPlayerEntity) && Entity.GetIsNormalInfantryUnit(inEnemyEntity)) ||
		    (Entity.GetIsLightInfantryUnit(inPlayerEntity) && Entity.GetIsAirUnit(inEnemyEntity)) ||
		    (Entity.GetIsNormalInfantryUnit(inPlayerEntity) && Entity.GetIsVehicleUnit(inEnemyEntity)))
		{
			return 1.5f;
		}
		else if ((Entity.GetIsLightInfantryUnit(inPlayerEntity) && Entity.GetIsLightInfantryUnit(inEnemyEntity)) ||
		         (Entity.GetIsNormalInfantryUnit(inPlayerEntity) && Entity.GetIsNormalInfantryUnit(inEnemyEntity)) ||
		         (Entity.GetIsAirUnit(inPlayerEntity) && Entity.GetIsAirUnit(inEnemyEntity)) ||
		         (Entity.GetIsVehicleUnit(inPlayerEntity) && Entity.GetIsVehicleUnit(inEnemyEntity)))
		{
			return 0.75f;
		}

		return 1.0f;
	}

	/// <summary>
	/// Pairs an entity with its size from GetUnitSize, so the entities can be sorted.
	/// </summary>
	public class SizeNode
	{
		public eEntity mEntity;
		public float mSize;

		public SizeNode(eEntity inEntity, float inSize)
		{
			mEntity = inEntity;
			mSize = inSize;
		}
	};

	/// <summary>
	/// Sorts the list in place, largest first. List.Sort is not stable, so units of equal size may
	/// end up in any order.
	/// </summary>
	void SortEntities(ref List<eEntity> inList)
	{
		// Create temporary list
		List<SizeNode> vSizeNodes = new List<SizeNode>();

		for (int nIndex = 0; nIndex < inList.Count; nIndex++)
		{
			eEntity inEntity = inList[nIndex];

			vSizeNodes.Add(new SizeNode(inEntity, GetUnitSize(inEntity)));
		}

		// Sort the list from largest to smallest
		vSizeNodes.Sort(CompareUnitSize);

		// Store the results
		inList.Clear();

		for (int nIndex = 0; nIndex < vSizeNodes.Count; nIndex++)
		{
			inList.Add(vSizeNodes[nIndex].mEntity);
		}
	}

	/// <summary>
	/// Returns the inverse of the usual order so that bigger units come first. 2.5 against 1.6
	/// gives −1, which puts the 2.5 unit ahead.
	/// </summary>
	private int CompareUnitSize(SizeNode inNode1, SizeNode inNode2)
	{
		if (inNode1.mSize < inNode2.mSize)
		{
			return 1;
		}
		else if (inNode1.mSize == inNode2.mSize)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Sizes here are used only to sort units. Any entity not listed counts as 1.0.
	/// </summary>
	float GetUnitSize(eEntity inEntity)
	{
		switch (inEntity)
		{
			case eEntity.Unit_START:
				return 1.2f;

			case eEntity.Unit_SteamTank:
				return 1.6f;

			case eEntity.Unit_Gunship:
				return 2.0f;

			case eEntity.Unit_IronVanguard:
				return 2.5f;

			case eEntity.Unit_TunnelRat:
				return 1.5f;

			case eEntity.Unit_Bombardiers:
				return 1.4f;

			case eEntity.Unit_RockHound:
				return 1.3f;

			case eEntity.Unit_CSAPirates:
				return 2.0f;

			case eEntity.Unit_Phantoms:
				return 1.5f;
		}

		return 1.0f;
	}

	/// <summary>
	/// Fixed formation slots for 1 to 8 units, in the same order as the sorted unit list. Any other
	/// count yields no slots.
	/// </summary>
	private List<Vector3> GetLocalPositions(ref List<BattleUnit> inUnits, bool inEnemyFlag)
	{
		List<Vector3> vPositions = new List<Vector3>();

		if (inUnits.Count == 1)
		{
			vPositions.Add(new Vector3(0, 0, 0));
		}
		else if (inUnits.Count == 2)
		{
			vPositions.Add(new Vector3(0, 0, 1));
			vPositions.Add(new Vector3(0, 0, -1));
		}
		else if (inUnits.Count == 3)
		{
			vPositions.Add(new Vector3(1, 0, 1));
			vPositions.Add(new Vector3(-1, 0, 0));
			vPositions.Add(new Vector3(1, 0, -1));
		}
		else if (inUnits.Count == 4)
		{
			vPositions.Add(new Vector3(1, 0, 1.5f));
			vPositions.Add(new Vector3(-1, 0, 1));
			vPositions.Add(new Vector3(-1, 0, -1));
			vPositions.Add(new Vector3(1, 0, -1.5f));
		}
		else if (inUnits.Count == 5)
		{
			vPositions.Add(new Vector3(1, 0, 2));
			vPositions.Add(new Vector3(-1, 0, 1));
			vPositions.Add(new Vector3(1, 0, 0));
			vPositions.Add(new Vector3(-1, 0, -1));
			vPositions.Add(new Vector3(1, 0, -2));
		}
		else if (inUnits.Count == 6)
		{
			vPositions.Add(new Vector3(1.5f, 0, 2));
			vPositions.Add(new Vector3(0, 0, 1));
			vPositions.Add(new Vector3(1.5f, 0, 0));
			vPositions.Add(new Vector3(-1.5f, 0, 0));
			vPositions.Add(new Vector3(0, 0, -1));
			vPositions.Add(new Vector3(1.5f, 0, -2));
		}
		else if (inUnits.Count == 7)
		{
			vPositions.Add(new Vector3(0, 0, 2));
			vPositions.Add(new Vector3(1.5f, 0, 1));
			vPositions.Add(new Vector3(-1.5f, 0, 1));
			vPositions.Add(new Vector3(0, 0, 0));
			vPositions.Add(new Vector3(1.5f, 0, -1));
			vPositions.Add(new Vector3(-1.5f, 0, -1));
			vPositions.Add(new Vector3(0, 0, -2));
		}
		else if (inUnits.Count == 8)
		{
			vPositions.Add(new Vector3(1.5f, 0, 2));
			vPositions.Add(new Vector3(-1.5f, 0, 2));
			vPositions.Add(new Vector3(0, 0, 1));
			vPositions.Add(new Vector3(1.5f, 0, 0));
			vPositions.Add(new Vector3(-1.5f, 0, 0));
			vPositions.Add(new Vector3(0, 0, -1));
			vPositions.Add(new Vector3(1.5f, 0, -2));
			vPositions.Add(new Vector3(-1.5f, 0, -2));
		}

		// Depth is doubled, and enemy slots are mirrored across x. A player slot at (1,0,1)
		// becomes (1,0,2), and an enemy's becomes (−1,0,2).
		for (int nIndex = 0; nIndex < vPositions.Count; nIndex++)
		{
			Vector3 vPos = vPositions[nIndex];

			vPos.z *= DEPTH_MULTIPLIER;

			if (inEnemyFlag)
			{
				vPos.x = -vPos.x;
			}

			vPositions[nIndex] = vPos;
		}

		return vPositions;
	}

	void GuiPause()
	{
	}

	void GuiShowWin()
	{
		TaskNode battleTask = Game.mBattles[nBattleIndex];
		
		// Increment challenges related to winning battles
		if (battleTask.eVerb == eVerb.Skirmish)
		{
			Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.GG).CheckStatus();
			
			// A skirmish win gives 4 XP plus 3 for each dead air enemy, 2 for each dead vehicle
			// and 1 for each dead infantry unit. Air is checked first, so each enemy counts once.
			// Two air kills and one infantry kill give 4 + 6 + 1 = 11.
			int nXPReward = 4;
			
			for (int nEnemyIndex = 0; nEnemyIndex < mEnemyUnits.Count; nEnemyIndex++)
			{
				Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.CommanderChief).CheckStatus();
				
				if (mEnemyUnits[nEnemyIndex].fHP <= 0.0f)
				{
					if (Entity.GetIsAirUnit(mEnemyUnits[nEnemyIndex].theEntity))
					{
						nXPReward += 3;
					}
					else if (Entity.GetIsVehicleUnit(mEnemyUnits[nEnemyIndex].theEntity))
					{
						nXPReward += 2;
					}
					else if (Entity.GetIsInfantryUnit(mEnemyUnits[nEnemyIndex].theEntity))
					{
						nXPReward += 1;
					}
				}
			}
				
			// Compares the numbers of units on each side at the start of the battle, whether they
			// are alive or dead.
			if (mPlayerUnits.Count < mEnemyUnits.Count)
			{
				Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.AgainstAllOdds).CheckStatus();
			}
			
			Game.mRewards.Add(new TaskNode(eVerb.Reward, eEntity.Res_XP, nXPReward));
			Game.mRewards.Add(new TaskNode(eVerb.Reward, eEntity.Res_Energy, 5));
			
			TaskNode guiTasker = new TaskNode(eVerb.Show, eEntity.Gui_Rewards);
			
			guiTasker.sString = "Rewards from your Skirmish!";
			
			Game.mGuis.Add(guiTasker);

			// Reports the skirmish win as a tracked event.
			AppControllerFlurryBinding.Flurry_trackEvent("SkirmishWin");
		}

		if (battleTask.eVerb == eVerb.Conquest)
		{
			int nWhenValue = battleTask.nWhenValue;
			
			// Unlock CSA Pirates
			if (nWhenValue == (int)AILevelLoader.eConquestLevelNames.eConquest_8_CsaPirates)
			{
				// Add CSA Pirates to rental list
				if (Game.mUnitsAvailable4Hire.Contains(eEntity.Unit_CSAPirates) == false)
				{
					Game.mUnitsAvailable4Hire.Add(eEntity.Unit_CSAPirates);
				}
				
				Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.RaidersArk).CheckStatus();
			}
			else if (nWhenValue == (int)AILevelLoader.eConquestLevelNames.eConquest_26_ghost_ship) // Unlock Phantoms
			{
				// Add Phantoms to rental list
				if (Game.mUnitsAvailable4Hire.Contains(eEntity.Unit_Phantoms) == false)
				{
					Game.mUnitsAvailable4Hire.Add(eEntity.Unit_Phantoms);
				}
				
				Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.GhostofEastland).CheckStatus();
			}
			
			// nWhenValue indexes the conquest battle table. This battle is marked completed and
			// the next one unlocked if it was still locked. Winning the last battle checks the
			// final achievement instead.
			if (nWhenValue < Unlocks.eConquestBattles.Length)
			{
				Unlocks.eConquestBattles[nWhenValue] = Unlocks.eConquestState.Completed;
			}

			if ((nWhenValue + 1) < Unlocks.eConquestBattles.Length && Unlocks.eConquestBattles[nWhenValue + 1] == Unlocks.eConquestState.Locked)
			{
				Unlocks.eConquestBattles[nWhenValue + 1] = Unlocks.eConquestState.Unlocked;
			}
			else if ((nWhenValue + 1) == Unlocks.eConquestBattles.Length)
			{
				Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.AllYourBaseBelongToUs).CheckStatus();
			}

			string eventString = "ConquestWin_" + nWhenValue;
			AppControllerFlurryBinding.Flurry_trackEvent(eventString);
		}

		// Give back random units
		if (battleTask.mUnits != null)
		{
			// Each surviving player unit returns one matching entity from the battle's lent units
			// to the paid army. Matches are removed as they are found, so two survivors of one
			// type return two units only if two were lent.
			for (int nPlayerIndex = 0; nPlayerIndex < mPlayerUnits.Count; nPlayerIndex++)
			{
				if (mPlayerUnits[nPlayerIndex].fHP > 0.0f)
				{
					for (int nUnitIndex = 0; nUnitIndex < battleTask.mUnits.Count; nUnitIndex++)
					{
						if (battleTask.mUnits[nUnitIndex] == mPlayerUnits[nPlayerIndex].theEntity)
						{
							Game.mPaidArmy.Add(battleTask.mUnits[nUnitIndex]);
							battleTask.mUnits.RemoveAt(nUnitIndex);
							break;
						}
					}
				}
			}
		}

		// Completes the battle's gui task if there is one, and otherwise finishes the task node
		// itself.
		if (TaskManager.CompleteGuiTask(eEntity.Gui_Battle) == false)
		{
			TaskManager.ProcessTaskComplete(Game.mBattles[nBattleIndex]);
		}

		// Remove current battle
		Game.mIcons.Remove(Game.mBattles[nBattleIndex]);
		Game.mBattles.RemoveAt(nBattleIndex);

		// Forces GameScene to reload the main menu grid without reloading the level, making transition faster
		SaveManager.bRestoreFromBattle = true;

		// Go back to the main menu
		FormLoader.sNextSceneName = "GameScene";
		Application.LoadLevel("Loader");
	}

	void GuiShowLose()
	{
		// Losing a skirmish or conquest battle removes it from the list. Battles with any other
		// verb stay.
		TaskNode battleTask = Game.mBattles[nBattleIndex];
		
		if (battleTask.eVerb == eVerb.Skirmish)
		{
			AppControllerFlurryBinding.Flurry_trackEvent("SkirmishLose");
		}

		if (battleTask.eVerb == eVerb.Conquest)
		{
			int nWhenValue = battleTask.nWhenValue;
			string eventString = "ConquestLose_" + nWhenValue;
			AppControllerFlurryBinding.Flurry_trackEvent(eventString);
		}

		// Player can just try again on skirmish
		if (battleTask.eVerb == eVerb.Skirmish || battleTask.eVerb == eVerb.Conquest)
		{
			Game.mBattles.RemoveAt(nBattleIndex);
		}

		// Same return path as a win: a quick restore into GameScene through the Loader scene.
		SaveManager.bRestoreFromBattle = true;

		// Go back to the main menu
		FormLoader.sNextSceneName = "GameScene";
		Application.LoadLevel("Loader");
	}

	/// <summary>
	/// Category keys for ConquestDictionary.GetEnemyUnitType. Easy draws from the first three,
	/// Medium from the first four and Hard from all six.
	/// </summary>
	static string[] unitSelection = { "light", "normal", "vehicle", "air", "support", "special" };

	static public List<eEntity> GetRandomBattleEntities(eBattleDifficulty inDifficulty)
	{
		List<eEntity> results = new List<eEntity>();
		switch (inDifficulty)
		{
			case eBattleDifficulty.Easy:
			{
					// The integer Random.Range excludes its maximum. Easy therefore rolls 2 or 3
					// enemies, Medium 4 to 6 and Hard 7 or 8, which stays within the 8-slot
					// formation in GetLocalPositions.
					string[] vEntityList = new string[Random.Range(2, 4)];
					for (int i = 0; i < vEntityList.Length; i++)
					{
						vEntityList[i] = unitSelection[Random.Range(0, 3)];
						results.Add(ConquestDictionary.GetEnemyUnitType(vEntityList[i]));
					}
			}
				break;
			case eBattleDifficulty.Medium:
			{
					string[] vEntityList = new string[Random.Range(4, 7)];
					for (int i = 0; i < vEntityList.Length; i++)
					{
						vEntityList[i] = unitSelection[Random.Range(0, 4)];
						results.Add(ConquestDictionary.GetEnemyUnitType(vEntityList[i]));
					}
			}
				break;
			case eBattleDifficulty.Hard:
			{
					string[] vEntityList = new string[Random.Range(7, 9)];
					for (int i = 0; i < vEntityList.Length; i++)
					{
						vEntityList[i] = unitSelection[Random.Range(0, 6)];
						results.Add(ConquestDictionary.GetEnemyUnitType(vEntityList[i]));
					}
			}
				break;
		}

		return results;
	}
	
}
