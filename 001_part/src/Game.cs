/*
 * Keeps the global state of the running game in static fields: server identity and time, the game
 * state, lists of actions and task nodes by category, army and hireable unit lists, and plugin
 * instances. Reset empties these lists and resets Economy. UpdateMercList adds the units a placed
 * building can produce to the hire list. ListenForPurchaseServerResponse hooks UpdateAether to the
 * purchase check event, and UpdateAether credits the purchased item, saves locally and to the
 * server, then unhooks itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Game : MonoBehaviour
{
    public const string sEncryptKey = "ENCRYPTION_KEY_PLACEHOLDER";
	public static string sServerURL = "http://game-server.example/";
    public static int nServerGameID = -1;
	public static int nServerTime;
	public static int nLastSavePlayTime;
    
	public static eGameState eGameState;
	
	public static List<GameID> mGameIDs = new List<GameID>();
	public static List<ActionNode> mActions = new List<ActionNode>();
	public static List<TaskNode> mTaskLog = new List<TaskNode>();
	public static List<TaskNode> mTasks = new List<TaskNode>();
	public static List<TaskNode> mIcons = new List<TaskNode>();
	public static List<TaskNode> mExplorations = new List<TaskNode>();
	public static List<TaskNode> mQuests = new List<TaskNode>();
	public static List<TaskNode> mBattles = new List<TaskNode>();
	public static List<TaskNode> mGuis = new List<TaskNode>();
	public static List<TaskNode> mRewards = new List<TaskNode>();
	
	public static List<eEntity>	mPaidArmy = new List<eEntity>();
    public static List<eEntity> mUnpaidArmy = new List<eEntity>();
	public static List<eEntity> mUnitsAvailable4Hire = new List<eEntity>();
	
	public static Leveling.LevelingData mLevelingData; //use this to remember the Leveling data for every game for gui purposes
	public static TaskNode mHighlightTask = null; //tells GUI which Task Node when clicked to highlight
	
	public static eEntity eEntityToPlace; //process of placing:  1.) Click open hand  2.) Click anywhere that isn't a tile to open place list.  3.) Clicking a tile it will place the building

	public static bool bIsMemberOfCoalition = false;
    public static bool bLoadedStoreData = false;

    public static TapJoyPlugIn theTapJoyInstance = null;
    public static FacebookPlugin theFBPlugin = null;
    public static OpenFeintPlugin theOFPlugin = null;
    public static IAP theIAPPlugin = null;

    public static GL_Achievements theGLAchievements = new GL_Achievements();

    public static void Reset()
    {
        mActions.Clear();
        mTaskLog.Clear();
        mTasks.Clear();
        mBattles.Clear();
        mIcons.Clear();
        mExplorations.Clear();
        mQuests.Clear();
        mBattles.Clear();
        mGuis.Clear();
        mRewards.Clear();
        mPaidArmy.Clear();
        mUnpaidArmy.Clear();
        mUnitsAvailable4Hire.Clear();
        Economy.Reset();
    }

    /// <summary>
    /// Appends a new node to the end of mActions, so actions keep the order they were added, and
    /// duplicates are allowed.
    /// </summary>
    public static void AddAction(eVerb inVerb, eEntity inEntity)
	{
		ActionNode node = new ActionNode();
		node.eActionVerb = inVerb;
		node.eActionEntity = inEntity;
		mActions.Add(node);
	}

	public static int GetServerDay(int inTime)
	{
		// Integer division by 86400, the seconds in a day, gives whole days, e.g. 172800 gives 2
		// and 172799 gives 1.
		return inTime / 86400;
	}

	public static void UpdateMercList(eEntity theNewBuilding)
	{
		// Loads the building's prefab from Resources at the path GridMaster gives and takes its
		// WarBuildingClass; if it has none, nothing is added.
		WarBuildingClass theWBC = ((GameObject)Resources.Load(GridMaster.GetResPath(theNewBuilding))).GetComponent<WarBuildingClass>();

		if (theWBC != null)
		{
			// Coalition membership picks which production list is used, and the Contains check
			// keeps mUnitsAvailable4Hire free of duplicates across repeated calls.
			if (bIsMemberOfCoalition)
			{
				for (int i = 0; i < theWBC.eProductionListCo.Length; i++)
				{
					if (!mUnitsAvailable4Hire.Contains(theWBC.eProductionListCo[i]))
					{
						mUnitsAvailable4Hire.Add(theWBC.eProductionListCo[i]);
					}
				}
			}
			else
			{
				for (int i = 0; i < theWBC.eProductionListUn.Length; i++)
				{
					if (!mUnitsAvailable4Hire.Contains(theWBC.eProductionListUn[i]))
					{
						mUnitsAvailable4Hire.Add(theWBC.eProductionListUn[i]);
					}
				}
			}
		}
	}

    //soft currency from IAP
    public static void ListenForPurchaseServerResponse()
    {
        // Removing before adding leaves exactly one subscription however often this runs, so one
        // purchase response is not credited twice.
        IAPManager.evnt_CheckPurchase -= new IAPManager.CheckPurchaseEventHandler(UpdateAether);
        IAPManager.evnt_CheckPurchase += new IAPManager.CheckPurchaseEventHandler(UpdateAether);
    }

    public static void UpdateAether(string sServerResponse)
    {
        // When the market array is null, nothing is credited or saved and the handler stays
        // subscribed for the next response.
        if (FormMarket.theAllMarketArray != null)
        {
            List<MarketButtonData> temp = new List<MarketButtonData>(FormMarket.theAllMarketArray);

            // Matches market entries whose IAP string equals the server response; only the first
            // match is credited.
            var query = temp.Where(linqIsTheBest => linqIsTheBest.sIAPString == sServerResponse);
            MarketButtonData[] theAether = query.ToArray();

            if (theAether != null && theAether.Length > 0)
            {
                // Entities other than aether and energy are not credited, but the save and
                // unsubscribe below still run.
                switch (theAether[0].eEntity)
                {
                    case eEntity.Res_Aether:
                        Economy.nAether += theAether[0].nItemAmount;

                        theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.PurplePixels).CheckStatus();
                        break;

                    //heart containers = energy
                    case eEntity.Res_Energy:

                        GetEnergyFromIAP(theAether[0].nItemAmount);

                        break;
                }
            }

            SaveManager.Save(SaveManager.eSaveType.SaveLocalAndServer, null);

            IAPManager.evnt_CheckPurchase -= new IAPManager.CheckPurchaseEventHandler(UpdateAether);
        }
    }

    //heart container from IAP
    static void GetEnergyFromIAP(int nAmount)
    {        
        // Energy is added only while below the maximum and then clamped: with a maximum of 100,
        // energy 90 and amount 25 gives 100, and at 100 nothing is added.
        if (Economy.nEnergy < Economy.GetMaxEnergy(ref mLevelingData))
        {
            Economy.nEnergy += nAmount;

            if (Economy.nEnergy > Economy.GetMaxEnergy(ref mLevelingData))
            {
                Economy.nEnergy = Economy.GetMaxEnergy(ref mLevelingData);
            }
        }
    }
}
