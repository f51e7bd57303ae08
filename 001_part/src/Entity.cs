/*
 * Holds two static lookup tables that the static constructor fills before any member is first
 * used: one from string keys to eEntity values, one from eEntity values to eTextureList icons.
 * GetKeyByValue reads the name table in reverse, turning an eEntity back into its string. The
 * remaining helpers classify an eEntity without touching either table. One tests a numeric range
 * of the enum; the others use fixed switch lists that split units into infantry, vehicle and air,
 * and split infantry into light and normal.
 */
using UnityEngine;

/// <summary>
/// The attribute affects only instance data, and the class has no instance fields; both tables are
/// static, so serializing an Entity carries neither of them.
/// </summary>
[System.Serializable]
//####################################################################################################
// Maps display names to game entities (resources, buildings, units, crops, actions and technologies)
// and maps entities to the icon texture used for them.
//####################################################################################################
public class Entity 
{
	/// <summary>
	/// Lookups use the default string comparer, which is case-sensitive and exact: "gold" does not
	/// find "Gold", and a key that contains a line break must be matched with that break included.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, eEntity> 	DictionaryNames;
	/// <summary>
	/// Only some entities have an entry here, so a caller that uses the indexer on a missing key
	/// gets KeyNotFoundException. TryGetValue returns false instead.
	/// </summary>
	public static System.Collections.Generic.Dictionary<eEntity, eTextureList> 	DictionaryIcons;		// to return the icon based on the Entity
	
	/// <summary>
	/// An instance holds no state; every member that does work is static.
	/// </summary>
	public Entity()
	{
	}
	
