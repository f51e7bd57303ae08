/*
 * Keeps this component in GridMaster.theList while any camera can see it.
 */
using UnityEngine;

public class ManageVisibleStack : MonoBehaviour
{
	public Vector2 xy;
	
	void OnBecameVisible ()
	{
		GridMaster.theList.Add (this);
	}
	
	void OnBecameInvisible ()
	{
		GridMaster.theList.Remove (this);
		
	}
}
