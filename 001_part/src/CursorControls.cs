/*
 * Places a grid cursor under the mouse or a single touch and reports which cell it points at. Two
 * static cursors, a one-cell and a 2x2 one, are shared by every instance; theCurSize picks which
 * one GetTheCurrentSelection shows. SetPointer() raycasts into the grid, RedoTheGrid snaps the hit
 * to a cell centre, and DoGridBaseMarker turns that into a cell index and a colour, switching to
 * the large cursor when a bigger unit occupies the cell. vGridPos and theCord carry the result
 * between these steps.
 */
using UnityEngine;

public class CursorControls : MonoBehaviour {

    /// <summary>
    /// Found by the MainCamera tag on each enable. While it is null, DoTheUpdate skips the raycast
    /// and reports success, so the last position is reused.
    /// </summary>
    static Camera pCamera;
    
    static GameObject size1;
    static GameObject size2;

    static Vector3 vOffScreenMarkLoc = new Vector3(100.0f, 100.0f, 100.0f);

    void OnEnable()
    {    
        pCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;

        // The static cursors are created once and reused on later enables, unless they have been
        // destroyed.
        if (!size1)
        {
            size1 = (GameObject)Instantiate(Resources.Load("Prefabs/Cursor"), vOffScreenMarkLoc, Quaternion.identity);
            size1.transform.localScale = new Vector3(oneScale * step, 1, oneScale * step);
            size1.transform.eulerAngles = new Vector3(0.0f, 45.0f, 0.0f);

            size1.renderer.material.renderQueue = 2997;
            size1.name = "Cursor";
            size1.layer = 10;
            size1.tag = "Cursor";
        }
        if (!size2)
        {
            size2 = (GameObject)Instantiate(Resources.Load("Prefabs/Cursor2"), vOffScreenMarkLoc, Quaternion.identity);
            size2.transform.localScale = new Vector3(twoScale * step, 1, twoScale * step);
            size2.transform.eulerAngles = new Vector3(0.0f, 45.0f, 0.0f);
            size2.renderer.material.renderQueue = 2997;
            size2.name = "Cursor2";
            size2.layer = 10;
            size2.tag = "Cursor";
        }

        // Both cursors start hidden, since HidePointer leaves neither active.
        HidePointer();
    }

    static float twoScale = 2.95f,
                 oneScale = 1.5f;

    /// <summary>
    /// 1 selects size1 and any other value selects size2. DoGridBaseMarker and the pointer-setting
    /// methods change it.
    /// </summary>
    static int theCurSize = 1;

    /// <summary>
    /// Raycasts hit only colliders on layers 11 and 13.
    /// </summary>
    public static LayerMask gridLayerMask = 1 << 13 |
                                            1 << 11;

    static Vector3 vGridPos = new Vector3(0.0f, 0.0f, 0.0f);

    static Vector2 theCord = new Vector2(-1.0f, -1.0f);

    static Vector3 vCenter = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Read from GridMaster once, when the class is first initialised, so later changes to
    /// fScaleZor are not seen here.
    /// </summary>
    static float step = GridMaster.fScaleZor;
    static float half = GridMaster.fScaleZor * 0.5f;

