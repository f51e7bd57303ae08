using UnityEngine;
using System.Collections;


[RequireComponent (typeof(MeshRenderer))]
public class ButtonSheen : MonoBehaviour {
	
	Material mat;
	
	public float speed;
	public float delay;
	
	float t;

	// Use this for initialization
	void Start () {
		mat = gameObject.GetComponent<MeshRenderer>().material;
		// Offset 1 puts the sheen off one side; SwipeSheen sweeps it from 1 to -1.
		mat.SetTextureOffset("_Sheen", new Vector2 (1f, 0f));
	}
	
	void OnEnable()
	{
		// re-capture if something shifted around it
		// ie granny collected during her death
		if( mat == null )
		{
			mat = gameObject.GetComponent<MeshRenderer>().material;
		}
		
		StartCoroutine(SwipeSheen());
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
		t = 1; 	
		
	}
	
	IEnumerator SwipeSheen()
	{
		// A random start delay of up to one second keeps sheens on several buttons out of step.
		yield return new WaitForSeconds (Random.value);
		
		// extra check because gneade seems to dissaper after the delay
		if( mat == null )
		{
			yield break;
		}
		
		
		t = 1;
	
		// Ends once t drops below -1, then waits delay and restarts as a new coroutine.
		while(t >= -1)
		{
			t -= Time.deltaTime * speed;
			mat.SetTextureOffset("_Sheen", new Vector2 (t, 0f));
			yield return null;
		}
		
		yield return new WaitForSeconds ( delay );
		StartCoroutine (SwipeSheen());
	}
	
}
