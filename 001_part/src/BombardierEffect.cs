/*
 * Repeatedly fires bursts from a randomly chosen FX child, one burst every fWaitTime seconds,
 * until life runs out and the object is removed.
 */
using UnityEngine;
using System.Collections;

public class BombardierEffect : MonoBehaviour {
	
	public GameObject[] FX;
	public float fWaitTime = 0.15f;
	public int numParticles = 20;
	public float life = 3;
	
	void Start()
	{
		StartEffect();
	}
	
	void Update()
	{
		life -= Time.deltaTime;
		
		// Once life reaches zero this runs each frame, stopping the burst loop and scheduling
		// destruction one second later.
		if(life <= 0)
		{
			StopAllCoroutines();
			Destroy(gameObject, 1f);
		}
	}

	void StartEffect () {
		StartCoroutine(Bombardiers());
	}
	
	IEnumerator Bombardiers()
	{
		yield return new WaitForSeconds(fWaitTime);
		
		// Random.Range with ints excludes the upper bound, so the index stays within
		// 0..FX.Length-1.
		GameObject rand = FX[Random.Range (0, FX.Length)];
		ParticleEmitter[] emitters = rand.GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter pe in emitters) pe.Emit (numParticles);
		
		// Restarting itself keeps the loop going until StopAllCoroutines ends it.
		StartCoroutine(Bombardiers());
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		if(FX.Length > 0)
		foreach(GameObject go in FX)
		{
			Gizmos.DrawWireSphere(go.transform.position, 1);	
		}
	}
}
