/*
 * Handles the build menu: each building button passes its entity to SetupEntityToPlace, which
 * checks Economy.BuildAllowed and switches the world controls into build mode with that entity
 * queued in Game.eEntityToPlace. Any pending move is snapped before the switch. Closing plays an
 * outro animation and, 0.33 seconds later, hides the form and completes the HudBuild GUI task.
 * Some building types also trigger a social post through OptionsManager.
 */
using UnityEngine;

public class FormHudBuild : MonoBehaviour
{
	//------------------------
	public Transform	Anim;

	//---------------
	void Start ()
	{
		Gui.Forms[(int)eForm.HudBuild] = transform;
		Gui.SetVisible(transform, false);
	}
	
	//--------------------
	void OnDestroy()
	{
		Gui.Forms[(int)eForm.HudBuild] = null;
	}
	
	//--------------------------------------
	void SetupEntityToPlace( eEntity inEntity )
	{
		// Whether or not building is allowed, the form is closed at the end of this method.
		if ( Economy.BuildAllowed(inEntity, true) )
		{
			if ("None" != CheckBuildType(inEntity))
			{
				string buildType = string.Empty;
				buildType ="Built " + CheckBuildType(inEntity);
				OptionsManager.PostGaslightFBPost(buildType);
			}
			
			// A unit being moved is dropped at the last raycast hit point and deselected before
			// the operation changes to Build.
			if ( WorldNavControls.theOp == eOperation.Move )
			{
				GridMaster.MoveOrBuildSnap( WorldNavControls.pRH.point );
				GridMaster.bHaveUnitSelected = false;
				
				WorldNavControls.bTimeToSnap = false;
			}
			
			WorldNavControls.theOp = eOperation.Build;
			
			Game.eEntityToPlace = inEntity;
		}
		
		GuiHideForm();
	}
	
	//-----------------
	void GuiHideForm()
	{
		// Hiding and task completion happen only through the delayed GuiHide, so without Anim the
		// form stays open.
		if( null != Anim )
		{
			Anim.animation.Play( "HudBuildOutro" );
			// The delay gives the outro animation time to play before the form disappears.
			Invoke( "GuiHide", 0.33f );
		}
	}
	
	//--------------
	void GuiHide()
	{
		Gui.SetVisible(transform, false);
		TaskManager.CompleteGuiTask(eEntity.Gui_HudBuild);
	}
	
	//---------------
	void GuiClose()
	{
		GuiHideForm();
	}
	
	//------------------
	void GuiDwelling()
	{
		SetupEntityToPlace(eEntity.Bld_DwellingI);
	}	
	
	//--------------
	void GuiMill()
	{
		SetupEntityToPlace(eEntity.Bld_MillI);
	}
	
	//-----------------
	void GuiMarket()
	{
		SetupEntityToPlace(eEntity.Bld_MarketI);
	}
	
	//--------------------
	void GuiInstitute()
	{
		SetupEntityToPlace(eEntity.Bld_InstituteI);
	}
	
	//-------------------------
	void GuiKnowledgeHouse()
	{
		SetupEntityToPlace(eEntity.Bld_Archives);
	}
		
	//------------------
	void GuiCapitol()
	{
		SetupEntityToPlace(eEntity.Bld_CapitolI);
	}
	
	//-------------------
	void GuiGarrison()
	{
		SetupEntityToPlace(eEntity.Bld_GarrisonI);
	}
	
	//-------------------
	void GuiWorkshop()
	{
		SetupEntityToPlace(eEntity.Bld_WorkshopI);
	}
	
	//-------------------
	void GuiAirfield()
	{
		SetupEntityToPlace(eEntity.Bld_AirfieldI);
	}
	
	//------------------
	void GuiArchives()
	{
		SetupEntityToPlace(eEntity.Bld_Archives);
	}
	
	//----------------
	void GuiGrow()
	{
		// Gui.FocusControl is the control under focus; grow and shrink animations play only if it
		// has an Animation component.
		if ( null != Gui.FocusControl.animation )
			Gui.FocusControl.animation.Play("BnGrow");
	}
	
	//-----------------
	void GuiShrink()
	{
		if ( null != Gui.FocusControl.animation )
			Gui.FocusControl.animation.Play("BnShrink");
	}
    
    /// <summary>
    /// Maps a building entity to the label used in the post, and "None" means no post.
    /// </summary>
    private string CheckBuildType(eEntity theEntity)
    {
        switch(theEntity)
        {
			case eEntity.Bld_InstituteI:		{ return "Institute I"; }
        	case eEntity.Bld_InstituteII:		{ return "Institute II"; }
        	case eEntity.Bld_InstituteIII:		{ return "Institute III"; }
        	case eEntity.Bld_InstituteIV:		{ return "Institute IV"; }
        	case eEntity.Bld_InstituteV:		{ return "Institute V"; }
        	case eEntity.Bld_CapitolI:			{ return "Capitol I"; }

        	case eEntity.Bld_Archives:			{ return "Archives"; }

        	default:							{ return "None"; }
        }
    }
}
