/*
 * Loads, for the player's faction, the asset that lists named task definitions, and expands a
 * definition by name into a tree of `TaskNode` objects. The faction is read only when the asset is
 * first loaded, so `ClearDictionary` must run before the next access if a different faction's
 * dictionary is needed.
 */
using UnityEngine;
using System.Collections.Generic;


public class TaskDictionary : ScriptableObject {

	private static TaskDictionary inst;

    public List<TaskObject> dictionary;

	public string[] factionNames = { "Coalition", "Underground" };


    public static TaskDictionary instance {
		get{
			return Init();
		}
	}

    public static TaskDictionary Init()
	{
		// Uses Unity's object-to-bool conversion, so a null or destroyed reference causes a
		// reload.
		if (!inst)
		{
			Debug.Log ("Loading New Dictionary");
            if (Game.bIsMemberOfCoalition)
			{
				inst = (TaskDictionary)Resources.Load("Tasks/CoalitionTaskDictionary");
			}
			else
			{
                inst = (TaskDictionary)Resources.Load("Tasks/UndergroundTaskDictionary");
			}
		}

		return inst;
	}

    public static void ClearDictionary() {
        Debug.Log("Clearing Dictionary");
        // The next call to `instance` or `Init` reloads the asset and reads the faction again.
        inst = null;
    }


    /// <summary>
    /// Searches the list in order and builds a node from the first entry whose name matches; if no
    /// entry matches, it returns null. Names in `completion` and `subtasks` are expanded
    /// recursively, so an unknown name among them adds a null element to the list.
    /// </summary>
    public TaskNode GetTaskNode(string taskName)
    {
        foreach (TaskObject node in dictionary)
        {
            if (node.taskName == taskName)
            {
                TaskNode ret = new TaskNode();
                ret.sTaskName = taskName;
                ret.eVerb = node.taskVerb;
                ret.eEntity = node.taskEntity;
                ret.eWhenType = node.taskWhen;
                ret.eWhenOp = node.taskOperator;
                ret.nWhenValue = node.taskWhenValue;
                ret.nQuantity = node.taskQuantity;
                ret.nTime = node.taskTime;
                ret.sString = node.taskDescription;
                ret.mAt = node.taskActionPosition;
                if (node.completion != null)
                {
                    // `sComplete` is created whenever `completion` is non-null, even if it is
                    // empty, whereas `mSubtasks` is created only when `subtasks` has at least one
                    // entry.
                    ret.sComplete = new List<TaskNode>();
                    foreach (string completeTask in node.completion)
                    {
                        ret.sComplete.Add(GetTaskNode(completeTask));
                    }
                }
                ret.sPic = node.taskPic;
                ret.sIcon = node.taskIcon;
                if (node.subtasks != null && node.subtasks.Count > 0)
                {
                    ret.mSubtasks = new List<TaskNode>();
                    foreach (string subTask in node.subtasks)
                    {
                        ret.mSubtasks.Add(GetTaskNode(subTask));
                    }
                }

                return ret;
            }
        }
        return null;
    }
}
