/*
 * Keeps the game's settings as integers in PlayerPrefs under fixed key names and mirrors the sound
 * and music settings into Sound's mute flags. Start writes defaults when the GameOptions key is
 * absent and then syncs. Update keeps looking up the SoundManager object until it is found and
 * syncs again, since the sync does nothing while pSoundMgr is null. Facebook posting either sends
 * the stored message directly or asks first, depending on the FBPost value.
 */
using System.Security.Cryptography;
using UnityEngine;

public class OptionsManager: MonoBehaviour
{
    public enum eOptKey
    {
        eSoundKey,
        eMusicKey,
        eLoginKey,
        eFBPostKey,
    }
    
    public enum FBType
    {
        On,
        Ask,
    }
    
    /// <summary>
    /// Static, so it is set once by Update and shared by all instances; only whether it is set
    /// gates the sync.
    /// </summary>
    static Sound pSoundMgr;
    
    static string sGameOptions = "GameOptions";
    static string sSoundMuted = "SoundMuted";
    static string sMusicMuted = "MusicMuted";
    static string sAutoLoginOff = "AutoLoginOff";
    static string sFBPost = "FBPost";
    
    /// <summary>
    /// Message held for the yes/no prompt; a second post before the answer replaces it.
    /// </summary>
    static string sFBMessage = string.Empty;
    
    void HandleGameOptionsLoadCreation()
    {
      
        if (PlayerPrefs.HasKey(sGameOptions))
        {
            LoadGameOptions();    
        }
        else
        {
            // Defaults: sound and music 1 (not muted), auto-login 0, and FBPost 1, which makes
            // posting ask first.
            PlayerPrefs.SetInt(sGameOptions, 1);
            PlayerPrefs.SetInt(sMusicMuted, 1);
            PlayerPrefs.SetInt(sSoundMuted, 1);
            PlayerPrefs.SetInt(sAutoLoginOff, 0);
            PlayerPrefs.SetInt(sFBPost, 1);
           
            LoadGameOptions();
        }
    }
    
    void LoadGameOptions()
    {
        SynchronizeSoundManagerWithGameOptions();
    }
    
    public static void SynchronizeSoundManagerWithGameOptions()
    {
        if (null != pSoundMgr)
        {
            // A stored 1 unmutes. Any other value mutes, including the 0 that PlayerPrefs returns
            // for a missing key.
            Sound.SetMute(Sound.eSoundFlag.eMusic, ((PlayerPrefs.GetInt(sMusicMuted) == 1) ? false : true));
            Sound.SetMute(Sound.eSoundFlag.eSound, ((PlayerPrefs.GetInt(sSoundMuted) == 1) ? false : true));
        }
    }
    

    public static int GetValueOfEnum(eOptKey eKey)
    {
        string sKey = GetKeyByEnum(eKey);
        return PlayerPrefs.GetInt(sKey);
    }
    
    public static int GetValueOfKey(string sKey)
    {
        return PlayerPrefs.GetInt(sKey);
    }
    
    public static void SetValueOfKey(string sKey, int nVal)
    {
        PlayerPrefs.SetInt(sKey, nVal);
    }
    
    void SaveGameOptions()
    {
        

    }
    
    void DeleteAllGameOptions()
    {
        PlayerPrefs.DeleteAll();
        
    }
    
    
    
    public static string GetKeyByEnum(eOptKey eKey)
    {
        switch(eKey)
        {
            case eOptKey.eSoundKey:
                return sSoundMuted;
            
            case eOptKey.eMusicKey:
                return sMusicMuted;
                
            case eOptKey.eLoginKey:
                return sAutoLoginOff;
            
            case eOptKey.eFBPostKey:
                return sFBPost;
            default:
                    Debug.LogError("InvalidKey");
                    return "InvalidKey";
                
        }
    }

    public static bool Off(string sKey)
    {
        // True only for a stored 1, so a missing key, which reads as 0, is not Off.
        return (GetValueOfKey(sKey) == 1) ? true : false;
    }
    
    public static bool ToggleSettingsPlayerPrefSettings(string sKey)
    {
        // Flips the value and returns true when the setting is now on: 1 becomes 0 and returns
        // true, while anything else becomes 1 and returns false.
        bool bCurOff = Off(sKey);
        if (bCurOff)
        {
            SetValueOfKey(sKey, 0);//Turn on
            return true;
        }
        else
        {
            SetValueOfKey(sKey, 1);//Turn off
            return false;            
        }
    }

    public static bool CanPosToFB(FBType theType)
    {
        // FBPost 0 allows only direct posting and FBPost 1 only asking. Both also need a logged-in
        // plugin, and any other value returns false.
        if (PlayerPrefs.GetInt(sFBPost) == 0 && theType == FBType.On)
        {
            return ((Game.theFBPlugin != null) && Game.theFBPlugin.isAuthLoggedIn() );
        }
        else if (PlayerPrefs.GetInt(sFBPost) == 1 && theType == FBType.Ask)
        {
            return ((Game.theFBPlugin != null) && Game.theFBPlugin.isAuthLoggedIn() );
        }
        
        return false;
    }
    
    public static void AskedToPostToFB(string sMessage)
    {
        if (sMessage == "Yes")
        {
            Game.theFBPlugin.TryToPost(sFBMessage);
        }
        
    }
    
    //Gaslight
    public static void PostGaslightFBPost(string sMessage)
    {
        sFBMessage = sMessage;
        // Direct posting is tried first. Otherwise the prompt's answer reaches AskedToPostToFB,
        // which posts the stored message only on "Yes".
        if (CanPosToFB(OptionsManager.FBType.On) == true)
        {
            Game.theFBPlugin.TryToPost(sFBMessage);            
        }
        else if (CanPosToFB(OptionsManager.FBType.Ask) == true)
        {
            Gui.ShowPromptYesNo("Post results to Facebook", "Yes", "No", AskedToPostToFB);
        }
    }


    void Start()
    {
        HandleGameOptionsLoadCreation();
    }
    
    void Update ()
    {
        // Start runs before the first Update, so a sync skipped there because pSoundMgr was unset
        // happens here once the manager is found.
        if (null == pSoundMgr)
        {
            pSoundMgr = GameObject.Find("SoundManager").GetComponent<Sound>();
            SynchronizeSoundManagerWithGameOptions();
        }
                
        if (Input.GetKeyUp(KeyCode.D))
        {
            Debug.Log("Delete");
            // Debug key D wipes every PlayerPrefs entry. Later reads then return 0 (muted on the
            // next sync, FBPost direct-only) until the next Start writes the defaults again.
            DeleteAllGameOptions();
        }
        else if (Input.GetKeyUp(KeyCode.F))
        {
            
            // Debug key F logs the settings; a stored 1 prints false for muted and for login off.
            string sSoundStatus = (PlayerPrefs.GetInt(sSoundMuted) == 1) ? "false" : "true";
            string sMusicStatus = (PlayerPrefs.GetInt(sMusicMuted) == 1) ? "false" : "true";
            
            string sLoginStatus = (PlayerPrefs.GetInt(sAutoLoginOff) == 1) ? "false" : "true";
            
            Debug.Log("Sound Muted: " + sSoundStatus + " Music Muted: " + sMusicStatus + "\nFB: " + 
                      PlayerPrefs.GetInt(sFBPost) + " Login Off: " + sLoginStatus);
        }
    }
}
