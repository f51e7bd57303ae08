/*
 * Builds conquest battle tasks from a lazily loaded list of battle definitions and a separate
 * dialog asset, choosing text, portrait and enemy units by whether the player is in the Coalition.
 * `instance` loads both assets on first use, and `GetDialog` can trigger the same load on its own.
 * `GetConquestBattle` reads one battle entry and turns its repeated subtask keys into counted
 * battle subtasks. It resolves each key to an enemy unit through `GetEnemyUnitType`. It then
 * attaches a reward node that it gets from `TaskDictionary`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConquestDictionary : ScriptableObject {

    /// <summary>
    /// Name of the completion task that `GetConquestBattle` looks up in `TaskDictionary` and
    /// attaches as the reward for every battle.
    /// </summary>
    private const string CONQUEST_REWARD = "Reward Dat 1";

    private const string ASSET_PATH = "Tasks/Conquest/ConquestBattles";

    private const string DICT_PATH = "Tasks/Conquest/Tasks/conquest_dialog";

    private static ConquestDictionary inst;

    public List<TaskObject> Conquests;

    public ConquestDialog dict;

    public ConquestDictionary()
    {
    }

    public static ConquestDictionary instance {
        get {
            // The asset is loaded only once; later reads return the cached object.
            if (inst == null) {
                Init();
            }
            return inst;
        }
    }


    private static void Init()
    {
        inst = (ConquestDictionary)Resources.Load(ASSET_PATH, typeof(ConquestDictionary));
        // A Unity object converts to false when it is null or destroyed, so the dialog asset is
        // loaded only if the battle asset does not already reference one.
        if (inst.dict == false)
        {
            inst.dict = (ConquestDialog)Resources.Load(DICT_PATH, typeof(ConquestDialog));
        }
    }

    public int GetConquestCount() {
        return inst.Conquests.Count;
    }

    /// <summary>
    /// `battle` indexes `Conquests` directly, so it must be between 0 and `GetConquestCount()` - 1.
    /// This reads the static `inst`, which `instance` or `GetDialog` must have loaded first.
    /// </summary>
    public TaskNode GetConquestBattle(int battle)
    {

        TaskNode conquest = new TaskNode();
        TaskObject dictNode = inst.Conquests[battle];
        conquest.sTaskName = dictNode.taskName;
        conquest.eVerb = eVerb.Conquest;
        conquest.eEntity = eEntity.None;
        conquest.nTime = dictNode.taskTime;
        // The entry's `taskDescription` holds a number that indexes the dialog list, not display
        // text. `GetDialog` returns the Coalition line at 0 and the Underground line at 1.
        if (Game.bIsMemberOfCoalition)
        {
            conquest.sString = GetDialog(Convert.ToInt32(dictNode.taskDescription))[0];
        }
        else
        {
            conquest.sString = GetDialog(Convert.ToInt32(dictNode.taskDescription))[1];
        }

        conquest.mAt = dictNode.taskActionPosition;
        // Battle names starting with "Merc" get the mercenary portrait for the player's faction;
        // all others get the opposing faction's portrait.
        if (dictNode.taskName.StartsWith("Merc"))
        {
            if (Game.bIsMemberOfCoalition)
            {
                conquest.sPic = eTextureList.NPC_Merc_2;
            }
            else
            {
                conquest.sPic = eTextureList.NPC_Merc_1;
            }
        }
        else
        {
            if (Game.bIsMemberOfCoalition)
            {
                conquest.sPic = eTextureList.NPC_Coalition;
            }
            else
            {
                conquest.sPic = eTextureList.NPC_Underground;
            }
        }


        conquest.mSubtasks = new List<TaskNode>();
        // Repeated subtask keys are merged into one entry with a count. For example, ["light",
        // "light", "air"] becomes light → 2 and air → 1.
        Dictionary<string, int> counts = new Dictionary<string, int>();
        for (int i = 0; i < dictNode.subtasks.Count; i++) {
            if (counts.ContainsKey(dictNode.subtasks[i]))
                counts[dictNode.subtasks[i]]++;
            else
                counts.Add(dictNode.subtasks[i],1);
        }
        // Each distinct key produces one battle subtask whose quantity is that key's count. In the
        // example, "battle_unit_light" gets quantity 2 and "battle_unit_air" gets quantity 1.
        foreach (KeyValuePair<string, int> count in counts)
        {
            TaskNode subNode = new TaskNode();
            subNode.sTaskName = "battle_unit_" + count.Key;
            subNode.eVerb = eVerb.Battle;

            if (dictNode.taskName.StartsWith("Merc"))
            {
                subNode.eEntity = GetEnemyUnitType(count.Key, true);
            }
            else
            {
                subNode.eEntity = GetEnemyUnitType(count.Key, false);
            }
            subNode.nQuantity = count.Value;
            conquest.mSubtasks.Add(subNode);
        }


        conquest.sComplete = new List<TaskNode>();
        conquest.sComplete.Add(TaskDictionary.instance.GetTaskNode(CONQUEST_REWARD));

        return conquest;

    }

    /// <summary>
    /// Maps a subtask key to the enemy unit the player fights. The result depends on the player's
    /// faction, and for "vehicle" and "air" on `merc`. Any other key returns `eEntity.None`.
    /// </summary>
    public static eEntity GetEnemyUnitType(string key, bool merc = false) {

        switch (key){
            case "normal":
                if (Game.bIsMemberOfCoalition)
                {
                    return eEntity.Unit_RockHound;
                }
                else
                {
                    return eEntity.Unit_START;
                }
            case "light":
                if (Game.bIsMemberOfCoalition)
                {
                    return eEntity.Unit_RebelSquad;
                }
                else
                {
                    return eEntity.Unit_Longrifles;
                }
            case "vehicle":
                // `merc` is checked before the faction, so mercenary battles always get
                // `Unit_Phantoms` here, whatever the player's side.
                if (merc) {
                    return eEntity.Unit_Phantoms;
                }
                else if (Game.bIsMemberOfCoalition)
                {
                    return eEntity.Unit_TunnelRat;
                }
                else
                {
                    return eEntity.Unit_SteamTank;
                }
            case "air":
                if (merc)
                {
                    return eEntity.Unit_CSAPirates;
                }
                else if (Game.bIsMemberOfCoalition)
                {
                    return eEntity.Unit_Bombardiers;
                }
                else
                {
                    return eEntity.Unit_Gunship;
                }
            case "support":
                if (Game.bIsMemberOfCoalition)
                {
                    return eEntity.Unit_HotJohnny;
                }
                else
                {
                    return eEntity.Unit_Engineer;
                }

            case "special":
                if (Game.bIsMemberOfCoalition)
                {
                    return eEntity.Unit_Goliath;
                }
                else
                {
                    return eEntity.Unit_IronVanguard;
                }
            default:
                return eEntity.None;
        }
    }
	
    /// <summary>
    /// `conquestIndex` must be a valid index into the dialog list.
    /// </summary>
    public static string[] GetDialog(int conquestIndex)
    {
		if (inst == null) {
			Init();
		}

		string[] rets = new string[2]{string.Empty, string.Empty};
		
        rets[0] = inst.dict.DialogList[conquestIndex].CoalitionDialog;
        rets[1] = inst.dict.DialogList[conquestIndex].UndergroundDialog;
		
        return rets;


    }

}
