/*
 * Gathers a name string, three client credential strings and a set of achievement IDs. Every
 * achievement ID is nGalightOFBase times 1000 plus its own offset. All of them are evaluated at
 * compile time.
 */
using UnityEngine;

public static class OFGaslightConstants
{
	public const string sName = "Gaslight";
	public const string sClientAppID = "YOUR_CLIENT_APP_ID";
	public const string sProductKey = "YOUR_PRODUCT_KEY";
	public const string sProductSecret = "YOUR_PRODUCT_SECRET";
	
	/// <summary>
	/// Shared base for every achievement ID below, so changing it shifts all of them together.
	/// </summary>
	public const int nGalightOFBase = 1303;
	
	/// <summary>
	/// Example: 1303 * 1000 + 402 = 1303402. In this group the offsets rise by 10 from 402 to 592,
	/// and 542 does not appear.
	/// </summary>
	public const int nAch_Hero = nGalightOFBase * 1000 + 402;
	public const int nAch_BaseBelong = nGalightOFBase * 1000 + 412;
	public const int nAch_PurplePixels = nGalightOFBase * 1000 + 422;
	public const int nAch_CommanderChief = nGalightOFBase * 1000 + 432;
	public const int nAch_Trumped = nGalightOFBase * 1000 + 442;
    public const int nAch_HardBetterFast = nGalightOFBase * 1000 + 452;
	public const int nAch_GG = nGalightOFBase * 1000 + 462;
	public const int nAch_Spelunking = nGalightOFBase * 1000 + 472;
	public const int nAch_GhostEastland = nGalightOFBase * 1000 + 482;
	public const int nAch_RaiderArk = nGalightOFBase * 1000 + 492;
	public const int nAch_SawingLogs = nGalightOFBase * 1000 + 502;
	public const int nAch_AgainstAllOdds = nGalightOFBase * 1000 + 512;
	public const int nAch_ForeverAlone = nGalightOFBase * 1000 + 522;
	public const int nAch_GoldFarmer = nGalightOFBase * 1000 + 532;
	public const int nAch_AllFamily = nGalightOFBase * 1000 + 552;
	public const int nAch_TrainingDay = nGalightOFBase * 1000 + 562;
	public const int nAch_LifeHire = nGalightOFBase * 1000 + 572;
	public const int nAch_LeadZepplin = nGalightOFBase * 1000 + 582;
	public const int nAch_NotTimeDavid = nGalightOFBase * 1000 + 592;
	/// <summary>
	/// Offsets jump to 19912 and above from here, so 1303 * 1000 + 19912 = 1322912. This stays well
	/// within int range.
	/// </summary>
	public const int nAch_ReleaseGraken = nGalightOFBase * 1000 + 19912;
    public const int nAch_ReadAllAboutIt = nGalightOFBase * 1000 + 19922;
    public const int nAch_StayWhileListen = nGalightOFBase * 1000 + 19932;
    public const int nAch_HeadState = nGalightOFBase * 1000 + 19942;
    public const int nAch_BootCamp = nGalightOFBase * 1000 + 19952;
    public const int nAch_HigherLearning = nGalightOFBase * 1000 + 19962;
    public const int nAch_ReadyForWar = nGalightOFBase * 1000 + 19972;
    public const int nAch_Hoarder = nGalightOFBase * 1000 + 19982;
    public const int nAch_CommunityManager = nGalightOFBase * 1000 + 19992;
}
