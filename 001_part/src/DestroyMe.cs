/*
 * Destroys its game object Delay seconds after start and, when DisableParticleDelay is positive,
 * stops particle emission earlier.
 */
using UnityEngine;

public class DestroyMe : MonoBehaviour
{
	public float Delay = 1.0f;
	public float DisableParticleDelay;
	
	void Start ()
	{
		Invoke ("DestroyGO", Delay);
		if (DisableParticleDelay > 0.0f) {
			Invoke ("DisableParticle", DisableParticleDelay);
		}
	}
	
	void DestroyGO ()
	{
		Destroy (this.gameObject);
	}
	
	void DisableParticle ()
	{
		if (particleEmitter) {
			particleEmitter.emit = false;
		}
	}
}
