/*
 * Holds the 24 by 24 base-building board as a static grid of cells and runs placement, moving,
 * removal, upgrading and tree layout on it. SetUpGridMaster must run first: it allocates theGrid,
 * loads the per-map table of blocked cells and unlocks the central blocks before any lookup. Input
 * reaches the grid through PerformOperationOnGrid, the GUI callbacks and MoveOrBuildSnap, which
 * lead into Build, Destroy, Copy and Interact. These keep Economy's unique-building list and
 * per-entity registry in step with what stands on the board. Shared static state such as
 * lastClick, the move selection and the faded-neighbour slots carries a choice from one callback
 * to the next.
 */
using UnityEngine;
using System.Collections;

public static class GridMaster
{
    /// <summary>
    /// Indexed [x, y] with x in 0..width-1 and y in 0..height-1; a 2x2 object is anchored at its
    /// lowest x and y and is also written into the cells at +1 on each axis.
    /// </summary>
    public static Grid[,] theGrid;

    /// <summary>
    /// Resource paths for the four atlas materials; SetUpGridMaster loads only the first, into
    /// theAtlases[0].
    /// </summary>
    public static string[] THEATLASPATHS = new string[4] { "Atlases/Building Atlas", "Atlases/BattleAtlas1", "Atlases/BattleAtlas2", "Atlases/BattleAtlas3" };
    /// <summary>
    /// World size of one grid cell, also used to size the theHouse child in ConfigureTransform.
    /// </summary>
    public static float fScaleZor = 14.95f;
    private static float fUnitModScale = 1.45f;
    /// <summary>
    /// These take fScaleZor's value once when the class initialises, so changing fScaleZor later
    /// alters model sizes in ConfigureTransform but not the cell spacing in GetPos.
    /// </summary>
    private static float fYmod = fScaleZor;
    private static float fXmod = fScaleZor;

    /// <summary>
    /// Index into the map database's GridSpotAllow list, choosing which cells are blocked.
    /// </summary>
    public static int curMap = 3;
    /// <summary>
    /// One flag per block of 4x4 cells (24 / 6 = 4), read by CheckExpansions and set by Expand.
    /// </summary>
    public static bool[,] bUnLocked = new bool[6, 6];
    /// <summary>
    /// Copy of atlas 0 given to objects restored from a save onto locked ground.
    /// </summary>
    public static Material theBotBuildMaterial;
    /// <summary>
    /// Indexed by a unit's idleAtlasNum when UndoAlpha restores a faded model.
    /// </summary>
    public static Material[] theAtlases = new Material[4];

    /// <summary>
    /// Cell of the last Interact; the destroy, move, hurry and upgrade callbacks act on this cell.
    /// </summary>
    public static Vector2 lastClick = new Vector2();

    public static ArrayList theList = new ArrayList();

    /// <summary>
    /// Board size; CheckExpansions and Expand divide each by 6 to get the block size.
    /// </summary>
    public static int width = 24;
    public static int height = 24;

    /// <summary>
    /// Order matters here: theAtlases[0] must exist before the bot-build material is copied from
    /// it, and theGrid, theDisAllowed and bUnLocked are set before a save load or GenTrees places
    /// anything.
    /// </summary>
    public static void SetUpGridMaster(int numTrees, GameObject inTheDupe, Transform theCamIn)
    {
        theAtlases[0] = (Material) Resources.Load(THEATLASPATHS[0]);

        theGrid = new Grid[width, height];

        Object theObj = Resources.Load("theMapDB", typeof(MapLayoutDB));

        if (theObj)
        {
            // The chosen table is flat and is read by Disallowed as y + x * width.
            theDisAllowed = ((MapLayoutDB)theObj).GridSpotAllow[curMap].bIsThisOK;
        }
        else
        {
            Debug.LogError("DID NOT FIND ASSET!!!");
            // 576 is width * height; a new bool array is all false, so with no asset no cell is
            // blocked.
            theDisAllowed = new bool[576];
        }
        TerrainMaster.Init();

        if (theBotBuildMaterial == null)
        {
            // A separate Material is made so that raising its render queue does not change the
            // shared atlas material.
            theBotBuildMaterial = new Material(theAtlases[0]);
            theBotBuildMaterial.renderQueue = 2997;
        }

        // Blocks [2..3, 2..3] cover cells 8..15 on both axes, the central 8x8 area that starts
        // unlocked.
        bUnLocked = new bool[6, 6];
        bUnLocked[3, 3] = true;
        bUnLocked[2, 2] = true;
        bUnLocked[2, 3] = true;
        bUnLocked[3, 2] = true;
        // (-1, -1) marks an empty fade slot, so UndoAlpha skips slots TransAroundThis has not
        // filled.
        theTrannies[0] = Vector2.one * -1f;
        theTrannies[1] = Vector2.one * -1f;
        theTrannies[2] = Vector2.one * -1f;

        // Returning from a battle restores the saved board instead of growing new trees; the flag
        // is cleared so the next setup generates again.
        if (SaveManager.bRestoreFromBattle)
        {
            SaveManager.Load(SaveManager.eSaveType.SaveLocalOnly, TaskManager.mInstance);
            SaveManager.bRestoreFromBattle = false;
        }
        else
        {
            GenTrees(numTrees);
        }
        // These four cells are the lowest corners of the four starting blocks, matching the
        // bUnLocked flags set above.
        TerrainMaster.Unlock(8, 8);
        TerrainMaster.Unlock(12, 8);
        TerrainMaster.Unlock(8, 12);
        TerrainMaster.Unlock(12, 12);
    }

    // fixes an individual tree
    private static void FixTree(int x, int y)
    {
        // num starts at -1 so a tree at the centre is not counted, leaving the number of tree
        // neighbours. Disallowed is tested first and returns true off the board, so the && never
        // indexes outside theGrid.
        int num = -1;
        for (int i = -1; i < 2; i += 1)
        {
            for (int j = -1; j < 2; j += 1)
            {
                if (!Disallowed(x + i, y + j) && theGrid[i + x, j + y].theTileData.eSpaceType == eSpaceType.Tree)
                {
                    num++;
                }
            }
        }
        // The count picks a density tier: 0-2 gives 2, 3-4 gives 4, 5-6 gives 6, and 7-8 gives 8.
        // Adding 24 turns the tier into an entity value, and offset selects that value or the one
        // below. Example: 4 tree neighbours gives 4, then 28, built as 28 or 27.
        int choice = 8;

        if (num < 3)
        {
            choice = 2;
        }
        else if (num < 5)
        {
            choice = 4;
        }
        else if (num < 7)
        {
            choice = 6;
        }
        int offset = UnityEngine.Random.Range(0, 2);
        choice += 24;

        // A tree that is already either variant of the chosen tier is left alone, so refitting a
        // settled area does not rebuild every tree.
        if (theGrid[x, y].theGameObject)
        {
            eEntity current = theGrid[x, y].theTileData.theUnitClass.theEntity;
            if (choice == (int)current || (choice - 1) == (int)current)
            {
                return;
            }
        }

        if (theGrid[x, y].theGameObject)
        {
            // The cell must be emptied first because Build's Check accepts only a Free cell.
            Destroy(x, y, true);
        }
        // With bIsLoading set, Build skips the Economy allowance, accepts locked blocks, and plays
        // no sound, dust or progress bar.
        SaveManager.bIsLoading = true;
        Build(x, y, (eEntity)choice - offset);
        SaveManager.bIsLoading = false;
    }

