/*
 * Runs the in-game options form: it toggles music and sound, cycles the social-post setting, and
 * logs out. Each change goes through OptionsManager and is followed by SynchronizeOverlayText,
 * which turns the stored value into a label and writes it into the InfoTextObj slot for that key.
 * OnEnable refreshes all three labels so they match the stored settings whenever the form opens.
 */
using UnityEngine;

public class FormIngameOptions : MonoBehaviour
{
	//------------------------
	public TextMesh Description;
	/// <summary>
	/// Label holders by slot: 0 music, 1 sound, 2 social post; each needs a TextMesh component.
	/// </summary>
	public Transform[] InfoTextObj;
	
	//-------------------
	void Start ()
	{
		Gui.Forms[(int)eForm.IngameOptions] = transform;
		Gui.SetVisible(transform, false);	
	}
	
	//--------------------
	void OnDestroy()
	{
		Gui.Forms[(int)eForm.IngameOptions] = null;
	}
	
	//-----------------------
	void OnEnable()
	{
		SynchronizeOverlayText( OptionsManager.eOptKey.eMusicKey );
		SynchronizeOverlayText( OptionsManager.eOptKey.eSoundKey );
		SynchronizeOverlayText( OptionsManager.eOptKey.eFBPostKey );
	}
	
	//----------------------
	void GuiClose()
	{
		Gui.SetVisible( transform, false );
	}
	
	//-----------------------        
    void GuiLogOut()
	{
		// A non-negative server game id means the game is saved locally and to the server, and the
		// main menu loads only in the save callback; otherwise it loads at once.
		if ( Game.nServerGameID >= 0 )
		{
        	SaveManager.Save(SaveManager.eSaveType.SaveLocalAndServer, new WWWEvent(CallbackSaveGame));
		}
        else
        {
        	//NOTE loading main menu and not the LoginMenu
            Application.LoadLevel("MainMenu");
		}
	} 
	
	//--------------------
    private void CallbackSaveGame(WWW inWWW)
    {
        Application.LoadLevel("MainMenu");
    }
    
	//-------------
	void GuiSelect()
	{
	}
	
	//---------------------
	void GuiMuteMusic()
	{
		HandleToggleOption( OptionsManager.eOptKey.eMusicKey );
		SynchronizeOverlayText( OptionsManager.eOptKey.eMusicKey );
	}
	
	//--------------------
	void GuiMuteSound()
	{
		HandleToggleOption( OptionsManager.eOptKey.eSoundKey );
		SynchronizeOverlayText( OptionsManager.eOptKey.eSoundKey );
	}
	
	//-------------------
	void GuiFBPost()
	{
		// The post setting cycles 0, 1, 2 and back to 0.
		HandleIncrementOption( OptionsManager.eOptKey.eFBPostKey, 0, 2 );
		SynchronizeOverlayText( OptionsManager.eOptKey.eFBPostKey );
	}
	
	//--------------------------------------
	private void HandleToggleOption( OptionsManager.eOptKey eKey )
	{
		string sKey_temp = OptionsManager.GetKeyByEnum(eKey);
		OptionsManager.ToggleSettingsPlayerPrefSettings(sKey_temp);
		// After a toggle the sound manager is resynced so mute takes effect immediately.
		OptionsManager.SynchronizeSoundManagerWithGameOptions();
	}
	
	//-------------------------------------------------------------------
	private void HandleIncrementOption( OptionsManager.eOptKey eKey, int nMin, int nMax )
	{
		string sKey_temp = OptionsManager.GetKeyByEnum(eKey);
		int sVal_temp = OptionsManager.GetValueOfKey(sKey_temp);
		
		++sVal_temp;
		// Values above nMax wrap to nMin, e.g. with range 0 to 2, 2 becomes 3 and then 0.
		if ( sVal_temp > nMax )
		{
			sVal_temp = nMin;
		}
		
		OptionsManager.SetValueOfKey(sKey_temp, sVal_temp);
	}
	
	//-------------------------------------
	private void SynchronizeOverlayText(OptionsManager.eOptKey eKey)
	{
		int nValue = OptionsManager.GetValueOfEnum( eKey );
		string sText = string.Empty;
		
		switch ( eKey )
		{
		case OptionsManager.eOptKey.eFBPostKey:
			// 0 shows "On", 1 "Ask", 2 "Off", and any other value "ERR".
			if ( nValue == 0) { sText = "On"; }
			else if ( nValue == 1) { sText = "Ask"; }
			else if ( nValue == 2) { sText = "Off"; }
			else { sText = "ERR"; }
			break;
			
		case OptionsManager.eOptKey.eMusicKey:
		case OptionsManager.eOptKey.eSoundKey:
			if ( nValue == 0 ) { sText = (eKey == OptionsManager.eOptKey.eLoginKey ? "Disabled" : "Muted"); }
			else if ( nValue == 1) { sText = (eKey == OptionsManager.eOptKey.eLoginKey ? "Enabled" : "On"); }
			else { sText = "ERR"; }
			break;
		}
		
		// Keys with no case leave the text empty, so no label is written.
		if( string.Empty != sText ) UpdateInfoTextOfObject( eKey, sText );
	}
	
	//---------------------------------------
    private void UpdateInfoTextOfObject( OptionsManager.eOptKey eKey, string sText )
    {
    	int nIndex = 0;
		switch ( eKey )
		{
		case OptionsManager.eOptKey.eMusicKey: nIndex = 0; break;
		case OptionsManager.eOptKey.eSoundKey: nIndex = 1; break;
		case OptionsManager.eOptKey.eFBPostKey: nIndex = 2; break;
		// Keys without a label slot are ignored.
		default: return;
		}

		InfoTextObj[(int)nIndex].GetComponent<TextMesh>().text = sText;
    }  
}
