/*
 * Shakes the object each fixed step by a random offset whose size fades linearly to zero over the
 * shake duration. DoCameraShake arms the shake, HandleCameraShakeLogic removes the last step's
 * offset before adding a new one so the object returns to its base position, and KillCameraShake
 * ends it on the next step.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{	
	public float DEFAULT_SHAKE_DUR = 4.0f;
	public float DEFAULT_SHAKE_INTENSITY = 0.1f;
	
	private bool bShake;
	private float fShakeTime;
	private float fShakeIntensityMin;		
	private float fShakeIntensityMax;	
	
	private const float DEFAULT_SHAKE_TIME_INIT = 0.0f;
	private const float DEFAULT_SHAKE_INTEN_INIT = 0.0f;
	
	private float fShakeScalar;
	private float fShakeDecrementStep;
	
	private Vector3 vShakeVal = Vector3.zero;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void FixedUpdate ()
	{
		HandleCameraShakeLogic ();
	}
	
	private void HandleCameraShakeLogic ()
	{
		if (fShakeTime >= 0.0f) {
			fShakeTime -= Time.deltaTime;		
			// The scalar falls by 1/duration per second: a 4 s shake is at 0.5 after 2 s and near
			// 0 at its end.
			fShakeScalar -= Time.deltaTime * fShakeDecrementStep;				
		}
           
		// The previous offset is removed even after the shake ends, which puts the object back
		// where it started.
		this.transform.position -= vShakeVal;
			
		if (fShakeTime > 0.0f) {
			vShakeVal = Random.insideUnitSphere * Random.Range (fShakeIntensityMin, fShakeIntensityMax) * fShakeScalar;
               	this.transform.position += vShakeVal;
		}
		else if (vShakeVal != Vector3.zero) {
			vShakeVal = Vector3.zero;
		}
	}
	
	public void DoCameraShake (float fDuration, float fIntensity)
	{
		fShakeTime = fDuration;
		fShakeIntensityMin = fIntensity * -1.0f;
		fShakeIntensityMax = fIntensity;	
		
		fShakeScalar = 1.0f;
		// A zero duration gives an infinite step, but the shake time is then never positive, so no
		// offset is applied.
		fShakeDecrementStep = 1.0f / fDuration;
	}
	
	public void KillCameraShake ()
	{
		fShakeTime = DEFAULT_SHAKE_TIME_INIT;
		fShakeIntensityMin = fShakeIntensityMax = DEFAULT_SHAKE_INTEN_INIT;
	}
}
