/*
 * Holds one task definition as an asset and offers helpers that rebuild `TaskNode` objects for it
 * by name through the current faction's `TaskDictionary`. The helpers look tasks up by name rather
 * than reading this object's fields. The result therefore comes from the first dictionary entry
 * with a matching name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskObject : ScriptableObject {

    public string taskName;

    public eVerb taskVerb;

    public eEntity taskEntity;

    public eTextureList taskIcon = eTextureList.Unassigned;

    public eTextureList taskPic = eTextureList.Unassigned;

    public int taskQuantity = 1;

    public eEntity taskWhen;

    public TaskNode.eWhenCompare taskOperator;

    public int taskWhenValue;

    /// <summary>
    /// Names of the tasks to attach when this task completes.
    /// </summary>
    public List<String> completion = new List<String>();

    /// <summary>
    /// Task names for `TaskDictionary`. `ConquestDictionary` instead reads these as unit keys such
    /// as "light", where repeats set the quantity.
    /// </summary>
    public List<String> subtasks = new List<String>();

    public Vector2 taskActionPosition;

    public int taskTime;

    public string taskDescription;

    public Texture2D tempIcon;

    public Texture2D tempPic;

    public bool subtask;

    public bool onStart;


    public TaskNode ToNode() {
        return TaskDictionary.instance.GetTaskNode(taskName);
    }

    /// <summary>
    /// Returns an array the same length as `subtasks`. A name that is not in the dictionary leaves
    /// a null element.
    /// </summary>
    public TaskNode[] GetSubtasksAsNodes() {
        TaskNode[] subtasks = new TaskNode[this.subtasks.Count];
        for (int i = 0; i < subtasks.Length; i++) {
            subtasks[i] = TaskDictionary.instance.GetTaskNode(this.subtasks[i]);
        }

        return subtasks;
    }

    public TaskNode[] GetCompletionTasksAsNodes() {
        TaskNode[] subtasks = new TaskNode[this.completion.Count];
        for (int i = 0; i < subtasks.Length; i++) {
            subtasks[i] = TaskDictionary.instance.GetTaskNode(this.completion[i]);
        }
        return subtasks;
    }
}
