/*
 * Returns a parsed JSON value as a Hashtable: a Hashtable comes back as is, an ArrayList yields
 * its first element, and anything else yields null.
 */
using UnityEngine;
using System.Collections;

public class JSON
{
	public static Hashtable ParseJSON (System.Object theOb)
	{
		if (theOb == null) {
			Debug.LogWarning ("object is null");
			return null;
		}
		
		if (theOb.GetType () == typeof(ArrayList)) {
			ArrayList theArray = (ArrayList)theOb;
			// An empty list throws here, and a first element that is not a Hashtable throws an
			// invalid cast.
			Hashtable theHashTable = (Hashtable)theArray [0];
			return theHashTable;
		} else if (theOb.GetType () == typeof(Hashtable)) {
			Hashtable theHashTable = (Hashtable)theOb;
			return theHashTable;
		}
		
		Debug.LogWarning ("object is not null, failed to parse");
		return null;
	}
}
