/*
 * Builds randomized quest trees of TaskNode objects for four quest categories: building, crops,
 * exploration and skirmish. GenerateRandomQuest hands off to a per-category builder, which fills a
 * parent node with subtasks and attaches the same reward branch from GetBasicReward. Subtask
 * choices read game state: built institutes raise the building tier, progress through the conquest
 * battles picks the skirmish difficulty, and coalition membership picks the enemy units and the
 * reward portrait. Random.Range with integer bounds excludes its upper bound, so every range here
 * yields values below its second argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestGenerator {

    /// <summary>
    /// The battle builders index these lists from 0 to 6: easy battles draw only from the first
    /// three entries, medium from the first five, and hard and extreme from all seven.
    /// </summary>
    private readonly static eEntity[] colUnitList = {eEntity.Unit_START, eEntity.Unit_Longrifles, eEntity.Unit_Engineer, eEntity.Unit_SteamTank, eEntity.Unit_Gunship, eEntity.Unit_IronVanguard, eEntity.Unit_CSAPirates};
    private readonly static eEntity[] undUnitList = {eEntity.Unit_RebelSquad, eEntity.Unit_RockHound, eEntity.Unit_HotJohnny, eEntity.Unit_TunnelRat, eEntity.Unit_Bombardiers, eEntity.Unit_Goliath, eEntity.Unit_Phantoms};

    // Set the Quest
    public static TaskNode GenerateRandomQuest(QuestCategory category) {

        // Each quest is tagged with its category's name in sTaskName. Categories not listed here
        // yield null, so callers must handle a null node.
        switch(category) {
        case QuestCategory.Build:
            TaskNode buildQuest = GetNewBuildQuest();
            buildQuest.sTaskName = "Build";
            return buildQuest;
        case QuestCategory.Crop:
            TaskNode cropQuest = GetNewCropQuest();
            cropQuest.sTaskName = "Crop";
            return cropQuest;
        case QuestCategory.Explore:
            TaskNode exploreQuest = GetNewExploreQuest();
            exploreQuest.sTaskName = "Explore";
            return exploreQuest;
        case QuestCategory.Skirmish:
            TaskNode skirmishQuest = GetNewSkirmishQuest();
            skirmishQuest.sTaskName = "Skirmish";
            return skirmishQuest;
        default:
            return null;
        }
    }

    private static TaskNode GetNewBuildQuest() {
        TaskNode build_quest = new TaskNode();
        build_quest.eVerb = eVerb.Quest;
        build_quest.eEntity = eEntity.None;
        build_quest.sIcon = eTextureList.BuildIcon;
        build_quest.mSubtasks = new List<TaskNode>();
        // A build quest always holds exactly one building subtask.
        build_quest.mSubtasks.Add(GetNewBuildingTask());
        build_quest.sComplete = GetBasicReward();
        return build_quest;

    }

    private static TaskNode GetNewCropQuest() {

        TaskNode crop_quest = new TaskNode();
        crop_quest.eVerb = eVerb.Quest;
        crop_quest.eEntity = eEntity.None;
        crop_quest.mSubtasks = GetCropSubtasks();
        crop_quest.sIcon    = eTextureList.PlantCrops;
        crop_quest.sComplete = GetBasicReward();
        return crop_quest;
    }

    private static TaskNode GetNewExploreQuest() {
        TaskNode explore_quest = new TaskNode();
        explore_quest.eVerb = eVerb.Quest;
        explore_quest.eEntity = eEntity.None;
        explore_quest.mSubtasks = GetExploreSubtasks();
        explore_quest.sIcon = eTextureList.Explore;
        explore_quest.sComplete = GetBasicReward();
        return explore_quest;
    }

    private static TaskNode GetNewSkirmishQuest() {

        TaskNode skirmish_quest = new TaskNode();
        skirmish_quest.eVerb = eVerb.Battle;
        skirmish_quest.nTime = 7;
        skirmish_quest.eEntity = eEntity.None;
        skirmish_quest.mSubtasks = GetSkirmishTasks();
        skirmish_quest.sIcon = eTextureList.Battle;
        skirmish_quest.sComplete = GetBasicReward();
        return skirmish_quest;
    }

    /// <summary>
    /// Chooses which faction character appears on a node. In this class it is applied only to the
    /// reward screen.
    /// </summary>
    private static void SetPortrait(TaskNode quest) {

        if(Game.bIsMemberOfCoalition)
            quest.sPic = eTextureList.NPC_Coalition;
        else
            quest.sPic = eTextureList.NPC_Underground;
    }

    /// <summary>
    /// Later checks override earlier ones, so the highest listed institute that has been built sets
    /// the level. With none built the level stays 0 and buildings stay at tier one.
    /// </summary>
    private static int GetTechLevel() {
        int tech_level = 0;

        if(Economy.HasBuilt(eEntity.Bld_InstituteI)) {
            tech_level = 1;
        } if(Economy.HasBuilt(eEntity.Bld_InstituteII)) {
            tech_level = 2;
        } if(Economy.HasBuilt(eEntity.Bld_InstituteIV)) {
            tech_level = 3;
        } if(Economy.HasBuilt(eEntity.Bld_InstituteV)) {
            tech_level = 4;
        }
        
        return tech_level;
    }

    /// <summary>
    /// Builds the single subtask of a build quest. It is a Finish node that names a random building
    /// at the player's tech tier and carries a family icon, a count and display text.
    /// </summary>
    private static TaskNode GetNewBuildingTask() {
        TaskNode build_subtask = new TaskNode();

        int tech_level = GetTechLevel();

        build_subtask.eVerb   = eVerb.Finish;
        build_subtask.eEntity = GetRandomBuilding(tech_level);

        // Only the listed building families get a picture. Any other entity leaves sPic at its
        // default.
        switch(build_subtask.eEntity) {
        case eEntity.Bld_DwellingI:
        case eEntity.Bld_DwellingII:
        case eEntity.Bld_DwellingIII:
        case eEntity.Bld_DwellingIV:
        case eEntity.Bld_DwellingV:
            build_subtask.sPic = eTextureList.HouseholdIcon;
            break;
        case eEntity.Bld_MillI:
        case eEntity.Bld_MillII:
        case eEntity.Bld_MillIII:
        case eEntity.Bld_MillIV:
        case eEntity.Bld_MillV:
            build_subtask.sPic = eTextureList.MillIcon;
            break;
        case eEntity.Bld_GarrisonI:
        case eEntity.Bld_GarrisonII:
        case eEntity.Bld_GarrisonIII:
        case eEntity.Bld_GarrisonIV:
        case eEntity.Bld_GarrisonV:
            build_subtask.sPic = eTextureList.QuartersIcon;
            break;
        case eEntity.Bld_WorkshopI:
        case eEntity.Bld_WorkshopII:
        case eEntity.Bld_WorkshopIII:
        case eEntity.Bld_WorkshopIV:
        case eEntity.Bld_WorkshopV:
            build_subtask.sPic = eTextureList.WorkshopIcon;
            break;
        case eEntity.Bld_AirfieldI:
        case eEntity.Bld_AirfieldII:
        case eEntity.Bld_AirfieldIII:
        case eEntity.Bld_AirfieldIV:
        case eEntity.Bld_AirfieldV:
            build_subtask.sPic = eTextureList.AirfieldIcon;
            break;
        }

        // Asks for one or two buildings, since the upper bound 3 is excluded.
        build_subtask.nQuantity = Random.Range(1, 3);

        // The displayed count and nQuantity share one value, so the text always matches what
        // completion requires.
        build_subtask.sString = "Build " + build_subtask.nQuantity.ToString() + " " + Entity.GetKeyByValue(build_subtask.eEntity);
        return build_subtask;
    }

    private static eEntity GetRandomBuilding(int techLevel) {

        eEntity[] building_types = {eEntity.Bld_DwellingI, eEntity.Bld_MillI, eEntity.Bld_WorkshopI, eEntity.Bld_GarrisonI, eEntity.Bld_AirfieldI};

        // Picks one of the five tier-one buildings with equal chance, because index 5 is excluded.
        eEntity randomBuilding = building_types[Random.Range(0, 5)];

        if(techLevel >= 1) {
            // Shifts the enum value by the tech level. For level 2 the result is the value two
            // places after the chosen tier-one building, so each family's tiers must sit in
            // consecutive order after its tier-one value. At level 0 the tier-one value is
            // returned unchanged.
            randomBuilding = (eEntity)((int)randomBuilding + techLevel);
        }

        return randomBuilding;
    }

    /// <summary>
    /// Returns one or two crop subtasks, each for a different crop.
    /// </summary>
    private static List<TaskNode> GetCropSubtasks() {
        List<TaskNode> subtasks = new List<TaskNode>();

        // Pick 2 crops to ask for.
        int[] crops = {0, 1, 2, 3, 4, 5};

        // Swapping entries only ever permutes the array, so it always holds 0 to 5 exactly once.
        // The one or two crops then read from its front are therefore always different.
        for(int i = crops.Length - 1; i > 1; i--) {
            int randomIndex = Random.Range(0, crops.Length);
            int temp = crops[randomIndex];
            crops[randomIndex] = crops[i];
            crops[i] = temp;
        }

        // One or two crops are requested, because the upper bound 3 is excluded.
        int quantity = Random.Range(1, 3);

        for(int i = 0; i < quantity; i++) {
            subtasks.Add(GetCropTask(crops[i]));
        }

        return subtasks;
    }

    private static List<TaskNode> GetExploreSubtasks() {
        List<TaskNode> explore_subtasks = new List<TaskNode>();
        TaskNode subtask = new TaskNode();

        eEntity[] exploreResourceOptions = {eEntity.Res_Aether, eEntity.Res_Gold, eEntity.Res_XP, eEntity.Res_Population};
        int randomIndex = Random.Range(0, exploreResourceOptions.Length);
        subtask.eVerb = eVerb.Explore;
        subtask.eEntity = exploreResourceOptions[randomIndex];

        // The cases follow the order of the options array, so reordering one requires reordering
        // the other or icons will mismatch their resources.
        switch(randomIndex) {
        case 0:
            subtask.sPic = eTextureList.AetherSingle;
            break;
        case 1:
            subtask.sPic = eTextureList.Gold;
            break;
        case 2:
            subtask.sPic = eTextureList.XP;
            break;
        case 3:
            subtask.sPic = eTextureList.Population;
            break;

        }

        // An exploration subtask always asks for a single find.
        subtask.nQuantity = 1;

        subtask.sString = "Explore for " + Entity.GetKeyByValue(exploreResourceOptions[randomIndex]) + "!";
        explore_subtasks.Add(subtask);

        return explore_subtasks;
    }

    /// <summary>
    /// Builds a Finish subtask for one crop, where the crop index (0 to 5) selects both the harvest
    /// entity and its picture.
    /// </summary>
    private static TaskNode GetCropTask(int crop) {

        eEntity[] crops = {eEntity.Harvest_Wheat, eEntity.Harvest_Corn, eEntity.Harvest_Rutabaga, eEntity.Harvest_Tomatoes, eEntity.Harvest_Lettuce, eEntity.Harvest_Carrots};

        TaskNode task = new TaskNode();

        task.eVerb   = eVerb.Finish;
        task.eEntity = crops[crop];
        // The picture is found by offset from 57, so crop 2 maps to texture value 59. The texture
        // enum must list the crop pictures in the same order as the crops array.
        task.sPic    = (eTextureList)(57 + crop);

        // Set the string to be the name of the crop.
        // Set the quantity!    
        int quantity = Random.Range(1, 4);

        // Asks for one to three of the crop, because the upper bound 4 is excluded. The text shows
        // the same number that is stored in nQuantity.
        task.sString = "Grow " + quantity.ToString() + " " + Entity.GetKeyByValue(task.eEntity);
        task.nQuantity = quantity;

        return task;
    }

    /// <summary>
    /// Measures campaign progress and returns a battle list sized and drawn from the unit lists
    /// according to that progress.
    /// </summary>
    private static List<TaskNode> GetSkirmishTasks() {
        List<TaskNode> subtasks = new List<TaskNode>();

        // Find out where we are in the campaign!
        int index = 0;
        // Counts the battles from the start of the array that are unlocked or completed, and stops
        // at the first battle in any other state.
        while((Unlocks.eConquestBattles[index] == Unlocks.eConquestState.Unlocked || Unlocks.eConquestBattles[index] == Unlocks.eConquestState.Completed) && index < 30)
            index++;

        int range = 7;
        
        // With seven battles per band, a count of 9 falls in the medium band (7 to 13), and 21 or
        // more gives an extreme battle.
        if(index < range) // Easy
            subtasks = GetEasyBattle();
        else if(index < 2 * range) // Medium
            subtasks = GetMediumBattle();
        else if(index < 3 * range) // Hard
            subtasks = GetHardBattle();
        else // Extreme
            subtasks = GetExtremeBattle();
        
        return subtasks;

    }

    private static List<TaskNode> GetEasyBattle() {
        // Two or three enemies, each taken from the first three entries of a unit list.
        int quantity = Random.Range(2, 4);
        int[] units = new int[quantity];

        for(int i = 0; i < quantity; i++) {
            units[i] = Random.Range(0, 3);
        }

        return GetBattleTasks(units);
    }

    private static List<TaskNode> GetMediumBattle() {
        // Four or five enemies, each taken from the first five entries of a unit list.
        int quantity = Random.Range(4, 6);
        int[] units = new int[quantity];

        for(int i = 0; i < quantity; i++) {
            units[i] = Random.Range(0, 5);
        }

        return GetBattleTasks(units);
    }

    private static List<TaskNode> GetHardBattle() {
        // Six or seven enemies from all seven entries of a unit list.
        int quantity = Random.Range(6, 8);
        int[] units = new int[quantity];

        for(int i = 0; i < quantity; i++) {
            units[i] = Random.Range(0, 7);
        }

        return GetBattleTasks(units);
    }

    private static List<TaskNode> GetExtremeBattle() {
        // Always eight enemies from all seven entries of a unit list.
        int quantity = 8;
        int[] units = new int[quantity];

        for(int i = 0; i < quantity; i++) {
            units[i] = Random.Range(0, 7);
        }

        return GetBattleTasks(units);
    }

    /// <summary>
    /// Turns unit indices into one Battle task per enemy, keeping the order and any repeats, so a
    /// repeated index asks for that unit twice.
    /// </summary>
    private static List<TaskNode> GetBattleTasks(int[] units) {
        bool coalition = true;
        List<TaskNode> battle = new List<TaskNode>();

        for(int i = 0; i < units.Length; i++) {

            TaskNode task = new TaskNode();

            task.eVerb = eVerb.Battle;

            // Enemies come from the opposing side's list. An underground player fights coalition
            // units, and a coalition player fights underground units.
            if(!Game.bIsMemberOfCoalition) { // Underground
                task.eEntity = colUnitList[units[i]];
            }
            else if(Game.bIsMemberOfCoalition == coalition) { // Coalition
                task.eEntity = undUnitList[units[i]];
            }

            battle.Add(task);
        }
        
        return battle;
    }

    /// <summary>
    /// Every category gets this same reward: one reward-screen node whose subtasks grant 10
    /// experience, 10 aether and 50 gold.
    /// </summary>
    private static List<TaskNode> GetBasicReward() {
        List<TaskNode> rewards = new List<TaskNode>();

        TaskNode rewardGUI   = GetRewardGUI();
        rewardGUI.mSubtasks = GetRewardList(10, 10, 50);
        rewards.Add(rewardGUI);

        return rewards;
    }

    private static TaskNode GetRewardGUI() {
        TaskNode reward = new TaskNode();

        reward.eVerb    = eVerb.Show;
        reward.eEntity  = eEntity.Gui_Rewards;
        reward.sString  = "Quest Completed!\nHere are your rewards:";
        // The portrait on the reward screen matches the player's faction.
        SetPortrait(reward);

        return reward;
    }

    /// <summary>
    /// Builds one Reward node per resource, in the order experience, aether, gold, each with its
    /// amount, text and plus-icon.
    /// </summary>
    private static List<TaskNode> GetRewardList(int xp, int aether, int gold) {
        List<TaskNode> rewards = new List<TaskNode>();

        // A resource with a zero or negative amount is left out, so passing 0 removes that reward
        // from the screen.
        if(xp > 0) {
            TaskNode experience = new TaskNode();
            experience.eVerb    = eVerb.Reward;
            experience.eEntity  = eEntity.Res_XP;
            experience.sString  = "+" + xp.ToString() + " experience";
            experience.nQuantity  = xp;
            experience.sPic     = eTextureList.XPPlus;
            rewards.Add(experience);
        }

        if(aether > 0) {
            TaskNode aetherReward = new TaskNode();
            aetherReward.eVerb    = eVerb.Reward;
            aetherReward.eEntity  = eEntity.Res_Aether;
            aetherReward.sString  = "+" + aether.ToString() + " aether";
            aetherReward.nQuantity  = aether;
            aetherReward.sPic     = eTextureList.AetherPlus;
            rewards.Add(aetherReward);
        }

        if(gold > 0) {
            TaskNode goldReward = new TaskNode();
            goldReward.eVerb    = eVerb.Reward;
            goldReward.eEntity  = eEntity.Res_Gold;
            goldReward.sString  = "+" + gold.ToString() + " gold";
            goldReward.nQuantity  = gold;
            goldReward.sPic     = eTextureList.GoldPlus;
            rewards.Add(goldReward);
        }

        return rewards;
    }
}
