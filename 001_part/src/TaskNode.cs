/*
 * Holds one task: a verb, an entity, quantities, an optional when-condition, and nested subtask
 * and completion lists. A task is filled either from text made of key="value" pairs through
 * Load(string), or from a save string through Save and Load(ref string). The text parser takes
 * pairs off the front of the input and passes each value, still quoted, to a matching Load method,
 * which strips the quotes and converts it. Save writes this node's fields, then each subtask and
 * each completion node on its own line. Load(ref string) reads the same sequence back, so the two
 * must change together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TaskNode : Saveable
{
    public string sTaskName;
    public eVerb eVerb;
    public eEntity eEntity;

    /// <summary>
    /// eWhenType, eWhenOp and nWhenValue together make up the condition; eWhenOp stays None unless
    /// the text gives "&gt;=" or a save stores another value.
    /// </summary>
    public eEntity eWhenType;
    public enum eWhenCompare
    {
        None,
        GreaterOrEqual
    };
    public eWhenCompare eWhenOp;
    public int nWhenValue;

    public Vector2 mAt;
    public int nProgress;
    public int nQuantity;
    public int nTime;
    public TaskNode sScript;
    public List<TaskNode> sComplete;
    public string sString;
    public eTextureList sPic;
    public eTextureList sIcon;
    /// <summary>
    /// mSubtasks and sComplete stay null until loaded or assigned; Save treats null and empty the
    /// same and writes no count for them.
    /// </summary>
    public List<TaskNode> mSubtasks;

    public List<eEntity> mUnits;

    public bool completed;
    public int index;

    /// <summary>
    /// Load(ref string) builds every nested node with this constructor before overwriting its
    /// fields.
    /// </summary>
    public TaskNode()
    {
        nQuantity = 1;
        sIcon = eTextureList.Unassigned;
        sPic = eTextureList.Unassigned;
    }
    public TaskNode(eVerb inVerb, eEntity inEntity)
    {
        eVerb = inVerb;
        eEntity = inEntity;
        nQuantity = 1;
        sIcon = eTextureList.Unassigned;
        sPic = eTextureList.Unassigned;
    }
    public TaskNode(eVerb inVerb, eEntity inEntity, int inQuantity)
    {
        eVerb = inVerb;
        eEntity = inEntity;
        nQuantity = inQuantity;
        sIcon = eTextureList.Unassigned;
        sPic = eTextureList.Unassigned;
    }
    /// <summary>
    /// This constructor sets no verb, entity or quantity, so nQuantity keeps the int default of 0.
    /// </summary>
    public TaskNode(string inString, eTextureList inPic)
    {
        sString = inString;
        sPic = inPic;
        sIcon = eTextureList.Unassigned;
    }

    /// <summary>
    /// For example, from `verb="Build" quantity="3"` the first pass takes sType "verb" and sValue
    /// "\"Build\"" with its quotes, leaving ` quantity="3"` for the next pass. Parsing stops when
    /// no '=' is found past the first character, or when a value has no closing quote. Keys the
    /// switch does not list are skipped.
    /// </summary>
    public void Load(string inTaskString)
    {

        while (true)
        {
            int equalPos = inTaskString.IndexOf('=');
            if (equalPos <= 0)
                break;

            int valueBegin = inTaskString.IndexOf('\"', equalPos + 1);
            int valueEnd = inTaskString.IndexOf('\"', valueBegin + 1);
            while (valueEnd > 0 && inTaskString[valueEnd - 1] == '\\')    // get rid of escape-quotes followed by EOT
                valueEnd = inTaskString.IndexOf('\"', valueEnd + 1);
            if (valueEnd < 0)
                break;

            string sType = inTaskString.Substring(0, equalPos).Trim();
            // sValue keeps both quote characters; every Load helper strips them with RemoveQuotes.
            string sValue = inTaskString.Substring(valueBegin, valueEnd - valueBegin + 1);
            // Cutting everything up to and including the closing quote lets the next IndexOf('=')
            // find the following key, not one inside an earlier value.
            inTaskString = inTaskString.Substring(valueEnd + 1);

            switch (sType)
            {
                case "verb":
                    LoadVerb(sValue);
                    break;
                case "entity":
                    LoadEntity(sValue);
                    break;
                case "when":
                    LoadWhenType(sValue);
                    break;
                case "whenOp":
                    LoadWhenOp(sValue);
                    break;
                case "whenValue":
                    LoadWhenValue(sValue);
                    break;
                case "at":
                    LoadAt(sValue);
                    break;
                case "quantity":
                    LoadQuantity(sValue);
                    break;
                case "time":
                    LoadTime(sValue);
                    break;
                case "script":
                    LoadScript(sValue);
                    break;
                case "complete":
                    LoadComplete(sValue);
                    break;
                case "string":
                    LoadString(sValue);
                    break;
                case "pic":
                    LoadPic(sValue);
                    break;
                case "icon":
                    LoadIcon(sValue);
                    break;
            }
        }
    }
    public void LoadVerb(string inVerb)
    {
        if (!Verb.DictionaryNames.TryGetValue(RemoveQuotes(inVerb), out this.eVerb))
            Debug.Log("Warning - Verb not in dictionary: " + inVerb);
    }
    public void LoadEntity(string inEntity)
    {
        if (!Entity.DictionaryNames.TryGetValue(RemoveQuotes(inEntity), out this.eEntity))
            Debug.Log("Warning - invalid 'entity' value: " + inEntity);
    }
    public void LoadWhenType(string inWhenType)
    {
        if (!Entity.DictionaryNames.TryGetValue(RemoveQuotes(inWhenType), out eWhenType))
            Debug.Log("Warning - invalid 'when' value: " + inWhenType);
    }
    /// <summary>
    /// Only "&gt;=" is recognised; any other operator leaves eWhenOp unchanged.
    /// </summary>
    public void LoadWhenOp(string inWhenOp)
    {
        inWhenOp = RemoveQuotes(inWhenOp);
        switch (inWhenOp)
        {
            case ">=": eWhenOp = eWhenCompare.GreaterOrEqual; break;
        }
    }
    public void LoadWhenValue(string inValue)
    {
        // int.Parse throws on non-numeric text, which ends the whole Load(string) call.
        nWhenValue = int.Parse(RemoveQuotes(inValue));
    }
    public void LoadAt(string inAt)
    {
        // Expects "x,y", so "\"3.5,2\"" gives mAt (3.5, 2). The invariant culture keeps '.' as the
        // decimal separator whatever the device locale. A single number sets only x and leaves y
        // as it was.
        inAt = RemoveQuotes(inAt);
        string[] subStrings = inAt.Split(new char[] { ',' });
        if (subStrings.Length > 0)
            mAt.x = float.Parse(subStrings[0], System.Globalization.CultureInfo.InvariantCulture);
        if (subStrings.Length > 1)
            mAt.y = float.Parse(subStrings[1], System.Globalization.CultureInfo.InvariantCulture);
    }
    public void LoadQuantity(string inQuantity)
    {
        nQuantity = int.Parse(RemoveQuotes(inQuantity));
    }
    public void LoadTime(string inTime)
    {
        nTime = int.Parse(RemoveQuotes(inTime));
    }
    public void LoadScript(string inScript)
    {
    }
    public void LoadComplete(string inComplete)
    {
    }
    public void LoadString(string inString)
    {
        // Undoes the text escapes, turning backslash-quote into a quote and backslash-n into a
        // newline, so "Line\nTwo" in the file gives two lines.
        sString = RemoveQuotes(inString).Replace("\\\"", "\"").Replace("\\n", "\n");
    }
    public void LoadPic(string inPic)
    {
    }
    public void LoadIcon(string inIcon)
    {
    }

    /// <summary>
    /// Drops the first and last character, which are the quotes that Load(string) keeps; a value
    /// shorter than two characters makes Substring throw.
    /// </summary>
    private string RemoveQuotes(string inString)
    {
        return inString.Substring(1, inString.Length - 2);
    }

    /// <summary>
    /// Fields go out in a fixed order, with both list counts before any child record. Each child is
    /// written after a newline by its own Save, so nested lists are written depth first.
    /// </summary>
    public override void Save(ref string outString)
    {
        SaveManager.SaveString(ref outString, "verb", Verb.GetKeyByValue(eVerb));
        // The key here is "ent", not the "entity" of the text format, and Load(ref string) reads
        // "ent" to match.
        SaveManager.SaveString(ref outString, "ent", Entity.GetKeyByValue(eEntity));
        // Newlines become backslash-n so the text stays on one line of the save; Load(ref string)
        // turns them back.
        SaveManager.SaveString(ref outString, "str", sString != null ? sString.Replace("\n", "\\n") : string.Empty);
        SaveManager.SaveInt(ref outString, "icon", (int)sIcon);
        SaveManager.SaveInt(ref outString, "pic", (int)sPic);
        SaveManager.SaveInt(ref outString, "progress", nProgress);
        SaveManager.SaveInt(ref outString, "quantity", nQuantity);
        SaveManager.SaveInt(ref outString, "time", nTime);
        SaveManager.SaveInt(ref outString, "whenValue", nWhenValue);
        SaveManager.SaveInt(ref outString, "whenType", (int)eWhenType);
        SaveManager.SaveInt(ref outString, "whenOp", (int)eWhenOp);
        if (mUnits != null && mUnits.Count > 0)
        {
            // Writes 1 as a flag, not a count; the list that follows is read back by
            // LoadEntityList.
            SaveManager.SaveInt(ref outString, "units", 1);
            SaveManager.SaveEntityList(ref outString, mUnits);
        }
        if (mSubtasks != null && mSubtasks.Count > 0)
            SaveManager.SaveInt(ref outString, "subtasks", mSubtasks.Count);
        if (sComplete != null && sComplete.Count > 0)
            SaveManager.SaveInt(ref outString, "complete", sComplete.Count);

        if (mSubtasks != null && mSubtasks.Count > 0)
        {
            for (int i = 0; i < mSubtasks.Count; i++)
            {
                SaveManager.SaveNewline(ref outString);
                mSubtasks[i].Save(ref outString);

            }
        }
        if (sComplete != null && sComplete.Count > 0)
        {
            for (int i = 0; i < sComplete.Count; i++)
            {
                SaveManager.SaveNewline(ref outString);
                sComplete[i].Save(ref outString);
            }
        }
    }

    /// <summary>
    /// Reads values in the order Save writes them, using the given defaults where a key is absent.
    /// A missing quantity therefore becomes 0 here, not the constructor's 1.
    /// </summary>
    public override void Load(ref string inString)
    {
        string nameString;

        // An unknown name is logged, and loading goes on.
        nameString = SaveManager.LoadString(ref inString, "verb", "none");
        if (!Verb.DictionaryNames.TryGetValue(nameString, out this.eVerb))
            Debug.Log("Load Error - invalid 'verb' value: " + nameString);

        nameString = SaveManager.LoadString(ref inString, "ent", "none");
        if (!Entity.DictionaryNames.TryGetValue(nameString, out this.eEntity))
            Debug.Log("Load Error - invalid 'ent' value: " + nameString);

        sString = SaveManager.LoadString(ref inString, "str", string.Empty).Replace("\\n", "\n");
        sIcon = (eTextureList)SaveManager.LoadInt(ref inString, "icon", 0);
        sPic = (eTextureList)SaveManager.LoadInt(ref inString, "pic", 0);
        nProgress = SaveManager.LoadInt(ref inString, "progress", 0);
        nQuantity = SaveManager.LoadInt(ref inString, "quantity", 0);
        nTime = SaveManager.LoadInt(ref inString, "time", 0);
        nWhenValue = SaveManager.LoadInt(ref inString, "whenValue", 0);
        // A save without them keeps the condition the task already has.
        eWhenType = (eEntity)SaveManager.LoadInt(ref inString, "whenType", (int)eWhenType);
        eWhenOp = (eWhenCompare)SaveManager.LoadInt(ref inString, "whenOp", (int)eWhenOp);

        int unitListExists = SaveManager.LoadInt(ref inString, "units", 0);
        if (unitListExists != 0)
            mUnits = SaveManager.LoadEntityList(ref inString, global::eEntity.Unit_START, global::eEntity.Unit_Max);

        int subTaskCount = SaveManager.LoadInt(ref inString, "subtasks", 0);
        // Both counts are read before any child, because Save writes them before the first subtask
        // record.
        int completeCount = SaveManager.LoadInt(ref inString, "complete", 0);

        // A list is replaced only when its count is positive; with a zero count, an existing list
        // is kept as it is.
        if (subTaskCount > 0)
        {
            mSubtasks = new List<TaskNode>();

            for (int i = 0; i < subTaskCount; i++)
            {
                // Each child record starts after a newline, which must be consumed before the
                // child's Load reads its fields. Subtasks come before completion nodes, in the
                // order Save wrote them.
                SaveManager.LoadNewline(ref inString);
                TaskNode task = new TaskNode();
                task.Load(ref inString);
                mSubtasks.Add(task);
            }
        }

        if (completeCount > 0)
        {
            sComplete = new List<TaskNode>();
            for (int i = 0; i < completeCount; i++)
            {
                SaveManager.LoadNewline(ref inString);
                TaskNode task = new TaskNode();
                task.Load(ref inString);
                sComplete.Add(task);
            }
        }
    }
}
