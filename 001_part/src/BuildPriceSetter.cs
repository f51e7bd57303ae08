/*
 * Fills nine price labels with the resource cost of the matching building each time the component
 * is enabled. For each label it loads the building's prefab from Resources, using the path
 * GridMaster gives for its entity, and reads resourceCost from the prefab's BuildingClass
 * component. Update is empty, so the labels change only when the object is enabled again.
 */
using UnityEngine;

public class BuildPriceSetter : MonoBehaviour
{
    public TextMesh Airfield;
    public TextMesh Archives;
    public TextMesh Capitol;
    public TextMesh Dwelling;
    public TextMesh Garrison;
    public TextMesh Institute;
    public TextMesh Market;
    public TextMesh Mill;
    public TextMesh Workshop;

	void OnEnable ()
	{
        // The labels are filled in order. If a prefab or its BuildingClass component cannot be
        // found, the line throws and the labels after it keep their old text.
        Airfield.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_AirfieldI))).GetComponent<BuildingClass>().resourceCost.ToString();
        Archives.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_Archives))).GetComponent<BuildingClass>().resourceCost.ToString();
        Capitol.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_CapitolI))).GetComponent<BuildingClass>().resourceCost.ToString();
        Dwelling.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_DwellingI))).GetComponent<BuildingClass>().resourceCost.ToString();
        Garrison.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_GarrisonI))).GetComponent<BuildingClass>().resourceCost.ToString();
        Institute.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_InstituteI))).GetComponent<BuildingClass>().resourceCost.ToString();
        Market.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_MarketI))).GetComponent<BuildingClass>().resourceCost.ToString();
        Mill.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_MillI))).GetComponent<BuildingClass>().resourceCost.ToString();
        Workshop.text = ((GameObject)Resources.Load(GridMaster.GetResPath(eEntity.Bld_WorkshopI))).GetComponent<BuildingClass>().resourceCost.ToString();
	}
	void Update ()
	{
	
	}
}
