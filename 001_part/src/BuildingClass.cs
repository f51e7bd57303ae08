/*
 * Stores building progress, current action, built flag and researched upgrades as keyed values in
 * the save string, and Load reads the same keys back with defaults. A finished building, once
 * loaded, also restarts its idle animation and re-runs its economy and mercenary-list updates.
 */
using System.Xml.Serialization;
using UnityEngine;
public class BuildingClass : UnitBaseClass {
	public eEntity[] eAvailableUpgrades = new eEntity[0];
	public int level;
	public bool bUpgradable;
	public eEntity eDoingThisNow;
	public bool[] bUpgradeResearched;
	public bool bWaitingForAction;
	public int nPopRequirement;
	public bool bUnique;
	public override void Save(ref string ioSaveString){
		// The built flag is stored as 1 or 0.
		int isBuilt = bFinishedBuilding ? 1 : 0;
		SaveManager.SaveInt(ref ioSaveString, "finishAction", nActionComplete);
		SaveManager.SaveString(ref ioSaveString, "currentAction", Entity.GetKeyByValue(eDoingThisNow));
		SaveManager.SaveInt(ref ioSaveString, "isBuilt", isBuilt);
		SaveManager.SaveIntArray(ref ioSaveString, "bUpgrades", PxUtil.BoolToInt(bUpgradeResearched));

	}
	public override void Load(ref string ioSaveString) {
		nActionComplete=SaveManager.LoadInt(ref ioSaveString, "finishAction", 0);
		// An unknown name makes TryGetValue leave eDoingThisNow at the enum's default.
		Entity.DictionaryNames.TryGetValue(SaveManager.LoadString(ref ioSaveString, "currentAction", "0"),  out eDoingThisNow);
		// A missing key defaults to 1, so older saves load as built.
		int isBuilt = SaveManager.LoadInt(ref ioSaveString, "isBuilt", 1);
		bFinishedBuilding = isBuilt == 1 ? true : false;
		// Without saved data every available upgrade starts at zero, meaning unresearched.
		int[] saveUp = SaveManager.LoadIntArray(ref ioSaveString, "bUpgrades", new int[eAvailableUpgrades.Length]);
		bUpgradeResearched = PxUtil.IntToBool(saveUp);
		if (bFinishedBuilding) { 
			PlayNextIdle ();
			Economy.DoSpecificBuildingFunctions (x, y, GridMaster.theGrid[x, y].theTileData.theUnitClass.theEntity, true);
			Game.UpdateMercList(theEntity);
		}
	}
}
