/*
 * Pairs an eSpaceType value with a UnitBaseClass reference in one struct.
 */
using UnityEngine;

public struct TileTypes
{
	public eSpaceType eSpaceType;	
	public UnitBaseClass theUnitClass;
}
