/*
 * Shows and hides the dimmer squares over locked terrain sectors, and builds the tap menus for
 * combat buildings. TerrainMaster divides tile coordinates by 4 to reach a 6 by 6 array of dimmer
 * transforms, one per 4 by 4 block of tiles. Unlock and Lock toggle a dimmer's renderer and keep a
 * count of how many sectors are still locked. WarBuildingActions.Handle stores the tapped building
 * in a static field and opens a popup whose entries call Production, Research, PickProduction or
 * ResearchWar. All of those read that field, so they only work after Handle has run. DoOnFinish
 * applies a finished unit or research and then clears the building's task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TerrainMaster : MonoBehaviour
{
    /// <summary>
    /// Dimmer transforms indexed by sector column and row. Init fills the array and Unlock and Lock
    /// read it, so Init must run first or they hit null entries.
    /// </summary>
    public static Transform[,] TheChildz = new Transform[6, 6];

    /// <summary>
    /// Set to 6 * 6 = 36 by Init at each city start, one for each sector. Unlock decrements it and
    /// Lock restores it.
    /// </summary>
    public static int nUnlocksRemaining = 36;

    public static void Init()
    {
        // x and y hold the sector cell that the current child maps to.
        int x = -1;
        int y = -1;
        nUnlocksRemaining = 36;
        // GetComponentsInChildren also returns GridDimmer's own transform at index 0, which is why
        // the loop starts at 1.
        Transform[] gridGO = GameObject.Find("GridDimmer").GetComponentsInChildren<Transform>();
        for (int i = 1; i < gridGO.Length; i++)
        {
            // The offset of 100 and the step of 40 turn a local position into a cell index. For
            // example, x = -80 gives (20 / 40) = 0.5, which truncates to 0, and x = 100 gives 5.
            // Only positions from -100 up to just under 140 land inside the 6 by 6 array.
            x = (int)((gridGO[i].localPosition.x + 100f) / 40f);
            y = (int)((gridGO[i].localPosition.z + 100f) / 40f);
            TheChildz[x, y] = gridGO[i];
        }
    }

    private static void SwitchMatOfAllItemsInSector(int theX, int theY)
    {
        // The integer division rounds a tile down to the first tile of its sector. For example,
        // theX = 10 gives 4 * 2 = 8, so tiles 8 to 11 are covered.
        int startingX = 4 * (theX / 4);
        int startingY = 4 * (theY / 4);
        for (int x = startingX; x < startingX + 4; x++)
        {
            for (int y = startingY; y < startingY + 4; y++)
            {
                GameObject someGO;
                // The assignment inside the condition relies on Unity's Object-to-bool conversion,
                // so empty or destroyed tile objects are skipped.
                if ((someGO = GridMaster.theGrid[x, y].theChildGO))
                {
                    someGO.GetComponent<Renderer>().material = GridMaster.theAtlases[0];
                }

            }
        }
    }

    /// <summary>
    /// x and y are tile coordinates. x / 4 and y / 4 pick the sector's dimmer.
    /// </summary>
    public static void Unlock(int x, int y)
    {
        // The counter drops only if the dimmer was still visible, so unlocking an open sector
        // twice does not count twice.
        if (TheChildz[x / 4, y / 4].GetComponent<MeshRenderer>().enabled == true)
        {
            nUnlocksRemaining--;
            SwitchMatOfAllItemsInSector(x, y);
        }
        TheChildz[x / 4, y / 4].GetComponent<MeshRenderer>().enabled = false;
        // This runs on every Unlock once the count reaches zero, so the achievement check can fire
        // again on later calls.
        if (nUnlocksRemaining <= 0)
        {
            Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.Trumped).CheckStatus();
        }
    }
    /// <summary>
    /// Re-shows the dimmer and counts an open sector as locked again. The tile materials are not
    /// changed back.
    /// </summary>
    public static void Lock(int x, int y)
    {
        // The counter only goes back up if the sector had been unlocked, which keeps it between 0
        // and 36 when Lock and Unlock are paired.
        if (TheChildz[x / 4, y / 4].GetComponent<MeshRenderer>().enabled == false)
        {
            nUnlocksRemaining++;
        }
        TheChildz[x / 4, y / 4].GetComponent<MeshRenderer>().enabled = true;
    }
    /// <summary>
    /// Returns the four corners of a half-unit cell, in the order low-left, low-right, high-left,
    /// high-right. For example, x = 1, y = 0 gives (0.5,0), (1,0), (0.5,0.5), (1,0.5).
    /// </summary>
    private static Vector2[] GetTheArray(int x, int y)
    {
        Vector2[] theArray = new Vector2[4];
        theArray[0] = new Vector2(x * 0.5f, y * 0.5f);
        theArray[1] = new Vector2((x + 1) * 0.5f, y * 0.5f);
        theArray[2] = new Vector2(x * 0.5f, (y + 1) * 0.5f);
        theArray[3] = new Vector2((x + 1) * 0.5f, (y + 1) * 0.5f);
        return theArray;
    }
}
public static class WarBuildingActions
{
    /// <summary>
    /// Set by Handle and by no other method here. Production, Research, PickProduction and
    /// ResearchWar all act on whatever building Handle last stored.
    /// </summary>
    public static WarBuildingClass theBuildingClass;
    /// <summary>
    /// x and y are the tapped tile. built is false while the building is still under construction,
    /// and then only the construction popup is shown.
    /// </summary>
    public static void Handle(int x, int y, bool built)
    {
        theBuildingClass = (WarBuildingClass)GridMaster.theGrid[x, y].theTileData.theUnitClass;
        eEntity[] productionList;
        // Coalition members and non-members train from different lists. Production repeats this
        // same choice.
        if (Game.bIsMemberOfCoalition)
        {
            productionList = theBuildingClass.eProductionListCo;
        }
        else
        {
            productionList = theBuildingClass.eProductionListUn;
        }

        if (built)
        {
            GridMaster.PlaySoundForBuilding(GridMaster.theGrid[x, y].theTileData.theUnitClass.theEntity);
            if (theBuildingClass.bWaitingForAction)
            {
                if (theBuildingClass.eDoingThisNow == eEntity.None)
                {
                    int production = 0;
                    if (productionList.Length > 0)
                    {
                        production = 1;
                    }
                    // Entries are laid out in this order: optional production, Move, optional
                    // Upgrade, Delete, optional Research. For example, a building with three
                    // trainable units, upgradable at level 2 and with research gives 1 + 2 + 1 + 1
                    // = 5 entries, at Production 0, Move 1, Upgrade 2, Delete 3, Research 4.
                    int nTaskGroup0Count = 2 + production;        //two for Move and Delete
                    if (theBuildingClass.bUpgradable && theBuildingClass.level < 5) { nTaskGroup0Count++; }
                    if (theBuildingClass.eAvailableUpgrades.Length > 0) { nTaskGroup0Count++; }

                    TaskNode[] taskNodes = new TaskNode[nTaskGroup0Count];
                    // Events are added in the same order as the nodes, because each popup entry is
                    // paired with the event at its index.
                    List<Gui.TaskEvent> events = new List<Gui.TaskEvent>();

                    if (production == 1)
                    {
                        // With several trainable units the entry opens a submenu. With exactly
                        // one, the entry trains that unit directly.
                        if (productionList.Length > 1)
                        {
                            taskNodes[0] = new TaskNode();
                            taskNodes[0].sString = "Production";
                            taskNodes[0].sPic = eTextureList.UnitProduction;
                            taskNodes[0].eEntity = eEntity.Gui_Unknown;
                            events.Add(Production);
                        }
                        else
                        {
                            taskNodes[0] = new TaskNode();
                            taskNodes[0].eEntity = productionList[0];
                            taskNodes[0].sString = Entity.GetKeyByValue(taskNodes[0].eEntity);
                            taskNodes[0].nProgress = 1;
                            // The cost shown is read from the unit prefab's UnitBaseClass.
                            taskNodes[0].nQuantity = ((GameObject)Resources.Load(GridMaster.GetResPath(taskNodes[0].eEntity))).GetComponent<UnitBaseClass>().resourceCost;
                            // Returning here shows no popup at all.
                            if (taskNodes[0].eEntity == eEntity.None)
                            {
                                Debug.LogWarning("Warning - The Entity is None");
                                return;
                            }
                            taskNodes[0].sPic = Entity.DictionaryIcons[taskNodes[0].eEntity];
                            events.Add(Decide(taskNodes[0].eEntity));
                        }
                    }
                    // Move lands at index 0 when there is no production entry and at index 1 when
                    // there is one.
                    taskNodes[production] = new TaskNode();
                    taskNodes[production].sString = "Move";
                    taskNodes[production].sPic = eTextureList.Move;
                    taskNodes[production].eEntity = eEntity.Gui_Unknown;
                    events.Add(new Gui.TaskEvent(GridMaster.Move));
                    int onUp = production + 1;   //one for Move
                    if (theBuildingClass.bUpgradable && theBuildingClass.level < 5)
                    {
                        taskNodes[onUp] = new TaskNode();
                        taskNodes[onUp].sString = "Upgrade";
                        // The price of the next level comes from the prefab of the entity that
                        // follows this one in the enum.
                        taskNodes[onUp].nQuantity = ((GameObject)Resources.Load(GridMaster.GetResPath(theBuildingClass.theEntity + 1))).GetComponent<BuildingClass>().resourceCost;
                        taskNodes[onUp].nProgress = 0;
                        taskNodes[onUp].sPic = eTextureList.Upgrade;
                        taskNodes[onUp].eEntity = eEntity.Gui_Unknown;

                        events.Add(new Gui.TaskEvent(GridMaster.LevelBuild));
                        onUp++;
                    }
                    taskNodes[onUp] = new TaskNode();
                    taskNodes[onUp].sString = "Delete";
                    taskNodes[onUp].sPic = eTextureList.Delete;
                    taskNodes[onUp].eEntity = eEntity.Gui_Unknown;
                    events.Add(new Gui.TaskEvent(GridMaster.Destroy));
                    onUp++;
                    if (theBuildingClass.eAvailableUpgrades.Length > 0)
                    {
                        taskNodes[onUp] = new TaskNode();
                        taskNodes[onUp].sString = "Research";
                        taskNodes[onUp].sPic = eTextureList.Research;
                        taskNodes[onUp].eEntity = eEntity.Gui_Unknown;
                        events.Add(new Gui.TaskEvent(Research));
                    }

                    // The trailing 0 is passed where the other popups pass the time left.
                    Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskNodes, events.ToArray(), "Which unit do\nyou want to train?", Entity.GetKeyByValue(theBuildingClass.theEntity), 0);
                }
                else
                {
                    // A building waiting for action with a task still set spends one energy. Its
                    // alert marker is removed and its task is cleared, so the next tap shows the
                    // full menu.
                    Economy.nEnergy--;
                    UnityEngine.Object.Destroy(GridMaster.theGrid[x, y].alertGameObject);
                    theBuildingClass.eDoingThisNow = eEntity.None;
                }
            }
            else
            {
                // Here the building is busy. The index starts at 1 because Okay takes slot 0, and
                // the layout is Okay, Move, optional Upgrade, Hurry, Delete.
                int nTaskGroup1Count = 1;
                int groupAmount = 4;                         //"Okay", "Move", "Hurry", "Delete"
                if (theBuildingClass.bUpgradable && theBuildingClass.level < 5)
                {
                    groupAmount = 5;
                }                           
                List<Gui.TaskEvent> bEvents = new List<Gui.TaskEvent>();


                // The array holds 4 entries, or 5 with Upgrade, which matches how many slots are
                // filled below.
                TaskNode[] taskNodes = new TaskNode[groupAmount];
                taskNodes[0] = new TaskNode();
                taskNodes[0].sString = "Okay";
                taskNodes[0].sPic = eTextureList.OK;
                bEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));

                taskNodes[nTaskGroup1Count] = new TaskNode();
                taskNodes[nTaskGroup1Count].sString = "Move";
                taskNodes[nTaskGroup1Count].sPic = eTextureList.Move;
                taskNodes[nTaskGroup1Count].eEntity = eEntity.Gui_Unknown;
                bEvents.Add(new Gui.TaskEvent(GridMaster.Move));
                nTaskGroup1Count++;

                if (theBuildingClass.bUpgradable && theBuildingClass.level < 5)
                {
                    taskNodes[nTaskGroup1Count] = new TaskNode();
                    taskNodes[nTaskGroup1Count].sString = "Upgrade";
                    taskNodes[nTaskGroup1Count].nQuantity = ((GameObject)Resources.Load(GridMaster.GetResPath(theBuildingClass.theEntity + 1))).GetComponent<BuildingClass>().resourceCost;
                    taskNodes[nTaskGroup1Count].nProgress = 0;
                    taskNodes[nTaskGroup1Count].sPic = eTextureList.Upgrade;
                    taskNodes[nTaskGroup1Count].eEntity = eEntity.Gui_Unknown;

                    bEvents.Add(new Gui.TaskEvent(GridMaster.LevelBuild));
                    nTaskGroup1Count++;
                }

                taskNodes[nTaskGroup1Count] = new TaskNode();
                taskNodes[nTaskGroup1Count].sString = "Hurry Progress";
                // The cost to hurry comes from Economy.HurryResCheck for this building.
                taskNodes[nTaskGroup1Count].nQuantity = Economy.HurryResCheck(theBuildingClass, true);
                // Tasks whose entity value is 300 or higher show a progress of 0. Lower values
                // show 1.
                if ((int)theBuildingClass.eDoingThisNow >= 300)
                {
                    taskNodes[nTaskGroup1Count].nProgress = 0;
                }
                else
                {
                    taskNodes[nTaskGroup1Count].nProgress = 1;
                }
                taskNodes[nTaskGroup1Count].sPic = eTextureList.Hurry;
                bEvents.Add(new Gui.TaskEvent(GridMaster.HurryProgress));
                nTaskGroup1Count++;

                taskNodes[nTaskGroup1Count] = new TaskNode();
                taskNodes[nTaskGroup1Count].sString = "Delete";
                taskNodes[nTaskGroup1Count].sPic = eTextureList.Delete;
                taskNodes[nTaskGroup1Count].eEntity = eEntity.Gui_Unknown;
                bEvents.Add(new Gui.TaskEvent(GridMaster.Destroy));
                nTaskGroup1Count++;

                // The last argument is the time left, nActionComplete minus the server time, and
                // it fills the {0} in the message.
                Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskNodes, bEvents.ToArray(), "The unit is not\ndone training. {0} left.", Entity.GetKeyByValue(theBuildingClass.theEntity), theBuildingClass.nActionComplete - Game.nServerTime);
            }
        }
        else
        {
            Sound.PlaySound(Sound.eSoundID.eConstruction);
            // A building under construction offers only Okay and Hurry Building. Events 0 and 1
            // line up with these two nodes.
            TaskNode[] taskNodes = new TaskNode[2];

            taskNodes[0] = new TaskNode();
            taskNodes[0].sString = "Okay";
            taskNodes[0].sPic = eTextureList.OK;

            taskNodes[1] = new TaskNode();
            taskNodes[1].sString = "Hurry Building";
            taskNodes[1].nQuantity = Economy.HurryResCheck(theBuildingClass, true);
            taskNodes[1].nProgress = 1;
            taskNodes[1].sPic = eTextureList.Hurry;
            List<Gui.TaskEvent> bEvents = new List<Gui.TaskEvent>();
            bEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));
            bEvents.Add(new Gui.TaskEvent(GridMaster.HurryProgress));
            Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskNodes, bEvents.ToArray(), "This building is still under\nconstruction. {0} left.", Entity.GetKeyByValue(theBuildingClass.theEntity), theBuildingClass.nActionComplete - Game.nServerTime);
        }
    }
    /// <summary>
    /// Opened from the Production entry. It hides form 17 and then lists every unit in the
    /// building's active production list.
    /// </summary>
    public static void Production(TaskNode theNode)
    {
        Gui.SetVisible(Gui.Forms[17], false);
        eEntity[] productionList;
        if (Game.bIsMemberOfCoalition)
        {
            productionList = theBuildingClass.eProductionListCo;
        }
        else
        {
            productionList = theBuildingClass.eProductionListUn;
        }
        int nProduction = productionList.Length;
        int nTaskAmount = nProduction;
        TaskNode[] taskNodes = new TaskNode[nTaskAmount];
        List<Gui.TaskEvent> events = new List<Gui.TaskEvent>();

        for (int i = 0; i < nProduction; i++)
        {
            taskNodes[i] = new TaskNode();
            taskNodes[i].eEntity = productionList[i];
            // The prefab is loaded for its BattleUnit build time, which is shown under the unit's
            // name, and loaded again below for its cost.
            BattleUnit bUnit = ((GameObject)Resources.Load(GridMaster.GetResPath(taskNodes[i].eEntity))).GetComponent<BattleUnit>();
            taskNodes[i].sString = Entity.GetKeyByValue(taskNodes[i].eEntity) + "\n" + CivBuildingActions.GetFormattedTime(bUnit.nBuildTime);
            taskNodes[i].nProgress = 1;
            taskNodes[i].nQuantity = ((GameObject)Resources.Load(GridMaster.GetResPath(taskNodes[i].eEntity))).GetComponent<UnitBaseClass>().resourceCost;
            // A None entry stops the whole menu, even after earlier entries were built.
            if (taskNodes[i].eEntity == eEntity.None)
            {
                Debug.LogWarning("Warning - The Entity is None");
                return;
            }
            taskNodes[i].sPic = Entity.DictionaryIcons[taskNodes[i].eEntity];
            events.Add(Decide(taskNodes[i].eEntity));
        }
        Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskNodes, events.ToArray(), "Available Production\n", Entity.GetKeyByValue(theBuildingClass.theEntity), 0);
    }
    /// <summary>
    /// Lists each upgrade the stored building offers, plus a final Okay entry, so the array has one
    /// more slot than there are upgrades.
    /// </summary>
    public static void Research(TaskNode theNode)
    {
        Gui.SetVisible(Gui.Forms[17], false);
        int nUpgradesAvailable = theBuildingClass.eAvailableUpgrades.Length;
        int nTaskAmount = 1 + nUpgradesAvailable;
        TaskNode[] taskNodes = new TaskNode[nTaskAmount];
        List<Gui.TaskEvent> events = new List<Gui.TaskEvent>();

        for (int i = 0; i < nUpgradesAvailable; i++)
        {
            taskNodes[i] = new TaskNode();
            taskNodes[i].eEntity = theBuildingClass.eAvailableUpgrades[i];
            // The enum value minus 305 is used as the index into Economy.theUpgrades.
            int eUpgrade = (int)taskNodes[i].eEntity - 305;
            if (taskNodes[i].eEntity == eEntity.None)
            {
                Debug.LogWarning("Warning - The Entity is None");
                return;
            }
            int upgradeValue = -1;
            // Upgrades whose index is past the end of theUpgrades keep upgradeValue at -1, and are
            // then treated as combat boosts.
            if (eUpgrade < Economy.theUpgrades.Length)
            {
                upgradeValue = Economy.theUpgrades[eUpgrade];
            }
            // An upgrade counts as researched when its level is above 2, or when it is a boost
            // whose flag at enum value minus 316 is set. Because of short-circuiting,
            // bCombatBoosts is only read when upgradeValue is -1.
            if (upgradeValue > 2 || (upgradeValue == -1 && Unlocks.bCombatBoosts[((int)taskNodes[i].eEntity) - 316] == true))
            {
                taskNodes[i].sString = "Researched";
                events.Add(new Gui.TaskEvent(GridMaster.DoNothing));
            }
            else if (!Economy.TechUnlocked(taskNodes[i].eEntity, theBuildingClass.level))
            {
                taskNodes[i].sString = "Not unlocked yet";
                events.Add(new Gui.TaskEvent(GridMaster.DoNothing));
            }
            else if (Economy.aCurrentlyResearchingTechs.Contains(taskNodes[i].eEntity))
            {
                taskNodes[i].sString = "Research\nin progress.";
                events.Add(new Gui.TaskEvent(GridMaster.DoNothing));
            }
            else
            {
                // Only entries that can be bought get a live event and a cost. The other branches
                // are bound to DoNothing.
                events.Add(Decide(taskNodes[i].eEntity));
                if (upgradeValue >= 0)
                {
                    // The label shows the level being bought. For example, upgradeValue 1 shows
                    // "Level 2".
                    taskNodes[i].sString = Entity.GetKeyByValue(taskNodes[i].eEntity) + "\nLevel " + (upgradeValue + 1);
                }
                else
                {
                    taskNodes[i].sString = Entity.GetKeyByValue(taskNodes[i].eEntity);
                }
                taskNodes[i].nQuantity = Economy.GetTechCosts(taskNodes[i].eEntity, true);
            }
            taskNodes[i].sPic = Entity.DictionaryIcons[taskNodes[i].eEntity];
            taskNodes[i].nProgress = 0;
        }
        // Okay fills the last slot, after all the upgrade entries.
        taskNodes[nTaskAmount - 1] = new TaskNode();
        taskNodes[nTaskAmount - 1].sString = "Okay";
        taskNodes[nTaskAmount - 1].sPic = eTextureList.OK;
        events.Add(new Gui.TaskEvent(GridMaster.DoNothing));

        Gui.ShowContextualPopup(WorldNavControls.vMouseOld, taskNodes, events.ToArray(), "Available research:", Entity.GetKeyByValue(theBuildingClass.theEntity), 0);
    }
    /// <summary>
    /// Starts training the chosen unit if Economy.BuildAllowed agrees. Otherwise it only closes the
    /// popup.
    /// </summary>
    public static void PickProduction(TaskNode theNode)
    {
        Gui.SetVisible(Gui.Forms[17], false);
        if (Economy.BuildAllowed(theNode.eEntity, false))
        {
            theBuildingClass.eDoingThisNow = theNode.eEntity;
            // The finish time is the server time plus the unit prefab's nBuildTime.
            theBuildingClass.nActionComplete = Game.nServerTime + GetTheTime(theNode.eEntity);
            theBuildingClass.bWaitingForAction = false;
            // The popup event carries no tile, so the alert is removed from the tile at
            // GridMaster.lastClick.
            UnityEngine.Object.Destroy(GridMaster.theGrid[(int)GridMaster.lastClick.x, (int)GridMaster.lastClick.y].alertGameObject);
        }
    }
    /// <summary>
    /// Handles a building whose task has ended. Entity values 150 to 163 are also added to
    /// Game.mPaidArmy.
    /// </summary>
    public static void SetInactive(int x, int y)
    {
        BuildingClass theBuildingClass = (BuildingClass)GridMaster.theGrid[x, y].theTileData.theUnitClass;
        SetInactiveIcon(x, y);
        if ((int)theBuildingClass.eDoingThisNow >= 150 && (int)theBuildingClass.eDoingThisNow < 164)
        {
            Game.mPaidArmy.Add(theBuildingClass.eDoingThisNow);
        }

        // This must run before eDoingThisNow is reset below, or it would record None.
        Game.AddAction(eVerb.Create, theBuildingClass.eDoingThisNow);
        //experience
        Economy.GiveExp(1, GridMaster.GetPos(x, y));
        theBuildingClass.eDoingThisNow = eEntity.None;
    }
    public static void SetInactiveIcon(int x, int y)
    {
        CivBuildingActions.SetInactiveIcon(x, y, false);
    }
    /// <summary>
    /// Divides each component separately. For example, (4,6,8) / (2,3,4) gives (2,2,2). A zero
    /// component gives infinity or NaN under float rules.
    /// </summary>
    public static Vector3 Divide(Vector3 one, Vector3 two)
    {
        return new Vector3(one.x / two.x, one.y / two.y, one.z / two.z);
    }
    /// <summary>
    /// Both ends of the range are included.
    /// </summary>
    public static bool IsGlobalUpgrade(eEntity theEnt)
    {
        bool value = false;
        if (theEnt >= eEntity.Res_FireR && theEnt <= eEntity.Res_DiscM)
        {
            value = true;
        }

        return value;
    }
    /// <summary>
    /// Applies the finished task of the war building at x, y and then passes it to SetInactive,
    /// which also records a Create action and clears the task.
    /// </summary>
    public static void DoOnFinish(int x, int y)
    {
        WarBuildingClass theBuildingClass = (WarBuildingClass)GridMaster.theGrid[x, y].theTileData.theUnitClass;
        // A Finish action is recorded only for a real task.
        if (theBuildingClass.eDoingThisNow != eEntity.None)
        {
            Game.AddAction(eVerb.Finish, theBuildingClass.eDoingThisNow);
        }

        if (IsGlobalUpgrade(theBuildingClass.eDoingThisNow))
        {


            // Upgrades before Res_StrikeR raise a level in theUpgrades. Those from Res_StrikeR on
            // set a one-off boost flag.
            if (theBuildingClass.eDoingThisNow < eEntity.Res_StrikeR)
            {
                //Achievement "Harder Better"
                if (Economy.theUpgrades[theBuildingClass.eDoingThisNow - eEntity.Res_FireR] == 2)
                {
                    // Checked while the level is still 2, so it fires on the step to level 3, the
                    // last one Research offers.
                    Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.HarderBetter).CheckStatus();
                }
                Economy.theUpgrades[theBuildingClass.eDoingThisNow - eEntity.Res_FireR]++;
            }
            else
            {
                // Once set, this flag makes Research list the boost as researched.
                Unlocks.bCombatBoosts[theBuildingClass.eDoingThisNow - eEntity.Res_StrikeR] = true;
            }
            // Removing the entry lets Research offer this tech again, if it is not yet maxed.
            Economy.aCurrentlyResearchingTechs.Remove(theBuildingClass.eDoingThisNow);

        }
        else
        {
            //Achievement "Lead Zeppelin"
            //Achievement "Not this time, David"
            if (theBuildingClass.eDoingThisNow == eEntity.Unit_IronVanguard)
            {
                Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.LeadZepplin).CheckStatus();
            }
            else if (theBuildingClass.eDoingThisNow == eEntity.Unit_Goliath)
            {
                Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.NotThisTimeDavid).CheckStatus();
            }
            //Achievement "Training Day"
            Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.TrainingDay).CheckStatus();
        }
        // For a finished unit this adds a Create action after the Finish action above.
        SetInactive(x,y);
    }
    private static void DoOnHarvest()
    {

    }
    /// <summary>
    /// Records a Finish action for the entity on the tile and resets its icon.
    /// </summary>
    public static void DoOnBuild(int x, int y)
    {
        eEntity toAdd = (GridMaster.theGrid[x, y].theTileData.theUnitClass).theEntity;
        Game.AddAction(eVerb.Finish, toAdd);
        SetInactiveIcon(x, y);
    }
    /// <summary>
    /// Returns the unit prefab's nBuildTime, which is added directly to Game.nServerTime.
    /// </summary>
    private static int GetTheTime(eEntity theEnt)
    {
        UnitBaseClass someStats = ((GameObject)Resources.Load(GridMaster.GetResPath(theEnt))).GetComponent<UnitBaseClass>();
        return someStats.nBuildTime;
    }
    /// <summary>
    /// Starts a research if Economy.CheckTechCosts passes. The building stops waiting, its "icon"
    /// child is removed, and it finishes after a fixed 28800 time units.
    /// </summary>
    public static void ResearchWar(TaskNode theNode)
    {
        Gui.SetVisible(Gui.Forms[17], false);
        if (Economy.CheckTechCosts(theNode.eEntity))
        {
            // The building can have no icon child, so the null check keeps Destroy from being
            // called on a missing child.
            Transform anyIcon = theBuildingClass.transform.FindChild("icon");
            if (anyIcon != null)
            {
                UnityEngine.Object.Destroy(anyIcon.gameObject);
            }

            theBuildingClass.bWaitingForAction = false;
            theBuildingClass.eDoingThisNow = theNode.eEntity;
            theBuildingClass.nActionComplete = Game.nServerTime + 60 * 60 * 8;            //8 hours
        }
    }
    /// <summary>
    /// Chooses the handler for a bought entry: ResearchWar for entities in the global upgrade
    /// range, PickProduction for everything else.
    /// </summary>
    private static Gui.TaskEvent Decide(eEntity theEnt)
    {
        if (IsGlobalUpgrade(theEnt))
        {
            return new Gui.TaskEvent(ResearchWar);
        }
        else
        {
            return new Gui.TaskEvent(PickProduction);
        }
    }
}
