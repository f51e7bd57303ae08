/*
 * Declares the shared enumerations for entities, camera states, operations, sounds, map spaces,
 * textures, unit classes and verbs. Where several names share one value they are interchangeable,
 * and any member without an explicit value counts on from the one before it, aliases included.
 */
using System;

/// <summary>
/// Because several names share a value, ToString on such a value returns one of those names and
/// which one is not guaranteed, while parsing any of the names gives the same number.
/// </summary>
public enum eEntity
{
    // GUI Types
    None = 0,
    Unassigned = None,
    Unknown = None,
    /// <summary>
    /// The GUI entries run from Gui_Icons at 1 to Gui_Unknown at 17, so 18 and 19 fall between the
    /// GUI band and Res_Aether at 20.
    /// </summary>
    Gui_Icons,
    Gui_NPC,
    Gui_Quest,
    Gui_Rewards,
    Gui_LevelUp,
    Gui_ExplorePicker,
    Gui_ExploreStatus,
    Gui_ExploreResults,
    Gui_BattlePicker,
    Gui_Battle,
    Gui_HudBuild,
    Gui_Army,
    Gui_Market,
    Gui_Highlight,
    Gui_Conquest,
    Gui_CityName,
    Gui_Unknown,

    // Resource Types
    Res_Aether = 20,
    Res_Gold,
    Res_Energy,
    Res_XP,
    Res_Population,

    /// <summary>
    /// Amb_Tree1 and Amb_LongLog are both 25, and Amb_Tree8 ends the band at 32.
    /// </summary>
    Amb_Tree1 = 25,
    Amb_LongLog = Amb_Tree1,
    Amb_Tree2,
    Amb_Tree3,
    Amb_Tree4,
    Amb_Tree5,
    Amb_Tree6,
    Amb_Tree7,
    Amb_Tree8,

    // Buildings
    Bld_DwellingI = 50,
    Bld_DwellingII,
    Bld_DwellingIII,
    Bld_DwellingIV,
    Bld_DwellingV,
    Bld_DwellingX = Bld_DwellingV,

    /// <summary>
    /// Counting resumes after the alias Bld_DwellingX at 54, so mills take 55 to 59, markets 60 to
    /// 64 and institutes 65 to 69.
    /// </summary>
    Bld_MillI,
    Bld_MillII,
    Bld_MillIII,
    Bld_MillIV,
    Bld_MillV,

    Bld_MarketI,
    Bld_MarketII,
    Bld_MarketIII,
    Bld_MarketIV,
    Bld_MarketV,

    Bld_InstituteI,
    Bld_InstituteII,
    Bld_InstituteIII,
    Bld_InstituteIV,
    Bld_InstituteV,
    Bld_InstituteX = Bld_InstituteV,

    /// <summary>
    /// Bld_Archives continues from Bld_InstituteX at 69 and gets 70, and Bld_Archives5 is 74, one
    /// below Bld_CapitolI at 75.
    /// </summary>
    Bld_Archives,
    Bld_Archives1 = Bld_Archives,
    Bld_Archives5 = Bld_Archives + 4,

    Bld_CapitolI = 75,

    Bld_GarrisonI = 80,
    Bld_GarrisonII,
    Bld_GarrisonIII,
    Bld_GarrisonIV,
    Bld_GarrisonV,

    Bld_WorkshopI,
    Bld_WorkshopII,
    Bld_WorkshopIII,
    Bld_WorkshopIV,
    Bld_WorkshopV,

    Bld_AirfieldI,
    Bld_AirfieldII,
    Bld_AirfieldIII,
    Bld_AirfieldIV,
    Bld_AirfieldV,

    /// <summary>
    /// Unit_START and Unit_Mark2PPL are both 150. Unit_Max is 164, one past Unit_Phantoms at 163,
    /// so Unit_Max minus Unit_START gives 14, the number of unit members.
    /// </summary>
    Unit_START = 150,

    Unit_Mark2PPL = 150,
    Unit_Longrifles,
    Unit_SteamTank,
    Unit_Gunship,
    Unit_Engineer,

    Unit_IronVanguard,
    Unit_RebelSquad,
    Unit_RockHound,
    Unit_TunnelRat,
    Unit_Bombardiers,

    Unit_HotJohnny,
    Unit_Goliath,
    Unit_CSAPirates,
    Unit_Phantoms,

    Unit_Max,

    // Harvest Types
    Harvest_Wheat = 200,
    Harvest_Corn,
    Harvest_Rutabaga,
    Harvest_Tomatoes,
    Harvest_Lettuce,
    Harvest_Carrots,

    // Action Types
    Action_Expand = 250,
    Action_Tourism,

    // Tech Types
    Tech_Deep_Pockets = 300,

    First_Tech = Tech_Deep_Pockets,

    // Tech Types
    Tech_Large_Fam,
    Tech_High_Yields,
    Tech_Vibrant_Economy,
    Tech_Shopkeepers,

