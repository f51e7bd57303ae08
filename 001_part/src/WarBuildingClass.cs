/*
 * BuildingClass with two entity production lists, suffixed Co and Un.
 */
using UnityEngine;

public class WarBuildingClass : BuildingClass
{
	public eEntity[] eProductionListCo;
	public eEntity[] eProductionListUn;
	
}