    // This is used to fix trees after someone removes a tree.
    // this also calls fix tree
    public static void FixThisTree(int x, int y, bool bBuildTree)
    {
        // fix my tree
        if (bBuildTree)
        {
            // With bBuildTree false the centre is skipped, as DestroyConfirmed does once the
            // centre tree is gone.
            FixTree(x, y);
        }
        // Each tree in the 3x3 block, centre included, is re-picked because one changed cell
        // alters its neighbours' counts.
        for (int i = -1; i < 2; i += 1)
        {
            for (int j = -1; j < 2; j += 1)
            {
                if (!Disallowed(x + i, y + j) && theGrid[i + x, j + y].theTileData.eSpaceType == eSpaceType.Tree)
                {
                     FixTree(i + x, j + y);
                }
            }
        }
    }

    // this is used to create the trees initially
    private static void GenTrees(int num)
    {
        // locs keeps the picked cells in order; hasTree mirrors them so the passes below can clear
        // cells and count neighbours before any object exists.
        ArrayList locs = new ArrayList();
        SaveManager.bIsLoading = true;
        bool[,] hasTree = new bool[width, height];
        // place the trees
        if (num > width * height)
        {
            // More trees than cells could never be placed, so the count is capped at 576.
            num = width * height;
        }

        // safety is shared by all placements and is not reset per tree. After 9999 random draws in
        // total the loop stops, and the trees gathered so far are still built.
        int safety = 9999;
        for (int i = 0; i < num; i+=1)
        {
            int x = 0;
            int y = 0;
            while (true)
            {
                safety -= 1;
                // Random.Range with int bounds excludes the upper bound, so x and y stay in 0..23.
                // A cell can be drawn twice because no object exists yet; a second Build on it
                // fails Check, so it gets one tree.
                x = UnityEngine.Random.Range(0, width);
                y = UnityEngine.Random.Range(0, height);
                if (!theGrid[x, y].theGameObject && !Disallowed(x, y))
                {
                    break;
                }
                if (safety <= 0)
                {
                    break;
                }
            }

            if (safety <= 0)
            {
                Debug.LogError("safety limit reached");
                break;
            }
            if (!Disallowed(x, y))
            {
                locs.Add(new Vector2((float)x, (float)y));
                hasTree[x, y] = true;
            }
        }

        // clear the 4x4 block in the middle
        for (int j = 11; j < 15; j+=1)
        {
            for (int k = 11; k < 15; k+=1)
            {
                hasTree[j, k] = false;
            }
        }

        // take out trees in a square around the base to make it more open
        int dm = 0;
        // dm cycles 0, 1, 2 across all 144 cells of the square 7..18 and clears the cells where it
        // is 0 or 1. Since 12 is a multiple of 3, each row starts at 0, so only columns m = 9, 12,
        // 15 and 18 keep trees.
        for (int l = 7; l < 19; l+=1)
        {
            for (int m = 7; m < 19; m+=1)
            {
                if (dm == 0 || dm == 1)
                {
                    hasTree[l, m] = false;
                }
                dm++;
                if (dm == 3)
                {
                    dm = 0;
                }
            }
        }

        // pick the tree type based on number of neighbors
        for (int n = 0; n < locs.Count; n+=1)
        {
            int qq = (int)((Vector2)locs[n]).x;
            int rt = (int)((Vector2)locs[n]).y;
            // Cells cleared above are skipped. For the rest, count starts at -1 to leave out the
            // cell's own tree, so it counts tree neighbours left after clearing.
            if (hasTree[qq, rt])
            {
                int count = -1;
                for (int z = -1; z < 2; z++)
                {
                    for (int o = -1; o < 2; o++)
                    {
                        if (!Disallowed(qq + z, rt + o) && hasTree[qq + z, rt + o])
                        {
                            count++;
                        }
                    }
                }
                // Same tiers as FixTree, but the variance is taken before adding 24: 6 neighbours
                // gives 6, then 5 or 6, then entity 29 or 30.
                int choice = 8;
                if (count < 3)
                {
                    choice = 2;
                }
                else if (count < 5)
                {
                    choice = 4;
                }
                else if (count < 7)
                {
                    choice = 6;
                }

                // slight variance
                choice -= UnityEngine.Random.Range(0, 2);
                Build(qq, rt, (eEntity)(choice + 24));
            }
        }
        SaveManager.bIsLoading = false;
    }

    /// <summary>
    /// Removes whatever sits at the anchor cell theVect and frees it; bDestroyGO false keeps the
    /// GameObject alive, as Copy needs while moving it. A building is first taken out of Economy:
    /// its building functions are undone, its level-one unique entry is dropped and its per-entity
    /// count is lowered, never below zero. The cell must hold a GameObject, since GetComponent is
    /// called on it.
    /// </summary>
    public static void Destroy(Vector2 theVect,bool bDestroyGO)
    {
        int x = (int)theVect.x;
        int y = (int)theVect.y;

        if (theGrid[x, y].theGameObject.GetComponent<BuildingClass>() != null)
        {
            BuildingClass theUnitClass = (BuildingClass)theGrid[x, y].theTileData.theUnitClass;
            Economy.DoSpecificBuildingFunctions(x, y, theUnitClass.theEntity, false);
            if (theUnitClass.bUnique)
            {
                if (Economy.aUniqueBuildings.Contains(ReduceToLevelOne(theUnitClass.theEntity)))
                {
                    Economy.aUniqueBuildings.Remove(ReduceToLevelOne(theUnitClass.theEntity));
                }
            }
            if (Economy.nLevelSpecificBuildingRegistry[(int)theUnitClass.theEntity] > 0)
            {
                Economy.nLevelSpecificBuildingRegistry[(int)theUnitClass.theEntity]--;
            }
        }

        // The size is read before the cell is replaced, because the new Grid no longer holds the
        // unit class.
        int aSize = theGrid[x, y].theTileData.theUnitClass.sizeOnBoard;
        if (bDestroyGO) GameObject.Destroy(theGrid[x, y].theGameObject);
        CursorControls.HidePointer();
        theGrid[x, y] = new Grid();
        theGrid[x, y].theTileData.eSpaceType = eSpaceType.Free;

        // A 2x2 is freed as the anchor plus the cells at +1 on x, on y and on both, so theVect
        // must be its anchor.
        if (aSize > 1)
        {
            if (bDestroyGO)
            {
                GameObject.Destroy(theGrid[x + 1, y].theGameObject);
                GameObject.Destroy(theGrid[x + 1, y + 1].theGameObject);
                GameObject.Destroy(theGrid[x, y + 1].theGameObject);
            }
            theGrid[x + 1, y] = new Grid();
            theGrid[x + 1, y].theTileData.eSpaceType = eSpaceType.Free;
            theGrid[x + 1, y + 1] = new Grid();
            theGrid[x + 1, y + 1].theTileData.eSpaceType = eSpaceType.Free;
            theGrid[x, y + 1] = new Grid();
            theGrid[x, y + 1].theTileData.eSpaceType = eSpaceType.Free;

        }
    }

