/*
 * Scales Pivot along x to show a fraction from 0 to 1. The bar jumps to the value at once, or,
 * when Animated, eases toward it each frame.
 */
using UnityEngine;

public class Progressbar : MonoBehaviour {

	const float ANIM_SPEED = 4.0f;

	public Transform Pivot;
	public bool Animated;
	public TextMesh Text;
	private float fAnimNext;
	private float fAnimCurrent = 0.001f;

	public void Update() {
		if (Animated && fAnimCurrent != fAnimNext) {
			// Each frame covers ANIM_SPEED×deltaTime of the gap. Going from 0.2 to 1.0 at 60 fps
			// adds about 0.053 in the first frame.
			fAnimCurrent += (fAnimNext - fAnimCurrent) * Time.deltaTime * ANIM_SPEED;
			Pivot.localScale = new Vector3(fAnimCurrent,1,1);
		}
	}
	
	public float GetPercent() {
		return fAnimCurrent;
	}

	public void SetPercent(float inValue) {
		// Out-of-range input is clamped, so 1.3 becomes 1 and -0.5 becomes 0.
		fAnimNext = Mathf.Clamp(inValue,0,1);
		if (!Animated) {
			fAnimCurrent = fAnimNext;
			Pivot.localScale = new Vector3(fAnimNext,1,1);
		}
	}
}
