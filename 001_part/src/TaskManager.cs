using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TaskManager : MonoBehaviour
{
    public bool LoadSaveGame;
    public bool LoadScripts;
    public bool ShowTutorials;
    public static TaskManager mInstance;

    private void Start()
    {
        //get server time
        GetServerTime(this, null);

        //my instance
        mInstance = this;

        //after a battle the log kept in memory goes on; a loaded save skips the tasks already met
        if (LoadScripts && !SaveManager.bRestoreFromBattle)
        {
            // Only tasks flagged onStart go into the log.
            Game.mTaskLog = LoadTasks();
        }

        // Both timers start right away and repeat every second. ResolveTasks reads mTaskLog, so
        // the log is prepared before this point.
        InvokeRepeating("UpdateGameTime", 0, 1);
        InvokeRepeating("ResolveTasks", 0, 1);

        //load saved game (only if we did not restore from a battle)
        if (!SaveManager.bRestoreFromBattle)
        {
            if (LoadSaveGame && Game.nServerGameID > 0)
                SaveManager.Load(SaveManager.eSaveType.SaveLocalAndServer, mInstance);
        }
    }

    void RestoreFromSave()
    {
        //get save game
        SaveManager.Load(SaveManager.eSaveType.SaveLocalOnly, mInstance);
    }

    void OnDisable()
    {
    }

    void OnApplicationPause(bool inPaused)
    {
        // This callback can arrive while mInstance is still unset. ProcessTask reads
        // mInstance.ShowTutorials, so it is filled in here.
        if (mInstance == null)
            mInstance = this;

        if (inPaused == true)
        {
            //save game state
            SaveManager.Save(SaveManager.eSaveType.SaveLocalAndServer, null);
        }
        else
        {
            //restore Unity GL context
            GL.InvalidateState();

            //sync time with server
            GetServerTime(this, null);
        }

        //restore our plugins
        if (Game.theTapJoyInstance == null)
            Game.theTapJoyInstance = new TapJoyPlugIn("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");

        if (Game.theFBPlugin == null)
            Game.theFBPlugin = new FacebookPlugin("YOUR_FACEBOOK_APP_ID");

        if (Game.theOFPlugin == null)
            Game.theOFPlugin = new OpenFeintPlugin("Gaslight", "YOUR_OPENFEINT_PRODUCT_KEY", "YOUR_OPENFEINT_PRODUCT_SECRET", "YOUR_OPENFEINT_APP_ID", (int)OpenFeint.eOFPlatform.Android);

        if (Game.theIAPPlugin == null)
            Game.theIAPPlugin = new IAP();

        //reset our store data loaded flag
        Game.bLoadedStoreData = false;
    }

    //called every second
    void UpdateGameTime()
    {
        //update server time
        Game.nServerTime++;

        //complete explorations that are over
        for (int i = 0; i < Game.mExplorations.Count; i++)
        {
            // Explorations at 0 are skipped, so CompleteExploration fires only on the tick where
            // the timer goes from 1 to 0.
            if (Game.mExplorations[i].nTime > 0)
            {
                Game.mExplorations[i].nTime--;

                if (Game.mExplorations[i].nTime == 0)
                    CompleteExploration(Game.mExplorations[i]);
            }
        }

        //update seconds since save
        SaveManager.nSecondsSinceSave++;

        // 300 ticks of the one-second timer make 5 minutes.
        if (SaveManager.nSecondsSinceSave >= 300) //5 minutes
        {
            //save game
            SaveManager.Save(SaveManager.eSaveType.SaveLocalAndServer, null);
        }
    }

    public static void CompleteExploration(TaskNode inTask)
    {
        //create explore results task
        TaskNode theResults = new TaskNode(eVerb.Show, eEntity.Gui_ExploreResults);
        // The finished exploration becomes the only subtask of the results gui, which then shows
        // it.
        theResults.mSubtasks = new List<TaskNode>();
        theResults.mSubtasks.Add(inTask);

        //add results to guis
        Game.mGuis.Add(theResults);

        //show results form if we're on explore status form
        if (Gui.GetVisible(Gui.Forms[13]) == true)
        {
            Gui.SetVisible(Gui.Forms[13], false);
            Gui.SetVisible(Gui.Forms[14], true);
        }
    }

    public void ResolveTasks()
    {
        /*---------------------------------------
        * handle actions
        * --------------------------------------*/
        if (Game.mActions.Count > 0)
        {
            //loop through quests from back to front
            //we must check all actions and iterate resolve each time
            for (int i = Game.mQuests.Count - 1; i >= 0; i--)
            {
                if (GetIsTaskResolved(Game.mQuests[i], Game.mActions))
                {
                    //process completion
                    TaskManager.ProcessTaskComplete(Game.mQuests[i]);

                    //capture special achievement case
                    if (Game.mQuests[i].sTaskName == "Explore")
                    {
                        SingleTimeAchievement StreetFightAch = Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.BootCamp);
                        StreetFightAch.CheckStatus();
                    }

                    //remove icon
                    if (Game.mQuests[i].sIcon != eTextureList.Unassigned)
                        Game.mIcons.Remove(Game.mQuests[i]);

                    //Achievement
                    CountAchievement StayTunedAch = Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.StayWhileListen);
                    StayTunedAch.CheckStatus();

                    //remove
                    Game.mQuests.RemoveAt(i);
                }
            }

            //clear actions list
            Game.mActions.Clear();
        }

        // Queued guis take priority. Rewards and the task log are handled only on a tick where no
        // gui is waiting, so scripted tasks never open behind a pending screen.
        if (Game.mGuis.Count > 0)
        {
            ProcessGuis();
        }
        else
        {
            if (Game.mRewards.Count > 0)
            {
                ProcessRewards();
            }

            //loop through task log from back to front
            for (int i = Game.mTaskLog.Count - 1; i >= 0; i--)
            {
                // An available task is processed once and then removed, so it never runs again.
                // Tasks whose condition is not yet met stay in the log and are checked again next
                // second.
                if (GetIsTaskAvailable(Game.mTaskLog[i], 0) == true)
                {
                    //process task
                    TaskManager.ProcessTask(Game.mTaskLog[i]);

                    //remove task
                    Game.mTaskLog.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// This drops every task whose condition is met right now without processing it. Tasks that are
    /// not yet available stay in the log.
    /// </summary>
    public void SkipOldTasks()
    {
        //loop through task log from back to front
        for (int i = Game.mTaskLog.Count - 1; i >= 0; i--)
        {
            if (GetIsTaskAvailable(Game.mTaskLog[i], 0) == true)
            {
                //remove task
                Game.mTaskLog.RemoveAt(i);
            }
        }
    }

    //
    //if there is a modal form visible do not do anything
    //otherwise show the next Gui
    //
    private void ProcessGuis()
    {
        // Only the front gui is shown. It stays in mGuis until CompleteGuiTask removes it, so the
        // same entry is looked at every second until then.
        if (Gui.GetIsModalFormVisible() == true)
            return;

        Transform theForm = null;

        //show a form in the front of the list
        switch (Game.mGuis[0].eEntity)
        {
            //hud forms
            case eEntity.Gui_Icons: theForm = Gui.Forms[5]; break;

            //popup windows
            case eEntity.Gui_NPC: theForm = Gui.Forms[6]; break;
            case eEntity.Gui_Quest: theForm = Gui.Forms[7]; break;
            case eEntity.Gui_Rewards: theForm = Gui.Forms[8]; break;

            //explorations
            case eEntity.Gui_ExplorePicker: theForm = Gui.Forms[12]; break;
            case eEntity.Gui_ExploreStatus: theForm = Gui.Forms[13]; break;
            case eEntity.Gui_ExploreResults: theForm = Gui.Forms[14]; break;

            //battle
            case eEntity.Gui_BattlePicker: theForm = Gui.Forms[9]; break;
            case eEntity.Gui_Battle: theForm = Gui.Forms[11]; break;

            case eEntity.Gui_HudBuild: theForm = Gui.Forms[1]; break;
            case eEntity.Gui_Army: theForm = Gui.Forms[2]; break;

            case eEntity.Gui_CityName: theForm = Gui.Forms[26]; break;
            case eEntity.Gui_Market: theForm = Gui.Forms[3]; break;
            case eEntity.Gui_Conquest: theForm = Gui.Forms[16]; break;

            // An unknown entity is removed here. Otherwise it would stay at the front and block
            // the rest of the queue.
            default:
                UnityEngine.Debug.Log("Warning - Invalid entity for Gui: " + Game.mGuis[0].eEntity);
                Game.mGuis.RemoveAt(0);
                break;
        }

        // The form is made visible only when it is hidden, so the once-per-second call does not
        // show it again.
        if (theForm != null && Gui.GetVisible(theForm) == false)
        {
            Gui.SetVisible(theForm, true);
        }
    }

    //
    //static functions
    //
    public static List<TaskNode> LoadTasks(string inTextAsset)
    {
        //split inText into lines
        string[] theLines = inTextAsset.Split('\n');

        //parse each line
        List<TaskNode> theList = new List<TaskNode>();
        for (int i = 0; i < theLines.Length; i++)
        {
            // Trimming drops the trailing '\r' left by CRLF text and skips blank lines.
            theLines[i] = theLines[i].Trim();

            if (theLines[i].Length > 0)
            {
                TaskNode theTask = new TaskNode();
                theTask.Load(theLines[i]);
                theList.Add(theTask);
            }
        }

        return theList;
    }
    public static List<TaskNode> LoadTasks()
    {
        List<TaskNode> theList = new List<TaskNode>();

        foreach (TaskObject task in TaskDictionary.instance.dictionary)
        {
            if (task.onStart)
                theList.Add(task.ToNode());
        }

        return theList;
    }

    /// <summary>
    /// GreaterOrEqual is the only operator handled. Any other eWhenOp makes the task unavailable.
    /// For example, with 500 gold and nWhenValue 300 the task is available. A task with no
    /// eWhenType is always available.
    /// </summary>
    public static bool GetIsTaskAvailable(TaskNode inTask, int inTaskIndex)
    {
        if (inTask.eWhenType == eEntity.Unassigned)
            return true;

        //get comparison values
        int theLeft = GetEntityValue(inTask.eWhenType);
        int theRight = inTask.nWhenValue;

        //compare values
        switch (inTask.eWhenOp)
        {
            case TaskNode.eWhenCompare.GreaterOrEqual: return (theLeft >= theRight);
        }

        //if none of the cases fit, return false
        return false;
    }

    public static bool GetIsTaskResolved(TaskNode inTask, List<ActionNode> inActions)
    {
        //already resolved
        if (inTask.nProgress >= inTask.nQuantity)
        {
            return true;
        }

        // Progress is counted once per entry in the action list. With subtasks, every pass
        // re-checks all subtasks against the whole list, so once they are all resolved the parent
        // gains one progress per action. For example, with 3 actions and nQuantity 2, the parent
        // resolves on the second pass.
        for (int j = 0; j < inActions.Count; j++)
        {
            //if has subtasks
            if (inTask.mSubtasks != null && inTask.mSubtasks.Count > 0)
            {
                int theCount = 0;

                for (int i = 0; i < inTask.mSubtasks.Count; i++)
                {
                    if (GetIsTaskResolved(inTask.mSubtasks[i], inActions))
                        theCount++;
                }

                //we're complete
                if (theCount >= inTask.mSubtasks.Count)
                {
                    //count actions
                    inTask.nProgress++;

                    //resolved quest if we are looking for 1 something
                    //we need to check for this here!
                    if (inTask.nProgress >= inTask.nQuantity)
                    {
                        return true;
                    }
                }
            }
            //otherwise check our condition
            else
            {
                if (inTask.eVerb == inActions[j].eActionVerb && inTask.eEntity == inActions[j].eActionEntity)
                {
                    //count actions
                    inTask.nProgress++;

                    //resolved quest if we are looking for 1 something
                    //we need to check for this here!
                    if (inTask.nProgress >= inTask.nQuantity)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public static bool ProcessTask(TaskNode inTask)
    {
        if (inTask.sTaskName == "Build Tutorial 00")
        {
            if (BlockOutOnStart.theGO != null)
                GameObject.Destroy(BlockOutOnStart.theGO);
        }

        //process sub tasks
        if (inTask.mSubtasks != null && inTask.mSubtasks.Count > 0)
        {
            // Subtasks are processed before the parent's own verb, so their guis, rewards and
            // quests are queued ahead of the parent's.
            for (int i = 0; i < inTask.mSubtasks.Count; i++)
            {
                TaskManager.ProcessTask(inTask.mSubtasks[i]);
            }
        }

        switch (inTask.eVerb)
        {
            case eVerb.Show:
                if (inTask.eEntity == eEntity.Gui_Highlight)
                {
                    //if show tutorials is on we show tutorial
                    if (mInstance.ShowTutorials == true)
                    {
                        //store task in mHighlightNode
                        Game.mHighlightTask = inTask;
                        // The last argument is false only when nQuantity is exactly 1.
                        Gui.ShowHighlightForm(inTask.nTime, inTask.sString, inTask.nQuantity == 1 ? false : true);
                    }
                }
                else if (inTask.eEntity != eEntity.Unassigned && inTask.eEntity != eEntity.Gui_Icons)
                {
                    //add gui to list of guis to show
                    Game.mGuis.Add(inTask);
                }
                break;

            case eVerb.Reward:
                Game.mRewards.Add(inTask);
                break;

            case eVerb.Quest:
                FormQuest.nQuestIndex = Game.mQuests.Count;
                Game.mQuests.Add(inTask);
                break;

            case eVerb.Battle:
                Game.mBattles.Add(inTask);
                break;

            case eVerb.Explore:
                UnityEngine.Debug.Log("Completing Explore Task");
                break;

            case eVerb.StartRandom:
                QuestTracker.instance.RunQuests();
                break;
            default:
                break;
        }

        //we need to add one for eIcon
        if (inTask.sIcon != eTextureList.Unassigned)
            Game.mIcons.Add(inTask);

        return true;
    }

    public static void ProcessTaskComplete(TaskNode inTask)
    {
        //QuestTracker replaces a completed random quest
        inTask.completed = true;
        // Completion tasks go through ProcessTask, so they can queue more guis, rewards or quests,
        // each in its own chain.
        if (inTask.sComplete != null)
        {
            foreach (TaskNode completeTask in inTask.sComplete)
            {
                ProcessTask(completeTask);
            }
        }

    }

    public static void ProcessRewards()
    {
        //collect resource rewards
        for (int i = 0; i < Game.mRewards.Count; i++)
        {
            if (Game.mRewards[i].eVerb == eVerb.Reward)
            {
                switch (Game.mRewards[i].eEntity)
                {
                    case eEntity.Res_Aether: Economy.GiveAether(Game.mRewards[i].nQuantity, new Vector3(0, 4, 0)); break;
                    case eEntity.Res_Gold: Economy.GiveGold(Game.mRewards[i].nQuantity, new Vector3(0, 4, 0)); break;
                    case eEntity.Res_Energy: Economy.GiveEnergy(Game.mRewards[i].nQuantity, new Vector3(0, 4, 0)); break;
                    case eEntity.Res_Population: Economy.GivePopulation(Game.mRewards[i].nQuantity, new Vector3(0, 4, 0)); break;
                    case eEntity.Res_XP: Economy.GiveExp(Game.mRewards[i].nQuantity, new Vector3(0, 4, 0)); break;
                }
            }
            //Destruction of Units
            else if (Game.mRewards[i].eVerb == eVerb.Destroy)
            {
                // Destroy removes nQuantity units (the explore results merge repeats into it), and
                // nothing happens if no matching unit exists.
                RemoveUnits(Game.mRewards[i].eEntity, ref Game.mPaidArmy, Game.mRewards[i].nQuantity);
            }
            //Enlisting Units
            else if (Game.mRewards[i].eVerb == eVerb.Enlist)
            {
                AddUnits(Game.mRewards[i].eEntity, ref Game.mPaidArmy, Game.mRewards[i].nQuantity);
            }
        }
        // Every reward entry is consumed in a single pass. Entries with other verbs are dropped
        // without effect.
        Game.mRewards.Clear();
    }

    public static TaskNode GetGuiTask(eEntity inGuiEntity)
    {
        //find gui task of type
        for (int i = 0; i < Game.mGuis.Count; i++)
        {
            if (Game.mGuis[i].eEntity == inGuiEntity)
            {
                return Game.mGuis[i];
            }
        }

        return null;
    }

    //
    //functions for managing lists of units
    //
    public static bool EnlistUnitsToTask(eEntity inEntity, ref List<eEntity> inUnitGroup, ref TaskNode inNode, int inCount)
    {
        //guard against empty
        if (inCount == 0)
            return false;

        //enlist units from type
        if (inNode.mUnits == null)
            inNode.mUnits = new List<eEntity>();
        int nCount = 0;
        // Each outer pass moves the first matching unit from the group into the node. Units
        // already moved stay moved even when too few matches exist. For example, asking for 3 with
        // 2 matches moves 2 and returns false.
        for (int i = 0; i < inCount; i++)
        {
            for (int j = 0; j < inUnitGroup.Count; j++)
            {
                if (inUnitGroup[j] == inEntity)
                {
                    inNode.mUnits.Add(inUnitGroup[j]);
                    inUnitGroup.RemoveAt(j);
                    nCount++;
                    break;
                }
            }
        }

        //return true if all request units are removed
        return nCount == inCount;
    }

    public static bool RemoveUnits(eEntity inEntity, ref List<eEntity> inUnitGroup, int inCount)
    {
        //Removing units
        int nCount = 0;
        // Same rule as enlisting: one matching unit per pass, a partial removal is kept, and the
        // return value is false when fewer than inCount were found.
        for (int i = 0; i < inCount; i++)
        {
            for (int j = 0; j < inUnitGroup.Count; j++)
            {
                if (inUnitGroup[j] == inEntity)
                {
                    inUnitGroup.RemoveAt(j);
                    nCount++;
                    break;
                }
            }
        }

        //return true if all request units are removed
        return nCount == inCount;
    }

    public static void AddUnits(eEntity inEntity, ref List<eEntity> inUnitGroup, int inCount)
    {
        //used for rewards.
        for (int i = 0; i < inCount; i++)
        {
            inUnitGroup.Add(inEntity);
        }
    }



    public static bool CompleteGuiTask(eEntity inGuiEntity)
    {
        //Highlight form requires special treatment, since it lives in root and does not code out
        if (inGuiEntity != eEntity.Gui_Highlight && Gui.GetVisible(Gui.Forms[18]) == true)
        {
            Gui.SetVisible(Gui.Forms[18], false);

            //process completion - save gui task until we close the form
            if (Game.mHighlightTask != null)
            {
                // mHighlightTask is cleared before its completion tasks run, so a completion that
                // sets a new highlight task is not wiped out.
                TaskNode theCompleteTask = Game.mHighlightTask;
                Game.mHighlightTask = null;
                TaskManager.ProcessTaskComplete(theCompleteTask);
            }
        }
        //special case for calling highlight managed forms
        else if (inGuiEntity == eEntity.Gui_Highlight
            && Gui.GetVisible(Gui.Forms[18]) == true
            && Game.mHighlightTask != null)
        {
            TaskNode theCompleteTask = Game.mHighlightTask;
            Game.mHighlightTask = null;
            TaskManager.ProcessTaskComplete(theCompleteTask);
        }

        //complete the matching gui task
        for (int j = 0; j < Game.mGuis.Count; j++)
        {
            // Only the first matching gui entry is completed and removed. Duplicates of the same
            // entity wait for later calls.
            if (Game.mGuis[j].eEntity == inGuiEntity)
            {
                //process completion
                TaskManager.ProcessTaskComplete(Game.mGuis[j]);

                //remove gui 
                Game.mGuis.RemoveAt(j);

                return true;
            }
        }

        return false;
    }

    public static int GetEntityValue(eEntity inEntity)
    {
        switch (inEntity)
        {
            case eEntity.Res_Aether: return Economy.nAether;
            case eEntity.Res_Gold: return Economy.nGold;
            case eEntity.Res_Energy: return Economy.nEnergy;
            // Res_XP compares against the player's level, not the XP total.
            case eEntity.Res_XP: return Game.mLevelingData.nLevel;
            case eEntity.Res_Population: return Economy.nPopulation;
            // Entities not listed here read as 0, so a GreaterOrEqual condition on them holds only
            // for values of 0 or below.
            default: return 0;
        }
    }

    public static void GetServerTime(MonoBehaviour inMonoBehaviour, WWWEvent inEvent)
    {
        inMonoBehaviour.StartCoroutine(WWWGetServerTime(inEvent));
    }

    public static void GetServerGames(MonoBehaviour inMonoBehaviour, WWWEvent inEvent)
    {
        inMonoBehaviour.StartCoroutine(WWWGetServerGames(inEvent));
    }

    public static IEnumerator WWWGetServerTime(WWWEvent inEvent)
    {
        WWW theTimeWWW = new WWW(Game.sServerURL + "GetTime.php");
        yield return theTimeWWW;

        // Only a reply of 1 to 12 characters is parsed. Int32.Parse still throws on text that is
        // not a number or is out of int range.
        if (theTimeWWW.text.Length > 0 && theTimeWWW.text.Length <= 12)
        {
            Game.nServerTime = Int32.Parse(theTimeWWW.text);
        }

        if (inEvent != null)
            inEvent(theTimeWWW);
    }

    public static IEnumerator WWWGetServerGames(WWWEvent inEvent)
    {
        //form data
        WWWForm theWWWForm = new WWWForm();
        theWWWForm.AddField("uuid", SaveManager.GetUUID());
        theWWWForm.AddField("provider", "mobile");

        //send request
        WWW theWWW = new WWW(Game.sServerURL + "GetGames.php", theWWWForm);
        yield return theWWW;

        //parse result
        Game.mGameIDs.Clear();
        System.Object theJSONObject = MiniJSON.JsonDecode(theWWW.text);

        //organize result
        if (theJSONObject != null && theJSONObject.GetType() == typeof(ArrayList))
        {
            ArrayList theAlist = (ArrayList)theJSONObject;

            for (int i = 0; i < theAlist.Count; i++)
            {
                // Every array entry must be an object with GameID, CityName and TimeSince. A
                // missing key or a non-numeric value throws and ends the coroutine before inEvent
                // is called.
                Hashtable theHash = (Hashtable)theAlist[i];

                int theGameID = Int32.Parse(theHash["GameID"].ToString());
                string theCityName = theHash["CityName"].ToString();
                int theSecondsAgo = Int32.Parse(theHash["TimeSince"].ToString());

                Game.mGameIDs.Add(new GameID(theGameID, theCityName, theSecondsAgo));
            }
        }

        Debug.Log("Found " + Game.mGameIDs.Count + " GameSave(s)");

        //select latest
        if (Game.nServerGameID == 0 && Game.mGameIDs.Count > 0)
            Game.nServerGameID = Game.mGameIDs[0].nGameID;

        if (inEvent != null)
            inEvent(theWWW);
    }
}
