/*
 * Runs the main menu screen. Start registers it in the shared Gui.Forms table at slot 20. When the
 * network is reachable, Start disables New and Continue while TaskManager fetches the player's
 * server games; offline, it shows the city name stored in PlayerPrefs. CallbackGetGames picks the
 * newest game, re-enables the buttons and, if the login option is set, schedules GuiContinue two
 * seconds later. The other handlers move between menu sub-forms, open plugins, or reset game state
 * and load the loader scene, with shared state kept in the static Game and Gui fields and in
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class FormMainMenu : MonoBehaviour 
{
	/// <summary>
	/// Scene that GuiContinue loads; the scene the loader goes on to is set separately in
	/// FormLoader.sNextSceneName.
	/// </summary>
	public string sLevelToLoad;
    public Transform[] ButtonObj;
    public Transform BnNew;
    public Transform BnContinue;
    public Transform theTapjoyButton;
    public Transform theFBButton;
    public TextMesh CityName;

    /// <summary>
    /// Parallel to ButtonObj by index; IsActivated reads the entry at the matching button's
    /// position.
    /// </summary>
    private bool[]  bActive;
    /// <summary>
    /// Set in CallbackGetGames when auto-login fires; it lets GuiContinue load the game even when
    /// more than one server game exists.
    /// </summary>
    private bool bDoAutoLogin;

    /// <summary>
    /// Hashes the ASCII bytes of the password with SHA-1 and returns the 20-byte digest as 40
    /// lowercase hex characters, two per byte through the x2 format; characters outside ASCII are
    /// encoded as '?' before hashing.
    /// </summary>
    public static string HashPassword(string sPassword)
    {
        string sPass = sPassword;
        ASCIIEncoding enc = new ASCIIEncoding();
        byte[] buffer = enc.GetBytes(sPass);
        SHA1Managed csp = new SHA1Managed();
        byte[] val3 = csp.ComputeHash(buffer);
        string passKey = String.Empty;
        foreach ( byte b in val3 ) {
            passKey += String.Format("{0:x2}", b);
        }
        return passKey;
    }

	// Use this for initialization
    void Start() 
    {
        // Slot 20 of the shared form table is how other code reaches this menu; OnDestroy clears
        // it.
        Gui.Forms[20] = this.transform;
        this.bActive = new bool [this.ButtonObj.Length];
        for ( int index = 0; index < this.ButtonObj.Length; index++ ) {
            this.bActive[index] = false;
        }

        // Setup games from server
        if ( Application.internetReachability != NetworkReachability.NotReachable ) {
            // Reset here; only CallbackGetGames sets it true.
            bDoAutoLogin = false;

            // Setup ContinuebUTTON
            this.BnNew.SendMessage("SetState", UIButton.eState.Disabled);
            this.BnContinue.SendMessage("SetState", UIButton.eState.Disabled);
            this.BnNew.GetComponent<BttnUV>().ToggleBttnOn(ref this.BnNew, true);
            this.BnContinue.GetComponent<BttnUV>().ToggleBttnOn(ref this.BnContinue, true);

            CityName.text = String.Empty;

            Gui.ShowThinking("Updating...");
            // CallbackGetGames runs when the request answers and reads Game.mGameIDs.
            TaskManager.GetServerGames(this, new WWWEvent(this.CallbackGetGames));
        } else {  // Local play
            CityName.text = PlayerPrefs.GetString("CityName");
        }
    
        if ( Game.theGLAchievements != null ) {
        }
    }

    private void CallbackDownloadIni(WWW inWWW) 
    {
        TaskManager.GetServerGames(this, new WWWEvent(this.CallbackGetGames));
    }

    private void CallbackGetGames(WWW inWWW) 
    {
        // Zero means no server game; it stays zero for an empty list and triggers the new-game
        // city name below.
        Game.nServerGameID = 0;

        if ( Game.mGameIDs.Count > 0 ) {
            int index = 0;
            // Keeps the entry with the smallest nSecondsOld, the most recently saved game; ages
            // 500, 30, 900 select index 1, and ties keep the earlier entry.
            int oldest = 99999999;
            for ( int i = 0; i < Game.mGameIDs.Count; i++ ) {
                if ( Game.mGameIDs[i].nSecondsOld < oldest ) {
                    index = i;
                    oldest = Game.mGameIDs[i].nSecondsOld;
                }
            }

            Game.nServerGameID = Game.mGameIDs[index].nGameID;
            PlayerPrefs.SetString("CityName", Game.mGameIDs[index].sCityName);
            this.CityName.text = Game.mGameIDs[index].sCityName;
        }

        // A new game...
        if ( Game.nServerGameID == 0 ) {
            PlayerPrefs.SetString("CityName", SaveManager.GetRandCityName());
        }

        // Setup the Continue buttton if server games were downloaded
        this.BnNew.SendMessage("SetState", UIButton.eState.Normal);
        // Continue is enabled only when at least one server game came back.
        this.BnContinue.SendMessage("SetState", Game.mGameIDs.Count > 0 ? UIButton.eState.Normal : UIButton.eState.Disabled);
        this.BnNew.GetComponent<BttnUV>().ToggleBttnOn(ref this.BnNew, false);
        this.BnContinue.GetComponent<BttnUV>().ToggleBttnOn(ref this.BnContinue, Game.mGameIDs.Count > 0 ? false : true);

        // Auto-login needs a server game and the login option stored as exactly 1.
        if ( Game.mGameIDs.Count > 0 &&
             PlayerPrefs.HasKey(OptionsManager.GetKeyByEnum(OptionsManager.eOptKey.eLoginKey)) && 
             PlayerPrefs.GetInt(OptionsManager.GetKeyByEnum(OptionsManager.eOptKey.eLoginKey)) == 1
           ) {

            bDoAutoLogin = true;

            // GuiContinue runs after two seconds with the thinking indicator showing, and takes
            // its bDoAutoLogin branch.
            Invoke("GuiContinue", 2.0f);
            Gui.ShowThinking("Logging In...");
        } else {
            Gui.SetVisible(Gui.Forms[33], false);
        }
    }

    void OnDestroy()
    {
        Gui.Forms[20] = null;
    }

    void OnEnable()
    {
        // Tapjoy is offered only with a loaded server game and a Tapjoy instance; -1 and 0 both
        // count as no game.
        if ( Game.nServerGameID == -1 || Game.nServerGameID == 0 || Game.theTapJoyInstance == null ) {
            this.theTapjoyButton.gameObject.SetActiveRecursively(false);
        } else {           
            this.theTapjoyButton.gameObject.SetActiveRecursively(true);
        }

        if ( ( Game.theFBPlugin != null ) && ( Game.theFBPlugin.isAuthLoggedIn() ) )
            theFBButton.gameObject.SetActiveRecursively(false);
        else
            theFBButton.gameObject.SetActiveRecursively(true);
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    private void GuiOptions() 
    {
        MainMenuManager.TransitionToOptions();
    }

    private void GuiTapjoy() 
    {
        MainMenuManager.TransitionToTapjoy();

        if ( Game.theTapJoyInstance != null ) {
            // The server game ID becomes the Tapjoy user ID before the offers are shown.
            Game.theTapJoyInstance.SetUserID(Game.nServerGameID.ToString());
            Game.theTapJoyInstance.ShowOffers();
        }
    }

    private void OpenOF() 
    {
        if (Game.theOFPlugin != null) {
            Game.theOFPlugin.OpenDashboard();
        } else {
            // When no plugin exists, this press only creates it; the dashboard opens on a later
            // press.
            Game.theOFPlugin = new OpenFeintPlugin("Gaslight", "YOUR_OPENFEINT_PRODUCT_KEY", "YOUR_OPENFEINT_PRODUCT_SECRET", "YOUR_OPENFEINT_APP_ID", (int)GameUtility.eOrientation.eLandscape);
        }
    }

    private void ShowObderex()    
    {
        GeneralPlugins.LoadWebPage("http://www.studio.example");
    }

    private void GuiNewGame() 
    {
        Gui.SetVisible(Gui.Forms[29], true);
        // Releases the pressed look of the focused button after the faction form opens.
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
        if ( Game.theIAPPlugin != null ) {
            
        }
    }

    private void GuiContinue() 
    {
        if ( Gui.FocusControl ) {
            Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
        }

        // Loads at once on auto-login or with exactly one game; with several it opens form 27 to
        // choose, and with none it does nothing.
        if ( bDoAutoLogin || (Game.mGameIDs.Count == 1) ) {
            // Clears tasks, game and unlocks so no earlier state carries into the loaded game.
            TaskDictionary.ClearDictionary();
            Game.Reset();
            Unlocks.Reset();
            FormLoader.sNextSceneName = "GameScene";
            Application.LoadLevel(this.sLevelToLoad);
        } else if ( Game.mGameIDs.Count > 1 ) {
            Gui.SetVisible(Gui.Forms[27], true);
        }
    }

    void GuiAbout() 
    {
        MainMenuManager.TransitionToAbout();
    }

    private void GuiBttnDwn() 
    {
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, true);
        Sound.PlaySound(Sound.eSoundID.eAccept);
    }

    private void GuiBttnExit() 
    {
        Gui.FocusControl.GetComponent<BttnUV>().ToggleBttnOn(ref Gui.FocusControl, false);
    }

    void LoginFB()
    { 
        Debug.Log("Log into fb");

        if ( Game.theFBPlugin != null ) {
            Game.theFBPlugin.Login();

            // After asking the plugin to log in, checks the single-time ReadAllAboutIt
            // achievement.
            Game.theGLAchievements.GetSingleTimeAchievement( GL_Achievements.eAchSingleTime.ReadAllAboutIt).CheckStatus();
            

        } else {
            // When no plugin exists, this press only creates it; Login runs on the next press.
            Game.theFBPlugin = new FacebookPlugin("YOUR_FACEBOOK_APP_ID");
        }
    }

    /// <summary>
    /// Active buttons get the pressed look and accept sound; any other button plays only the
    /// eAward0 sound.
    /// </summary>
    private void CheckActiveBttnDwn() 
    {
        if ( IsActivated(Gui.FocusControl) ) {
            this.GuiBttnDwn();
        } else {
            Sound.PlaySound(Sound.eSoundID.eAward0);
        }
    }

    private void CheckActiveBttnExit() 
    {
        if ( IsActivated(Gui.FocusControl))
            this.GuiBttnExit();
    }

    /// <summary>
    /// Linear search of ButtonObj by reference; returns false when the transform is not listed.
    /// </summary>
    private bool IsActivated(Transform pThisObj) 
    {
        for ( int index = 0; index < this.ButtonObj.Length; index++ ) {
            if ( pThisObj == this.ButtonObj[index] ) {
                return this.bActive[index];
            }
        }

        return false;
    }
}
