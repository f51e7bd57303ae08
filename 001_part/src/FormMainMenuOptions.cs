/*
 * Options panel in Gui.Forms slot 23 whose four buttons carry child TextMesh labels for the sound,
 * music, auto-login and Facebook-post settings. SynchronizeButtonVisualStates reads every option
 * from OptionsManager and rewrites its label. Each press toggles or cycles one stored option
 * through OptionsManager, resyncs the sound manager, then rewrites that option's label. ButtonObj
 * order matters: 0 sound, 1 music, 2 auto-login, 3 Facebook post.
 */
using UnityEngine;
using System;

public class FormMainMenuOptions : MonoBehaviour 
{
    public Transform[]          ButtonObj;

	// Use this for initialization
    void Start() 
    {
        Gui.Forms[23] = this.transform;
        Gui.SetVisible(Gui.Forms[23], false);
	}
	
	// Update is called once per frame
	void Update() 
    {
	}

    public void SynchronizeButtonVisualStates() 
    {
        bool bActive;
        int nMedIndex;

        // Gets a bool of 'ON' returned
        bActive = OptionsManager.Off(OptionsManager.GetKeyByEnum(OptionsManager.eOptKey.eSoundKey)) ? false : true;
        // Gives 1 when OptionsManager.Off reports false and 0 when it reports true; the label
        // shows index 0 as On or Enabled and 1 as Muted or Disabled.
        nMedIndex = (bActive ? 1 : 0);
        Transform pBttnObj = this.ButtonObj[0];
        int val = (nMedIndex == 1 ? 2 : 0);
        SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eSoundKey, nMedIndex);

