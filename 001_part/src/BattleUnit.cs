/*
 * Represents a combat unit on the grid, extending the base unit with combat stats, sound choices
 * and per-unit boost state (damage multiplier, its turn count and a haste count) exposed through
 * plain getters and setters. It manages a centred row of boost icons floating above the unit,
 * adding and removing them while shifting the others to keep the row balanced. Targeting keeps
 * every target's mTargetedCount in step with how many units point at it and derives a roll angle
 * towards the target. Death hides the unit's visuals, and PlayNext either delegates idling to the
 * base class or paints an atlas frame onto the child mesh.
 */
using UnityEngine;
using System.Collections.Generic;
public class BattleUnit : UnitBaseClass {
	public float fHP;
	public float fMaxHP;
	public int nDamage;
	public int nAgility;
	public int nPrecision;
	public int nDefense;
	public eUnitType eType;
	public eSoundType eHitType;
	public eSoundType eAttackType;
	public Sound.eSoundID eDeathSound;
	public Sound.eSoundID eAttackSound;

	public enum WhatToDo {
		fire,
		die,
		getHit,
		idle
	}
	public BattleUnit.WhatToDo eAnimState = BattleUnit.WhatToDo.idle;
	private BattleUnit.WhatToDo lastChoice;

	public bool bRotateToTarget;
	public float fQuadYOffset;
	public float fQuadScale = 1;
	public float fIconOffset;
	public GameObject FireFX;
	protected int nDamageMult = 1;
	protected float fReloadTimer;
	protected int nDamageMultTurns;
	protected int nHasteCount = 1;
	protected BattleUnit mManualTarget;
	protected Progressbar mHealthbar;
	protected Transform mShadow;
	protected Transform mBoostArrow;
	protected List<Transform> mBoostIcons;
	protected int mTargetedCount;
	protected float mManualTargetRoll;
	protected float mCurrentRoll;
	public int GetHasteCount() { return nHasteCount; }
	public void SetHasteCount(int inCount) { nHasteCount = inCount; }
	public int GetDamageMult() { return nDamageMult; }
	public void SetDamageMult(int inMult) { nDamageMult = inMult; }
	public int GetDamageTurns() { return nDamageMultTurns; }
	public void SetDamageTurns(int inTurns) { nDamageMultTurns = inTurns; }
	public Progressbar GetHealthbar() { return mHealthbar; }
	public void SetHealthbar(Progressbar inTarget) { mHealthbar = inTarget; }
	public Transform GetShadow() { return mShadow; }
	public void SetShadow(Transform inShadow) { mShadow = inShadow; }
	public Transform GetBoostArrow() { return mBoostArrow; }
	public void SetBoostArrow(Transform inArrow) { mBoostArrow = inArrow; }
	/// <summary>
	/// Existing icons shift 0.35 left and the new one sits 0.35 right per existing icon, so the row
	/// stays centred above the unit: with one icon present, it moves to -0.35 and the new one lands
	/// at +0.35.
	/// </summary>
	public void AddBoostIcon(Transform inIcon) {
		if (mBoostIcons == null) mBoostIcons = new List<Transform>();
		for (int i = 0; i < mBoostIcons.Count; i++) 
			mBoostIcons[i].localPosition += Vector3.left * .35f;
		inIcon.position = transform.position + Vector3.up * (1.75f + fIconOffset);
		inIcon.position += Vector3.right * .35f * mBoostIcons.Count;
		mBoostIcons.Add(inIcon);
	}
	public void RemoveBoostIcon(Transform inIcon) {
		int spot = -1;
		for (int i = 0; i < mBoostIcons.Count; i++) 
			if (mBoostIcons[i] == inIcon) { spot = i; break; }
		if (spot >= 0) {
			Destroy(mBoostIcons[spot].gameObject);
			mBoostIcons.RemoveAt(spot);
			// The icons left of the gap move right and those right of it move left, by half a slot
			// each, so the row stays centred.
			for (int i = 0; i < mBoostIcons.Count; i++)
				mBoostIcons[i].localPosition += Vector3.right * (i < spot ? .35f : -.35f);
		}
	}
	public void SetIdleIndex(int inIndex) { idleIndex = inIndex; }
	public BattleUnit GetTarget() { return mManualTarget; }
	/// <summary>
	/// Clearing with null only decrements the old target, and re-setting the same target nets to
	/// zero on its count.
	/// </summary>
	public void SetTarget(BattleUnit inTarget) {
		//Deincriment old target
		if (mManualTarget) mManualTarget.mTargetedCount--;
		//Set target
		mManualTarget = inTarget;
		//Incriment new target
		if (mManualTarget) mManualTarget.mTargetedCount++;
		//Set roll
		if (mManualTarget) {
			Vector3 vectorToTarget = mManualTarget.transform.position - transform.position;
			// Mirroring x limits the angle to -90..90 degrees, and halving gives -45..45: a target
			// at dx=-3, dz=3 becomes (3,3), atan2 gives 45, negated -45, halved -22.5.
			if (vectorToTarget.x < 0) vectorToTarget.x *= -1;
			mManualTargetRoll = -Mathf.Atan2(vectorToTarget.z, vectorToTarget.x) * Mathf.Rad2Deg;
			mManualTargetRoll /= 2;
		}
	}
	public float GetTargetRoll() { return mManualTargetRoll; }
	public float GetCurrentRoll() { return mCurrentRoll; }
	public void SetCurrentRoll(float inRoll) { mCurrentRoll = inRoll; }
	public int GetTargetedCount() { return mTargetedCount; }
	/// <summary>
	/// Only hides mesh and shadow and destroys icon objects; the unit's GameObject itself stays
	/// alive.
	/// </summary>
	public void DoDie() {
		Gui.SetMeshVisible(transform, false);
		if (GetShadow()) Gui.SetVisible(GetShadow(), false);
		if (mBoostIcons != null) 
			for (int i = 0; i < mBoostIcons.Count; i++) 
				Destroy(mBoostIcons[i].gameObject);
	}
	/// <summary>
	/// Idle goes to PlayNextIdle; every other action uses atlas 1 and the one-frame array, and
	/// since currentCoord is a local starting at 0, each call shows frame (0,0).
	/// </summary>
	public virtual void PlayNext(BattleUnit.WhatToDo whatToDo) {
		x = (int)theGridLocation.x;
		y = (int)theGridLocation.y;
		Vector2[] coordArray;
		int currentCoord = 0;
		int atlasIndex = 1;
		coordArray = new Vector2[] { new Vector2(0,0)};
		switch (whatToDo){
		case WhatToDo.idle:
			PlayNextIdle();
			lastChoice = whatToDo;
			return;
		}// end switch
		if (whatToDo != lastChoice) currentCoord = 0; // To reset animation, whenver a different animation is played
		lastChoice = whatToDo;
		if (!theChild){
			theChild = transform.FindChild ("theHouse");
		}
		// The atlas material is loaded once into the shared GridMaster cache and reused by later
		// calls.
		if (GridMaster.theAtlases[atlasIndex] == null) {
			GridMaster.theAtlases[atlasIndex] = Resources.Load(GridMaster.THEATLASPATHS[atlasIndex]) as Material;
		}
		// The material is reassigned only when the child is not already using the cached atlas.
		if (GridMaster.theAtlases[atlasIndex] != theChild.renderer.material){
			theChild.renderer.material = GridMaster.theAtlases[atlasIndex];
		}
		if (coordArray.Length > 0){
			// UVs come from the atlas cell at the frame coordinate, spanning the unit's size in
			// cells.
			theChild.GetComponent<MeshFilter>().mesh.uv = GridMaster.GetTheArray((int)coordArray[currentCoord].x, (int)coordArray[currentCoord].y, (int)size.x, (int)size.y);
			if (currentCoord < coordArray.Length - 1) {
				currentCoord ++;
			} else {
				currentCoord = 0;
			}
		}
	}

}