	//This is where we find out about the rays and their interaction 
	//in relation to the camera.
	//Mainly where we realize we touched the grid and then we take the point's touched and use
	//that data to change the position of the object.
    static bool DoTheUpdate()
    {

        
        if (pCamera)
        {
            Vector3 touchLocation = Input.mousePosition;

            // A single touch overrides the mouse position. With two or more touches the call fails
            // and SetPointer hides the cursor.
            if (Input.touchCount == 1)
            {
                touchLocation = Input.touches[0].position;
            }

            //abort if more than 1
            if (Input.touchCount > 1)
            {
                return false;
            }

            Ray ray = pCamera.ScreenPointToRay(touchLocation);

            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, gridLayerMask))
            {
                // Tapping a collectable hides the cursor, hands out its bonus and reports no cell.
                if(hit.collider.tag == "collectable")
            {
                GetTheCurrentSelection().gameObject.active = false;
                hit.collider.gameObject.GetComponent<CollectableControl>().GiveBonus();
                return false;
            }
                GetTheCurrentSelection().position = (hit.point + (Vector3.up * 1.0f));
                DoGridBaseMarker();
            }
            else
            {  
                GetTheCurrentSelection().position = vOffScreenMarkLoc;
                return false;	//off the grid: no cell, so the pointer hides
            }
        }

        return true;
    }




    public static Vector2 GetGridPos(Vector3 pos)
    {
        float offsetP = 40.0f;
        // 40 % 40 is 0, so these offsets add nothing to the snapped value; RedoTheGrid does the
        // same.
        float modOffsetP = (offsetP % (int)offsetP);

        float offsetPz = 40.0f;
        float modOffsetPz = (offsetPz % (int)offsetPz);


        // With an even width, cell centres sit half a step off the multiples of step, so the value
        // is truncated toward zero and pushed half a step outward. With an odd width it is rounded
        // to the nearest multiple. Example with step 2 and x = 3.1: even gives (int)1.55 * 2 + 1 =
        // 3, and odd gives (int)2.05 * 2 = 4.
        if (GridMaster.width % 2 == 0)
        {
            //X
            if (pos.x >= 0)
            {
                pos.x = ((int)(pos.x / step)) * step + modOffsetP;
                pos.x += half;
            }
            else
            {
                pos.x = ((int)(pos.x / step)) * step - modOffsetP;
                pos.x -= half;
            }

            //Z (y)
            if (pos.z >= 0)
            {
                pos.z = ((int)(pos.z / step)) * step + modOffsetPz;
                pos.z += half;
            }
            else
            {
                pos.z = ((int)(pos.z / step)) * step - modOffsetPz;
                pos.z -= half;
            }
        }
        else
        {
            //X
            if (pos.x >= 0)
            {
                pos.x = ((int)((pos.x + half) / step)) * step + modOffsetP;
            }
            else
            {
                pos.x = ((int)((pos.x - half) / step)) * step - modOffsetP;
            }

            //Z (y)
            if (pos.z >= 0)
            {
                pos.z = ((int)((pos.z + half) / step)) * step + modOffsetPz;
            }
            else
            {
                pos.z = ((int)((pos.z - half) / step)) * step - modOffsetPz;
            }
        }

        // Converts to cell units with an offset of 13. Unlike DoGridBaseMarker it does not
        // subtract 1, so a snapped x of 3 with step 2 returns 14.5.
        return new Vector2(pos.x / step + 13, pos.z / step + 13);
    }

    static void RedoTheGrid()
    {
        
        // vCenter stays at the origin in this class, so this is the cursor's world position. y is
        // fixed at 1, and x and z are snapped the same way as in GetGridPos.
        vGridPos = GetTheCurrentSelection().transform.position - vCenter;
		vGridPos.y = 1.0f;
        


        float offsetP = 40.0f;
        float modOffsetP = (offsetP % (int)offsetP);

        float offsetPz = 40.0f;
        float modOffsetPz = (offsetPz % (int)offsetPz);


        if (GridMaster.width % 2 == 0)
        {
            //X
            if (vGridPos.x >= 0)
            {
                vGridPos.x = ((int)(vGridPos.x / step)) * step + modOffsetP;
                vGridPos.x += half;
            }
            else
            {
                vGridPos.x = ((int)(vGridPos.x / step)) * step - modOffsetP;
                vGridPos.x -= half;
            }

            //Z (y)
            if (vGridPos.z >= 0)
            {
                vGridPos.z = ((int)(vGridPos.z / step)) * step + modOffsetPz;
                vGridPos.z += half;
            }
            else
            {
                vGridPos.z = ((int)(vGridPos.z / step)) * step - modOffsetPz;
                vGridPos.z -= half;
            }
        }
        else
        {
            //X
            if (vGridPos.x >= 0)
            {
                vGridPos.x = ((int)((vGridPos.x + half) / step)) * step + modOffsetP;
            }
            else
            {
                vGridPos.x = ((int)((vGridPos.x - half) / step)) * step - modOffsetP;
            }

            //Z (y)
            if (vGridPos.z >= 0)
            {
                vGridPos.z = ((int)((vGridPos.z + half) / step)) * step + modOffsetPz;
            }
            else
            {
                vGridPos.z = ((int)((vGridPos.z - half) / step)) * step - modOffsetPz;
            }
        }      
        
        
    }
    /// <summary>
    /// Only "red", "green" and "realGreen" change the colour. "green" sets white while "realGreen"
    /// sets pure green, and any other string does nothing.
    /// </summary>
    public static void SetCursor(string color)
    {
        if(color == "red")
        {
            GetTheCurrentSelection().renderer.material.SetColor("_Color", new Color(1.0f, 0.0f,0.0f));	
        }
        else if(color == "green")
        {
            GetTheCurrentSelection().renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f));
        }
        else if(color == "realGreen")
        {
            GetTheCurrentSelection().renderer.material.SetColor("_Color", new Color(0.0f, 1.0f, 0.0f));
        }
    }
		
     //This works with the Game's Grid to figure out what the player should 
	//be looking at.
	//If the thing is not good to look at, make them look red
	//Turn it green when they can do shit.
    static void DoGridBaseMarker()
    {
        RedoTheGrid();
        theCord = new Vector2(vGridPos.x / step + 13, vGridPos.z / step + 13);

        // After this shift theCord = vGridPos / step + 12 before truncation. For example, a
        // snapped x of step * 2.5 gives 15.5 - 1 = 14.5, which is cell 14.
        theCord.x--;
        theCord.y--;

        int x = (int)theCord.x;
        int y = (int)theCord.y;

        
        //Check to make sure we are in the movable area we have.
        if(!GridMaster.CheckExpansions(x, y)){
            // Red is chosen in this order: outside the expansions, disallowed, or a move or build
            // of a two-cell unit whose 2x2 block fails. Any other operation gets white, and a
            // valid move or build gets pure green.
            SetCursor("red");    
        }
        else if((GridMaster.Disallowed(x, y)) )
        {
            SetCursor("red");    
        }
        else if( (WorldNavControls.theOp == eOperation.Move || WorldNavControls.theOp == eOperation.Build) &&
                  GridMaster.theSelectedUnitGO != null &&
                  GridMaster.theSelectedUnitGO.GetComponent<UnitBaseClass>().sizeOnBoard == 2 &&
                  !GridMaster.Check2by2((int)theCord.x, (int)theCord.y))
        {
            SetCursor("red");
        }
        else if(WorldNavControls.theOp != eOperation.Move && WorldNavControls.theOp != eOperation.Build)
        {
            SetCursor("green");
        }
        else 
        {
            SetCursor("realGreen");
        }

		//Make sure they are in the playable area.
        if (theCord.x >= 0.0f && theCord.y >= 0.0f &&
            theCord.x < GridMaster.width && theCord.y < GridMaster.height)
        {
            // Reached only for cells inside the grid. For cells outside it, vGridPos keeps the
            // snapped centre with no x nudge and theCurSize keeps its last value.
            UnitBaseClass stuff = GridMaster.theGrid[(int)theCord.x, (int)theCord.y].theTileData.theUnitClass;
            if (stuff != null)
            {
                Vector2 where = stuff.theGridLocation;
                if (stuff.sizeOnBoard != 1)
                {
                    // A unit bigger than one cell moves the cursor to its anchor theGridLocation.
                    // Since theCord = vGridPos / step + 12, (x - 11) * step lands on x + 1, the
                    // middle of the 2x2 block starting at the anchor.
                    theCord = where;
                    vGridPos = new Vector3((theCord.x - 11.0f) * step, vGridPos.y, (theCord.y - 11.0f) * step);
    
                    theCurSize = 2;

                }
                else
                {
                    // Single-cell and empty tiles keep the snapped centre, nudged 0.5 world units
                    // along x.
                    vGridPos.x -= 0.5f;
                    theCurSize = 1;
                }


            }
            else
            {
                vGridPos.x -= 0.5f;
                theCurSize = 1;
            }
        }
    }
   
    
    public static void SetPointerOverride(int x, int y, int size)
    {
        // Sets the cursor straight from a cell index, without raycasting or colouring, and leaves
        // theCord unchanged. Size 1 uses (x - 11.5) * step, the centre of cell x, plus the same
        // 0.5 nudge; any other size uses the 2x2 middle.
        if (size != 1)
        {
            vGridPos = new Vector3((x - 11.0f) * step, 1.0f, (y - 11.0f) * step);
            theCurSize = 2;
        }
        else
        {
            vGridPos = new Vector3((x - 11.5f) * step - 0.5f, 1.0f, (y - 11.5f) * step);
            theCurSize = 1;
        }
        GetTheCurrentSelection().transform.position = vGridPos;
    }

    //Shows the cursor for the current size and returns its transform.
    public static Transform GetTheCurrentSelection()
    {
        // Also deactivates the other cursor, so at most one is shown after this call.
        if (theCurSize == 1)
        {
            size2.active = false;
            size1.active = true;
            return size1.transform;
        }

        size1.active = false;
        size2.active = true;
        return size2.transform;
    }

    public static void SetPointer(int x, int y)
    {
        // Moves the cursor only when a unit occupies cell (x, y). An empty cell just logs and
        // leaves the cursor where it was.
        UnitBaseClass stuff = GridMaster.theGrid[x, y].theTileData.theUnitClass;
        if (stuff != null)
        {
            Vector2 where = stuff.theGridLocation;
            if (stuff.sizeOnBoard != 1)
            {
                theCord = where;
                vGridPos = new Vector3((where.x - 11.0f) * step, 1.0f, (where.y - 11.0f) * step);
    
                theCurSize = 2;

            }
            else
            {
                vGridPos = new Vector3((x - 11.5f) * step - 0.5f, 1.0f, (y - 11.5f) * step);
                theCurSize = 1;
            }

            GetTheCurrentSelection().position = vGridPos;
        }
        else
        {
            Debug.Log("its null");
        }




    }
    public Vector3 GetGridPos()
    {
        return vGridPos;
    }
    public static Vector2 SetPointer()
    {
        if (!GetTheCurrentSelection().gameObject.active)
        {
            GetTheCurrentSelection().gameObject.active = true;
        }

        ///Update is running this function.
        if (DoTheUpdate())
        {

            // On success, vGridPos already holds the snapped centre or the unit anchor, and
            // theCurSize has picked the cursor that receives it.
            GetTheCurrentSelection().transform.position = vGridPos;
            
            
            // Cells outside 0..24 hide the cursor, but theCord is still returned.
            if(theCord.x > 24 || theCord.x < 0 || theCord.y > 24 || theCord.y < 0)
            {
                HidePointer();
            }

            
            return theCord;
        }

        HidePointer();
        // A value far outside any cell index, returned when the raycast misses, hits a collectable
        // or sees several touches.
        return new Vector2(-696969.0f, 329392.0f);
    }

    public static void HidePointer()
    {
        // GetTheCurrentSelection activates the current cursor first, so this always deactivates it
        // and both cursors end hidden.
        if (GetTheCurrentSelection().gameObject.active)
        {
             GetTheCurrentSelection().gameObject.active = false;
        }
        
    }
}
