/*
 * Animates a boost icon or arrow belonging to a BattleUnit and removes it on a timer. Both
 * scheduling methods play Shrink first and remove the object half a second later, leaving time for
 * that clip.
 */
using UnityEngine;

public class BoostIcon : MonoBehaviour {
	
	BattleUnit battleUnit;
	
	void PlayFidget(){
		animation.Play("Fidget");
	}
	
	void PlayBounce(){
		animation.Play("Bounce");
	}
	
	void PlayShrink(){
		animation.Play("Shrink");
	}
	
	/// <summary>
	/// A lifetime of zero or less schedules nothing, so this object never shrinks or removes the
	/// icon.
	/// </summary>
	public void SetLifetime(BattleUnit inBattleUnit, float inLifetime){
		
		// Assign this object to the the other object that it belongs to
		if (inLifetime > 0){
			battleUnit = inBattleUnit;
			Invoke("PlayShrink", inLifetime);
			Invoke("RemoveIcon", inLifetime + 0.5f);
		}		
		
	}
	
	public void HideArrowDelayed(BattleUnit inBattleUnit, float inDelay) {
		
		battleUnit = inBattleUnit;
		Invoke("PlayShrink", inDelay);
		Invoke("RemoveArrow", inDelay + 0.5f);		
		// The unit's arrow reference is cleared at once, while the arrow stays until RemoveArrow
		// destroys it.
		battleUnit.SetBoostArrow(null);
	}
	
	public void RemoveIcon(){
		battleUnit.RemoveBoostIcon(transform.parent);
		
	}
	
	public void RemoveArrow(){
		Destroy(gameObject);
	}

}
