/*
 * Destroys its GameObject on the first frame its Animation is not playing.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
public class DestroyOnAnimationEnd : MonoBehaviour {
	
	void Update()
	{
		if(animation.isPlaying) return;
		Destroy(gameObject);
	}
}
