/*
 * Static lookup tables for combat boosters: one maps display names to eCombatBooster values, two
 * map each value to its description text and to how it is obtained, and GetKeyByValue turns a
 * value back into its name.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatBooster{
	
	//Maps Booster Name to Booster Enum Value
	public static Dictionary<string, eCombatBooster> DictionaryNames = new Dictionary<string, eCombatBooster>()
	{
		{"Heal", eCombatBooster.Heal},
		{"Repair", eCombatBooster.Repair},
		{"Reinforce", eCombatBooster.Reinforce},
		{"Courage", eCombatBooster.Courage},
		{"Skyfire", eCombatBooster.Skyfire},
		{"Haste", eCombatBooster.Haste},
		{"Ghost", eCombatBooster.Ghost},
		{"Critical", eCombatBooster.Critical}
	};
	
	
	//Maps Enum Value to Booster Description
	public static Dictionary<eCombatBooster, string> DictionaryDescriptions = new Dictionary<eCombatBooster, string>()
	{
		{eCombatBooster.Heal, "Heals all infantry units to maximum health"},
		{eCombatBooster.Repair, "Heals all vehicle and air units to maximum health"},
		{eCombatBooster.Reinforce, "Replaces a fallen unit with one from the player's\nstanding army"},
		{eCombatBooster.Courage, "Triples all damage done on the next attack by\nthe player's units"},
		{eCombatBooster.Skyfire, "Destroys an enemy air unit immediately"},
		{eCombatBooster.Haste, "Doubles one unit's attack speed this battle"},
		{eCombatBooster.Ghost, "Doubles one unit's agility this battle"},
		{eCombatBooster.Critical, "Doubles one unit's damage this battle"}
	};
	//Maps Enum value to how the Booster is obtained
	public static Dictionary<eCombatBooster, string> DictionaryHowToGet = new Dictionary<eCombatBooster, string>()
	{
		{eCombatBooster.Heal, "Research at an Institute I."},
		{eCombatBooster.Repair, "Research at a Workshop III."},
		{eCombatBooster.Reinforce, "Research at a Quarters III."},
		{eCombatBooster.Courage, "Research at an Institute II."},
		{eCombatBooster.Skyfire, "Research at an Airfield III."},
		{eCombatBooster.Haste, "Research at an Institute III."},
		{eCombatBooster.Ghost, "Research at an Institute IV."},
		{eCombatBooster.Critical, "Research at an Institute V."}
	};

	
	
	/// <summary>
	/// Reverse lookup by linear scan of DictionaryNames, so its cost grows with the entry count. It
	/// returns the first name whose value equals booster, or null if none does. With the eight
	/// entries shown, eCombatBooster.Haste yields "Haste". Values that DictionaryNames leaves out
	/// return null, so callers must handle a null name.
	/// </summary>
	public static string GetKeyByValue(eCombatBooster booster)
	{
		foreach (KeyValuePair<string,eCombatBooster> booKey in DictionaryNames) 
		{
			if(booKey.Value == booster)
			{
				return booKey.Key;
			}
		} return null;
	}
}