    /// <summary>
    /// Tech_Infantry_Damage is 305 and four other names share it, so the infantry, vehicle and air
    /// entries fill 305 to 313.
    /// </summary>
    Tech_Infantry_Damage,
    Tech_Global_Start = Tech_Infantry_Damage,
    Tech_Royal_Roads = Tech_Infantry_Damage,
    Res_FireR = Tech_Infantry_Damage,
    Wrks_DF_Attack = Tech_Infantry_Damage,
    Tech_Infantry_HP,
    Tech_Infantry_Defense,

    Tech_Vehicle_Damage,
    Tech_Vehicle_HP,
    Tech_Vehicle_Defense,

    Tech_Air_Damage,
    Tech_Air_HP,
    Tech_Air_Defense,

    Tech_WarKnowledge,
    Tech_Cartography,
    Wrks_AA_Haste = Tech_Cartography,

    /// <summary>
    /// Tech_Boost_Heal is 316 and shares that value with Res_StrikeR and Boost_Heal. The boosts
    /// then run to Tech_Boost_Critical at 323.
    /// </summary>
    Tech_Boost_Heal,
    Res_StrikeR = Tech_Boost_Heal,
    Boost_Heal = Tech_Boost_Heal,
    Tech_Boost_Repair,
    Tech_Boost_Reinforce,
    Tech_Boost_Courage,
    Tech_Boost_Skyfire,
    Tech_Boost_Haste,
    Tech_Boost_Eagle_Eye,
    Tech_Boost_Critical,
    /// <summary>
    /// Res_DiscM and Boost_Skyfire both take 323, so MAX after them is 324.
    /// </summary>
    Res_DiscM = Tech_Boost_Critical,
    Boost_Skyfire = Tech_Boost_Critical,

    MAX
}

public enum eGameState
{
    None = 0,

    CameraPan,
    CameraZoom,
}

public enum eOperation
{
    /// <summary>
    /// Destroy and Clear are both 0, and MAX is 6.
    /// </summary>
    Clear = 0,
    Destroy = Clear,
    Build,
    Move,
    Interact,
    Army,
    Expand,

    MAX
}

public enum eSoundType
{
    /// <summary>
    /// Metal is the same value as Machine, 0, so Melee ends at 4.
    /// </summary>
    Machine = 0,
    Metal = Machine,
    Flesh,
    Bullet,
    Explosion,
    Melee
}

public enum eSpaceType
{
    Free = 0,
    Unit,
    CivBuilding,
    WarBuilding,
    Tree,

    /// <summary>
    /// MAX is 5, the number of space kinds before it.
    /// </summary>
    MAX
}

public enum eTextureList
{
    /// <summary>
    /// Unassigned at -1 sits outside the texture range. RegGuy is 0, so the textures take 0 to 79
    /// and MAX is 80, their count.
    /// </summary>
    Unassigned = -1,

    RegGuy,
    MercGuy,
    MultiAether,
    MultiGold,
    Energy,
    MultiXP,
    Population,
    BldALL,
    Dreadnaught,
    Bombardier,
    Drilling,
    Engineer,
    Hotshots,
    Leviathan,
    Longrifles,
    Pirates,
    Reaper,
    RebelSquad,
    Sapper,
    SteamCutters,
    SteamTank,
    Sell,
    Gold,
    Harvest,
    Expand,
    Delete,
    Hurry,
    Cutdown,
    Battle,
    Gunship,
    Move,
    Upgrade,
    OK,
    NPC_Coalition,
    Explore,
    Gear,
    BattleShadow,
    BattleProgressFrame,
    BattleProgressBack,
    BuildIcon,
    HouseholdIcon,
    Quest,
    MillIcon,
    MarketIcon,
    QuartersIcon,
    ArmyIcon,
    GoldPlus,
    XP,
    XPPlus,
    BoostHeal,
    BoostRepair,
    BoostReinforce,
    BoostCourage,
    BoostSkyfire,
    BoostHaste,
    BoostGhost,
    BoostCritical,
    HarvestWheat,
    HarvestCorn,
    HarvestRutabaga,
    HarvestTomatoes,
    HarvestLettuce,
    HarvestCarrots,

    AetherSingle,
    AetherPlus,
    ErrorExclaim,

    NPC_Merc_1,
    NPC_Merc_2,
    NPC_Underground,

    Tourism,
    WarKnow,

    PlantCrops,
    Research,
    UnitProduction,
    AirfieldIcon,
    ArchivesIcon,
    CapitolIcon,
    InstituteIcon,
    WorkshopIcon,
    GarrisonIcon,

    MAX,
}

public enum eUnitType
{
    LightUnit = 0,
    Normal,
    Air,
    Vehicle,
}

public enum eVerb
{
    None = 0,
    Show,
    Reward,
    Unlock,
    Explore,
    Quest,
    Battle,
    Skirmish,
    Conquest,
    Collect,
    Create,
    Destroy,
    Enlist,
    HurryUp,
    Finish,
    /// <summary>
    /// StartRandom is 15, the highest verb value.
    /// </summary>
    StartRandom
}