	//####################################################################################################
	// Fills the name and icon lookup tables once for the whole game.
	static Entity()
	{
		// Every Add throws ArgumentException on a duplicate key. Since this runs in the static
		// constructor, such an exception surfaces as TypeInitializationException on the first use
		// of Entity, and the type stays unusable for the rest of the run. Each new key must
		// therefore be unique.
		DictionaryNames = new System.Collections.Generic.Dictionary<string, eEntity>();
		// The "none" entry and the lowercase gui_ keys have no entry in DictionaryIcons.
		DictionaryNames.Add("none", 									eEntity.None);
		DictionaryNames.Add("gui_icons", 								eEntity.Gui_Icons);
		DictionaryNames.Add("gui_npc", 									eEntity.Gui_NPC);
		DictionaryNames.Add("gui_quest", 								eEntity.Gui_Quest);
		DictionaryNames.Add("gui_rewards", 								eEntity.Gui_Rewards);
		DictionaryNames.Add("gui_levelup",								eEntity.Gui_LevelUp);
		DictionaryNames.Add("gui_explore_p",							eEntity.Gui_ExplorePicker);
		DictionaryNames.Add("gui_explore_s",							eEntity.Gui_ExploreStatus);
		DictionaryNames.Add("gui_explore_r",							eEntity.Gui_ExploreResults);
		DictionaryNames.Add("gui_battlepicker",							eEntity.Gui_BattlePicker);
		DictionaryNames.Add("gui_battle",								eEntity.Gui_Battle);
		DictionaryNames.Add("gui_build",								eEntity.Gui_HudBuild);
		DictionaryNames.Add("gui_army",									eEntity.Gui_Army);
		DictionaryNames.Add("gui_market",								eEntity.Gui_Market);
		DictionaryNames.Add("gui_cityname",								eEntity.Gui_CityName);
		
		// These resource names are also the text that GetKeyByValue returns for them. For example,
		// GetKeyByValue(eEntity.Res_Gold) yields "Gold".
		DictionaryNames.Add("Aether Crystal", 							eEntity.Res_Aether);
		DictionaryNames.Add("Gold",										eEntity.Res_Gold);
		DictionaryNames.Add("Energy",									eEntity.Res_Energy);
		DictionaryNames.Add("Experience",								eEntity.Res_XP);
		DictionaryNames.Add("Population",								eEntity.Res_Population);
		
		// The Tree entries have names only and no icons.
		DictionaryNames.Add("Tree1",									eEntity.Amb_Tree1);
		DictionaryNames.Add("Tree2",									eEntity.Amb_Tree2);
		DictionaryNames.Add("Tree3",									eEntity.Amb_Tree3);
		DictionaryNames.Add("Tree4",									eEntity.Amb_Tree4);
		DictionaryNames.Add("Tree5",									eEntity.Amb_Tree5);
		
		// Each tier of a building line has its own name here, numbered 1 to 5. For example,
		// GetKeyByValue(eEntity.Bld_DwellingII) returns "Household 2".
		DictionaryNames.Add("Household 1", 								eEntity.Bld_DwellingI);
		DictionaryNames.Add("Household 2",								eEntity.Bld_DwellingII);
		DictionaryNames.Add("Household 3",								eEntity.Bld_DwellingIII);
		DictionaryNames.Add("Household 4",								eEntity.Bld_DwellingIV);
		DictionaryNames.Add("Household 5",								eEntity.Bld_DwellingV);
		
		DictionaryNames.Add("Mill 1",									eEntity.Bld_MillI);
		DictionaryNames.Add("Mill 2",									eEntity.Bld_MillII);
		DictionaryNames.Add("Mill 3",									eEntity.Bld_MillIII);
		DictionaryNames.Add("Mill 4",									eEntity.Bld_MillIV);
		DictionaryNames.Add("Mill 5",									eEntity.Bld_MillV);
		
		DictionaryNames.Add("Market 1",									eEntity.Bld_MarketI);
		DictionaryNames.Add("Market 2",									eEntity.Bld_MarketII);
		DictionaryNames.Add("Market 3",									eEntity.Bld_MarketIII);
		DictionaryNames.Add("Market 4",									eEntity.Bld_MarketIV);
		DictionaryNames.Add("Market 5",									eEntity.Bld_MarketV);
		
		DictionaryNames.Add("Institute 1",								eEntity.Bld_InstituteI);
		DictionaryNames.Add("Institute 2",								eEntity.Bld_InstituteII);
		DictionaryNames.Add("Institute 3",								eEntity.Bld_InstituteIII);
		DictionaryNames.Add("Institute 4",								eEntity.Bld_InstituteIV);
		DictionaryNames.Add("Institute 5",								eEntity.Bld_InstituteV);
		// Archives and Capitol each have a single entry rather than five tiers.
		DictionaryNames.Add("Archives",									eEntity.Bld_Archives);
		DictionaryNames.Add("Capitol",									eEntity.Bld_CapitolI);
		
		
		DictionaryNames.Add("Quarters 1",								eEntity.Bld_GarrisonI);
		DictionaryNames.Add("Quarters 2",								eEntity.Bld_GarrisonII);
		DictionaryNames.Add("Quarters 3",								eEntity.Bld_GarrisonIII);
		DictionaryNames.Add("Quarters 4",								eEntity.Bld_GarrisonIV);
		DictionaryNames.Add("Quarters 5",								eEntity.Bld_GarrisonV);
		DictionaryNames.Add("Workshop 1",								eEntity.Bld_WorkshopI);
		DictionaryNames.Add("Workshop 2",								eEntity.Bld_WorkshopII);
		DictionaryNames.Add("Workshop 3",								eEntity.Bld_WorkshopIII);
		DictionaryNames.Add("Workshop 4",								eEntity.Bld_WorkshopIV);
		DictionaryNames.Add("Workshop 5",								eEntity.Bld_WorkshopV);
		DictionaryNames.Add("Airfield 1",								eEntity.Bld_AirfieldI);
		DictionaryNames.Add("Airfield 2",								eEntity.Bld_AirfieldII);
		DictionaryNames.Add("Airfield 3",								eEntity.Bld_AirfieldIII);
		DictionaryNames.Add("Airfield 4",								eEntity.Bld_AirfieldIV);
		DictionaryNames.Add("Airfield 5",								eEntity.Bld_AirfieldV);
		
		// Every unit listed here falls into exactly one of GetIsInfantryUnit, GetIsVehicleUnit or
		// GetIsAirUnit below. A new unit added here needs a case in one of those switches, and if
		// it is infantry, a case in the light or normal list as well.
		DictionaryNames.Add("Mark-2 PPL",								eEntity.Unit_START);
		DictionaryNames.Add("Varian Longrifle",							eEntity.Unit_Longrifles);
		DictionaryNames.Add("Steam Tank",								eEntity.Unit_SteamTank);
		DictionaryNames.Add("Gunship",									eEntity.Unit_Gunship);
		DictionaryNames.Add("Engineer",									eEntity.Unit_Engineer);
		DictionaryNames.Add("Iron Vanguard",								eEntity.Unit_IronVanguard);
		DictionaryNames.Add("Rebel Squad",								eEntity.Unit_RebelSquad);
		DictionaryNames.Add("Rock Hound",								eEntity.Unit_RockHound);
		DictionaryNames.Add("Tunnel Rat",								eEntity.Unit_TunnelRat);
		DictionaryNames.Add("Bombardier",								eEntity.Unit_Bombardiers);
		DictionaryNames.Add("Hot Johnny",								eEntity.Unit_HotJohnny);
		DictionaryNames.Add("Goliath",									eEntity.Unit_Goliath);
		DictionaryNames.Add("Sky Pirates",								eEntity.Unit_CSAPirates);
		DictionaryNames.Add("Phantoms",									eEntity.Unit_Phantoms);
		
		DictionaryNames.Add("Wheat",									eEntity.Harvest_Wheat);
		DictionaryNames.Add("Corn",										eEntity.Harvest_Corn);
		DictionaryNames.Add("Rutabaga",									eEntity.Harvest_Rutabaga);
		DictionaryNames.Add("Tomatoes",									eEntity.Harvest_Tomatoes);
		DictionaryNames.Add("Lettuce",									eEntity.Harvest_Lettuce);
		DictionaryNames.Add("Carrots",									eEntity.Harvest_Carrots);
		
		// Actions have both a name and an icon entry.
		DictionaryNames.Add("Expand",									eEntity.Action_Expand);
		DictionaryNames.Add("Encourage Tourism",						eEntity.Action_Tourism);
		
		// The "\n" and the percentage are part of the key itself.
		// GetKeyByValue(eEntity.Tech_Deep_Pockets) returns the whole two-line string, and a name
		// lookup must pass that exact text.
		DictionaryNames.Add("Deep Pockets\n+20% Tax",					eEntity.Tech_Deep_Pockets);
		DictionaryNames.Add("Large Families\n+10% Pop",					eEntity.Tech_Large_Fam);
		DictionaryNames.Add("High Yield\n+20% Gold",					eEntity.Tech_High_Yields);
		DictionaryNames.Add("Infantry Damage",							eEntity.Tech_Infantry_Damage);
		DictionaryNames.Add("Infantry Health",							eEntity.Tech_Infantry_HP);
		DictionaryNames.Add("Infantry Defense",							eEntity.Tech_Infantry_Defense);
		DictionaryNames.Add("Vehicle Damage",							eEntity.Tech_Vehicle_Damage);
		DictionaryNames.Add("Vehicle Health",							eEntity.Tech_Vehicle_HP);
		DictionaryNames.Add("Vehicle Defense",							eEntity.Tech_Vehicle_Defense);
		DictionaryNames.Add("Air Damage",								eEntity.Tech_Air_Damage);
		DictionaryNames.Add("Air Health",								eEntity.Tech_Air_HP);
		DictionaryNames.Add("Air Defense",								eEntity.Tech_Air_Defense);
		DictionaryNames.Add("War Knowledge",							eEntity.Tech_WarKnowledge);
		DictionaryNames.Add("Skyfire",									eEntity.Tech_Boost_Skyfire);
		DictionaryNames.Add("Repair",									eEntity.Tech_Boost_Repair);
		DictionaryNames.Add("Heal",										eEntity.Tech_Boost_Heal);
		DictionaryNames.Add("Reinforce",								eEntity.Tech_Boost_Reinforce);
		DictionaryNames.Add("Courage",									eEntity.Tech_Boost_Courage);
		DictionaryNames.Add("Haste",									eEntity.Tech_Boost_Haste);
		DictionaryNames.Add("Eagle Eye",								eEntity.Tech_Boost_Eagle_Eye);
		DictionaryNames.Add("Critical",									eEntity.Tech_Boost_Critical);

		// Must run after the eEntity values exist, but it does not depend on DictionaryNames. The
		// two tables are filled independently, and an entity can appear in one without the other.
		DictionaryIcons = new System.Collections.Generic.Dictionary<eEntity, eTextureList>();
		DictionaryIcons.Add(eEntity.Res_Aether,							eTextureList.MultiAether);
		DictionaryIcons.Add(eEntity.Res_Gold,							eTextureList.MultiGold);
		DictionaryIcons.Add(eEntity.Res_Energy,							eTextureList.Energy);
		DictionaryIcons.Add(eEntity.Res_XP,								eTextureList.MultiXP);
		DictionaryIcons.Add(eEntity.Res_Population,						eTextureList.Population);
		
		// Only the first tier of each building line and the single-entry buildings are keyed here,
		// all to the same texture. A lookup for Bld_DwellingII through Bld_DwellingV, or any other
		// tier above I, finds no entry.
		DictionaryIcons.Add(eEntity.Bld_DwellingI, 						eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_MillI,							eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_MarketI,						eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_InstituteI,						eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_Archives,						eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_CapitolI,						eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_GarrisonI,						eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_WorkshopI,						eTextureList.BldALL);
		DictionaryIcons.Add(eEntity.Bld_AirfieldI,						eTextureList.BldALL);
		
		// Each of the 14 units named above has exactly one icon entry here.
		DictionaryIcons.Add(eEntity.Unit_START,							eTextureList.Dreadnaught);
		DictionaryIcons.Add(eEntity.Unit_Longrifles,					eTextureList.Longrifles);
		DictionaryIcons.Add(eEntity.Unit_SteamTank,						eTextureList.SteamTank);
		DictionaryIcons.Add(eEntity.Unit_Gunship,						eTextureList.Gunship);
		DictionaryIcons.Add(eEntity.Unit_Engineer,						eTextureList.Engineer);
		DictionaryIcons.Add(eEntity.Unit_IronVanguard,					eTextureList.Leviathan);
		DictionaryIcons.Add(eEntity.Unit_RebelSquad,					eTextureList.RebelSquad);
		DictionaryIcons.Add(eEntity.Unit_RockHound,						eTextureList.SteamCutters);
		DictionaryIcons.Add(eEntity.Unit_TunnelRat,						eTextureList.Drilling);
		DictionaryIcons.Add(eEntity.Unit_Bombardiers,					eTextureList.Bombardier);
		DictionaryIcons.Add(eEntity.Unit_HotJohnny,						eTextureList.Sapper);
		DictionaryIcons.Add(eEntity.Unit_Goliath,						eTextureList.Reaper);
		DictionaryIcons.Add(eEntity.Unit_CSAPirates,					eTextureList.Pirates);
		DictionaryIcons.Add(eEntity.Unit_Phantoms,						eTextureList.Hotshots);
		
		DictionaryIcons.Add(eEntity.Harvest_Wheat,						eTextureList.HarvestWheat);
		DictionaryIcons.Add(eEntity.Harvest_Corn,						eTextureList.HarvestCorn);
		DictionaryIcons.Add(eEntity.Harvest_Rutabaga,					eTextureList.HarvestRutabaga);
		DictionaryIcons.Add(eEntity.Harvest_Tomatoes,					eTextureList.HarvestTomatoes);
		DictionaryIcons.Add(eEntity.Harvest_Lettuce,					eTextureList.HarvestLettuce);
		DictionaryIcons.Add(eEntity.Harvest_Carrots,					eTextureList.HarvestCarrots);
		
		DictionaryIcons.Add(eEntity.Action_Expand,						eTextureList.Expand);
		DictionaryIcons.Add(eEntity.Action_Tourism,						eTextureList.Tourism);

		
		// Several techs share one texture, and one texture is shared with a crop. Tech_High_Yields
		// maps to the same HarvestRutabaga entry as Harvest_Rutabaga, and all nine damage, health
		// and defense techs map to Upgrade.
		DictionaryIcons.Add(eEntity.Tech_Deep_Pockets,					eTextureList.GoldPlus);
		DictionaryIcons.Add(eEntity.Tech_Large_Fam,						eTextureList.Cutdown);
		DictionaryIcons.Add(eEntity.Tech_High_Yields,					eTextureList.HarvestRutabaga);
		DictionaryIcons.Add(eEntity.Tech_Infantry_Damage,				eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Infantry_HP,					eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Infantry_Defense,				eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Vehicle_Damage,				eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Vehicle_HP,					eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Vehicle_Defense,				eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Air_Damage,					eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Air_HP,						eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_Air_Defense,					eTextureList.Upgrade);
		DictionaryIcons.Add(eEntity.Tech_WarKnowledge,					eTextureList.WarKnow);
		DictionaryIcons.Add(eEntity.Tech_Boost_Skyfire,					eTextureList.BoostSkyfire);
		DictionaryIcons.Add(eEntity.Tech_Boost_Repair,					eTextureList.BoostRepair);
		DictionaryIcons.Add(eEntity.Tech_Boost_Reinforce,				eTextureList.BoostReinforce);
		DictionaryIcons.Add(eEntity.Tech_Boost_Heal,					eTextureList.BoostHeal);
		DictionaryIcons.Add(eEntity.Tech_Boost_Courage,					eTextureList.BoostCourage);
		DictionaryIcons.Add(eEntity.Tech_Boost_Haste,					eTextureList.BoostHaste);
		// Tech_Boost_Eagle_Eye maps to BoostSkyfire, the same texture as Tech_Boost_Skyfire above.
		DictionaryIcons.Add(eEntity.Tech_Boost_Eagle_Eye, 				eTextureList.BoostSkyfire);
		DictionaryIcons.Add(eEntity.Tech_Boost_Critical,				eTextureList.BoostCritical);
	}
	
