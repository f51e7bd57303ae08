/*
 * Tracks experience and level on a LevelingData struct passed by ref. nFloor is the experience
 * gathered toward the next level and nCeiling is the threshold. IncrementLevelExperience adds
 * positive amounts and calls CheckLevelingInfo, which calls LeveUp at most once per increment. A
 * gain worth several levels therefore leaves nFloor at or above nCeiling until the next increment.
 */
using UnityEngine;

public class Leveling {

	public struct LevelingData
	{
		public int nLevel;		
		public int nFloor;
		public int nCeiling;
		public int nPreCeiling;		
	}
	
	private const int nInitLevel = 1;
	private const int nInitFloor = 0;
	private const int nInitCeiling = 100;
	private const int nInitPreCeiling = 8;
	
	public static void InitLevelingData(ref LevelingData Data)
	{
		Data.nLevel = nInitLevel;
		Data.nFloor = nInitFloor;
		Data.nCeiling = nInitCeiling;
		Data.nPreCeiling = nInitPreCeiling;
	}
	
	public static void SetLevelingData(ref LevelingData Data)
	{
		// Only the ceiling is reset here; the level and the experience are left unchanged.
		Data.nCeiling = nInitCeiling;
	}
	
	//--------------------------------------------------------------------------
	// Check if we need to level up and to update the local struct containing
	// current leveling data
	//--------------------------------------------------------------------------
	public static void CheckLevelingInfo(ref LevelingData Data)
	{
		bool bLevelUp = Data.nFloor >= Data.nCeiling ? true : false;
		if (bLevelUp)
		{
			Debug.Log("Pre  " + Data.nLevel + " : " + Data.nCeiling );
			LeveUp(ref Data);
			// The achievement check runs only on the increment that brings the level to exactly
			// 60.
			if (60 == Data.nLevel)
			{
				Game.theGLAchievements.GetSingleTimeAchievement( GL_Achievements.eAchSingleTime.Hero).CheckStatus();
			}			
			Debug.Log("Post " + Data.nLevel + " : " + Data.nCeiling );
		}
		
	}
	
	public static void LeveUp(ref LevelingData Data2Change)
	{	
		// First restore some energy
		int nMaxEnergy = Economy.GetMaxEnergy(ref Game.mLevelingData);
		Economy.nEnergy = Mathf.Min(nMaxEnergy, Economy.nEnergy + (nMaxEnergy / 2));

		Sound.PlaySound(Sound.eSoundID.eLevelUp);
		
		Transform formXP;
		formXP = Gui.Forms[Gui.ROOT_STATBARS];
		if (formXP)
		{
			formXP.SendMessage("LevelUP");
		}
		
		Debug.LogWarning("Level Up");
		int nPreCeiling = Data2Change.nCeiling;
		// With nFloor at 130 and nCeiling at 100, nRollOver is 30. The new level then starts at
		// nFloor 30, and the ceiling stays at 100.
		int nRollOver = Data2Change.nFloor - nPreCeiling;
		
		if (nRollOver > 0)
		{
			Debug.LogWarning("Rollover: " + nRollOver);
		}
		
		Data2Change.nLevel++;
		
		if(Data2Change.nLevel == 2)
		{
			if(Game.theTapJoyInstance != null)
			{
				Game.theTapJoyInstance.ActionComplete( "YOUR_TAPJOY_ACTION_ID" );
			}
		}
		
		Data2Change.nFloor = nInitFloor + nRollOver;
	}
	
	public static void IncrementLevelExperience(ref LevelingData Data, int nValue)
	{
		if (nValue > 0)
		{
			Data.nFloor += nValue;			
			CheckLevelingInfo(ref Data);
		}
		else
		{
			Debug.LogWarning("Trying to increment by a non positve value: " + nValue);
		}
	}
	
	public static string GetLevelDisplay(LevelingData Data, bool bShowLevelValue = false)
	{
		// For level 3 at 30 of 100 with bShowLevelValue true, this returns "Level 3 ( 30 / 100 )".
		string sResult = string.Empty;
		if (bShowLevelValue)
		{
			sResult = "Level " + Data.nLevel + " ";
		}
		
		sResult = sResult + "( " + Data.nFloor + " / " + Data.nCeiling + " )";
		
		return sResult;
	}
		
}
