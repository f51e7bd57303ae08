/*
 * Shows a pop-up panel near a screen point that lists task icons, and each icon runs its matching
 * callback when clicked. Callers set the static fields (screen position, title, subtitle format,
 * countdown seconds, TaskNodes and TaskEvents) before making the form visible. OnEnable then reads
 * those fields to size the nine-slice frame, place the title, keep the panel inside the camera
 * view and spawn one icon per node. While a countdown is set, UpdateTimer rewrites the subtitle
 * every second. OnDisable destroys the icons and clears TaskNodes but not TaskEvents, so the nodes
 * must be supplied again before each showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormContextual : MonoBehaviour
{
	const float SUBTITLE_PADDING = .5f;
	
	public Transform PosRoot;
	public Transform Frame;
	public TextMesh Label;
	public Transform TitleRoot;
	public TextMesh Title;
	public Transform TitleBack;
	public Transform IconsRoot;
	public NineSliceButton theSlice;
	
	public static object ContextualObject;
	
	/// <summary>
	/// Suppresses the window-open sound on the first enable, which Unity runs before Start hides
	/// the form.
	/// </summary>
	private bool bFirstLoad = true;
	/// <summary>
	/// Spawned icons are stored in TaskNodes order, so an icon's index here is also its index into
	/// TaskNodes and TaskEvents in GuiIcon.
	/// </summary>
	private List<GameObject> mIcons = new List<GameObject>();
	
	private static bool bHaveRunOnce = false;
	
	public static Vector2 vScreenPos;
	/// <summary>
	/// Used as a string.Format pattern where {0} receives the formatted remaining time, so any
	/// literal braces in it must be doubled.
	/// </summary>
	public static string sBigTitle = string.Empty;
	public static string sSubtitle = string.Empty;
	/// <summary>
	/// UpdateTimer decrements this shared static directly, so the value left over persists after
	/// the form closes.
	/// </summary>
	public static int nSeconds = 0;
	public static List<TaskNode> TaskNodes = new List<TaskNode>();
	/// <summary>
	/// Callbacks matched to TaskNodes by index; an icon with no entry, or a null entry, does
	/// nothing when clicked.
	/// </summary>
	public static List<Gui.TaskEvent> TaskEvents = new List<Gui.TaskEvent>();
	
	void Start()
	{
		// Registers this form in the Gui form table and hides it at once, so it stays dormant
		// until Gui shows it.
		Gui.Forms[(int)Gui.eForms.Contextual] = transform;
		Gui.SetVisible(transform, false);
	}
	void OnDestroy()
	{
		Gui.Forms[(int)Gui.eForms.Contextual] = null;
	}
	void OnEnable()
	{
		//if not assigned
		//assume that theSlice is the first child of the frame
		if (!theSlice)
		{
			theSlice = Frame.GetChild(0).GetComponent<NineSliceButton>();
		}
		
		if (!bFirstLoad)
			Sound.PlaySound(Sound.eSoundID.eWindowOpen);
		bFirstLoad = false;
		
		// The camera is taken from the grandparent transform, so the form must sit two levels
		// below a camera-bearing object.
		Camera theCamera = transform.parent.parent.camera;
		
		Label.text = string.Format(sSubtitle, CivBuildingActions.GetFormattedTime(nSeconds));
		
		// The first tick comes one second after showing; with zero or negative seconds no timer
		// starts and the label keeps its first text.
		if (nSeconds > 0)
			InvokeRepeating("UpdateTimer", 1.0f, 1.0f);
		
		//determine size of frame
		if (TaskNodes.Count > 0)
		{
			// Minimum width that fits the icons at 2 units apart, e.g. 3 nodes give 5; the
			// subtitle width plus padding replaces it when wider.
			float max = 2.0f * TaskNodes.Count - 1.0f;
			float curr = Label.renderer.bounds.extents.x * 2 + SUBTITLE_PADDING;
			if (curr > max) max = curr;
			
			// Five or more nodes get a fixed two-row frame, lowered so the second row fits. Fewer
			// nodes get one row whose width grows by 2 per node (3 nodes give 6.75), widened to
			// the minimum above when that is larger.
			if (TaskNodes.Count >= 5)
			{
				theSlice.size.x = 6.25f;
				theSlice.size.y = 5.75f;
				Frame.localPosition = new Vector3(0.0f, -0.8f, 0.0f);
			}
			else
			{
				if (TaskNodes.Count == 1)
					theSlice.size.x = 2.75f;
				else
					theSlice.size.x = TaskNodes.Count * 2 + .75f;
				if (max > theSlice.size.x)
					theSlice.size.x = max;
				theSlice.size.y = 4.0f;
				Frame.localPosition = new Vector3(0.0f, .1f, 0.0f);
			}
			
			// The mesh is rebuilt here so the new size is in place before the frame children's
			// bounds are measured below.
			theSlice.GenerateNewMesh();
		}
		
		//do position calculcations
		bHaveRunOnce = true;
		Vector3 vForm = theCamera.ScreenToWorldPoint(vScreenPos);
		Vector3 vCameraMax = Vector3.zero;
		vCameraMax.x = theCamera.GetScreenWidth();
		vCameraMax.y = theCamera.GetScreenHeight();
		Vector3 vPosCameraMin = theCamera.ScreenToWorldPoint(Vector3.zero);
		Vector3 vPosCameraMax = theCamera.ScreenToWorldPoint(vCameraMax);

		//place the title at the top left of the frame
		if (sBigTitle != null && sBigTitle.Length > 0)
		{
			// Anchors the title 0.49 in from the frame's left edge and 0.4 down from its top,
			// using half the nine-slice size.
			TitleRoot.position = Frame.position + new Vector3(theSlice.size.x * -.5f + .49f, theSlice.size.y * .5f - .4f, 0.0f);
			Title.text = sBigTitle;
		}
		else
		{
			Gui.SetVisible(TitleRoot, false);
		}
		// The panel is moved to the requested point first so the renderer bounds read below
		// reflect that placement.
		PosRoot.position = new Vector3(vForm.x, vForm.y, PosRoot.position.z);
		Vector3 vMin = Vector3.zero;
		Vector3 vMax = Vector3.zero;
		// Merges the renderer bounds of every frame child, plus the title backing when visible,
		// into one world-space rectangle; each child needs a renderer.
		for (int i = 0; i < Frame.childCount; i++)
		{
			Bounds the = Frame.GetChild(i).renderer.bounds;
			if (i == 0)
			{
				vMin = the.min;
				vMax = the.max;
			}
			else
			{
				vMin.x = Mathf.Min(vMin.x, the.min.x);
				vMax.x = Mathf.Max(vMax.x, the.max.x);
				vMin.y = Mathf.Min(vMin.y, the.min.y);
				vMax.y = Mathf.Max(vMax.y, the.max.y);
			}
		}
		if (Gui.GetVisible(TitleBack))
		{
			Bounds the = TitleBack.renderer.bounds;
			vMin.x = Mathf.Min(vMin.x, the.min.x);
			vMax.x = Mathf.Max(vMax.x, the.max.x);
			vMin.y = Mathf.Min(vMin.y, the.min.y);
			vMax.y = Mathf.Max(vMax.y, the.max.y);
		}
		// Shifts the anchor by however far the panel overhangs each camera edge; e.g. a left edge
		// at -5.3 against a view minimum of -5 moves it right by 0.3. A panel larger than the view
		// ends up aligned to the max side, because that shift is applied last.
		if (vMin.x < vPosCameraMin.x)
			vForm.x += (vPosCameraMin.x - vMin.x);
		if (vMax.x > vPosCameraMax.x)
			vForm.x += (vPosCameraMax.x - vMax.x);
		if (vMin.y < vPosCameraMin.y)
			vForm.y += (vPosCameraMin.y - vMin.y);
		if (vMax.y > vPosCameraMax.y)
			vForm.y += (vPosCameraMax.y - vMax.y);
		PosRoot.position = new Vector3(vForm.x, vForm.y, PosRoot.position.z);
		
		//setup items
		for (int i = 0; i < TaskNodes.Count; i++)
		{
			// Six or more nodes put three icons in the top row and the rest below; exactly five
			// put two on top and three below. Each row is centred on IconsRoot with 2-unit
			// spacing, and the second row sits 2 units lower.
			Vector3 vPos;
			
			//if there are 5 or more items, start stacking
			if (TaskNodes.Count >= 6 && i < 3)
			{
				int minCount = 3;
				vPos = (IconsRoot.position + Vector3.right * (2.0f * i - (1.0f * (minCount - 1))));
			}
			else if (TaskNodes.Count >= 5 && i < 2)
			{
				int minCount = 2;
				vPos = (IconsRoot.position + Vector3.right * (2.0f * i - (1.0f * (minCount - 1))));
			}
			else if (TaskNodes.Count >= 6 && i > 2)
			{
				int minCount = TaskNodes.Count - 3;
				// With 7 nodes minCount is 4, so index 3 lands at x offset -3 and index 6 at +3,
				// both in the lower row.
				vPos = (IconsRoot.position + Vector3.right * (2.0f * (i - 3) - (1.0f * (minCount - 1)))) - new Vector3(0.0f, 2.0f, 0.0f);
			}
			else if (TaskNodes.Count >= 5 && i > 1)
			{
				int minCount = TaskNodes.Count - 2;
				vPos = (IconsRoot.position + Vector3.right * (2.0f * (i - 2) - (1.0f * (minCount - 1)))) - new Vector3(0.0f, 2.0f, 0.0f);
			}
			else
			{
				// Single centred row, e.g. 3 nodes give x offsets -2, 0 and +2.
				vPos = (IconsRoot.position + Vector3.right * i * 2.0f + Vector3.left * (TaskNodes.Count - 1) * 1.0f);
			}
			GameObject go = SetupIcon(TaskNodes[i], vPos, IconsRoot);
			mIcons.Add(go);
		}
	}
	void OnDisable()
	{
		// The timer is cancelled so a hidden form stops counting down; TaskNodes is emptied, so
		// the caller must refill it before the next showing.
		for (int i = 0; i < mIcons.Count; i++)
		{
			Destroy(mIcons[i]);
		}
		mIcons.Clear();
		TaskNodes.Clear();
		CancelInvoke("UpdateTimer");
	}
	void UpdateTimer()
	{
		// Called once a second through InvokeRepeating; it cancels itself once the count reaches
		// zero.
		nSeconds--;
		Label.text = string.Format(sSubtitle, CivBuildingActions.GetFormattedTime(nSeconds));
		if (nSeconds <= 0)
		{
			CancelInvoke("UpdateTimer");
		}
	}
	/// <summary>
	/// Spawns the icon prefab at the given position and fills it from the node: the picture when
	/// one is assigned, the item text, and a cost label only when the quantity is not 1. The cost
	/// label's first child is the currency picture. nProgress selects Aether or Gold for it, and
	/// any other value keeps the prefab's texture while still enabling it.
	/// </summary>
	public static GameObject SetupIcon(TaskNode inNode, Vector3 inPos, Transform inParent)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Gui/Contextual/Icon"), inPos, Quaternion.identity);
		if (inNode.sPic != eTextureList.Unassigned)
			RunTimeAtlas.SetTexture(go.transform.FindChild("pcPic"), inNode.sPic);
		TextMesh lbCost = go.transform.FindChild("lbCost").GetComponent<TextMesh>();
		if (inNode.nQuantity != 1)
		{
			switch(inNode.nProgress)
			{
				case (int)Economy.ePrice.Aether:
					RunTimeAtlas.SetTexture(lbCost.transform.GetChild(0), eTextureList.AetherSingle); 
					break;
				case (int)Economy.ePrice.Gold:
					RunTimeAtlas.SetTexture(lbCost.transform.GetChild(0), eTextureList.Gold); 
					break;
				default:
					break;
			}
			lbCost.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = true;
			lbCost.gameObject.active = true;
			lbCost.text = inNode.nQuantity.ToString();
		}
		else
		{
			lbCost.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = false;
			lbCost.gameObject.active = false;
		}
		go.transform.FindChild("lbItem").GetComponent<TextMesh>().text = inNode.sString;
		// Parenting happens after Instantiate has placed the icon, and Unity keeps the world
		// position when the parent changes.
		go.transform.parent = inParent;
		return go;
	}
	void GuiCancel()
	{
		Gui.SetVisible(transform, false);
	}
	void GuiIcon()
	{
		//iterate through icons to get which one was clicked
		int nGuiID = -1;
		// Matches the focused control's parent against each spawned icon; the index found is the
		// node index because mIcons was filled in TaskNodes order.
		for (int i = 0; i < mIcons.Count; i++)
		{
			if (Gui.FocusControl.parent == mIcons[i].transform)
			{
				nGuiID = i;
				break;
			}
		}
		// Clicks on an unmatched control, or past the end of the callback list, are ignored.
		if (nGuiID >= 0 && nGuiID < TaskEvents.Count && TaskEvents[nGuiID] != null)
		{
			TaskNodes[nGuiID].index = nGuiID;
			//set the node's index, then pass the node to its callback
			TaskEvents[nGuiID](TaskNodes[nGuiID]);
		}
	}
}
