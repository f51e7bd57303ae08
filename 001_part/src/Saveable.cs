/*
 * Base classes, one plain and one MonoBehaviour, with empty virtual Save and Load taking the
 * string by reference.
 */
using UnityEngine;

public class Saveable
{
	public virtual void Save( ref string outString )
	{
	}
	
	public virtual void Load( ref string inString )
	{
	}
}

public class SaveableMono : MonoBehaviour
{
	public virtual void Save( ref string outString )
	{
	}
	
	public virtual void Load( ref string inString )
	{
	}
}