	// This method reverses the search on the dicionary - so we can return the KEY of the entity
	public static string GetKeyByValue(eEntity entity)
	{
		// This is a linear scan over every pair, so each call costs time proportional to the table
		// size. The first pair whose value matches wins.
		foreach (System.Collections.Generic.KeyValuePair<string, eEntity> item in DictionaryNames)
		{
			if (item.Value == entity)
				return item.Key;
		}
		// Reached when the entity has no name entry. Callers that concatenate or index the result
		// receive null here.
		return null;
	}
	
	// helper functions for the Entity Enum
	public static bool GetIsCrop(eEntity inEntity)
	{
		// Compares the underlying integer value of the enum against the inclusive range 200 to
		// 205, which covers six values. Neither dictionary is consulted, so the result depends
		// entirely on the numbers assigned in eEntity; renumbering that enum changes this answer.
		if ((int)inEntity >= 200 && (int)inEntity <= 205)
			return true;
		return false;
	}
	/// <summary>
	/// The union of GetIsLightInfantryUnit and GetIsNormalInfantryUnit: the two lists share no
	/// unit, and together they give exactly these six. Keep the three lists in step when a unit is
	/// added or moved.
	/// </summary>
	public static bool GetIsInfantryUnit(eEntity inEntity)
	{
		// Any value not listed, including non-unit entities such as resources or None, falls
		// through to false.
		switch (inEntity)
		{
		case eEntity.Unit_START:
		case eEntity.Unit_Longrifles:
		case eEntity.Unit_Engineer:
		case eEntity.Unit_RebelSquad:
		case eEntity.Unit_RockHound:
		case eEntity.Unit_HotJohnny:
			return true;
		}
		return false;
	}
	/// <summary>
	/// Five units count as vehicles. No vehicle appears in the infantry or air lists.
	/// </summary>
	public static bool GetIsVehicleUnit(eEntity inEntity)
	{
		switch (inEntity)
		{
		case eEntity.Unit_TunnelRat:
		case eEntity.Unit_Goliath:
		case eEntity.Unit_Phantoms:
		case eEntity.Unit_SteamTank:
		case eEntity.Unit_IronVanguard:
			return true;
		}
		return false;
	}
	/// <summary>
	/// Three units count as air. With the six infantry and five vehicles, this covers all 14 units
	/// in the name table.
	/// </summary>
	public static bool GetIsAirUnit(eEntity inEntity)
	{
		switch (inEntity)
		{
		case eEntity.Unit_Bombardiers:
		case eEntity.Unit_CSAPirates:
		case eEntity.Unit_Gunship:
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns true only for these two units, both of which GetIsInfantryUnit also accepts.
	/// </summary>
	public static bool GetIsLightInfantryUnit(eEntity inEntity)
	{
		switch (inEntity)
		{
		case eEntity.Unit_Longrifles:
		case eEntity.Unit_RebelSquad:
			return true;
		}
		return false;
	}
	/// <summary>
	/// The remaining four infantry units. Together with the light list, this reproduces
	/// GetIsInfantryUnit case for case, so an infantry unit missing from both lists would be
	/// infantry but neither light nor normal.
	/// </summary>
	public static bool GetIsNormalInfantryUnit(eEntity inEntity)
	{
		switch (inEntity)
		{
		case eEntity.Unit_Engineer:
		case eEntity.Unit_RockHound:
		case eEntity.Unit_START:
		case eEntity.Unit_HotJohnny:
			return true;
		}
		return false;
	}
}
