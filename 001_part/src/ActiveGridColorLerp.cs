/*
 * Pulses the assigned material's _Color back and forth between colors[0] and colors[1] each frame
 * while run is true, using a ping-pong ramp over speed-scaled time; Reset halts it and rewinds
 * time.
 */
using UnityEngine;

public class ActiveGridColorLerp : MonoBehaviour {
	public Material theMaterial;
	public bool run = true;
	
	public float pulseSpeed = 1.0f;
	
	public Color[] colors = new Color[2];
	
	float t=0;
	
	float time = 0;
	
	Color matColor;
	
	// Update is called once per frame
	void Update () 
	{
		if (!run)
			return;
	
		time+=Time.deltaTime*pulseSpeed;
		if(theMaterial!=null)
		{
			t = Mathf.PingPong(time, 1.0f);
			
			matColor = Color.Lerp(colors[0],colors[1],t);

			theMaterial.SetColor("_Color",matColor);
		}
	}
	void Reset()
	{
		run =false;
		t = 0;
		time=0;
	}
}