    // for reclaiming old space
    private static void Destroy(int x, int y, bool bDestroyGO)
    {
        if (theGrid[x, y].theGameObject.GetComponent<BuildingClass>() != null)
        {
            BuildingClass theUnitClass = (BuildingClass)theGrid[x, y].theTileData.theUnitClass;
            Economy.DoSpecificBuildingFunctions(x, y, theUnitClass.theEntity, false);
            if (theUnitClass.bUnique)
            {
                if (Economy.aUniqueBuildings.Contains(ReduceToLevelOne(theUnitClass.theEntity)))
                {
                    Economy.aUniqueBuildings.Remove(ReduceToLevelOne(theUnitClass.theEntity));
                }
            }
            if (Economy.nLevelSpecificBuildingRegistry[(int)theUnitClass.theEntity] > 0)
            {
                Economy.nLevelSpecificBuildingRegistry[(int)theUnitClass.theEntity]--;
            }
        }
        
        int aSize = theGrid[x, y].theTileData.theUnitClass.sizeOnBoard;
        if (bDestroyGO) GameObject.Destroy(theGrid[x,y].theGameObject);
        CursorControls.HidePointer();
        theGrid[x,y] = new Grid();
        theGrid[x,y].theTileData.eSpaceType = eSpaceType.Free;
        if (aSize > 1)
        {
            if (bDestroyGO)
            {
                GameObject.Destroy(theGrid[x + 1, y].theGameObject);
                GameObject.Destroy(theGrid[x + 1, y + 1].theGameObject);
                GameObject.Destroy(theGrid[x, y + 1].theGameObject);
            }
            theGrid[x + 1, y] = new Grid();
            theGrid[x + 1, y].theTileData.eSpaceType = eSpaceType.Free;
            theGrid[x + 1, y + 1] = new Grid();
            theGrid[x + 1, y + 1].theTileData.eSpaceType = eSpaceType.Free;
            theGrid[x, y + 1] = new Grid();
            theGrid[x, y + 1].theTileData.eSpaceType = eSpaceType.Free;
            
        }
    }

    // called when the destroy button is pressed
    public static void Destroy(TaskNode theNode)
    {
        // Nothing happens without energy. A tree is removed at once, a building that is not
        // researching gets a yes/no prompt, and a building busy with research only gets an error
        // popup. The cast treats any non-tree at lastClick as a BuildingClass.
        if (Economy.EnergyCheck() == true)
        {
            if (theGrid[(int)lastClick.x, (int)lastClick.y].theGameObject.GetComponent<Tree>() != null)
            {
                Gui.SetVisible(Gui.Forms[17], false);
                DestroyConfirmed("Yes");
            }
            else if (((BuildingClass)theGrid[(int)lastClick.x, (int)lastClick.y].theTileData.theUnitClass).eDoingThisNow < eEntity.First_Tech)
            {
                Gui.SetVisible(Gui.Forms[17], false);
                Gui.ShowPromptYesNo("Are you sure?", "Yes", "No", new Gui.StringEvent(DestroyConfirmed));
            }
            else
            {
                Gui.SetVisible(Gui.Forms[17], false);
                TaskNode[] t = new TaskNode[1];
                t[0] = new TaskNode();
                t[0].sString = "Okay";
                t[0].sPic = eTextureList.OK;
                var ev = new System.Collections.Generic.List<Gui.TaskEvent> {new Gui.TaskEvent(DoNothing)};
                Gui.ShowContextualPopup(WorldNavControls.vMouseOld, t, ev.ToArray(),"You cannot destroy\nwhile researching");
                Sound.PlaySound(Sound.eSoundID.eError);
            }
        }
    }

    // destroys the selected object once the choice is confirmed
    public static void DestroyConfirmed(string inChoice)
    {
        // Only the exact string "Yes" proceeds; any other answer from the prompt leaves the board
        // as it is.
        if (inChoice == "Yes")
        {
            bool bCheckSticks = false;
            // One energy is spent per removal; Destroy(TaskNode) has already checked it with
            // EnergyCheck.
            Economy.nEnergy -= 1;
            int x = (int)lastClick.x;
            int y = (int)lastClick.y;

            if (theGrid[x, y].theGameObject.GetComponent<Tree>() != null)
            {
                Game.theGLAchievements.GetCountAchievement(GL_Achievements.eAchCount.SawingLogs).CheckStatus();
                bCheckSticks = true;
                //play chop sound!!!
                int snum = (int)Sound.eSoundID.eLogLight + (int)theGrid[x, y].theTileData.theUnitClass.theEntity - (int)eEntity.Amb_LongLog;
                // The chop sound is offset from eLogLight by how far the tree's entity lies past
                // Amb_LongLog, so sound ids and log entities must keep the same order: a tree two
                // places past Amb_LongLog plays eLogLight + 2.
                Sound.PlaySound((Sound.eSoundID)snum);
                Economy.GiveExp(1, GetPos(x, y));
            }

            // get rid of the alert sign 
            if (theGrid[x, y].alertGameObject)
            {
                // The alert object is separate from the cell's model and would otherwise stay in
                // the scene.
                GameObject.Destroy(theGrid[x, y].alertGameObject);
            }
            // Destroy runs first so the emptied cell no longer counts as a tree when the
            // neighbours are re-picked; false skips the centre because nothing is left to rebuild
            // there.
            Destroy(lastClick, true);
            if (bCheckSticks)
                FixThisTree(x, y, false);
        }
    }

    // marks the other three cells of a 2x2 with the same tile
    private static void Mark2by2(int x, int y)
    {
        // Copies the anchor cell into the other three cells, so a click on any of the four finds
        // the same object and unit class.
        theGrid[x + 1, y + 1] = theGrid[x, y];
        theGrid[x + 1, y] = theGrid[x, y];
        theGrid[x, y + 1] = theGrid[x, y];
    }

