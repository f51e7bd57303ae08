/*
 * Tracks two kinds of achievements: one-time ones that unlock when first checked, and counted ones
 * that unlock once a counter reaches a limit. GL_Achievements builds a fixed list of each kind and
 * hands entries out by enum ordinal. Game code then calls CheckStatus on an entry, which unlocks
 * it through Game.theOFPlugin only while a user is logged in. SaveAchievements and
 * LoadAchievements write and read every unlocked flag and counter, keyed by achievement name,
 * through one SaveManager string.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Shared state for both kinds: the name doubles as the save key, bStatus marks the achievement as
/// unlocked, and nAchievementID is what gets passed to UnlockAchievement.
/// </summary>
public abstract class BaseAchievement{
	protected string sAchievementName;
	protected bool bStatus;
	protected int nAchievementID;
    public abstract void CheckStatus();
}

public class GL_Achievements{
	/// <summary>
	/// The order here must match the order in which the constructor adds count achievements,
	/// because lookups use the enum's integer value as a list index.
	/// </summary>
	public enum eAchCount{
		CommanderChief,
		HarderBetter,
		Spelunking,
		SawingLogs,
		AgainstAllOdds,
		GoldFarmer,
		TrainingDay,
		MyLifeForHire,
		AllInTheFamily,
		StayWhileListen,
	}
	/// <summary>
	/// Same rule as eAchCount: each value's ordinal is its index in theSingleTimeAchievements, so
	/// reordering either the enum or the Add calls returns the wrong achievement.
	/// </summary>
	public enum eAchSingleTime{
		Hero,
		AllYourBaseBelongToUs,
		GG,
		GhostofEastland,
		RaidersArk,
		LeadZepplin,
		NotThisTimeDavid,
		ReleaseGraken,
		ReadAllAboutIt,
		HeadState,
		BootCamp,
		HigherLearning,
		Hoarder,
		CommunityManager,
		ReadyForWar,
		Trumped,
		ForeverAlone,
		PurplePixels
	}
	
	/// <summary>
	/// Thresholds for counted achievements; the ones whose names match an eAchCount entry become
	/// that CountAchievement's nLimit in the constructor.
	/// </summary>
	private const int nLimitPurplePixels = 10000;
	private const int nLimitCommanderChief = 500;
	private const int nLimitHarderBetter = 12;
	private const int nLimitSpelunking = 25;
	private const int nLimitSawingLogs = 50;
	private const int nLimitAgainstAllOdds = 25;
	public  const int nLimitForeverAlone = 36000;
	private const int nLimitGoldFarmer = 250;
	private const int nLimitTrainingDay = 100;
	private const int nLimitMyLifeForHire = 25;
	private const int nLimitAllInTheFamily = 30;
	private const int nLimitStayWhileListen = 100;
	public const int nLimitHoarder = 100000;
	public const int nLimitCommunityManager = 10000;
	
	//Achievements		
	private List<CountAchievement> theCountAchievements = new List<CountAchievement>();
	
	private List<SingleTimeAchievement> theSingleTimeAchievements = new List<SingleTimeAchievement>();
	/// <summary>
	/// Adds the entries in enum order, 18 one-time and 10 counted; every entry starts locked, and
	/// counters start at zero.
	/// </summary>
	public GL_Achievements(){
		//Single Time
		theSingleTimeAchievements.Add(new SingleTimeAchievement("Hero", 																		1303402));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("AllYourBaseBelongToUs", 														1303412));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("GG", 																			1303462));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("GhostofEastland",																1303482));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("RaidersArk",																	1303492));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("LeadZepplin",																	1303582));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("NotThisTimeDavid",																1303592));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("ReleaseGraken",																1322912));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("ReadAllAboutIt",																1322922));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("HeadState",																	1322942));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("BootCamp",																		1322952));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("HigherLearning",																1322962));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("Hoarder",																		1322982));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("CommunityManager",																1322992));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("ReadyForWar", 																	1322972));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("Trumped", 																		1303442));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("ForeverAlone", 																1303522));
		theSingleTimeAchievements.Add(new SingleTimeAchievement("PurplePixels", 																1303422));
		
		//Count
		theCountAchievements.Add(new CountAchievement("CommanderChief"  , 			0,    nLimitCommanderChief,  	1303432));
		theCountAchievements.Add(new CountAchievement("HarderBetter"    ,   		0,  	nLimitHarderBetter,  	1303452));
		theCountAchievements.Add(new CountAchievement("Spelunking"      , 			0,     		nLimitSpelunking,  	1303472));
		theCountAchievements.Add(new CountAchievement("SawingLogs"   	,   		0,     	  nLimitSawingLogs,  	1303502));
		theCountAchievements.Add(new CountAchievement("AgainstAllOdds"  , 			0, 	nLimitAgainstAllOdds,  	1303512));
		theCountAchievements.Add(new CountAchievement("GoldFarmer"   	,   		0,  	  nLimitGoldFarmer,  	1303532));
		theCountAchievements.Add(new CountAchievement("TrainingDay"     ,  	 		0, 	 	 nLimitTrainingDay,  	1303562));
		theCountAchievements.Add(new CountAchievement("MyLifeForHire"   ,    		0, 	   nLimitMyLifeForHire,  	1303572));
		theCountAchievements.Add(new CountAchievement("AllInTheFamily"  ,   		0, 	  nLimitAllInTheFamily,  	1303552));
		theCountAchievements.Add(new CountAchievement("StayWhileListen" ,    		0,  	 nLimitStayWhileListen,  	1322932));
	}
	
	/// <summary>
	/// Enum values at or past the list's end get a new, unregistered achievement with an empty
	/// name, so status changes on it are neither tracked nor saved.
	/// </summary>
	public SingleTimeAchievement GetSingleTimeAchievement(eAchSingleTime eType){
		if(	 (int)eType < theSingleTimeAchievements.Count ){
			return theSingleTimeAchievements[ (int)eType ];
		} else{
			return new SingleTimeAchievement(string.Empty,0);
		}
	}
	public CountAchievement GetCountAchievement(eAchCount eType){
		if(	 (int)eType < theCountAchievements.Count ){
			return theCountAchievements[ (int)eType ];
		} else{
			return new CountAchievement(string.Empty,0,0,0);
		}
	}

	/// <summary>
	/// Writes an "entity" tag, then an int flag (0 or 1) for every one-time and counted
	/// achievement, then each counter under its name plus "Count", e.g. "SawingLogsCount". A
	/// newline is added last.
	/// </summary>
	public string SaveAchievements(ref string AchData){
		SaveManager.SaveString(ref  AchData, "entity",					"achievements");
		
		for(int i=0; i< theSingleTimeAchievements.Count; ++i){
			SaveManager.SaveInt (ref AchData, theSingleTimeAchievements[i].GetName,Convert.ToInt32(theSingleTimeAchievements[i].GrabStatus));	
		}
		for(int i=0; i< theCountAchievements.Count; ++i){
			SaveManager.SaveInt (ref AchData, theCountAchievements[i].GetName,Convert.ToInt32(theCountAchievements[i].GrabStatus));	
		}
		
		string sCount = "Count";
		for(int i=0; i< theCountAchievements.Count; ++i){
			SaveManager.SaveInt (ref AchData, theCountAchievements[i].GetName+sCount,theCountAchievements[i].GrabCurrentCount);	
		}
		
		//Needs a new line at the end
		SaveManager.SaveNewline(ref AchData);

		return AchData;
	}
		
	/// <summary>
	/// Reads back the same keys SaveAchievements writes, with a default of 0. A key that is missing
	/// therefore leaves the achievement locked with a count of zero. Any nonzero stored flag
	/// becomes true.
	/// </summary>
	public void LoadAchievements(ref string sSaveString){
		
		for(int i=0; i< theSingleTimeAchievements.Count; ++i){
			theSingleTimeAchievements[i].GrabStatus 		= Convert.ToBoolean(SaveManager.LoadInt(ref sSaveString,theSingleTimeAchievements[i].GetName, 0));
		}
		for(int i=0; i< theCountAchievements.Count; ++i){
			theCountAchievements[i].GrabStatus 		= Convert.ToBoolean(SaveManager.LoadInt(ref sSaveString,theCountAchievements[i].GetName, 0));
		}
		
		string sCount = "Count";
		for(int i=0; i< theCountAchievements.Count; ++i){
			theCountAchievements[i].GrabCurrentCount 		= SaveManager.LoadInt(ref sSaveString,theCountAchievements[i].GetName + sCount, 0);
		}
	}
}

public class CountAchievement : BaseAchievement{
	private int 		nCurrentCount;
	private int 		nLimit;
	
	public CountAchievement(string sAchievementName, int nCurrentCount, int nLimit, int nAchievementID){
		this.sAchievementName 	= sAchievementName;
		this.nCurrentCount 		= nCurrentCount;
		this.nLimit				= nLimit;
		this.nAchievementID 	= nAchievementID;
	}
	
	public string GetName{
		get {return this.sAchievementName; }
	}
	
	public int GrabCurrentCount{
		set { this.nCurrentCount = value; }
		get { return this.nCurrentCount; }
	}
	
	public bool GrabStatus{
		set{ this.bStatus		= value; }
		get{ return this.bStatus;		}
	}
	
	/// <summary>
	/// Each call counts one event while locked. With SawingLogs (limit 50), the 50th call brings
	/// the count to 50 and unlocks it. If no user is logged in at that point, the count keeps
	/// rising (51, 52, …), and unlocking happens on the first later call made while logged in. Once
	/// unlocked, the count stops changing.
	/// </summary>
	public override void CheckStatus(){
		if(!bStatus){
			nCurrentCount++;
		}
		if(			nCurrentCount >= nLimit
		  	&&		bStatus == false
			&& 		Game.theOFPlugin != null
			&& 		Game.theOFPlugin.isUserLoggedIn()
		  ){
				Game.theOFPlugin.UnlockAchievement(nAchievementID);
				// Set only after UnlockAchievement is called, so the unlock request is sent once;
				// the same applies to the one-time achievement.
				bStatus = true;
		}
	}
}

public class SingleTimeAchievement: BaseAchievement{
	public SingleTimeAchievement(string sAchievementName, int nAchievementID){
		this.sAchievementName 	= sAchievementName;
		this.nAchievementID 	= nAchievementID;
	}
	public string GetName{
		get {return this.sAchievementName; }
	}
	
	public bool GrabStatus{
		set{ this.bStatus		= value; }
		get{ return this.bStatus;		}
	}
	
	/// <summary>
	/// There is no counter, so the first call that finds the plugin present and a user logged in
	/// unlocks it. Calls made without a logged-in user leave it locked so a later call can retry.
	/// </summary>
	public override void CheckStatus(){
		if(			bStatus == false
			&& 		Game.theOFPlugin != null
			&& 		Game.theOFPlugin.isUserLoggedIn()){
				Game.theOFPlugin.UnlockAchievement(nAchievementID);
				bStatus = true;
			
		}
	}
}
