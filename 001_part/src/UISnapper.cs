using UnityEngine;

/// <summary>
/// Pins objects to the left or right screen edge in world space, once in Start and again whenever
/// an arrow key is released. Each object array pairs with its offset array by index.
/// </summary>
public class UISnapper : MonoBehaviour {

    public GameObject[] SnapLeft;//the game object to position against from the left
    public Vector2[] LeftOffset;//the off-set amount on each axis
    public GameObject[] SnapRight;//the game object to position against from the right
    public Vector2[] RightOffset;//the offset amount on each axis
    public GameObject Camera;
    private bool bYOffsetsApplied = false;//the y offsets move the objects once, at the first snap



	// Use this for initialization
	void Start () {

        //first ensure our two arrays match in length
        if (SnapLeft.Length != LeftOffset.Length) {
            // A length mismatch only warns; HandleSnapping then skips that whole side, not just
            // the unmatched entries.
            Debug.LogWarning("Snap Left Arrays Don't Match - Will not be able to snap left");

        }

        if (SnapRight.Length != RightOffset.Length) {
            Debug.LogWarning("Snap Right Arrays Don't Match - Will not be able to snap right");

        }

        // Snaps once at startup so objects are placed before any key is pressed.
        HandleSnapping();
	
	}
	
	// Update is called once per frame
	void Update () {


        //we only need to handle the snap events when the left or right arrow key is released, so we can check for that here and save
        //resources on a per frame basis...maybe not such a big deal but whatever
        bool bChanged = false;

        // GetKeyUp fires on release, so holding a key triggers no re-snap until it is let go.
        if (Input.GetKeyUp(KeyCode.LeftArrow)) {

            bChanged = true;

        } else if (Input.GetKeyUp(KeyCode.RightArrow)) {

            bChanged = true;

        }//end if right arrow

        if (bChanged) {

            HandleSnapping();

        }//end if changed
	
	}//end update

    /// <summary>
    /// Screen point (0,0) is the lower-left corner, so left snapping uses the screen's left edge.
    /// Only x is taken from the camera; y keeps the object's current position, plus the offset on
    /// the first snap.
    /// </summary>
    private void HandleSnapping() {
        //handle the snapping, if the arrays are of proper lengths, otherwise we just ignore and put out warning messages

        Vector2 v2Offset;
        Vector2 v2ScreenPos = new Vector2();

        //initialize it
        v2ScreenPos = Vector2.zero;


        //Handle Snapping To Left
        if (SnapLeft.Length == LeftOffset.Length) {

            // The half scale of x is added so the object's edge, not its centre, meets the screen
            // edge. For example, scale 2 and offset 0.5 put the centre 1.5 units in from the edge.
            for (int idx = 0; idx < SnapLeft.Length; idx++) {
                //get offset at this index
                v2Offset = LeftOffset[idx];

                //We only have to  snap to X axis
                Vector3 tmpPos = SnapLeft[idx].transform.position;

                //now set the x position of this object to the left now
                Vector3 worldPos = Camera.camera.ScreenToWorldPoint(v2ScreenPos);

                //set the x
                tmpPos.x = worldPos.x;

                //add the width of the left snap game object to this
                
                tmpPos.x += ((SnapLeft[idx].transform.localScale.x * .5f) + v2Offset.x );
                
                //add the y offset facotr from the vector 2
                if (!bYOffsetsApplied) tmpPos.y += (v2Offset.y) ;

                //update the game ojbect position now
                SnapLeft[idx].transform.position = tmpPos;

            }//end for each element in array

        }//end if left sizes match



        //Handle Snapping To Right


        //start position is from upper right of screen
        v2ScreenPos.x = Screen.width ;
        // The upper-right corner is used, but only its x is read, so the y part has no effect.
        v2ScreenPos.y = Screen.height;

        // Here the half scale and the offset are subtracted to push the object inward from the
        // right edge. The y offset is also subtracted, so a positive y offset moves right-side
        // objects down, once.
        if (SnapRight.Length == RightOffset.Length) {

            for (int idx = 0; idx < SnapRight.Length; idx++) {

                //get the offset
                v2Offset = RightOffset[idx];

                //We only have to  snap to X axis
                Vector3 tmpPos = SnapRight[idx].transform.position;

                //now set the x position of this object to the right now
                Vector3 worldPos = Camera.camera.ScreenToWorldPoint(v2ScreenPos);

                //set the x
                tmpPos.x = worldPos.x;

                //subtract the width of the right snap game object from this

                tmpPos.x += (((SnapRight[idx].transform.localScale.x * .5f) + v2Offset.x)) * -1;

                //add the y offset facotr from the vector 2
                if (!bYOffsetsApplied) tmpPos.y += (v2Offset.y * -1);

                //update the game ojbect position now
                SnapRight[idx].transform.position = tmpPos;


            }//end for

        }//end if sizes match

        bYOffsetsApplied = true;
      
    }//end snapping

}//end class
