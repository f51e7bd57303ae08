/*
 * Static unlock state: nine combat boost flags and a state per conquest battle. Save appends them
 * to a save string as boostN and conquestN integers through SaveManager, and Load reads the same
 * keys back, also adding hireable units for certain completed conquests.
 */
using UnityEngine;

public class Unlocks : MonoBehaviour
{
	public enum eConquestState
	{
		Locked = 0,
		None = Locked,
		Unlocked = 1,
		Completed = 2
	}
	
	public const int NUM_CONQUESTS = 30;
	
	public static bool[] bCombatBoosts = new bool[9];
	public static eConquestState[] eConquestBattles = new eConquestState[NUM_CONQUESTS];
	
	public static void Reset ()
	{
		for (int i = 0; i < bCombatBoosts.Length; i++) {
			bCombatBoosts [i] = false;
		}
		
		for (int i = 0; i < eConquestBattles.Length; i++) {
			eConquestBattles [i] = eConquestState.Locked;
		}
	}
	
	public static void Save (ref string ioSaveString)
	{
		// An entity tag leads the record and a newline ends it.
		SaveManager.SaveString (ref ioSaveString, "entity", "unlocks");
		for (int i = 0; i < bCombatBoosts.Length; i++) {
			SaveManager.SaveInt (ref ioSaveString, "boost" + i, bCombatBoosts [i] ? 1 : 0);
		}
		
		for (int i = 0; i < eConquestBattles.Length; i++) {
			SaveManager.SaveInt (ref ioSaveString, "conquest" + i, ((int)eConquestBattles [i]));
		}
		
		SaveManager.SaveNewline (ref ioSaveString);
	}
	
	public static void Load (ref string ioSaveString)
	{
		for (int i = 0; i < bCombatBoosts.Length; i++) {
			bCombatBoosts [i] = SaveManager.LoadInt (ref ioSaveString, "boost" + i, 0) != 0 ? true : false;
		}
		
		for (int i = 0; i < eConquestBattles.Length; i++) {
			// A missing conquest key loads as Unlocked for battle 0 and Locked for the rest, so a
			// fresh save starts with the first battle open.
			eConquestBattles [i] = ((eConquestState)SaveManager.LoadInt (ref ioSaveString, "conquest" + i, i == 0 ? 1 : 0));
			
			
			if (i == (int)AILevelLoader.eConquestLevelNames.eConquest_8_CsaPirates
				&& eConquestBattles [i] == eConquestState.Completed) {
				
				// The Contains check keeps repeated loads from adding the unit twice.
				if (!Game.mUnitsAvailable4Hire.Contains (eEntity.Unit_CSAPirates))
					Game.mUnitsAvailable4Hire.Add (eEntity.Unit_CSAPirates);
			} else if (i == (int)AILevelLoader.eConquestLevelNames.eConquest_26_ghost_ship
				&& eConquestBattles [i] == eConquestState.Completed) {
				
				if (!Game.mUnitsAvailable4Hire.Contains (eEntity.Unit_Phantoms))
					Game.mUnitsAvailable4Hire.Add (eEntity.Unit_Phantoms);
			}
		}
	}
}
