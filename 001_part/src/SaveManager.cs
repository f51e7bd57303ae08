/*
 * Turns the whole game state into one text string, stores it in PlayerPrefs and can also upload
 * it, then rebuilds the state from such a string. The format is lines of space-separated
 * name="value" pairs, each line ending in a newline plus a space and carrying an "entity" key that
 * tells the loader which record it is. The Save* helpers append pairs. The Load* helpers look a
 * name up within the current first line without consuming it, and LoadNewline then drops that
 * line, so keys within a line can come in any order. Server saves, loads and Aether checks run as
 * coroutines on TaskManager.mInstance and report back through callbacks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Random = UnityEngine.Random;
using System.Net.NetworkInformation;

public class SaveManager : MonoBehaviour
{
	public const int SAVE_FREQUENCY = 300;

	public const string SAVE_NAME = "save";
	/// <summary>
	/// SaveLocalOnly touches only PlayerPrefs, while SaveLocalAndServer also uploads on save; on
	/// load, any value other than SaveLocalOnly fetches the save from the server instead of
	/// PlayerPrefs.
	/// </summary>
	public enum eSaveType { SaveLocalAndServer, SaveLocalOnly };

	/// <summary>
	/// Set to true when LoadSaveGame starts rebuilding the state.
	/// </summary>
	public static bool bIsLoading = false;
	/// <summary>
	/// Seconds not yet added to Game.nLastSavePlayTime; Save folds them in and resets this to 0.
	/// </summary>
	public static int nSecondsSinceSave = 0;
	/// <summary>
	/// When true, LoadSaveGame keeps the task lists, economy, unlocks, armies, achievements and
	/// tracker timers in memory, rebuilds only the grid and expansion unlocks, and treats no time
	/// as having passed.
	/// </summary>
	public static bool bRestoreFromBattle = false;
	static WWWEvent theRetryEvent;	//what the save-failed prompt's Retry hands to the save

	static string[] CITY_NAMES = 	{	"Worthingvale", "Southberry", "North Hartburg", "Huntsmeadow", 
										"Grovefield", "Portside", "Eastlawn", "Havenvale", 
										"Brookton Woods", "Campsworth", "Sangrove", "Branmeadow", 
										"Locksheart", "Foxferry", "Bankford Junction", "Bridgemore", "Deerglen", "Bancroft"};
	
	/// <summary>
	/// Destroys every grid cell whose tile is not Free. LoadSaveGame calls it first, so the grid
	/// then holds only what the save rebuilds.
	/// </summary>
	public static void Clear()
	{
		for ( int x = 0; x < GridMaster.width; x++ )
		{
			for ( int y = 0; y < GridMaster.height; y++ )
			{
				if ( GridMaster.theGrid[x,y].theTileData.eSpaceType != eSpaceType.Free )
					GridMaster.Destroy( new Vector2( x, y ), true );
			}
		}
	}

	/// <summary>
	/// Unity's device identifier, which WWWSaveGameSave sends as the uuid field.
	/// </summary>
	public static string GetUUID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
	
	/// <summary>
	/// Scores each network interface's MAC string by how many adjacent characters differ and
	/// returns the highest scorer; because the comparison is strict, a tie keeps the earlier
	/// interface. Example: "001122334455" changes at five positions and scores 5. If the best MAC
	/// is empty or scores under 3, as an all-identical address scoring 0 would, it returns "Rand"
	/// plus eight random digits instead.
	/// </summary>
	public static string GetUniqueMacAddress()
	{
		string macAddress = string.Empty;
		NetworkInterface [] nics = NetworkInterface.GetAllNetworkInterfaces();
		string[] addresses = new string[nics.Length];
		// Holds the best score so far, not an index. Starting at -1 lets the first interface win
		// even with a score of 0.
		int bestIdx = -1;
		for(int i=0;i<nics.Length;i++)
		{
			string mac =  nics[i].GetPhysicalAddress().ToString();
			addresses[i] = mac;
			
			int nUnique = 0;
			for ( int n=1; n < mac.Length; n++ )
			{
				if ( mac[n] != mac[n-1] )
				{
					++nUnique;
				}
			}
			
			if ( nUnique > bestIdx )
			{
				bestIdx = nUnique;
				macAddress = mac;
			}
		}

		if ( macAddress.Length == 0 || bestIdx < 3 )
		{
			macAddress = "Rand" + Random.Range( 10000000, 99999999 ).ToString();
		}

		return macAddress;
	}

	/// <summary>
	/// The int overload of Random.Range excludes its upper bound, so any index from 0 to the last
	/// name can come out.
	/// </summary>
	public static string GetRandCityName()
	{
		return CITY_NAMES[ Random.Range( 0, CITY_NAMES.Length ) ];
	}

	/// <summary>
	/// Builds the save string record by record and writes it to PlayerPrefs under SAVE_NAME unless
	/// the game ID is -1. For SaveLocalAndServer it then either shows the failure prompt, when the
	/// device reports no network, or starts the upload. inEvent runs only after a successful
	/// upload; otherwise it is handed on to the retry prompt.
	/// </summary>
	public static void Save( eSaveType inSaveType, WWWEvent inEvent = null )
	{
		// Play time is banked even when the save itself is skipped just below.
		Game.nLastSavePlayTime += nSecondsSinceSave;
		nSecondsSinceSave = 0;

		// A game ID of -1 writes nothing, locally or to the server.
		if ( Game.nServerGameID == -1 )
			return;
		
		// The string starts with a space because LoadString finds keys by searching for a space
		// before the name; SaveNewline ends every line with a newline and a space for the same
		// reason.
		string theSaveString = " ";

		// The game record comes first because loading it reloads the task dictionary, and the icon
		// records that follow look their names up in that dictionary.
		SaveManager.SaveString( ref theSaveString, "entity", "game" );
		SaveManager.SaveInt( ref theSaveString, "time", Game.nServerTime );
		SaveManager.SaveInt( ref theSaveString, "team", ( Game.bIsMemberOfCoalition == true ) ? 1 : 0 );
		SaveManager.SaveInt( ref theSaveString, "playTime", Game.nLastSavePlayTime + nSecondsSinceSave );
		SaveManager.SaveInt( ref theSaveString, "trackerState", QuestTracker.state );
		SaveManager.SaveFloat( ref theSaveString, "trackerPrimary", QuestTracker.primaryTimer );
		SaveManager.SaveFloat( ref theSaveString, "trackerAncillary", QuestTracker.ancillaryTimer );
		SaveManager.SaveNewline( ref theSaveString );

		Economy.Save( ref theSaveString );

		SaveManager.SaveString( ref theSaveString, "entity", "expansion" );
		// Writes all 36 expansion flags on one line as Unlock0 to Unlock35, using index y * 6 + x;
		// for example, row 2, column 3 is Unlock15.
		for ( int y = 0; y < 6; y++ )
		{
			for ( int x = 0; x < 6; x++ )
			{
				SaveManager.SaveInt( ref theSaveString, "Unlock" + ( y * 6 + x ), ( GridMaster.bUnLocked[y,x] == true ) ? 1 : 0 );
			}
		}
		SaveManager.SaveNewline( ref theSaveString );

		Unlocks.Save( ref theSaveString );

		SaveManager.SaveString( ref theSaveString, "entity", "paid_army" );
		// Each army list is stored as one count per entity type, not as individual entries.
		SaveManager.SaveEntityList( ref theSaveString, Game.mPaidArmy );
		SaveManager.SaveNewline( ref theSaveString );
		
		SaveManager.SaveString( ref theSaveString, "entity", "unpaid_army" );
		SaveManager.SaveEntityList( ref theSaveString, Game.mUnpaidArmy );
		SaveManager.SaveNewline( ref theSaveString );
		
		// Each icon and each exploration gets its own line: the entity tag, its task name, then
		// the node's own fields.
		for ( int n = 0; n < Game.mIcons.Count; n++ )
		{
			SaveManager.SaveString( ref theSaveString, "entity", "icon" );
			SaveManager.SaveString( ref theSaveString, "name", Game.mIcons[n].sTaskName );
			Game.mIcons[n].Save( ref theSaveString );
			SaveManager.SaveNewline( ref theSaveString );
		}

		for ( int n = 0; n < Game.mExplorations.Count; n++ )
		{
			SaveManager.SaveString( ref theSaveString, "entity", "explore" );
			SaveManager.SaveString( ref theSaveString, "name", Game.mExplorations[n].sTaskName );
			Game.mExplorations[n].Save( ref theSaveString );
			SaveManager.SaveNewline( ref theSaveString );
		}
		
		// Each occupied grid cell becomes a line tagged with the entity's name, followed by its x
		// and y and then the unit's own fields; the loader turns the name back into an entity
		// through Entity.DictionaryNames.
		for ( int x = 0; x < GridMaster.width; x++ )
		{
			for ( int y = 0; y < GridMaster.height; y++ )
			{
				if ( GridMaster.theGrid[x,y].theTileData.eSpaceType != eSpaceType.Free )
				{
					SaveManager.SaveString( ref theSaveString, "entity", Entity.GetKeyByValue( GridMaster.theGrid[x,y].theTileData.theUnitClass.theEntity ) );
					SaveManager.SaveInt( ref theSaveString, "x", x );
					SaveManager.SaveInt( ref theSaveString, "y", y );
					GridMaster.theGrid[x,y].theTileData.theUnitClass.Save( ref theSaveString );
					SaveManager.SaveNewline( ref theSaveString );
				}
			}
		}

		if ( Game.theGLAchievements != null )
		{
			Game.theGLAchievements.SaveAchievements( ref theSaveString );
		}
		
		// The local copy is written before any network step, so a failed upload still leaves it in
		// PlayerPrefs.
		PlayerPrefs.SetString( SaveManager.SAVE_NAME, theSaveString );

		if ( inSaveType == eSaveType.SaveLocalAndServer )
		{
			if ( Application.internetReachability == NetworkReachability.NotReachable )
			{
				SaveManager.PromptSaveFailed( inEvent );
			}
			else
			{
				TaskManager.mInstance.StartCoroutine( WWWSaveGameSave( theSaveString, inEvent ) );
			}
		}
	}
	
	/// <summary>
	/// Uploads the save as a form to PutSave.php, together with the device ID, the game ID, the
	/// city name from PlayerPrefs and a fixed provider. The string is sent as ASCII bytes in a file
	/// field named after SAVE_NAME. An ErrNum of "0" counts as success; any other ErrNum, or a
	/// missing one, shows the retry prompt.
	/// </summary>
	public static IEnumerator WWWSaveGameSave( string inSaveString, WWWEvent inEvent )
	{
		WWWForm theWWWForm = new WWWForm();
		theWWWForm.AddField( "uuid", SaveManager.GetUUID() );
		theWWWForm.AddField( "gid", Game.nServerGameID );
		theWWWForm.AddField( "name", PlayerPrefs.GetString( "CityName" ) );
		theWWWForm.AddField( "provider", "mobile" );
		// Encoding.ASCII replaces any character outside ASCII with '?', so the server copy holds
		// only ASCII text.
		theWWWForm.AddBinaryData( SaveManager.SAVE_NAME, System.Text.Encoding.ASCII.GetBytes( inSaveString ), SaveManager.SAVE_NAME );
		
		WWW theSaveWWW = new WWW( Game.sServerURL + "PutSave.php", theWWWForm );
		yield return theSaveWWW;
		
		Hashtable theHashTable = (Hashtable)JSON.ParseJSON(  MiniJSON.JsonDecode( theSaveWWW.text ) );
		
		if ( theHashTable[ "ErrNum" ]  != null && theHashTable[ "ErrNum" ].ToString() == "0" )
		{
			if ( theHashTable[ "GameID" ] != null )
			{
				// An ID of 0 is treated as not yet registered: when the server first returns a
				// positive ID, a GameID entry for it is added to Game.mGameIDs.
				bool bAddGameID = Game.nServerGameID == 0;
				Game.nServerGameID = int.Parse( theHashTable[ "GameID" ].ToString() );
				if ( bAddGameID == true && Game.nServerGameID > 0 )
				{
					Game.mGameIDs.Add( new GameID( Game.nServerGameID, PlayerPrefs.GetString( "CityName" ), 0 ) );
				}
			}
			if ( theHashTable[ "Time" ] != null )
			{
				// The server's time becomes Game.nServerTime, which the next save writes as its
				// time key.
				Game.nServerTime = int.Parse( theHashTable[ "Time" ].ToString() );
			}
			
			if ( inEvent != null )
				inEvent( theSaveWWW );
		}
		else
		{
			Debug.LogWarning( "Error - Save Game Failed!" );
			PromptSaveFailed( inEvent );
		}
	}
	
	/// <summary>
	/// inMonoBehaviour is used only on the server path, where it is passed on to
	/// TaskManager.GetServerTime.
	/// </summary>
	public static void Load( eSaveType inSaveType, MonoBehaviour inMonoBehaviour )
	{
		if ( inSaveType == eSaveType.SaveLocalOnly )
		{
			string sSave = PlayerPrefs.GetString( SaveManager.SAVE_NAME );
			LoadSaveGame( sSave );
		}
		else
		{
			// The server path is a chain: the server-time request calls WWWLoadStep1ServerTime,
			// which starts WWWLoadStep2SaveGame, which hands the downloaded text to LoadSaveGame.
			TaskManager.GetServerTime( inMonoBehaviour, new WWWEvent( WWWLoadStep1ServerTime ) );
		}
	}
	
	/// <summary>
	/// Ignores the response it is given and only starts the save download.
	/// </summary>
	public static void WWWLoadStep1ServerTime( WWW inWWW )
	{
		TaskManager.mInstance.StartCoroutine( SaveManager.WWWLoadStep2SaveGame( new StringEvent( SaveManager.LoadSaveGame ) ) );
	}
	
	/// <summary>
	/// Posts the game ID to GetSave.php and passes the reply text to inEvent.
	/// </summary>
	public static IEnumerator WWWLoadStep2SaveGame( StringEvent inEvent )
	{
		WWWForm theWWWForm = new WWWForm();
		theWWWForm.AddField( "gid", Game.nServerGameID );
		
		WWW theWWW = new WWW( Game.sServerURL + "GetSave.php", theWWWForm );
		yield return theWWW;
		
		//a failed request's text is its error page, not a save
		if ( inEvent != null && theWWW.error == null )
			inEvent( theWWW.text );
	}
	
	/// <summary>
	/// Rebuilds the game from a save string. Each pass of the loop reads the current line, acts on
	/// its entity tag and then drops the line with LoadNewline, until the string is empty.
	/// Afterwards it ages explorations by the server time passed since the save, and moves the paid
	/// army to unpaid when the server day has changed.
	/// </summary>
	static void LoadSaveGame( string inSaveString )
	{
		string theSaveString = inSaveString;
		
		// A string under 32 characters, including the empty string PlayerPrefs returns when no
		// save exists, is ignored and leaves the current state untouched.
		if ( theSaveString.Length < 32 )
			return;

		bIsLoading = true;
		
		Clear();
		
		// A full load empties the task lists before the records refill them; a battle restore
		// keeps them.
		if ( bRestoreFromBattle == false )
		{
			Game.mIcons.Clear();
			Game.mBattles.Clear();
			Game.mQuests.Clear();
			Game.mExplorations.Clear();
			Game.mGuis.Clear();
		}
		
		if ( Gui.Forms[5] )
			Gui.Forms[5].GetComponent<FormIcons>().Clear();
		
		// nTime holds the save's time. For a battle restore it equals the current server time, so
		// below no time elapses and no pay day passes; for a full load it stays 0 until a game
		// record sets it.
		int nTime = ( bRestoreFromBattle == true ) ? Game.nServerTime : 0;
		while ( theSaveString.Length > 0 )
		{
			string inEntity = SaveManager.LoadString( ref theSaveString, "entity", string.Empty );
			int x, y;
			// x and y are read on every line but used only by grid entity records; a missing key
			// gives 0.
			x = SaveManager.LoadInt( ref theSaveString, "x", 0 );
			y = SaveManager.LoadInt( ref theSaveString, "y", 0 );
			
			if ( inEntity == "game" )
			{
				if ( bRestoreFromBattle == false )
				{
					nTime = SaveManager.LoadInt( ref theSaveString, "time", 0 );
					Game.bIsMemberOfCoalition = ( SaveManager.LoadInt( ref theSaveString, "team", 0 ) != 0 ) ? true : false;
					//the save's faction has its own script
					TaskDictionary.ClearDictionary();
					Game.mTaskLog = TaskManager.LoadTasks();
					Game.nLastSavePlayTime = SaveManager.LoadInt( ref theSaveString, "playTime", 0 );
					QuestTracker.state = SaveManager.LoadInt( ref theSaveString, "trackerState", 0 );
					QuestTracker.primaryTimer = SaveManager.LoadFloat( ref theSaveString, "trackerPrimary", 0.0f );
					QuestTracker.ancillaryTimer = SaveManager.LoadFloat( ref theSaveString, "trackerAncillary", 0.0f );
				}
				
				// This check runs in both modes, using the loaded play time on a full load and the
				// in-memory play time on a battle restore.
				if ( Game.nLastSavePlayTime > 36000 && Game.theGLAchievements != null )
				{	
					Game.theGLAchievements.GetSingleTimeAchievement( GL_Achievements.eAchSingleTime.ForeverAlone ).CheckStatus();
				}
			}
			else if ( inEntity == "economy" )
			{
				if ( bRestoreFromBattle == false )
				{
					Economy.Load( ref theSaveString );
				}
			}
			else if ( inEntity == "expansion" )
			{
				// Reads Unlock0 to Unlock35 back into the 6 by 6 grid, where only a value of
				// exactly 1 counts as unlocked. Each unlocked cell unlocks terrain at (Y * 4, X *
				// 4), so cell [2,3] unlocks at (8, 12).
				for ( int Y = 0; Y < 6; Y++ )
				{
					for ( int X = 0; X < 6; X++ )
					{
						GridMaster.bUnLocked[Y,X] = ( SaveManager.LoadInt( ref theSaveString, "Unlock" + ( Y * 6 + X ), 0 ) == 1 ) ? true : false;
						if ( GridMaster.bUnLocked[Y,X] == true )
						{
							TerrainMaster.Unlock( Y * 4, X * 4 );
						}
					}
				}
			}
			else if ( inEntity == "unlocks" )
			{
				if ( bRestoreFromBattle == false )
				{
					Unlocks.Load( ref theSaveString );
				}
			}
			else if ( inEntity == "paid_army" )
			{
				// The counts are parsed in both modes but replace Game.mPaidArmy only on a full
				// load.
				List<eEntity> mPaidArmy = SaveManager.LoadEntityList( ref theSaveString, eEntity.Unit_START, eEntity.Unit_Max  );
				if ( bRestoreFromBattle == false )
				{
					Game.mPaidArmy = mPaidArmy;
				}
			}
			else if ( inEntity == "unpaid_army" )
			{
				List<eEntity> mUnpaidArmy = SaveManager.LoadEntityList( ref theSaveString, eEntity.Unit_START, eEntity.Unit_Max );
				if ( bRestoreFromBattle == false )
				{
					Game.mUnpaidArmy = mUnpaidArmy;
				}
			}
			else if ( inEntity == "icon" )
			{
				if ( bRestoreFromBattle == false )
				{
					// Icons are matched to the task dictionary by name. A name the dictionary
					// doesn't know gets a fresh node carrying that name, so the next save writes
					// it again.
					string sName = SaveManager.LoadString( ref theSaveString, "name", string.Empty );
					
					TaskNode theTaskNode = TaskDictionary.instance.GetTaskNode( sName );
					if ( theTaskNode == null )
					{
						theTaskNode = new TaskNode();
						theTaskNode.sTaskName = sName;	//a random quest keeps its category's name
					}
					theTaskNode.Load( ref theSaveString );
					Game.mIcons.Add( theTaskNode );
					
					// Every icon goes into mIcons; battles and quests are also listed in mBattles
					// or mQuests.
					if ( theTaskNode.eVerb == eVerb.Battle )
					{
						Game.mBattles.Add( theTaskNode );
					}
					else if ( theTaskNode.eVerb == eVerb.Quest )
					{
						Game.mQuests.Add( theTaskNode );
					}
				}
			}
			else if ( inEntity == "explore" )
			{
				if ( bRestoreFromBattle == false )
				{
					// Explorations are not looked up by name, and the saved name key is not read
					// here.
					TaskNode theTaskNode = new TaskNode();
					theTaskNode.Load( ref theSaveString );
					
					Game.mExplorations.Add( theTaskNode );
				}
			}
			else if ( inEntity == "achievements" && Game.theGLAchievements != null )
			{
				if ( bRestoreFromBattle == false )
				{
					Game.theGLAchievements.LoadAchievements( ref theSaveString );
				}
			}
			else if ( Entity.DictionaryNames.ContainsKey( inEntity ) )
			{
				eEntity theEntityType = Entity.DictionaryNames[ inEntity ];
				UnitBaseClass theUnitClass = GridMaster.Build( x, y, theEntityType );
				
				if ( theUnitClass != null )
					theUnitClass.Load( ref theSaveString );
			}
			// Because the line is dropped after every record, a record that reads nothing still
			// moves the loop forward.
			SaveManager.LoadNewline( ref theSaveString );
		}
		// Pending actions are discarded and old tasks skipped only after every record is in.
		Game.mActions.Clear();
		TaskManager.mInstance.SkipOldTasks();
		// Worked example: a saved time of 1000 and a server time of 1300 give 300 elapsed. An
		// exploration with 500 left drops to 200, and one with 200 left drops to 0 and is
		// completed at once. A full load with no game record keeps nTime at 0, so the whole server
		// time counts as elapsed.
		if ( Game.nServerTime > nTime )
		{
			int nElapsedTime = Game.nServerTime - nTime;
			for ( int n = 0; n < Game.mExplorations.Count; n++ )
			{
				Game.mExplorations[ n ].nTime = Mathf.Max( Game.mExplorations[ n ].nTime - nElapsedTime, 0 );
				if ( Game.mExplorations[ n ].nTime == 0 )
				{
					TaskManager.CompleteExploration( Game.mExplorations[ n ] );
				}
			}
		}
		// Both times are shifted back by 21600 before being turned into server days. All paid
		// units move to the unpaid list when the shifted day of now is later than the shifted day
		// of the save.
		if ( Game.mPaidArmy.Count > 0 && Game.GetServerDay( Game.nServerTime - 21600 ) > Game.GetServerDay( nTime - 21600 ) )
		{
			for ( int n = 0; n < Game.mPaidArmy.Count; n++ )
			{
				Game.mUnpaidArmy.Add( Game.mPaidArmy[ n ] );
			}
			Game.mPaidArmy.Clear();
		}
	}

	/// <summary>
	/// Keeps only the latest callback for a retry, so a second failure before Retry replaces it.
	/// </summary>
	public static void PromptSaveFailed( WWWEvent inEvent )
	{
		theRetryEvent = inEvent;
		Gui.ShowPromptOK( "Unable to save to Brightforge servers.\nPlease check your internet\nconnection and try again.", "Retry", new Gui.StringEvent( SaveFailedRetry ) );
	}
	
	/// <summary>
	/// Retry rebuilds the save from the current state rather than resending the old string, and
	/// ignores the text it is passed.
	/// </summary>
	public static void SaveFailedRetry( string inRetryText )
	{
		SaveManager.Save( eSaveType.SaveLocalAndServer, theRetryEvent );
	}

	/// <summary>
	/// Appends name="value" followed by a space. A value must not contain a double quote or a
	/// newline, since LoadString ends a value at the next quote and a line at the next newline.
	/// </summary>
	public static void SaveString( ref string inSaveString, string inName, string inValue )
	{
		inSaveString += inName + "=\"" + inValue + "\" ";
	}
	
	public static void SaveInt( ref string inSaveString, string inName, int inInteger )
	{
		inSaveString += inName + "=\"" + inInteger.ToString() + "\" ";
	}
	
	/// <summary>
	/// Writes comma-separated values, so [4, 10] becomes name="4,10". An empty array writes an
	/// empty value, which LoadIntArray reads back as its default.
	/// </summary>
	public static void SaveIntArray( ref string inSaveString, string inName, int[] theArray )
	{
		int nCount = theArray.Length;
		inSaveString += inName + "=\"";
		for( int n = 0; n < nCount - 1; n++ )
		{
			inSaveString +=  theArray[ n ] + ",";
		}
		if ( nCount > 0 )
		{
			inSaveString +=  theArray[ nCount - 1 ];
		}
		inSaveString += "\" ";
	}

	public static void SaveUint( ref string inSaveString, string inName, uint inUnsignedInteger )
	{
		inSaveString += inName + "=\"" + inUnsignedInteger.ToString() + "\" ";
	}
	
	public static void SaveFloat( ref string inSaveString, string inName, float inFloat )
	{
		inSaveString += inName + "=\"" + inFloat.ToString() + "\" ";
	}

	/// <summary>
	/// Collapses the list into per-type counts with UnitTaskGroup.GroupEntities and writes each one
	/// as entityName="count"; LoadEntityList reverses this.
	/// </summary>
	public static void SaveEntityList( ref string inSaveString, List<eEntity> inEntityList )
	{
		List<UnitTaskGroup> theUnitTaskGroup = new List<UnitTaskGroup>();
		UnitTaskGroup.GroupEntities( inEntityList, ref theUnitTaskGroup );
		for ( int n = 0; n < theUnitTaskGroup.Count; n++ )
		{
			SaveManager.SaveInt( ref inSaveString, Entity.GetKeyByValue( theUnitTaskGroup[ n ].eEntity ), theUnitTaskGroup[ n ].nCount );
		}
	}
	
	/// <summary>
	/// The space after the newline lets LoadString match the first key of the next line.
	/// </summary>
	public static void SaveNewline( ref string inSaveString )
	{
		inSaveString += "\n ";
	}
	
	/// <summary>
	/// Searches only the current line, up to the first newline, for a space followed by inValue and
	/// '='. The leading space stops "time" from matching inside "playTime". It returns the text
	/// between the next two double quotes, or inDefault if the key is not found, and leaves the
	/// string unchanged even though it is passed by reference.
	/// </summary>
	public static string LoadString( ref string inSaveString, string inValue, string inDefault )
	{
		int nLength = inSaveString.IndexOf( '\n' );
		if ( nLength < 0 )
		{
			nLength = inSaveString.Length;
		}
		int index = inSaveString.IndexOf( " " + inValue + "=", 0, nLength );
		if ( index >= 0 )
		{
			int startindex = inSaveString.IndexOf( '\"', index );
    		int endindex = inSaveString.IndexOf( '\"', startindex + 1 );
			return inSaveString.Substring( startindex + 1, endindex - startindex - 1 );
		}
		return inDefault;
	}
	
	/// <summary>
	/// A missing key gives inDefault; a value that is present but not an integer makes int.Parse
	/// throw.
	/// </summary>
	public static int LoadInt( ref string inSaveString, string inValue, int inDefault )
	{
		string s = SaveManager.LoadString( ref inSaveString, inValue, string.Empty );
		if ( s.Length > 0 )
		{
			return int.Parse( s );
		}
		else
		{
			return inDefault;
		}
	}

	/// <summary>
	/// Splits the value at commas and parses each piece. For "4,10" it parses "4", moves past the
	/// comma, finds no further comma, parses "10" and stops. An empty or missing value returns
	/// inDefault.
	/// </summary>
	public static int[] LoadIntArray( ref string inSaveString, string inName, int[] inDefault )
	{
		string s = SaveManager.LoadString( ref inSaveString, inName, string.Empty );
		ArrayList theArrayList = new ArrayList();
		bool bEnd = false;
		if ( s.Length > 0 )
		{
			int nCurIdx = 0;
			while ( true )
			{
				int nIdx = s.IndexOf( ",", nCurIdx );
				
				if ( nIdx == -1 )
				{
					nIdx = s.Length;
					bEnd = true;
				}
				
				theArrayList.Add( int.Parse( s.Substring( nCurIdx, nIdx - nCurIdx ) ) );
				
				nCurIdx = nIdx + 1;
				if ( bEnd == true )
				{
					break;
				}
			}
			return (int[])theArrayList.ToArray( typeof( int ) );
		}
		else
		{
			return inDefault;
		}
	}

	/// <summary>
	/// Same lookup as LoadInt, but parsed as an unsigned integer.
	/// </summary>
	public static uint LoadUint( ref string inSaveString, string inValue, uint inDefault )
	{
		string s = SaveManager.LoadString( ref inSaveString, inValue, string.Empty );
		if ( s.Length > 0 )
		{
			return uint.Parse( s );
		}
		else
		{
			return inDefault;
		}
	}
	
	/// <summary>
	/// A missing key gives inDefault; otherwise the value is parsed with float.Parse.
	/// </summary>
	public static float LoadFloat( ref string inSaveString, string inValue, float inDefault )
	{
		string s = SaveManager.LoadString( ref inSaveString, inValue, string.Empty );
		if ( s.Length > 0 )
		{
			return float.Parse( s );
		}
		else
		{
			return inDefault;
		}
	}
	
	/// <summary>
	/// Walks every entity value from inMinIndex to inMaxIndex inclusive, reads its count by entity
	/// name and adds that many entries. The list therefore comes back grouped in enum order: counts
	/// A=2 and B=1 give [A, A, B]. Missing or zero counts add nothing.
	/// </summary>
	public static List<eEntity> LoadEntityList( ref string inSaveString, eEntity inMinIndex, eEntity inMaxIndex )
	{
		List<eEntity> theLocalEntity = new List<eEntity>();

		for( eEntity theEntity = inMinIndex; theEntity <= inMaxIndex; ++theEntity )
		{
			int nEntityCount = SaveManager.LoadInt( ref inSaveString, Entity.GetKeyByValue( theEntity ), 0 );
			if ( nEntityCount > 0 )
			{
				for ( int n = 0; n < nEntityCount; n++ )
				{
					theLocalEntity.Add( theEntity );
				}
			}
		}
		return theLocalEntity;
	}
	
	/// <summary>
	/// Drops everything up to and including the first newline. With no newline left, the string
	/// becomes empty, which ends LoadSaveGame's loop.
	/// </summary>
	public static void LoadNewline( ref string inSaveString )
	{
		int index = inSaveString.IndexOf( '\n' );
		if ( index > 0 )
		{
			inSaveString = inSaveString.Substring( index + 1 );
		}
		else
		{
			inSaveString = string.Empty;
		}
	}

    /// <summary>
    /// Ignores the server message and only starts the Aether fetch.
    /// </summary>
    public static void ListenForMyAether(string sServerMessage)
    {
        Debug.Log("I got your Aehter");
        TaskManager.mInstance.StartCoroutine(IELoadMyAether());
        return;
    }
    /// <summary>
    /// Starts the Aether fetch only when TaskManager.mInstance exists.
    /// </summary>
    public static void LoadEarnedAether( )
    {
        
        Debug.Log("Checking for Aether");
		if ( null != TaskManager.mInstance )
		{
        	TaskManager.mInstance.StartCoroutine(IELoadMyAether());
		}
        return;
    }
    /// <summary>
    /// Posts the game ID to LoadAether.php and expects a plain integer reply. A reply that parses,
    /// even 0, cancels the TaskMCheckServerAether invoke on TaskManager and adds the amount to
    /// Economy.nAether; a non-zero amount also shows a popup. A reply that doesn't parse changes
    /// nothing.
    /// </summary>
    public static IEnumerator IELoadMyAether()
    {
        WWWForm theWWWFormAether = new WWWForm();
        theWWWFormAether.AddField("gameid", Game.nServerGameID);


        WWW theWWWSaveAether = new WWW(Game.sServerURL + "LoadAether.php", theWWWFormAether);
        yield return theWWWSaveAether;
        
        if( theWWWSaveAether.error == null && theWWWSaveAether.text != null )
        {
            Debug.Log(theWWWSaveAether.text);
            int number = 0;
            if ( int.TryParse( theWWWSaveAether.text, out number ) )
            {
                TaskManager.mInstance.CancelInvoke( "TaskMCheckServerAether" );
                Economy.nAether += number;
                if ( number != 0 )
                {
                    TapjoyMessage( number );
                }
            }
        }
        else
        {
            Debug.Log("Cannot get Aether from server at this time");
        }
    }
	/// <summary>
	/// Hides Gui.Forms[17], then shows a centred one-entry popup that names the amount with the
	/// Aether picture and whose only action does nothing, and plays the pickup sound.
	/// </summary>
	public static void TapjoyMessage( int number )
	{
        Gui.SetVisible(Gui.Forms[17], false);
        TaskNode[] theTaskNode = new TaskNode[1];

        theTaskNode[0] = new TaskNode();
        theTaskNode[0].sString = "You received " + number.ToString() + " Aether";
        theTaskNode[0].sPic = eTextureList.MultiAether;

        List<Gui.TaskEvent> theTaskEvent = new List<Gui.TaskEvent>();
        theTaskEvent.Add(new Gui.TaskEvent(GridMaster.DoNothing));

        
        Gui.ShowContextualPopup(new Vector2(Screen.width / 2, Screen.height / 2), theTaskNode, theTaskEvent.ToArray(), "Message from \n the Tapjoy Alliance");
        Sound.PlaySound(Sound.eSoundID.eAetherPickup);

	}
}
