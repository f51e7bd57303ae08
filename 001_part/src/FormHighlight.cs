/*
 * Shows a tutorial highlight: a framed hole with an arrow, optional text and an OK button, plus
 * four blocker objects around the hole. The static fields are shared state: other code sets
 * nTutIndex, sText and bShowOK, and SetPosition copies the per-step values from the inspector
 * arrays into the static v* fields before placing every piece. If the step has a GuiOverride
 * object, the arrow and hole follow that object's position. Update repositions every frame while
 * that override exists. bIsDimmerActive is true only while the form is enabled after registration.
 */
using UnityEngine;

public class FormHighlight : MonoBehaviour
{
	public Transform		PosRoot;
	public Transform		Highlight;
	public Transform		TextRoot;
	public Transform		Pic;
	public TextMesh			Text;
	public Transform		BnOK;	
	public Transform		DeadLeft;
	public Transform		DeadRight;
	public Transform		DeadAbove;
	public Transform		DeadBelow;
	public Vector2[]		ArrowPos;
	public Vector2[]		HolePos;
	public Vector2[]		HoleSize;
	public Vector2[]		TextPos;
	/// <summary>
	/// Indexed by nTutIndex in parallel with ArrowPos, HolePos, HoleSize and TextPos, and a null
	/// entry means the fixed inspector positions are used.
	/// </summary>
	public Transform[]		GuiOverride;		// Use this to override ArrorPos value with the position of the specified object.
	
	public static int		nTutIndex = 0;
	public static Vector2	vArrowPos = Vector2.zero;
    public static Vector2	vHolePos  = Vector2.zero;
    public static Vector2	vHoleSize = Vector2.zero;
    public static Vector2	vTextPos  = Vector2.zero;
	public static string	sText;
	public static bool		bShowOK = false;
	public static bool		bIsDimmerActive = false;
	
	//-----------------------
	void Start ()
	{
		Gui.Forms[(int)eForm.Highlight] = transform;
		Gui.SetVisible(transform, false);	
	}
	
	//-----------------------
	void OnDisable()
	{
		bIsDimmerActive = false;
	}
	
	//-----------------------
	void OnDestroy()
	{
		bIsDimmerActive = false;
		
		Gui.Forms[(int)eForm.Highlight] = null;
	}
	
	//-----------------------
	void OnEnable()
	{
		// Unity calls OnEnable before Start, so on the first activation the form is not registered
		// yet and positioning is skipped.
		if ( null == Gui.Forms[(int)eForm.Highlight] )
			return;
		
		bIsDimmerActive = true;
        SetPosition();
	}
	
	//----------------
	void Update()
	{
		// Runs every frame only for steps that follow a moving override target, so the highlight
		// keeps up with it.
		if ( GuiOverride[nTutIndex] != null )
		{
			SetPosition();
		}
	}
	
	//-----------------------------------------
	//-----------------------------------------
	private NineSliceButton highlightFixer = null;
	/// <summary>
	/// Resizes the nine-slice frame to the current hole size and rebuilds its depth mesh;
	/// SetPosition calls it only when the size has changed.
	/// </summary>
	public void SetFrameSize()
	{
		if ( highlightFixer == null ) highlightFixer = Highlight.GetComponent<NineSliceButton>();
		highlightFixer.size = vHoleSize;
		highlightFixer.GenerateDepthMesh();
	}
	
	//------------------------------------------------
	//  Call with @p to update position of the FormHighlight
	public void SetPosition()
	{
		Vector2	vActualArrowPos = Vector3.zero;
        Vector2 vActualHolePos  = Vector2.zero;
		
		// When nTutIndex is outside ArrowPos, both actual positions stay at zero and the static v*
		// values keep whatever the previous step left in them.
		if ( nTutIndex >= 0 && nTutIndex < ArrowPos.Length )
    	{
        	vArrowPos	= ArrowPos[nTutIndex];
            vHolePos	= HolePos[nTutIndex];
            vHoleSize	= HoleSize[nTutIndex];
            vTextPos	= TextPos[nTutIndex];
			
			if (	nTutIndex < GuiOverride.Length 
				&&	GuiOverride[nTutIndex] != null 
				)
        	{
        		// The override target is converted into this form's local space and the step's
        		// value is subtracted as an offset, e.g. a target at local (10, 5) with ArrowPos
        		// (2, 1) puts the arrow at (8, 4).
        		vActualArrowPos = (Vector2)transform.InverseTransformPoint(GuiOverride[nTutIndex].transform.position) - vArrowPos;
        		vActualHolePos = (Vector2)transform.InverseTransformPoint(GuiOverride[nTutIndex].transform.position) - vHolePos;
			}
			else
			{
				vActualArrowPos = vArrowPos;
				vActualHolePos = vHolePos;
			}
		}
		if ( Game.mHighlightTask != null && Game.mHighlightTask.sPic != eTextureList.Unassigned )
			RunTimeAtlas.SetTexture( Pic, Game.mHighlightTask.sPic );


		// Only x and y move; each object keeps its own z so the layering is unchanged.
		PosRoot.localPosition = new Vector3(vActualArrowPos.x, vActualArrowPos.y, PosRoot.localPosition.z);
		Highlight.localPosition = (Vector3)vActualHolePos+new Vector3(0, 0, Highlight.localPosition.z);
		
		if ( highlightFixer == null ) highlightFixer = Highlight.GetComponent<NineSliceButton>();
		if ( vHoleSize != highlightFixer.size )
		{
			SetFrameSize();
		}
		
		// Blockers sit at half the hole size from the hole's world centre, e.g. hole size (4, 2)
		// puts left and right at x∓2 and above and below at y±1.
		DeadLeft.position	= Highlight.position + new Vector3(vHoleSize.x * -0.5f,	0, 0);
		DeadRight.position	= Highlight.position + new Vector3(vHoleSize.x * 0.5f,	0, 0);
		DeadAbove.position	= Highlight.position + new Vector3(0, vHoleSize.y * 0.5f,	0);
		DeadBelow.position	= Highlight.position + new Vector3(0, vHoleSize.y * -0.5f,	0);
		
		// Text Setup
		if ( null != sText && sText.Length > 0 )
        {
			TextRoot.localPosition = new Vector3(vTextPos.x, vTextPos.y, TextRoot.localPosition.z);
			Text.text = sText;
			// The OK button is only hidden here, never shown, so its visibility otherwise depends
			// on its state before the form is enabled.
			if ( !bShowOK )
            {
            	Gui.SetVisible(BnOK, false);
			}
		}
        else
        {
        	Gui.SetVisible(TextRoot, false);
		}
		
		// Hack for ZWrite Transparent
		if ( Highlight.renderer.material.shader != Shader.Find("Unlit/Transparent-ZWrite") )
		{
			Highlight.renderer.material.shader = Shader.Find("Unlit/Transparent-ZWrite");
		}
	}
	
	//---------
	void GuiOK()
	{
		// The OK button completes the current GUI task with no entity.
		TaskManager.CompleteGuiTask(eEntity.None);
	}
}
