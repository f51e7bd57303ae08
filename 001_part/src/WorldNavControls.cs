/*
 * Drives the world-map camera and building placement from touch input. Each frame, Update either
 * advances a timed camera transition or calls DetermineNavWorldState, which reads the touch count
 * to choose among the eWorldNavState values, and then acts on that state. One finger pans the
 * camera with a three-frame averaged step that keeps coasting and decaying after release. Two
 * fingers pinch the orthographic size between fixed limits, and a short tap runs a grid operation.
 * In build mode a ghost of the chosen entity follows the finger, and on release it is built,
 * snapped or discarded through an upper-right cancel zone. Most of the navigation state is static
 * and public, so other classes can read or set it.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
public class WorldNavControls : MonoBehaviour
{
	/// <summary>
	/// Chosen each frame by DetermineNavWorldState. Click is set on a tap and consumed by Update on
	/// the following frame.
	/// </summary>
	public enum eWorldNavState
	{
		eWorldNavState_None = 0,
		eWorldNavState_CursorMove = 1,
		eWorldNavState_MoveWorld = 2,
		eWorldNavState_Zoom = 3,
		eWorldNavState_Click = 4,
	}

	private const int			   NUM_FRAMES_IN_AVERAGE = 3;
	/// <summary>
	/// A touch counts as a tap only if it ends within this fraction of screen width from where it
	/// began; on a 1000-pixel-wide screen that is 40 pixels.
	/// </summary>
	private const float			   TOUCH_CLICK_SCREEN_PERCENT = 0.04f;

	private const float			   fMovementScalarMin = 0.1f;
	private const float			   fMovementScalarMax = 0.5f;

	/// <summary>
	/// While true, Update only interpolates the camera toward the SetCamToGridSpaceAtZoom target
	/// and skips all touch handling.
	/// </summary>
	public static bool			   bInTransit = false;
	/// <summary>
	/// Set whenever the ghost unit moves. The next frame with no touches calls HandleSnapping,
	/// which clears it again.
	/// </summary>
	public static bool			   bTimeToSnap = false;

	/// <summary>
	/// Previous touch position used for pan deltas. Zero means none has been recorded, so the next
	/// pan frame reseeds it from the current touch and the first delta is zero.
	/// </summary>
	public static Vector2		   vMouseOld = new Vector2(0f,0f);
	/// <summary>
	/// Grid coordinates last returned by CursorControls.SetPointer. The starting value of -1,-1
	/// fails every bounds check that reads it.
	/// </summary>
	public Vector2				   vTheCurSelection =new Vector2(-1f,-1f);

	public Transform			   theCam;
	/// <summary>
	/// Parent of theCam, set in Start. Transitions move this handle, while panning moves theCam
	/// itself, whose local position RegulateCamPos clamps.
	/// </summary>
	public static Transform		   theCamHandle;
	private GameObject			   theCursor;
	private GameObject			   theCancelGui;

	public bool					   bLevelConfig;

	private static Vector3		   vTheTaragetToMoveTo = Vector3.zero;
	private static Vector3		   vTheStartCamPos = Vector3.zero;

	public static eOperation 	   theOp = eOperation.Interact;

	public static eWorldNavState   eCurWorldNavState = eWorldNavState.eWorldNavState_None;
	
	/// <summary>
	/// Per-frame pan displacement. It is kept after the finger lifts so the camera coasts.
	/// </summary>
	private Vector3				   vMomentum = Vector3.zero;
	
	private Vector2				   vStartTouchPos;
	private Ray					   pRay;
	public static RaycastHit	   pRH;
	/// <summary>
	/// Pinch distance in pixels from the previous frame; zero means there is no earlier sample.
	/// </summary>
	private float				   lastDistance = 0f;
	private int					   nPrevTouchCount = 0;
	private float				   fTouchTime = -1f;
	/// <summary>
	/// Set on frames when the world does not hold GUI focus, so the first focused frame clears
	/// vMouseOld and a stale position cannot cause a jump.
	/// </summary>
	private bool				   bReset = false;

	private static float 		   fStartTranslateTime = 0.0f;
	private static float 		   fTranslationFinishTime = 1.0f;

	private Gui					   theGUI;

	private static float		   fTheStartZoomSize= 0f;
	private static float		   fTheSizeToZoomTo = 0f;

	private Transform			   theCluster;

	private Vector3[]			   vLastFrames = new Vector3[NUM_FRAMES_IN_AVERAGE];

	private float				   fZoomSpeed = 25f;
	
	/// <summary>
	/// Pinch zoom clamps orthographic size between fZoomInLimit and fZoomOutLimit.
	/// </summary>
	private float				   fZoomInLimit = 30f;
	private float				   fZoomOutLimit= 75f;
	/// <summary>
	/// Set in Start to 55% of the way from the in limit to the out limit: (75-30)*0.55+30 = 54.75.
	/// </summary>
	public static float			   fZoomEmitDist = 0f;
	private float				   fMoveAwayLimit=150f;

	// Use this for initialization
	void Start ()
	{
		theCamHandle = theCam.parent;
		GridMaster.SetUpGridMaster(60, gameObject, theCam);
		InitWorldNavData ();
		// theCamHandle is assigned before anything else because SetCamToGridSpaceAtZoom and Update
		// read it.
		fZoomEmitDist = (((fZoomOutLimit-fZoomInLimit)*0.55f)+fZoomInLimit);
	}

	/// <summary>
	/// Starts a timed transition. It records the handle's start position and the child camera's
	/// orthographic size, then targets the grid cell's position plus a fixed offset and orthoSize.
	/// Update interpolates between these on the real-time clock. Fractional inputs are truncated,
	/// so (3.7, 2.2) targets cell 3,2.
	/// </summary>
	public static void SetCamToGridSpaceAtZoom(Vector2 vTheSpace,float orthoSize,float fTimeOfTransition)
	{
		int i = (int)vTheSpace.x;
		int j = (int)vTheSpace.y;

		Vector3 v = new Vector3(-100f,94f,-100f);
		vTheTaragetToMoveTo = v + GridMaster.GetPos(i,j);

		bInTransit = true;
		fStartTranslateTime = Time.realtimeSinceStartup;
		fTranslationFinishTime = fTimeOfTransition + Time.realtimeSinceStartup;
	
		fTheStartZoomSize = theCamHandle.GetChild(0).camera.orthographicSize;
		vTheStartCamPos = theCamHandle.position;

		fTheSizeToZoomTo = orthoSize;

	}

	/// <summary>
	/// Drags the placement ghost to the grid cell under the touch. The ClusterControl children are
	/// hidden while dragging, and the cancel zone is created once next to the HUD XP display, which
	/// is hidden meanwhile. A touch within 15% of a screen edge overrides the offsets with a step
	/// of 2 to pan the camera. Inside the cancel region panning stops and the zone is highlighted.
	/// </summary>
	void MoveTheUnitWithMouse(float xTrans,float yTrans)
	{
		if(theCluster==null)
		{
			theCluster = GameObject.Find("ClusterControl").transform;
		}

		if(theCluster.GetChild(0).GetComponent<MeshRenderer>().enabled)
		{
			PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(theCluster,false);
			PxUtil.RecursiveSetChildComponentsTo<Collider>(theCluster,false);
		}
		
		//side cues
		if(Input.mousePosition.x>Screen.width*0.85f)//go right
		{
			xTrans = 2.0f;
		}
		else if(Input.mousePosition.x<Screen.width*0.15f)//go left!!!
		{
			xTrans = -2.0f;
		}
		
		//y
		if(Input.mousePosition.y>Screen.height*0.85f)//go up
		{
			yTrans = 2.0f;
		}
		else if(Input.mousePosition.y<Screen.height*0.15f)//go down
		{
			yTrans = -2.0f;
		}

		if(theCancelGui==null)
		{
			if(!FormHighlight.bIsDimmerActive && Economy.HasBuilt(eEntity.Bld_DwellingI))
			{
				theCancelGui = (GameObject)Instantiate(Resources.Load("Prefabs/CancelZone"));
				Transform t = GameObject.Find("FormHud").transform;
				Transform xp = t.FindChild("XP").transform;
				theCancelGui.transform.position = xp.position+new Vector3(0.4f,-0.6f,0f);
				
				PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(xp,false);
				PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(t.FindChild("ProgressXP"),false);
				t.FindChild("XP").collider.enabled = false;
			}
		}

		if(theCancelGui && Input.mousePosition.y>.65f*Screen.height && Input.mousePosition.x>.75f*Screen.width)
		{
			theCancelGui.transform.FindChild("backOn").GetComponent<MeshRenderer>().enabled = true;
			theCancelGui.transform.FindChild("backOff").GetComponent<MeshRenderer>().enabled = false;
			xTrans = 0f;
			yTrans = 0f;
		}
		else if(theCancelGui)
		{
			theCancelGui.transform.FindChild("backOn").GetComponent<MeshRenderer>().enabled = false;
			theCancelGui.transform.FindChild("backOff").GetComponent<MeshRenderer>().enabled = true;
		}

		// Offsets map diagonally onto world X and Z; xTrans 2 with yTrans 0 moves the camera by
		// (2, 0, -2).
		theCam.position = theCam.position + new Vector3(xTrans+yTrans,0f,(-xTrans+yTrans));

		RegulateCamPos();

		bTimeToSnap=true;

		pRay = this.theCam.camera.ScreenPointToRay(Input.mousePosition);
		// Only colliders on layer 11 are hit; pRH keeps the hit for HandleSnapping.
		Physics.Raycast(pRay,out pRH,Mathf.Infinity,1<<11);
		
		Vector2 theTempPos = CursorControls.GetGridPos(pRH.point);

		// The 0.75 shift is applied before truncation, so a grid position of 3.6 becomes 2.85 and
		// selects cell 2.
		theTempPos.x -= 0.75f;
		theTempPos.y -= 0.75f;
		
		int i = (int)theTempPos.x;
		int j = (int)theTempPos.y;

		// A unit occupies nUnitSize cells per side, so a size-2 unit at i = width-1 would overrun
		// the grid. The method then returns early, leaving the ghost and the cursor where they
		// were.
		int nUnitSize = GridMaster.theSelectedUnitGO.GetComponent<UnitBaseClass>().sizeOnBoard;

		//cant screw with this
		if(i+(nUnitSize-1) >= GridMaster.width || j+(nUnitSize-1) >= GridMaster.height)
		{
			return;	
		}

		if( (GridMaster.Check(i,j)&&(nUnitSize==1)) || GridMaster.Check2by2(i,j))
		{
			CursorControls.SetCursor("realGreen");
		}
		else
		{
			CursorControls.SetCursor("red");
		}
		CursorControls.SetPointerOverride(i,j,nUnitSize);

		GridMaster.theSelectedUnitGO.transform.position = GridMaster.GetPos(i,j);
		
		eCurWorldNavState = eWorldNavState.eWorldNavState_MoveWorld;
	}

	/// <summary>
	/// Undoes what MoveTheUnitWithMouse did to the HUD: it destroys the cancel zone if present and
	/// re-enables the XP renderers and collider. It looks up FormHud by name on every call.
	/// </summary>
	private void CancelGuiToggleOff()
	{
		if(theCancelGui)
		{
			Destroy(theCancelGui);
		}

		Transform t = GameObject.Find("FormHud").transform;
		t.FindChild("XP").collider.enabled = true;
		PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(t.FindChild("XP"),true);
		PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(t.FindChild("ProgressXP"),true);
	}

	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Space))
		{
			// Space starts a random transition: a cell from 0 to 23 on each axis (the integer
			// Random.Range excludes 24), a size from 10 to 70, and a duration of 1 to 5 seconds.
			SetCamToGridSpaceAtZoom(new Vector2(UnityEngine.Random.Range(0,24),UnityEngine.Random.Range(0,24)),UnityEngine.Random.Range(10.0f,70.0f),UnityEngine.Random.Range(1.0f,5.0f));
		}
		if (bInTransit == true) 
		{
			// Fraction of the transition elapsed. With start 10 s, finish 12 s and now 11 s it is
			// 0.5, so the position and size sit halfway. A zero duration divides by zero, which is
			// never below 1, so the camera jumps straight to the target.
			float fFinal = (Time.realtimeSinceStartup - fStartTranslateTime) / (fTranslationFinishTime - fStartTranslateTime);

			if(fFinal<1f)
			{
				theCamHandle.position = vTheStartCamPos + (vTheTaragetToMoveTo-vTheStartCamPos)*fFinal;
				theCam.camera.orthographicSize = fTheStartZoomSize + ((fTheSizeToZoomTo-fTheStartZoomSize)*fFinal);

			}
			else
			{
				// Setting the exact target on completion avoids ending short at the last fraction
				// below 1.
				theCamHandle.position = vTheTaragetToMoveTo;
				theCam.camera.orthographicSize = fTheSizeToZoomTo;
				bInTransit = false;
			}

		} 
		else 
		{
			if (eCurWorldNavState == eWorldNavState.eWorldNavState_Click)
			{
				GridMaster.TransAroundThis ((int)vTheCurSelection.x, (int)vTheCurSelection.y);
				eCurWorldNavState = eWorldNavState.eWorldNavState_None;
			}

			if(null==theCursor)
			{
				theCursor = GameObject.FindGameObjectWithTag("Cursor");
			}
			
			// Runs before the focus check, so touch counting, coasting and snapping continue on
			// frames where the rest of Update returns early.
			DetermineNavWorldState();
			
			if(!Gui.GetIsWorldCollidible() || (Gui.FocusControl != FormHud.mWorldCollider))
			{
				bReset = true;
				return;
			}
			
			
			if(bReset)
			{
				vMouseOld = Vector2.zero;
				bReset = false;
			}
			
			if(eCurWorldNavState == eWorldNavState.eWorldNavState_None)
			{
				if(theOp == eOperation.Build)
				{
					// Unity's implicit bool conversion makes this true when the ghost is null or
					// destroyed; the op then returns to Interact.
					if(GridMaster.theSelectedUnitGO==false)
					{
						theOp = eOperation.Interact;
					}
					else
					{
						// Releasing inside the cancel zone discards the ghost, restores the
						// cluster and removes the zone.
						if(GetInTheDangerZone())
						{
							theOp = eOperation.Interact;
							Destroy(GridMaster.theSelectedUnitGO);
							GridMaster.theSelectedUnitGO = null;
							CursorControls.HidePointer()	;

							if(theCluster && theCluster.GetChild(0).GetComponent<MeshRenderer>().enabled==false)
							{
								PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(theCluster,true);
								PxUtil.RecursiveSetChildComponentsTo<Collider>(theCluster,true);
							}
							CancelGuiToggleOff();
						}
						else
						{
							
							UnitBaseClass theUnit = GridMaster.theSelectedUnitGO.GetComponent<UnitBaseClass>();
							
							// Continues only when SetPointer returns something other than the
							// fixed vector compared on the next line.
							Vector2 theTempPos = CursorControls.SetPointer();		//I dont like this
							if(theTempPos != new Vector2(-696969, 329392))
							{
								vTheCurSelection = theTempPos;
								if(vTheCurSelection.y >= 0 && vTheCurSelection.x >= 0 &&
								   vTheCurSelection.y <= GridMaster.height && vTheCurSelection.x <= GridMaster.width)
								{
									// Subtracting 0.5 and truncating selects the cell under the
									// pointer: 4.7 gives 4, and 0.3 gives -0.2, which truncates
									// toward zero to cell 0.
									int xPos = (int)(vTheCurSelection.x - 0.5f);
									int yPos = (int)(vTheCurSelection.y - 0.5f);
									if( ((theUnit.sizeOnBoard==1) && GridMaster.Check(xPos,yPos)) || GridMaster.Check2by2(xPos,yPos))
									{
										if(theCluster && theCluster.GetChild(0).GetComponent<MeshRenderer>().enabled==false)
										{
											PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(theCluster,true);
											PxUtil.RecursiveSetChildComponentsTo<Collider>(theCluster,true);
										}
										CancelGuiToggleOff();
										// The real entity is built first; the op is then reset and
										// the ghost is destroyed.
										GridMaster.Build(xPos,yPos, theUnit.theEntity);
										theOp = eOperation.Interact;
										Destroy(GridMaster.theSelectedUnitGO);
										GridMaster.theSelectedUnitGO = null;
									}
									else
									{
										CursorControls.HidePointer()	;
									}
								}
							}
						}
					}
				}
				
				// Every None frame forgets the pan and pinch samples, so the next gesture starts
				// fresh.
				vMouseOld = Vector2.zero;
				lastDistance = 0f;
			}
			else if(eCurWorldNavState == eWorldNavState.eWorldNavState_MoveWorld)
			{
				float xTrans = 0f;
				float yTrans = 0f;


				if(theOp == eOperation.Build)
				{
				}
				else
				{
					if(GridMaster.bHaveUnitSelected==true)
					{
						if(GridMaster.theSelectedUnitGO!=null)
						{
							MoveTheUnitWithMouse(xTrans,yTrans);
						}
						else
						{
							GridMaster.bHaveUnitSelected=false;
							theOp = eOperation.Interact;
							Debug.Log("Null");
						}
					}
					else
					{
						CursorControls.HidePointer();
						if(vMouseOld == Vector2.zero)
						{
							vMouseOld = Input.touches[0].position;
						}

						// Pan delta in pixels since the last frame.
						xTrans = (Input.touches[0].position.x - vMouseOld.x);
						yTrans = (Input.touches[0].position.y - vMouseOld.y);

						if(Input.touchCount!=0)
						{
							if(Input.GetTouch(0).phase != TouchPhase.Ended)
							{
								// Moves the camera opposite to the finger along its forward and
								// right axes. The step is scaled by world units per pixel, so a
								// 10-pixel drag at size 50 on a 1000-pixel-wide screen moves 2
								// units. The step is then smoothed and y is zeroed to keep the
								// height. Steps under 0.2 count as stillness and clear the
								// momentum.
								Vector3 theVec = theCam.forward * -1.0f* yTrans * GetMovementScalarY() + theCam.right * -1.0f* xTrans *GetMovementScalarX();
								if (theVec != Vector3.zero)
								{
									theVec = AverageThese(theVec);
									theVec.y = 0;									
									if (theVec.magnitude > 0.2f)
									{
										vMomentum = theVec;
									}
									else
									{
										vMomentum = Vector3.zero;
									}
									
									theCam.position +=  vMomentum;
								}
							}
						}
						
						RegulateCamPos();
						
						vMouseOld = Input.touches[0].position;
					}
				}
			}
			else if(eCurWorldNavState == eWorldNavState.eWorldNavState_Zoom)
			{
				vMouseOld = Vector2.zero;

				// Pinch zoom. Spreading the fingers by 30 pixels lowers the size by 10, which
				// zooms in, and the result is clamped to the limits. Changes of 2 pixels or less
				// are ignored, and lastDistance is still updated every frame, so slow drift never
				// adds up.
				float theDistance = Vector2.Distance(Input.touches[0].position,Input.touches[1].position);
				if (lastDistance == 0) 
				{
					lastDistance = theDistance;
				}
				
				if (Mathf.Abs(theDistance - lastDistance)>2.0f) // we dont want to screw around with jitter from withing the distance of 2 pixels
				{
					float fTheDistanceDeltaForThisFrame = (theDistance-lastDistance)/3f*-1.0f;
					this.theCam.camera.orthographicSize += fTheDistanceDeltaForThisFrame;
					
					if(this.theCam.camera.orthographicSize<fZoomInLimit)
					{
						this.theCam.camera.orthographicSize=fZoomInLimit;
					}
					else if(this.theCam.camera.orthographicSize>fZoomOutLimit)
					{
						this.theCam.camera.orthographicSize=fZoomOutLimit;
					}
				}
				
				lastDistance = theDistance;
			}
		}
		
	}

	/// <summary>
	/// Runs on the first touchless frame after the ghost moved. If the ghost sits in the cancel
	/// zone, it snaps to a fixed point instead of the hit, deselects, destroys the ghost and
	/// restores the HUD. Otherwise it snaps to the last raycast hit. If that clears the selection,
	/// the cluster is re-enabled and the cancel zone removed.
	/// </summary>
	private void HandleSnapping()
	{
		if(GridMaster.theSelectedUnitGO!=null && GetInTheDangerZone())
		{
			GridMaster.MoveOrBuildSnap(new Vector3(3434343,34924024,240939020));
			GridMaster.bHaveUnitSelected=false;
			Destroy(GridMaster.theSelectedUnitGO);
			GridMaster.theSelectedUnitGO = null;
			CursorControls.HidePointer()	;

			if(theCluster && theCluster.GetChild(0).GetComponent<MeshRenderer>().enabled==false)
			{
				PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(theCluster,true);
				PxUtil.RecursiveSetChildComponentsTo<Collider>(theCluster,true);
			}
			CancelGuiToggleOff();
		}
		
		if(GridMaster.bHaveUnitSelected==true)
		{
			GridMaster.MoveOrBuildSnap(pRH.point);
			
			if(GridMaster.bHaveUnitSelected==false)
			{
				if(theCluster && theCluster.GetChild(0).GetComponent<MeshRenderer>().enabled==false)
				{
					PxUtil.RecursiveSetChildComponentsTo<MeshRenderer>(theCluster,true);
					PxUtil.RecursiveSetChildComponentsTo<Collider>(theCluster,true);
				}
				
				CancelGuiToggleOff();
			}
		}
		
		
		bTimeToSnap=false;
	}

	/// <summary>
	/// True only when the cancel zone exists and the pointer is in the upper right. On a 1000x600
	/// screen, (800, 400) qualifies because 800 &gt; 750 and 400 &gt; 390.
	/// </summary>
	private bool GetInTheDangerZone()
	{
		if(!theCancelGui)
		{
			return false;
		}

		if(Input.mousePosition.x>Screen.width*0.75f)
		{
			if(Input.mousePosition.y>Screen.height*0.65f)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Shifts the history left, adds the newest step and returns the mean of the last three. After
	/// a reset the history is zero, so a first step of (3,0,0) yields (1,0,0), which softens the
	/// start of a drag.
	/// </summary>
	private Vector3 AverageThese(Vector3 theNewest)
	{
		Vector3 vTotal = Vector3.zero;
		for(int nI = 0; nI < NUM_FRAMES_IN_AVERAGE -1 ; nI++)
		{
			vLastFrames[nI] = vLastFrames[nI+1];
			vTotal += vLastFrames[nI];
		}
		vLastFrames[NUM_FRAMES_IN_AVERAGE - 1] = theNewest;
		vTotal += theNewest;
		return vTotal/NUM_FRAMES_IN_AVERAGE;
	}

	/// <summary>
	/// Clamps theCam's local x and z to ±fMoveAwayLimit independently and leaves y alone: (160, y,
	/// -20) becomes (150, y, -20).
	/// </summary>
	private void RegulateCamPos()
	{
		if(theCam.localPosition.x>fMoveAwayLimit)
		{
			theCam.localPosition = new Vector3(fMoveAwayLimit,theCam.localPosition.y,theCam.localPosition.z);
		}
		else if(theCam.localPosition.x<-fMoveAwayLimit)
		{
			theCam.localPosition = new Vector3(-fMoveAwayLimit,theCam.localPosition.y, theCam.localPosition.z);
		}
		
		//y
		if(theCam.localPosition.z>fMoveAwayLimit)
		{
			theCam.localPosition = new Vector3(theCam.localPosition.x,theCam.localPosition.y, fMoveAwayLimit);
		}
		else if(theCam.localPosition.z<-fMoveAwayLimit)
		{
			theCam.localPosition = new Vector3(theCam.localPosition.x,theCam.localPosition.y,-fMoveAwayLimit);
		}
	}

	/// <summary>
	/// The state field is static, so it keeps its value across instances; Start resets it here.
	/// </summary>
	private void InitWorldNavData()
	{
		eCurWorldNavState = eWorldNavState.eWorldNavState_None;
	}

	/// <summary>
	/// The integer Random.Range excludes 324, so the cast value runs from 0 to 323.
	/// </summary>
	public static eEntity GetRandomEnt()
	{
		int n = UnityEngine.Random.Range(0, 324);
		return (eEntity)(n);
	}

	/// <summary>
	/// Chooses the navigation state from the touch count and runs the release-time work: snapping,
	/// coasting, taps and ghost creation.
	/// </summary>
	private void DetermineNavWorldState()
	{
		// Any change in finger count resets the state, so going from a pinch to one finger does
		// not continue zooming.
		if(nPrevTouchCount!=Input.touchCount)
		{
			eCurWorldNavState = eWorldNavState.eWorldNavState_None;
		}

		// With no touches, every object in Gui.theGOCheckArray is sent OnMouseUp and the list is
		// cleared. After that, snapping takes priority over coasting.
		if (Input.touchCount == 0) {//none
			// clear check array
						if (Gui.theGOCheckArray.Count > 0) {
								Debug.Log (Input.touchCount + " " + Gui.theGOCheckArray.Count);
								foreach (GameObject g in Gui.theGOCheckArray) {
										g.SendMessage ("OnMouseUp");// force button check
								}
								Gui.theGOCheckArray.Clear ();
						}
			if(bTimeToSnap)
			{
				HandleSnapping();
			}
			else if(vMomentum != Vector3.zero)
			{
				// Coasting decays by 0.9 per frame. A step of length 1 drops below 0.05 after 29
				// frames and is then zeroed.
				vMomentum*=0.9f;
				if(vMomentum.magnitude<0.05f)
				{
					vMomentum = Vector3.zero;
						}
						theCam.position +=  vMomentum;
				
				RegulateCamPos();
				
			}
			
			vStartTouchPos = Vector3.zero;
			eCurWorldNavState = eWorldNavState.eWorldNavState_None;
		}
		else if (Input.touchCount == 1)// one finger
		{
			// A new single touch stops coasting and clears the averaging history.
			if(nPrevTouchCount==0)
			{
				vMomentum = Vector3.zero;
				vLastFrames = new Vector3[NUM_FRAMES_IN_AVERAGE];
			}

			if(theGUI==null)
				theGUI = GameObject.Find("Gui").GetComponent<Gui>();
			
			if(!theGUI.DoGUITouchUpdate() && Gui.GetIsWorldCollidible())
			{
				if(theOp==eOperation.Build)
				{
					Vector2 theTempPos = CursorControls.SetPointer();		//I dont like this
					if(theTempPos != new Vector2(-696969, 329392))
					{
						vTheCurSelection = theTempPos;
						if(vTheCurSelection.y >= 0 && vTheCurSelection.x >= 0 &&
						   vTheCurSelection.y <= GridMaster.height && vTheCurSelection.x <= GridMaster.width)
						{

							if(GridMaster.theSelectedUnitGO==null)
							{
								// The ghost is created on the first build touch. Its material is
								// copied before the 0.4 alpha is set, so the change stays on this
								// instance.
								GridMaster.theSelectedUnitGO = (GameObject)Instantiate(Resources.Load(GridMaster.GetResPath(Game.eEntityToPlace)));
								GridMaster.theSelectedUnitGO.GetComponent<UnitBaseClass>().PlayNextIdle();
								
								//make sure that the alpha is set correctly
								Renderer theRend = GridMaster.theSelectedUnitGO.transform.FindChild("theHouse").renderer;
								theRend.material = new Material(theRend.material);
								theRend.material.SetFloat("_Alpha", 0.4f);
								
								GridMaster.theSelectedUnitGO.animation.Stop();
								
								GridMaster.ConfigureTransform(GridMaster.theSelectedUnitGO.transform, (int)GridMaster.theSelectedUnitGO.GetComponent<UnitBaseClass>().size.x,(int)vTheCurSelection.x,(int)vTheCurSelection.y);
								CursorControls.SetPointer();

							}

							// Lifting the finger later triggers HandleSnapping.
							bTimeToSnap = true;
							MoveTheUnitWithMouse(0f,0f);		//I think it's the only way I can simulate mouse movement
						}
					}
					
				}
				else
				{
					// Moving more than 5 pixels from the start position switches to panning.
					if(Vector2.Distance(Input.touches[0].position,vStartTouchPos)>5.0f &&
					   Input.touches[0].phase == TouchPhase.Moved)
					{
						eCurWorldNavState = eWorldNavState.eWorldNavState_MoveWorld;
					}
					else if(
					        (eCurWorldNavState != eWorldNavState.eWorldNavState_MoveWorld) && 
					        (eCurWorldNavState != eWorldNavState.eWorldNavState_Click) 
					        && Vector2.Distance(Input.touches[0].position,vStartTouchPos)<=(Screen.width*TOUCH_CLICK_SCREEN_PERCENT) 
					        && (Input.touches[0].phase == TouchPhase.Ended))
					{ // if the finger was lifted at all then it means you want to do something
						
						
						// A tap that stays within bounds runs the current operation on the grid
						// cell. Click is then set, so Update calls TransAroundThis on the next
						// frame.
						GridMaster.UndoAlpha();
						vTheCurSelection = CursorControls.SetPointer();
						if(vTheCurSelection.y < 0 || vTheCurSelection.x < 0 || 
						   vTheCurSelection.y > GridMaster.height || vTheCurSelection.x > GridMaster.width)
						{
							//Out Of Bounds Do nothing
						}
						else
						{
							vMouseOld = Input.touches[0].position;
							object theToPlace = Game.eEntityToPlace;
							GridMaster.PerformOperationOnGrid(theOp, (int)vTheCurSelection.x, (int)vTheCurSelection.y, theToPlace);
							
						}
						
						eCurWorldNavState = eWorldNavState.eWorldNavState_Click;
					}
					else if(Input.touches [0].phase == TouchPhase.Began) {
						vStartTouchPos = Input.touches [0].position;
						fTouchTime = Time.realtimeSinceStartup;
						eCurWorldNavState = eWorldNavState.eWorldNavState_CursorMove;
					} else {
						fTouchTime = -1f;
					}
				}
			}
			
		}
		else if (Input.touchCount == 2) // two fingers
		{
			// Zoom starts only while both touches are active; otherwise the state is left
			// unchanged.
			if(Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled &&
			   Input.touches[1].phase != TouchPhase.Ended && Input.touches[1].phase != TouchPhase.Canceled)
			{
				eCurWorldNavState = eWorldNavState.eWorldNavState_Zoom;
			}
		}
		nPrevTouchCount = Input.touchCount;
	}

	/// <summary>
	/// Orthographic size divided by 100, or 0.5 without a camera: size 50 gives 0.5.
	/// </summary>
	private float GetMovementScalar()
	{
		float retVal = 0.5f;
		if(theCam!=null)
		{
			float distance = theCam.camera.orthographicSize;
			retVal = distance / 100.0f;
		}
		return retVal;
		
	}
	/// <summary>
	/// World units per horizontal pixel: orthographic size divided by screen width, times 4.
	/// Without a camera it returns 0, which stops panning on this axis.
	/// </summary>
	private float GetMovementScalarX()
	{
		float retVal = 0.0f;
		if(theCam!=null)	
		{
			float distance = theCam.camera.orthographicSize;
			retVal = distance / Screen.width * 4.0f;
		}
		return retVal;
	}
	/// <summary>
	/// Same as the X scalar but uses screen height, so on non-square screens vertical drags move a
	/// different amount per pixel.
	/// </summary>
	private float GetMovementScalarY()
	{
		float retVal = 0.0f;
		if(theCam!=null)
		{
			float distance = theCam.camera.orthographicSize;
			retVal = distance / Screen.height * 4.0f;
		}
		return retVal;
	}	
}
