/*
 * Sets the renderer's Alpha to the Android value, then removes this component.
 */
using UnityEngine;

public class DimmerMatch : MonoBehaviour {
	const float ANDROID_ALPHA = .815f;
	const float IOS_ALPHA = .95f;
	const float WEB_ALPHA = .92f;
	
	void Awake()
	{
		renderer.material.SetFloat("Alpha", ANDROID_ALPHA);
		
		Destroy (this);
	}
}
