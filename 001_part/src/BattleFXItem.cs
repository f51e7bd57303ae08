/*
 * Drives a spawned battle effect for a fixed lifeTime: Start launches the Die countdown, records
 * the start position and then sets up the animation clips, while Update moves the object from that
 * start toward the Target set by the spawner. When the countdown ends the object is destroyed and
 * mSpawnedEffect, if set, is spawned at the target. Target only stores a position, so it must be
 * set before the first Update to have any effect.
 */
using UnityEngine;
using System.Collections;

public class BattleFXItem : MonoBehaviour {
	public enum eMotionType { Static, Targetted, TargettedMulti };
	public eMotionType motionType;
	
	UnityEngine.Vector3 mTargetPos;
	public UnityEngine.Vector3 Target
	{
		set { mTargetPos = value; }
	}
	
	/// <summary>
	/// Interpolation factor, advanced by fLerpSpeed per second.
	/// </summary>
	float t;
	Transform trans;
	
	UnityEngine.Vector3 originalPos;
	public float fLerpSpeed;
	public GameObject mSpawnedEffect;
	
	public bool bAnimated;
	public AnimationClip[] animations;
	private Animation anim;
	
	public bool reverseableAnimation;
	
	public float lifeTime;
	// Use this for initialization
	IEnumerator Start()
	{
		// Started first so the lifetime counts from the object's first frame, not from after the
		// animation setup below.
		StartCoroutine(Die());
		
		trans = transform;
		originalPos = trans.position;
		t = 0;
		
		yield return null;
		
		if(bAnimated)
		{
			anim = gameObject.GetComponent<Animation>();
			for(int i = 0; i < animations.Length; ++i)
			{
				string name = animations[i].name;
				// Each clip gets its own layer, so StopSameLayer lets all clips play together
				// instead of cutting each other off.
				anim[name].layer = i;
				// Stretches a clip over the lifetime: with lifeTime 2 the speed is 0.5, so a 1
				// second clip lasts 2 seconds.
				anim[name].speed = 1f/lifeTime;
				if(reverseableAnimation)
				{
					// Plays the clip backwards when the target lies to the left of the effect.
					if(mTargetPos.x < trans.position.x) 
					{
						anim[name].speed *= -1;
					}
				}
				anim.Play(name, PlayMode.StopSameLayer);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if(motionType == eMotionType.Targetted)
		{
			// t is never clamped here, but Vector3.Lerp clamps it to 0..1, so once t passes 1 the
			// object stays on the target.
			Vector3 newPos = Vector3.Lerp(originalPos, mTargetPos, t);
			trans.position = newPos;
			t += Time.deltaTime * fLerpSpeed;
		}
		else if (motionType == eMotionType.TargettedMulti)
		{
			// Wraps t back instead of clamping: with fLerpSpeed 2, t gains 2 per second, so the
			// object restarts from originalPos and spawns mSpawnedEffect at the target about twice
			// a second.
			if(t >= 1)
			{
				t -= 1;
				Instantiate(mSpawnedEffect, mTargetPos, Quaternion.identity);
			}
			Vector3 newPos = Vector3.Lerp(originalPos, mTargetPos, t);
			trans.position = newPos;
			t += Time.deltaTime * fLerpSpeed;
		}
	}
	
	IEnumerator Die()
	{
		yield return new WaitForSeconds(lifeTime);
		// Destroy takes effect at the end of the frame, so the spawn below still runs.
		Destroy(gameObject);
		if(mSpawnedEffect != null)
			Instantiate(mSpawnedEffect, mTargetPos, Quaternion.identity);
	}
}
