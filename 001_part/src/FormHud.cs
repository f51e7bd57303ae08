/*
 * Drives the main in-game HUD: each frame it copies energy, gold, aether, population and level
 * from Economy and Game into text meshes and fills the energy, XP and energy-progress bars. Button
 * handlers complete the current GUI task and open other registered forms through Gui.Forms. The XP
 * dropdown and level-up flag are shown briefly and hidden again after two seconds with Invoke.
 * Start publishes the world collider in a static field for other code.
 */
using UnityEngine;

public class FormHud : MonoBehaviour
{
	//------------------------------------
	public Transform					WorldCollider;
	public TextMesh						TextEnergy;
	public TextMesh						TextGold;
	public TextMesh						TextAether;
	public TextMesh						TextPopulation;
	public TextMesh						TextXP;
	public Progressbar					ProgressEnergy;
	public Progressbar					ProgressXP;
	public Progressbar					ProgressEnergyProgress;
	public Transform					XPDropdown;
	public Transform					TheBlueFlag;
	public Transform					TheRedFlag;
	public TextMesh						XPDropdownText;
	
	public static Transform				mWorldCollider;
	
	//-----------------------------------
	void Start ()
	{
		Gui.Forms[(int)eForm.Hud] = transform;
		mWorldCollider = WorldCollider;
	}
	
	//-----------------------------
	void OnDestroy()
	{
		Gui.Forms[(int)eForm.Hud] = null;
	}
	
	//---------------------------
	void OnEnable()
	{
		// Text fields are filled once on enable so the HUD shows current values before the first
		// Update.
		if ( null != TextEnergy )			{ TextEnergy.text = Economy.nEnergy.ToString(); }
		if ( null != TextGold )				{ TextGold.text = Economy.nGold.ToString(); }
		if ( null != TextAether )			{ TextAether.text = Economy.nAether.ToString(); }
		// The population bonus adds 3 percent and truncates, e.g. 100 shows 103 and 50 shows 51
		// (from 51.5).
		if( Economy.bPopulationBonus )		{ TextPopulation.text = ((int)(Economy.nPopulation * 1.03)).ToString(); }
		else								{ TextPopulation.text = Economy.nPopulation.ToString(); }
		
		TextXP.text	= Game.mLevelingData.nLevel.ToString();

		SaveManager.LoadEarnedAether();
		
		Gui.SetVisible(XPDropdown, false);
		Gui.SetVisible(TheRedFlag, false);
       	Gui.SetVisible(TheBlueFlag, false);
		CheckAllAchStatus();
	}
	
	//---------------------
	void Update()
	{
		// Pressing Space adds 90 experience to the current leveling data.
		if ( Input.GetKeyDown(KeyCode.Space) )
        {
        	Leveling.IncrementLevelExperience( ref Game.mLevelingData, 90 );	
		}
		
		// Set Values
		TextEnergy.text	= Economy.nEnergy.ToString();
		TextGold.text	= Economy.nGold.ToString();
		TextAether.text	= Economy.nAether.ToString();
		if( Economy.bPopulationBonus )
		{ TextPopulation.text = ((int)(Economy.nPopulation * 1.03)).ToString(); }
		else
		{ TextPopulation.text = Economy.nPopulation.ToString(); }
		
		TextXP.text		= Game.mLevelingData.nLevel.ToString();
		
		// The energy ratio is capped at 1, so 150 energy against a maximum of 100 shows a full
		// bar.
		ProgressEnergy.SetPercent( Mathf.Min((float)Economy.nEnergy/(float)Economy.GetMaxEnergy(ref Game.mLevelingData), 1.0f) );
		// XP fill is nFloor over nCeiling, capped at 1.
		ProgressXP.SetPercent( Mathf.Min((float)Game.mLevelingData.nFloor/(float)Game.mLevelingData.nCeiling, 1.0f) );
		ProgressEnergyProgress.SetPercent( Economy.GetPercent() );
	}
	
	//--------------------
	void GuiXP()
	{
		// The hide is scheduled only when the dropdown was hidden, so repeated taps while it is
		// open do not queue extra hides.
		if ( null != XPDropdown && !Gui.GetVisible(XPDropdown) )
		{
			Gui.SetVisible( XPDropdown, true );
			Invoke( "GuiHideXPDropdown", 2.0f );
		}
		
		if ( null != XPDropdownText )
		{
			// Shows progress as "floor / ceiling", e.g. "40 / 120".
			XPDropdownText.text = Game.mLevelingData.nFloor.ToString() + " / " + Game.mLevelingData.nCeiling.ToString();
		}
	}
	
	//-----------------------
	void LevelUP()
	{
		Transform Flag = TheBlueFlag;
		// Coalition members get the red flag, everyone else the blue one.
		if ( Game.bIsMemberOfCoalition )
		{
			Flag = TheRedFlag;
		}
		
		if ( null != Flag && !Gui.GetVisible(Flag) )
		{
			Gui.SetVisible( Flag, true );
			Invoke( "FlagHide", 2.0f );
		}
		
		// The flag's "lbValue" child, when present, carries the banner text.
		Transform Child = (null != Flag) ? Flag.FindChild("lbValue") : null;
		if ( null != Child )
		{
			Child.GetComponent<TextMesh>().text = "LEVEL UP!";
		}
	}
	
	//------------------------------
	void GuiHideXPDropdown()
	{
		Gui.SetVisible( XPDropdown, false );
	}
	
	//--------------------
	void FlagHide()
	{
		// Membership is read again when hiding, so the flag hidden matches the current membership,
		// not necessarily the one shown.
		if ( Game.bIsMemberOfCoalition )
			Gui.SetVisible( TheRedFlag, false );
		else
			Gui.SetVisible( TheBlueFlag, false );
	}
	
	//---------------
	void GuiWorld()
	{
	}
	
	//---------------
	void GuiMap()
	{
		TaskManager.CompleteGuiTask(eEntity.None);
		Gui.SetVisible(Gui.Forms[(int)eForm.Map], true);
		CheckAllAchStatus();
	}
	
	//------------------
	void GuiMarket()
	{
		// The market opens with all categories, while GuiBuild opens the same form filtered to
		// civilian buildings.
		FormMarket.eCurrentMarketType = FormMarket.eMarketType.All;
		TaskManager.CompleteGuiTask(eEntity.None);
		Gui.SetVisible(Gui.Forms[(int)eForm.Market], true);
		CheckAllAchStatus();
	}
	
	//---------------------
	void GuiExchange()
	{
		TaskManager.CompleteGuiTask(eEntity.None);
		Gui.SetVisible(Gui.Forms[(int)eForm.Exchange], true);
		CheckAllAchStatus();
	}
	
	//---------------
	void GuiOptions()
	{
		TaskManager.CompleteGuiTask(eEntity.None);
		Gui.SetVisible(Gui.Forms[(int)eForm.IngameOptions], true);
		CheckAllAchStatus();
	}
	
	//-------------------
	void GuiBuild()
	{
		FormMarket.eCurrentMarketType = FormMarket.eMarketType.Civilian;
		TaskManager.CompleteGuiTask(eEntity.None);
		Gui.SetVisible(Gui.Forms[(int)eForm.Market], true);
		CheckAllAchStatus();
	}
	
	//-------------------
	void GuiArmy()
	{
		TaskManager.CompleteGuiTask(eEntity.None);
		Gui.SetVisible(Gui.Forms[(int)eForm.HudArmy], true);
		CheckAllAchStatus();
	}
	
	//------------------------
	void CheckAllAchStatus()
	{
	    if(Game.theGLAchievements != null)
	    {
		}
	}
}