        // Gets a bool of 'ON' returned
        bActive = OptionsManager.Off(OptionsManager.GetKeyByEnum(OptionsManager.eOptKey.eMusicKey)) ? false : true;
        nMedIndex = (bActive ? 1 : 0);
        pBttnObj = this.ButtonObj[1];
        val = (nMedIndex == 1 ? 2 : 0);
        SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eMusicKey, nMedIndex);

        bActive = OptionsManager.Off(OptionsManager.GetKeyByEnum(OptionsManager.eOptKey.eLoginKey)) ? false : true;
        nMedIndex = (bActive ? 1 : 0);
        pBttnObj = this.ButtonObj[2];
        val = (nMedIndex == 1 ? 2 : 0);
        SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eLoginKey, nMedIndex);

        // The Facebook post option passes its stored value straight through as the label index.
        nMedIndex = OptionsManager.GetValueOfEnum(OptionsManager.eOptKey.eFBPostKey);
        pBttnObj = this.ButtonObj[3];
        SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eFBPostKey, nMedIndex);
    }

    /// <summary>
    /// Maps an option and index to text and writes it to the named child of the matching button; a
    /// key not handled by the switch leaves every label unchanged.
    /// </summary>
    private void SynchronizeOverlayFontByIndex(OptionsManager.eOptKey eKey, int nIndex)
    {
        string sNewText = String.Empty;

        switch ( eKey ) {
            case OptionsManager.eOptKey.eFBPostKey:

                // Values other than 0, 1 and 2 show ERR.
                if ( nIndex == 0 ) { // On
                    sNewText = "On";
                } else if ( nIndex == 1 ) { // Ask
                    sNewText = "Ask";
                } else if ( nIndex == 2 ) { // Never
                    sNewText = "Off";
                } else {
                    sNewText = "ERR";
                }

                this.ButtonObj[3].FindChild("FBPushOpt").GetComponent<TextMesh>().text = sNewText;
                break;
            case OptionsManager.eOptKey.eSoundKey:
            case OptionsManager.eOptKey.eMusicKey:
            case OptionsManager.eOptKey.eLoginKey:
                int baseIdx = 0;
                string sNewName = String.Empty;

                // The login key uses Enabled and Disabled wording, sound and music use On and
                // Muted, and any index other than 0 or 1 shows ERR.
                if ( nIndex == 0 ) {
                    sNewText = ((eKey == OptionsManager.eOptKey.eLoginKey) ? "Enabled" : "On");
                } else if ( nIndex == 1 ) {
                    sNewText = ((eKey == OptionsManager.eOptKey.eLoginKey) ? "Disabled" : "Muted");
                } else {
                    sNewText = "ERR";
                }

                // Pairs each key with its button index and child label name: music 1 MusicOpt,
                // sound 0 SoundOpt, login 2 AutoOpt.
                if ( eKey == OptionsManager.eOptKey.eMusicKey ) {
                    baseIdx = 1;
                    sNewName = "MusicOpt";
                } else if ( eKey == OptionsManager.eOptKey.eSoundKey ) {
                    baseIdx = 0;
                    sNewName = "SoundOpt";
                } else {
                    baseIdx = 2;
                    sNewName = "AutoOpt";
                }

                this.ButtonObj[baseIdx].FindChild(sNewName).GetComponent<TextMesh>().text = sNewText;
                break;
        }
    }

    // Object is the toggle of a Mute button...
    void GuiMuteMusic() 
    {
        this.HandleToggleOption(OptionsManager.eOptKey.eMusicKey);
        // Stored value 0 gives label index 1 and any other value gives 0; music stored as 0 shows
        // Muted.
        int val = (OptionsManager.GetValueOfEnum(OptionsManager.eOptKey.eMusicKey) == 0 ? 1 : 0);
        this.SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eMusicKey, val);
    }
    void GuiMuteSound() 
    {
        this.HandleToggleOption(OptionsManager.eOptKey.eSoundKey);
        int val = (OptionsManager.GetValueOfEnum(OptionsManager.eOptKey.eSoundKey) == 0 ? 1 : 0);
        this.SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eSoundKey, val);
    }
    void GuiAutoLogin() 
    {
        this.HandleToggleOption(OptionsManager.eOptKey.eLoginKey);
        int val = (OptionsManager.GetValueOfEnum(OptionsManager.eOptKey.eLoginKey) == 0 ? 1 : 0);
        this.SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eLoginKey, val);
    }
    void GuiFBPost()
    {
        // Cycles the stored value 0, 1, 2 and back to 0.
        this.HandleIncrementOption(OptionsManager.eOptKey.eFBPostKey, 0, 2);
        this.SynchronizeOverlayFontByIndex(OptionsManager.eOptKey.eFBPostKey, OptionsManager.GetValueOfEnum(OptionsManager.eOptKey.eFBPostKey));
    }

    void GuiBttnDwn() 
    {
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, true);
        Sound.PlaySound(Sound.eSoundID.eAccept);
    }

    void GuiBttnExit() 
    {
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
    }

    /// <summary>
    /// Flips the stored setting, applies it to the sound manager, then releases the focused
    /// button's pressed look.
    /// </summary>
    private void HandleToggleOption(OptionsManager.eOptKey eKey)
    {
        string sKey = OptionsManager.GetKeyByEnum(eKey);
        bool bRez = OptionsManager.ToggleSettingsPlayerPrefSettings(sKey);
        OptionsManager.SynchronizeSoundManagerWithGameOptions();

        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
    }

    private void HandleIncrementOption(OptionsManager.eOptKey eKey, int nMin, int nMax)
    {
        string sKey = OptionsManager.GetKeyByEnum(eKey);
        // Stored 2 becomes 3, which exceeds nMax, so it wraps to nMin 0; values below nMin are
        // only incremented, not clamped.
        int nVal = OptionsManager.GetValueOfKey(sKey);
        nVal++;
        if ( nVal > nMax )
            nVal = nMin;

        OptionsManager.SetValueOfKey(sKey, nVal);
        // Applies the new value to the sound manager before releasing the button's pressed look.
        OptionsManager.SynchronizeSoundManagerWithGameOptions();
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
    }
}