    // Check conditions to see if a space of 2x2 will fit at a location
    public static bool Check2by2(int x, int y)
    {
        // The anchor needs x + 1 and y + 1 on the board, so x and y must be at most 22. Each of
        // the four cells must be Free or hold theSelectedUnitGO, so a moved 2x2 may overlap its
        // own old footprint. Each must also be allowed and unlocked.
        if (x >= width - 1 || y >= height - 1)
        {
            return false;
        }
        if (x < 0 || y < 0)
        {
            return false;
        }

        if (theGrid[x, y].theTileData.eSpaceType == eSpaceType.Free || theGrid[x, y].theGameObject == theSelectedUnitGO)
        {
            if (!Disallowed(x, y) && CheckExpansions(x, y) == true)
            {
                if (theGrid[x + 1, y + 1].theTileData.eSpaceType == eSpaceType.Free || theGrid[x + 1, y + 1].theGameObject == theSelectedUnitGO)
                {
                    if (!Disallowed(x + 1, y + 1) && CheckExpansions(x + 1, y + 1) == true)
                    {
                        if (theGrid[x, y + 1].theTileData.eSpaceType == eSpaceType.Free || theGrid[x, y + 1].theGameObject == theSelectedUnitGO)
                        {
                            if (!Disallowed(x, y + 1) && CheckExpansions(x, y + 1) == true)
                            {
                                if (theGrid[x + 1, y].theTileData.eSpaceType == eSpaceType.Free || theGrid[x + 1, y].theGameObject == theSelectedUnitGO)
                                {
                                    if (!Disallowed(x + 1, y) && CheckExpansions(x + 1, y) == true)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Copies only the anchor's space type into the other three cells, leaving their objects and
    /// unit classes as they are.
    /// </summary>
    private static void Set2by2(int x, int y)
    {
        theGrid[x + 1, y].theTileData.eSpaceType = theGrid[x, y].theTileData.eSpaceType;
        theGrid[x + 1, y + 1].theTileData.eSpaceType = theGrid[x, y].theTileData.eSpaceType;
        theGrid[x, y + 1].theTileData.eSpaceType = theGrid[x, y].theTileData.eSpaceType;
    }

    // 'I let go of the mouse button'
    public static void MoveOrBuildSnap(Vector3 point)
    {
        // Acts only while a move is in progress; other operations ignore the release.
        if (WorldNavControls.theOp == eOperation.Move)
        {
            CursorControls.GetTheCurrentSelection().gameObject.active = true;
            theSelectedUnitGO.GetComponent<UnitBaseClass>().PlayNextIdle();
            Vector2 test = CursorControls.GetGridPos(point);
            // Subtracting 0.75 before the int cast, which truncates toward zero, shifts the snap:
            // a grid position of 5.8 lands on cell 5, but 5.6 lands on cell 4.
            if (Move((int)(test.x - 0.75f), (int)(test.y - 0.75f)) == true)
            {
                // On success the model is placed at the new cell, faded neighbours are restored
                // and the pointer moves there.
                theSelectedUnitGO.transform.position = GetPos((int)(test.x - 0.75), (int)(test.y - 0.75));
                bHaveUnitSelected = false;
                WorldNavControls.theOp = eOperation.Interact;
                UndoAlpha();
                CursorControls.SetPointer((int)(test.x - 0.75), (int)(test.y - 0.75));
                CursorControls.SetCursor("green");
            }
            else
            {
                // On failure the model goes back to the position of lastClick.
                theSelectedUnitGO.transform.position = GetPos((int)lastClick.x, (int)lastClick.y);
                bHaveUnitSelected = false;
                CursorControls.SetPointer((int)(lastClick.x), (int)lastClick.y);
                WorldNavControls.theOp = eOperation.Interact;
                
            }
            // The selection is cleared in both cases so Check2by2 no longer treats the model's
            // cells as free.
            theSelectedUnitGO = null;

        }
    }

    // this is not in use, dont waste time here
    public static void RenderThatShit()
    {
    }

    // This is the main function that converts a location in the world grid into a world coordinate 
    public static Vector3 GetPos(int x, int y)
    {
        // Centres the board on the world origin with x * 14.95 - 24 * 14.95 / 2, so cell 12 maps
        // to 0 and cell 0 to -179.4. Grid y becomes world z, and height is fixed at 1.
        return new Vector3(x * fXmod - GridMaster.width * fXmod / 2f, 1, y * fYmod - GridMaster.height * fYmod / 2f);
    }

    // This function checks to see if the device has valid indices for the destination location
    public static bool Copy(Vector2 start, Vector2 finish, int size)
    {
        // Moves the object at start to finish and returns true, or returns false with nothing
        // changed when the destination fails its checks or size is not 1 or 2.
        int x = (int)start.x;
        int y = (int)start.y;
        int fx = (int)(finish.x);
        int fy = (int)(finish.y);
        switch (size)
        {
            case 1:
                if (theGrid[fx, fy].theTileData.eSpaceType == eSpaceType.Free
                    && CheckExpansions(fx, fy) == true && !Disallowed(fx, fy))
                {
                    // The destination takes the start cell before Destroy(start, false) clears the
                    // start without destroying the GameObject. Destroy also unregisters a building
                    // from Economy, so the block below registers it again at the new cell, leaving
                    // the counts as they were.
                    theGrid[fx, fy] = theGrid[x, y];
                    theGrid[fx, fy].theTileData.theUnitClass.theGridLocation = finish;
                    theGrid[fx, fy].theGameObject.transform.position = GetPos(fx, fy);
                    Destroy(start, false);
                    if (theGrid[fx, fy].theGameObject.GetComponent<BuildingClass>() != null)
                    {
                        BuildingClass theUnitClass = (BuildingClass)theGrid[fx, fy].theTileData.theUnitClass;
                        Economy.DoSpecificBuildingFunctions(fx, fy, theUnitClass.theEntity, true);
                        if (theUnitClass.bUnique)
                        {
                            Economy.aUniqueBuildings.Add(ReduceToLevelOne(theUnitClass.theEntity));
                        }
                        Economy.nLevelSpecificBuildingRegistry[(int)theUnitClass.theEntity]++;
                    }
                    return true;
                }
                break;
            case 2:
                if (Check2by2(fx, fy))
                {
                    // The anchor cell is held in g because Destroy frees all four old cells, start
                    // included, before the new four are filled.
                    Grid g = theGrid[x, y];

                    Destroy(start, false);

                    theGrid[fx, fy] = g;
                    theGrid[fx, fy].theTileData.theUnitClass.theGridLocation = finish;
                    theGrid[fx + 1, fy] = theGrid[fx, fy];
                    theGrid[fx + 1, fy + 1] = theGrid[fx, fy];
                    theGrid[fx, fy + 1] = theGrid[fx, fy];
                    theGrid[fx, fy].theGameObject.transform.position = GetPos(fx, fy);
                    if (theGrid[fx, fy].theGameObject.GetComponent<BuildingClass>() != null)
                    {
                        BuildingClass theUnitClass = (BuildingClass)theGrid[fx, fy].theTileData.theUnitClass;
                        Economy.DoSpecificBuildingFunctions(fx, fy, theUnitClass.theEntity, true);
                        if (theUnitClass.bUnique)
                        {
                            Economy.aUniqueBuildings.Add(ReduceToLevelOne(theUnitClass.theEntity));
                        }
                        Economy.nLevelSpecificBuildingRegistry[(int)theUnitClass.theEntity]++;
                    }
                    return true;
                }
                Debug.Log("failed");
                break;
        }
        return false;
    }

    // convert two locations into a set of UV coordinates
    public static Vector2[] GetTheArray(int x, int y, int xL, int yL)
    {
        // Each step is 0.125, one eighth of the texture, so the atlas is read as an 8x8 tile grid.
        // Example: x = 2, y = 3, xL = yL = 1 gives (0.25, 0.375), (0.375, 0.375), (0.25, 0.5) and
        // (0.375, 0.5): low corner, then +x, then +y, then both.
        Vector2[] v = new Vector2[4];
        v[0] = new Vector2(x * 0.125f, y * 0.125f);
        v[1] = new Vector2((x + xL) * 0.125f, y * 0.125f);
        v[2] = new Vector2(x * 0.125f, (y + yL) * 0.125f);
        v[3] = new Vector2((x + xL) * 0.125f, (y + yL) * 0.125f);
        return v;
    }

    // master function
    public static void PerformOperationOnGrid(eOperation theOp, int x, int y, object data)
    {
        // Build, Interact, Move and Destroy act only on an unlocked, allowed cell; Expand runs
        // only when the cell's block is still locked.
        if (CheckExpansions(x, y) == true)
        {
            if (!Disallowed(x, y))
            {
                // Any operation other than Move drops a pending move selection.
                if (theOp != eOperation.Move)
                    bHaveUnitSelected = false;
                if (theOp == eOperation.Build)
                {
                    if (Economy.EnergyCheck() == true)
                    {
                        // data carries the entity as a boxed int, so it is unboxed to int before
                        // the enum cast.
                        Build(x, y, (eEntity)(int)data);
                    }
                    else
                    {
                        Debug.Log("no energy .. you can't build");
                    }
                }
                else if (theOp == eOperation.Interact)
                {
                    Interact(x, y);
                }
                else if (theOp == eOperation.Move)
                {
                    Move(x, y);
                    theSelectedUnitGO = null;
                }
                else if (theOp == eOperation.Destroy)
                {
                    Destroy(x, y, true);
                }
            }
        }
        else if (theOp == eOperation.Expand)
        {
            Expand(x, y);
        }
    }


    // large chunks of land that can be bought in the build menu
    public static void Expand(int x, int y)
    {
        // Needs at least 500 aether. x / 4 and y / 4 give the block, so cell (17, 5) unlocks block
        // [4, 1]. Whether or not it succeeds, the operation returns to Interact.
        if (Economy.nAether > 499)
        {
            TerrainMaster.Unlock(x, y);
            bUnLocked[x / (width / 6), y / (height / 6)] = true;
            Economy.nAether -= 500;
            Economy.GiveExp(10, GetPos(x, y));
            CursorControls.SetCursor("green");

            // Records the purchase as an analytics event.
            AppControllerFlurryBinding.Flurry_trackEvent("Expanding");
          
        }
        else
        {
            Economy.NotEnoughResources(500, eEntity.Res_Aether, true);
        }
        Debug.Log("Expand");
        WorldNavControls.theOp = eOperation.Interact;
    }

    // called when a user presses the move button. This makes the first child of the model see-through
    public static void Move(TaskNode theNode)
    {
        Debug.Log("this is called");
        Sound.PlaySound(Sound.eSoundID.eUnitPickup);
        Gui.SetVisible(Gui.Forms[17], false);
        WorldNavControls.theOp = eOperation.Move;
        // new Material(...) gives this model its own material copy, so setting _Alpha to 0.4 fades
        // only the picked model and not others sharing the material.
        theGrid[(int)lastClick.x, (int)lastClick.y].theGameObject.transform.GetChild(0).renderer.material = new Material(theGrid[(int)lastClick.x, (int)lastClick.y].theGameObject.transform.GetChild(0).renderer.material);
        theGrid[(int)lastClick.x, (int)lastClick.y].theGameObject.transform.GetChild(0).renderer.material.SetFloat("_Alpha", .4f);
        // theOldUnit takes lastClick so the later Move(x, y) knows which cell to copy from.
        theSelectedUnitGO = theGrid[(int)lastClick.x, (int)lastClick.y].theGameObject;
        bHaveUnitSelected = true;
        theOldUnit = lastClick;
    }

    // Called after the move button is touch once 
    public static bool Move(int x, int y)
    {
        // With a unit picked up, tries to copy it to (x, y) using the size stored at the source
        // cell; both outcomes drop the selection and return to Interact, and only success returns
        // true. Without one, a click on a non-Free cell picks it up for the next call.
        if (bHaveUnitSelected == true)
        {
            theSelectedUnitGO.GetComponent<UnitBaseClass>().PlayNextIdle();
            int ds = 10;
            // Random.Range with int bounds excludes the upper one, so one of the two sound ids ds
            // and ds + 1 plays.
            Sound.PlaySound((Sound.eSoundID)(UnityEngine.Random.Range(ds, ds + 2)));
            int offx = (int)theOldUnit.x;
            int offy = (int)theOldUnit.y;


            if (!Disallowed(x, y) && !Disallowed(offx, offy) && Copy(theOldUnit, new Vector2(x, y), theGrid[offx, offy].theTileData.theUnitClass.sizeOnBoard) == true)
            {
                bHaveUnitSelected = false;
                CursorControls.SetPointer();
                WorldNavControls.theOp = eOperation.Interact;
                return true;
            }
            else
            {
                bHaveUnitSelected = false;
                CursorControls.SetPointer();
                WorldNavControls.theOp = eOperation.Interact;
            }
        }
        else
        {
            if (theGrid[x, y].theTileData.eSpaceType != eSpaceType.Free)
            {
                Sound.PlaySound(Sound.eSoundID.eUnitPickup);
                theOldUnit = new Vector2(x, y);
                bHaveUnitSelected = true;
            }
        }
        return false;
    }

    /// <summary>
    /// Set while a unit is picked up for moving; Move reads it to decide between dropping and
    /// picking up.
    /// </summary>
    public static bool bHaveUnitSelected = false;
    /// <summary>
    /// Source cell of the pending move.
    /// </summary>
    private static Vector2 theOldUnit;

    /// <summary>
    /// Model being moved; Check2by2 treats cells holding it as free.
    /// </summary>
    public static GameObject theSelectedUnitGO = null;

    /// <summary>
    /// Flat blocked-cell table, indexed y + x * width.
    /// </summary>
    private static bool[] theDisAllowed;

    // this closes the build menu when a bad choice is selected like 'move a structure' 
    public static void DoNothing(TaskNode theNode)
    {
        Gui.SetVisible(Gui.Forms[17], false);
    }

    // This pops open the hurry interface

    public static void HurryProgress(TaskNode theNode)
    {
        Gui.SetVisible(Gui.Forms[17], false);
        int x = (int)lastClick.x;
        int y = (int)lastClick.y;
        // Hurrying is offered only while the building's completion time is still ahead of the
        // server time.
        if (((BuildingClass)theGrid[x, y].theTileData.theUnitClass).nActionComplete - Game.nServerTime > 0)
        {
            Economy.HurryUp((int)lastClick.x, (int)lastClick.y);
            Game.AddAction(eVerb.HurryUp, theNode.eEntity);
        }
    }

    // when a user selects a building and says to upgrade it this is called
    public static void LevelBuild(TaskNode theNode)
    {
        Gui.SetVisible(Gui.Forms[17], false);
        int x = (int)lastClick.x;
        int y = (int)lastClick.y;


        BuildingClass bcl = (BuildingClass) theGrid[x, y].theTileData.theUnitClass;

        // Upgrading is refused while the building is researching, with the same popup Destroy
        // uses.
        if(bcl.eDoingThisNow >= eEntity.First_Tech)
        {
            Gui.SetVisible(Gui.Forms[17], false);
            TaskNode[] t = new TaskNode[1];
            t[0] = new TaskNode();
            t[0].sString = "Okay";
            t[0].sPic = eTextureList.OK;
            var ev = new System.Collections.Generic.List<Gui.TaskEvent> {new Gui.TaskEvent(DoNothing)};
            Gui.ShowContextualPopup(WorldNavControls.vMouseOld, t, ev.ToArray(),"You cannot upgrade\nwhile researching");
            Sound.PlaySound(Sound.eSoundID.eError);
            return;
        }



        eEntity en = theGrid[x, y].theTileData.theUnitClass.theEntity;
        // The next level is taken as the next enum value, so a building's levels must be
        // consecutive entities.
        en = (eEntity)en + 1;

        // remove removes any unique 
        if (bcl.bUnique)
        {
            // The unique entry is removed first so BuildAllowed does not reject the upgrade
            // because of the building already standing; it is added back below if the upgrade is
            // refused.
            Economy.aUniqueBuildings.Remove(ReduceToLevelOne(en));
        }
        // The level registry needs nothing here: Destroy counts the old level out and Build counts
        // the new one in.

        if (Economy.BuildAllowed(en, true) == true)
        {
            BuildingClass b = (BuildingClass)theGrid[x, y].theTileData.theUnitClass;
            // The research flags are read before Destroy replaces the cell.
            bool[] bExistingUpgrades = b.bUpgradeResearched;
               
            Destroy(x, y, true);
            // Build adds the unique entry back while the new level is unfinished.
            bcl = (BuildingClass)Build(x, y, en) ?? bcl;
            // The new building, once built, keeps the research of the old one.
            bcl.bUpgradeResearched = bExistingUpgrades;
        }
        else if (bcl.bUnique)
        {
            Economy.aUniqueBuildings.Add(ReduceToLevelOne(en));
        }
    }


    // plays the sound for certain buildings
    public static void PlaySoundForBuilding(eEntity theEnt)
    {
        // Only the five mill levels have a sound here; any other entity plays nothing.
        switch (theEnt)
        {
            case eEntity.Bld_MillI:
            case eEntity.Bld_MillII:
            case eEntity.Bld_MillIII:
            case eEntity.Bld_MillIV:
            case eEntity.Bld_MillV:
                Sound.PlaySound(Sound.eSoundID.eFarm);
                break;
         }
    }

    // This is called after the build menu is shown and then the user clicks on an empty space.
    // this is also called when the user clicks on building or unit
    private static UnitBaseClass theLastProgressBar = null;
    /// <summary>
    /// theLastProgressBar, declared just above, remembers the last clicked or built unit so its
    /// unfinished progress bar can be shrunk when another cell is clicked. A click on an unfinished
    /// unit opens a bar unless that unit's bar is already showing.
    /// </summary>
    public static void Interact(int x, int y)
    {
        UnitBaseClass tempUnit = theGrid[x, y].theTileData.theUnitClass;

        if (theLastProgressBar != null && theLastProgressBar.bFinishedBuilding == false)
        {
            if (tempUnit != null)
            {
                if (tempUnit != theLastProgressBar)
                {
                    theLastProgressBar.ShrinkProgressBar();
                }
            }
            else
            {
                theLastProgressBar.ShrinkProgressBar();
            }
        }

        if (tempUnit != null)
        {
            if (tempUnit.bFinishedBuilding == false)
            {
                if (theLastProgressBar == null || theLastProgressBar != tempUnit)
                {
                    tempUnit.CreateProgressBar(tempUnit.nBuildTime, 8f);
                }
            }
        }
        theLastProgressBar = tempUnit;


        // lastClick is set before any menu opens, since the menu callbacks read it.
        GridMaster.lastClick = new Vector2(x, y);
        Economy.ManageTimers();
        bool bFinPlace;
        // A cell without a unit class shows no menu.
        if(theGrid[x, y].theTileData.theUnitClass != null)
             bFinPlace = theGrid[x, y].theTileData.theUnitClass.bFinishedBuilding;
        else
             return;
        
        switch (theGrid[x, y].theTileData.eSpaceType)
        {
            
            case eSpaceType.Free:
                break;
            case eSpaceType.Tree:
                var ev = new System.Collections.Generic.List<Gui.TaskEvent>();
                TaskNode[] t = new TaskNode[2];
                t[0] = new TaskNode();
                t[0].sString = "Move";
                t[0].sPic = eTextureList.Move;
                t[0].eEntity = eEntity.Gui_Unknown;

                // Only unlock cut down at level 3

                ev.Add( new Gui.TaskEvent(GridMaster.Move) );
                // Cutting needs player level 3; below that the second button only closes the menu.
                if (Game.mLevelingData.nLevel >= 3)
                {
                    t[1] = new TaskNode();
                    t[1].sString = "Cut Down";
                    t[1].sPic = eTextureList.Cutdown;
                    t[1].eEntity = eEntity.Gui_Unknown;
                    ev.Add(new Gui.TaskEvent(GridMaster.Destroy));
                }
                else
                {
                    t[1] =new TaskNode();
                    t[1].sString = "Requires Level 3";
                    t[1].sPic = eTextureList.Cutdown;
                    t[1].eEntity = eEntity.Gui_Unknown;
                    ev.Add(new Gui.TaskEvent(GridMaster.DoNothing));
                }
                Gui.ShowContextualPopup(WorldNavControls.vMouseOld, t, ev.ToArray(), "You can move this tree\nor cut it down.", "Trees", 0);
                break;
            case eSpaceType.CivBuilding:
                // Buildings pass their menu to the civil or war handler, which is told whether
                // construction has finished.
                CivBuildingActions.Handle(x, y, bFinPlace);
                break;

            case eSpaceType.WarBuilding:
                WarBuildingActions.Handle(x, y, bFinPlace);
                break;

            case eSpaceType.Unit:
                Debug.Log("Show some stats?");
                break;
            default:
                Debug.Log("you suck");
                break;
        }
    }
    
    // pass in the coordinate and this will tell you if you are allowed to build there
    public static bool CheckExpansions(int x, int y)
    {
        // Off-board cells count as locked. Cells map to blocks of 4, so (13, 6) reads bUnLocked[3,
        // 1].
        if (x > width - 1 || y > height - 1 || x < 0 || y < 0)
        {
            return false;
        }
        int bx = (int)x / (width / 6);
        int by = (int)y / (height / 6);
        return bUnLocked[bx, by];
    }

    // this checks the data loaded on startup to see a location is disabled from the start
    public static bool Disallowed(int x, int y)
    {
        // Off-board cells count as blocked, which lets neighbour loops call this before indexing
        // theGrid. Cell (2, 5) reads entry 5 + 2 * 24 = 53.
        if (x >= width || y >= height || x < 0 || y < 0)
        {
            return true;
        }
        return theDisAllowed[y + x * width];
    }

    // this checks all the conditions on a space signifying if you can build there more or less
    public static bool Check(int x, int y)
    {
        // A cell passes when it is on the board, Free and not blocked, and either unlocked or
        // being filled while bIsLoading is set.
        if (x > width - 1 || y > height - 1 || x < 0 || y < 0)
        {
            return false;
        }

        if (theGrid[x, y].theTileData.eSpaceType == eSpaceType.Free && !Disallowed(x, y)
            && (CheckExpansions(x, y) == true || SaveManager.bIsLoading == true))
        {
            return true;
        }
        return false;
    }

    // THIS IS THE MOST IMPORTANT FUNCTION REALLY!!
    // THIS FUNCTION HELPS PUT ALL THE OBJJECTS IN THE RIGHT PLACE WITH THE RIGHT ORIENTATION
    public static void ConfigureTransform(Transform theTarget, int size, int x, int y)
    {
        // The prefab must have a child named theHouse, which carries the visible model.
        Transform theChildofTarget = theTarget.FindChild("theHouse");

        Vector3 v = new Vector3(size, 0, size);
        // The root is tilted to a fixed view angle and scaled by the footprint size. The child is
        // scaled to 14.95 * 1.45 = 21.6775 on x and z and moved 14.95 * 0.7 = 10.465 along local
        // z.
        theTarget.eulerAngles = new Vector3(300.1f, 45, 0);
        theTarget.position =GetPos(x, y);
        theTarget.localScale = v;
        theChildofTarget.localScale = new Vector3(fScaleZor * fUnitModScale, 1f, fScaleZor * fUnitModScale);
        theChildofTarget.localPosition = new Vector3(0, 0 , fScaleZor * 0.7f);


        if (size == 2)
        {
            // A 2x2 model is scaled to 97.5%, about 21.136, and lowered slightly on local y.
            theChildofTarget.localScale = new Vector3(fScaleZor * fUnitModScale, 1f, fScaleZor * fUnitModScale) * 0.975f;
            theChildofTarget.localPosition = new Vector3(0, -0.4577132f, fScaleZor * 0.7f);
        }

    }

    // This is able   todetermine what the lvel 1 version of a building is
    public static eEntity ReduceToLevelOne(eEntity theInboundEnt)
    {
        // Loads the entity's prefab to read its level and steps back level - 1 entries, so level 3
        // of entity E gives E - 2. A prefab without a BuildingClass returns Action_Expand instead.
        GameObject theGObject = (GameObject)Resources.Load(GetResPath((eEntity)theInboundEnt));

        if (theGObject.GetComponent<BuildingClass>() == null)
        {
            return eEntity.Action_Expand;
        }
        int level = theGObject.GetComponent<BuildingClass>().level;
        eEntity ret = (eEntity)theInboundEnt - (level - 1);
        return ret;
        
    }

    // Pass this function the location you would like to build and the type of object you want and viola
    public static UnitBaseClass Build(int x, int y, eEntity theinfo)
    {
        // Returns null when Check fails or the entity is not allowed; on its normal path it always
        // resets the operation to Interact and completes the GUI task.
        UnitBaseClass ubClass=null ;
        if (Check(x, y) == true)
        {
            // While loading, the Economy allowance is skipped so saved or generated objects are
            // placed without cost checks.
            if (SaveManager.bIsLoading == true || Economy.BuildAllowed(theinfo,false) == true)
            { 
                // instantiate the new item
                GameObject theHolder = (GameObject)GameObject.Instantiate(Resources.Load(GetResPath(theinfo)));
                ubClass = theHolder.GetComponent<UnitBaseClass>();

                // Trees are finished at once and may stand on locked ground. Any other object on a
                // locked block, which Check lets through only while loading, is discarded.
                if (theHolder.GetComponent<Tree>())
                {
                    ubClass.bFinishedBuilding = true;
                }
                else if (CheckExpansions(x, y) == false)
                {
                    GameObject.Destroy(theHolder);
                    return null;
                }

                // Only a 2x2 checks its other three cells here; Check already covered the anchor.
                if (ubClass.sizeOnBoard == 1 || Check2by2(x, y) == true)
                {
                    // if the space is full get rid if the old good
                    if (theGrid[x, y].theGameObject != null)
                    {
                        GameObject.Destroy(theGrid[x, y].theGameObject);
                    }



                    theGrid[x, y].theGameObject = theHolder;
                    theGrid[x, y].theChildGO = theGrid[x, y].theGameObject.transform.FindChild("theHouse").gameObject;
                    Transform tempTrans = theGrid[x, y].theChildGO.transform;
                    if (tempTrans == null)
                    {
                        Debug.LogWarning("Build Error - theChildTrans is null");
                        return null;
                    }
                    tempTrans.GetComponent<ManageVisibleStack>().xy = new Vector2(x,y);
                        
                    // The space type defaults to Tree and is replaced by the first matching
                    // component, in the order civil building, battle unit, war building.
                    theGrid[x, y].theTileData.eSpaceType = eSpaceType.Tree;

                    if (theGrid[x, y].theGameObject.GetComponent<CivBuildingClass>())
                    {
                        theGrid[x, y].theTileData.eSpaceType = eSpaceType.CivBuilding;
                    }
                    else if (theGrid[x, y].theGameObject.GetComponent<BattleUnit>())
                    {
                        theGrid[x, y].theTileData.eSpaceType = eSpaceType.Unit;
                    }
                    else if (theGrid[x, y].theGameObject.GetComponent<WarBuildingClass>())
                    {
                        theGrid[x, y].theTileData.eSpaceType = eSpaceType.WarBuilding;
                    }

                    
                    ubClass = theGrid[x, y].theGameObject.GetComponent<UnitBaseClass>();
                    ubClass.theGridLocation = new Vector2(x, y);
                    if (theGrid[x, y].theTileData.eSpaceType == eSpaceType.Tree)
                    {
                        ubClass.PlayNextIdle();
                    }
                    else
                    {
                        ubClass.PlayBuildAnim();
                    }
                   
                    // size.x sets the model scale, while sizeOnBoard decides how many cells are
                    // taken.
                    ConfigureTransform(theGrid[x, y].theGameObject.transform, (int)ubClass.size.x, x, y);

                    // Completion time is absolute: server time plus build time.
                    ubClass.nActionComplete = Game.nServerTime + ubClass.nBuildTime;


                    theGrid[x, y].theTileData.theUnitClass = ubClass;

                    // Mark2by2 runs after the unit class is stored, so the copied cells carry it
                    // too.
                    if (ubClass.sizeOnBoard == 2)
                    {
                        Mark2by2(x, y);
                        CursorControls.SetPointer();
                    }
                    if(theGrid[x, y].theTileData.theUnitClass == null)
                    {
                        Debug.Log("Happy Police");
                    }
                    
                    // Trees were marked finished above, so the short-circuit keeps them away from
                    // the BuildingClass cast; only an unfinished unique building is registered
                    // here.
                    if (ubClass.bFinishedBuilding == false && ((BuildingClass)ubClass).bUnique == true)
                    {
                        Economy.aUniqueBuildings.Add(ReduceToLevelOne(ubClass.theEntity));
                    }
                    // Counted per entity value; Destroy lowers the same slot.
                    Economy.nLevelSpecificBuildingRegistry[(int)ubClass.theEntity]++;

                    


                    // Sound, dust and progress bars follow player actions only, not loads or the
                    // tree passes, which set bIsLoading.
                    if (SaveManager.bIsLoading == false)
                    {
                        Sound.PlaySound(Sound.eSoundID.eConstruction, 0.7f,false);
                        ParticleController.PlaceParticle(ParticleController.eParticleType.eDust, ubClass.transform.GetChild(0).position);
                        if (ubClass.theEntity != eEntity.Amb_Tree1)
                        {
                            if(theLastProgressBar != null && theLastProgressBar.bFinishedBuilding == false)
                            {
                                theLastProgressBar.ShrinkProgressBar();
                            }
                            theLastProgressBar = ubClass;
                            theLastProgressBar.CreateProgressBar(ubClass.nBuildTime, 8f);
                        }
                    }
                    CursorControls.SetCursor("green");

                    // A restored object on locked ground gets the bot-build material instead of
                    // its atlas.
                    if (SaveManager.bIsLoading == true && CheckExpansions(x, y) == false)
                    {
                        tempTrans.renderer.material = theBotBuildMaterial;
                    }

                    Game.AddAction(eVerb.Create, theinfo);
                }
                else
                {
                    GameObject.Destroy(theHolder);
                    Debug.Log("the surrounding spots are not empty.. do a gui thing");
                }
            }
        }
        WorldNavControls.theOp = eOperation.Interact;
        TaskManager.CompleteGuiTask(eEntity.None);
        return ubClass;
    }

    public static ResPathDB theDB;
    public static string GetResPath(eEntity theEnt)
    {
        // The path table is loaded on first use and kept in theDB.
        if (theDB == null)
        {
            theDB = (ResPathDB)Resources.Load("awesome");
        }
        string head = @"Prefabs/Units/";

        // Entries equal to string.Empty fall back to the Tree prefab.
        if (theDB.Paths[(int)theEnt] != string.Empty)
        {
            return head + theDB.Paths[(int)theEnt];
        }
        else
            return head + "Tree";

    }

    public static void UndoAlpha()
    {
        // Puts the shared atlas material back on each neighbour recorded by TransAroundThis,
        // dropping its faded copy; slots holding -1 and cells now empty are skipped.
        for (int b = 0; b < 3; b++)
        {
            if (theTrannies[b].x != -1)
            {
                if (theGrid[(int)theTrannies[b].x, (int)theTrannies[b].y].theGameObject != null)
                {
                    theGrid[(int)theTrannies[b].x, (int)theTrannies[b].y].theChildGO.renderer.material = theAtlases[theGrid[(int)theTrannies[b].x, (int)theTrannies[b].y].theTileData.theUnitClass.idleAtlasNum];
                }
            }
        }
    }

    /// <summary>
    /// Slots hold the faded left, lower-left and lower neighbours in that order, or (-1, -1).
    /// </summary>
    private static Vector2[] theTrannies = new Vector2[3];
    public static void TransAroundThis(int x, int y)
    {
        float alpha = 0.4f;
        // Fades the neighbours at lower x, lower y and both so they do not hide the object at (x,
        // y). A neighbour's own index must be above 0 (x > 1 or y > 1 here), so row and column 0
        // are never faded.
        if (x > 0 && y > 0 && x < width && y < height && theGrid[x, y].theGameObject != null)
        {

            if (theGrid[x, y].theGameObject.GetComponent<UnitBaseClass>() != null)
            {
                if (( CheckExpansions(x - 1, y) == true) && x > 1 && theGrid[x - 1, y].theGameObject != null)
                {
                    // A new material copy keeps the fade from reaching other models that share the
                    // atlas material; the slot records the cell so UndoAlpha can restore it.
                    theGrid[x - 1, y].theChildGO.renderer.material = new Material(theGrid[x - 1, y].theChildGO.renderer.material);
                    theGrid[x - 1, y].theChildGO.renderer.material.SetFloat("_Alpha", alpha);
                    theTrannies[0] = new Vector2(x - 1, y);
                }
                else
                {
                    theTrannies[0] = new Vector2(-1, -1);
                }
                if ((CheckExpansions(x - 1, y - 1) == true) && x > 1 && y > 1 && theGrid[x - 1, y - 1].theGameObject != null)
                {
                    theGrid[x - 1, y - 1].theChildGO.renderer.material = new Material(theGrid[x - 1, y - 1].theChildGO.renderer.material);
                    theGrid[x - 1, y - 1].theChildGO.renderer.material.SetFloat("_Alpha", alpha);
                    theTrannies[1] = new Vector2(x - 1, y - 1);
                }
                else
                {
                    theTrannies[1] = new Vector2(-1, -1);
                }
                if ((CheckExpansions(x, y - 1) == true) && y > 1 && theGrid[x, y - 1].theGameObject != null)
                {
                    theGrid[x, y - 1].theChildGO.renderer.material = new Material(theGrid[x, y - 1].theChildGO.renderer.material);
                    theGrid[x, y - 1].theChildGO.renderer.material.SetFloat("_Alpha", alpha);
                    theTrannies[2] = new Vector2(x, y - 1);

                }
                else
                {
                    theTrannies[2] = new Vector2(-1, -1);
                }
            }
        }
    }

} // end of class gridmaster
