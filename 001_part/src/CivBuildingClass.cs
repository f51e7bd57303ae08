/*
 * Building subtype that adds a tax value and its own action list.
 */
using System.Xml.Serialization;
using UnityEngine;
public class CivBuildingClass : BuildingClass {
	public float fTaxValue;
	public eEntity[] eAvailableActions;
}
