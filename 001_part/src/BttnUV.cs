/*
 * Picks one cell of a texture atlas grid for a quad by rewriting its mesh UVs; vUV_Offsets is one
 * cell's size in UV units, the column stays 0, and the row selects the state: ToggleBttnOn shows
 * row 0 or 1, ToggleUVToIndex any row, on the mesh of the transform passed in.
 */
using UnityEngine;

public class BttnUV : MonoBehaviour
{
	public Vector2 vUV_Offsets;
	private Vector2 vOffsets;
	private int nCurUV_X;
	private int nCurUV_Y;
	
	// Use this for initialization
	void Start ()
	{
		nCurUV_X = 0;
		nCurUV_Y = 0;
		// The offsets are copied only here, so GetTheUV called before Start scales every corner by
		// zero.
		vOffsets = vUV_Offsets;
		
		GetComponent<MeshFilter> ().mesh.uv = GetTheUV (nCurUV_X, nCurUV_Y);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void ToggleBttnOn (ref Transform pThisTrans, bool bOn)
	{
		if (pThisTrans) {
			if (bOn)
				nCurUV_Y = 1;
			else
				nCurUV_Y = 0;
			
			pThisTrans.GetComponent<MeshFilter> ().mesh.uv = GetTheUV (nCurUV_X, nCurUV_Y);
		}
	}
	
	public void ToggleUVToIndex (ref Transform pThisTrans, int nNewUVIndex)
	{
		nCurUV_Y = nNewUVIndex;
		pThisTrans.GetComponent<MeshFilter> ().mesh.uv = GetTheUV (nCurUV_X, nCurUV_Y);
	}
	
	public Vector2[] GetTheUV (int x, int y)
	{
		Vector2[] texArray = new Vector2[4];
	
		// Corners run (x,y), (x+1,y), (x,y+1), (x+1,y+1) in cell units; with offsets (0.5, 0.25),
		// x 0 and y 1 give (0,0.25), (0.5,0.25), (0,0.5), (0.5,0.5).
		texArray [0] = new Vector2 (x * vOffsets.x, y * vOffsets.y);
		texArray [1] = new Vector2 ((x + 1) * vOffsets.x, y * vOffsets.y);
		texArray [2] = new Vector2 (x * vOffsets.x, (y + 1) * vOffsets.y);
		texArray [3] = new Vector2 ((x + 1) * vOffsets.x, (y + 1) * vOffsets.y);
	
		return texArray;
	}
}
