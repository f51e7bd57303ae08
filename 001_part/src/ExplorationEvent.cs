using UnityEngine;
using System;

public struct ExplorationStructure
{	
	public string 		sPlaceName;
	public string[] 	sBadEvents;
	public ExplorationStructure(string placeName, string[] badEvents)
	{
		sPlaceName 	= placeName;
		sBadEvents 	= badEvents;
	}
}

public class ExplorationEvent
{
	public TaskNode[] tasks;
	public string 	  finalDescription;
	public ExplorationEvent(eEntity targetResource, bool successful, eEntity[] lostUnits, bool allUnitsLost, int quantityReceived)
	{
		tasks = GetRandomPlace(targetResource, successful, lostUnits, allUnitsLost, quantityReceived);
	}
	
	public TaskNode[] GetRandomPlace(eEntity targetResource, bool successful, eEntity[] lostUnits, bool allUnitsLost, int quantityReceived)
	{
		// A null list is treated as no losses, so the array sizes and loops below can use Length
		// without checks.
		if (lostUnits == null)
			lostUnits = new eEntity[0];
		// The chosen place supplies both the title and the pool of bad-event endings. sBadEvents
		// must be non-empty, because Random.Range(0, 0) yields 0 and indexing an empty array
		// throws.
		ExplorationStructure fakeExplore = ExplorationDictionary.GetRandomExploration();
		//---------------------------------------
		// First, the title is stored away ("The Forest Lake")
		string 	title = fakeExplore.sPlaceName;
		
		//---------------------------------------
		// Which resource type did you target - use it to find your resource name and description
		string	resourcename = string.Empty;
		// Only the four resources listed here get a flavour name. Any other target leaves the name
		// empty.
		switch (targetResource)
		{
		case eEntity.Res_XP:
			resourcename = ExplorationDictionary.GetRandomKnowledge();
			break;
		case eEntity.Res_Population:
			resourcename = ExplorationDictionary.GetRandomPopulation();
			break;
		case eEntity.Res_Gold:
			resourcename = ExplorationDictionary.GetRandomTreasure();
			break;
		case eEntity.Res_Aether:
			resourcename = ExplorationDictionary.GetRandomPrecious();
			break;
		}
		
		//---------------------------------------
		// The return description line is where the string formatting happens
		string	returnline = string.Empty;
		
		// successful or empty-handed
		if (successful)
			returnline = "successful ";
		else
			returnline = "empty-handed ";
			
		// now who's lost?
		if (lostUnits != null && lostUnits.Length > 0)
		{
			// run through all your lost units and add the numbers, 
			System.Collections.Generic.List<eEntity> units = new System.Collections.Generic.List<eEntity>();
			System.Collections.Generic.List<int> qtys = new System.Collections.Generic.List<int>();
			// This groups duplicates while keeping first-seen order. For example, {Tank, Engineer,
			// Tank} gives "2 Steam Tanks and 1 Engineer".
			for(int ii = 0; ii < lostUnits.Length; ii++)
			{
				if (!units.Contains(lostUnits[ii]))
				{
					units.Add(lostUnits[ii]);
					qtys.Add(1);
				}
				else{
					qtys[units.IndexOf(lostUnits[ii])] += 1;
				}
			}
			
			// Check for successful or not (change the structure of the OR in the log)
			if (successful)
				returnline += "but ";
			else
				returnline += "and ";
			
			// Add the numbers to your returnline wording
			for(int jj = 0; jj < units.Count; jj++)
			{
				returnline += qtys[jj].ToString() +" ";
				string stringnn = Entity.GetKeyByValue(units[jj]);
				
				if (qtys[jj] > 1)
				{
					if (stringnn == "Hot Johnny")
						stringnn = "Hot Johnnies";
					else if (stringnn[stringnn.Length - 1] != 's')
						stringnn += "s";
				}
				returnline += stringnn;

				// Separators are ", " between items and " and " before the last one. With three
				// unit types this reads "A, B and C".
				if (jj+2 < units.Count)	returnline += ", ";
				else if (jj+2 == units.Count && units.Count > 1) returnline += " and ";
			}
			
			// The verb agrees with the total number of units lost, not the number of distinct
			// types.
			if (lostUnits.Length == 1)
				returnline += " has perished ";
			else
				returnline += " have perished ";
			returnline += fakeExplore.sBadEvents[UnityEngine.Random.Range(0, fakeExplore.sBadEvents.Length)];
			// The achievement check matches on text, so it fires whenever the chosen bad event
			// contains this substring.
			if (returnline.Contains("racken"))
			{
				Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.ReleaseGraken).CheckStatus();
			}
		}
		else
		{
			returnline += "with no losses!  ";
		}
		
		
		// Is everyone dead?
		finalDescription = "The troops you sent to ";
		finalDescription += title;
		finalDescription += " in search of ";
		finalDescription += resourcename;
		// When everyone is lost, returnline and the reward sentence are left out entirely, and the trip
		// pays as an empty-handed one.
		if (allUnitsLost)
		{
			finalDescription += "have all perished " + fakeExplore.sBadEvents[UnityEngine.Random.Range(0, fakeExplore.sBadEvents.Length)];
			successful = false;
		}
		// have the troops returned?
		else
		{
			finalDescription += "have returned ";
			finalDescription += returnline;
			
			// Only display/add to quantity if you were successful.
			if (successful)
			{
				finalDescription += "You received ";
				finalDescription += quantityReceived.ToString();
				finalDescription += " ";
				finalDescription += Entity.GetKeyByValue(targetResource);
				finalDescription += "!";
			}
		}

		// Successful, and the target was not experience: resource, xp, then unit tasks
		if (successful && targetResource != eEntity.Res_XP)
		{
			// create an array of the correct size
			TaskNode[] newtasks = new TaskNode[2 + lostUnits.Length];
			// create the task and set the triggered properties
			newtasks[0] = new TaskNode();
			newtasks[0].eVerb 		= eVerb.Reward;
			newtasks[0].eEntity		= targetResource;
			newtasks[0].nQuantity 	= quantityReceived;
			newtasks[0].sString		= finalDescription;
			
			// build a second task for the XP Rewards
			newtasks[1] = new TaskNode();
			newtasks[1].eVerb 		= eVerb.Reward;
			newtasks[1].eEntity		= eEntity.Res_XP;
			// The XP bonus shrinks by 4 per lost unit and never goes below 1. With 0 losses it is
			// 16, with 2 losses it is 8, and with 4 or more it is 1.
			newtasks[1].nQuantity 	= 1 + Mathf.Max(0, 15 - (lostUnits.Length * 4));
			
			// remova any no longer here units
			if (lostUnits.Length > 0)
			{
				for (int ii = 0; ii < lostUnits.Length; ii++)
				{
					// Each lost unit, duplicates included, gets its own Destroy task of quantity
					// 1. Task order is reward tasks first, then destroys.
					newtasks[2+ii] = new TaskNode();
					newtasks[2+ii].eVerb = eVerb.Destroy;
					newtasks[2+ii].eEntity = lostUnits[ii];
					newtasks[2+ii].nQuantity = 1;
				}
			}
			OptionsManager.PostGaslightFBPost(finalDescription);
			return newtasks;
		}
		// experience with a bonus, then unit tasks
		else if (successful)
		{
			// create an array of the correct size
			TaskNode[] newtasks = new TaskNode[1 + lostUnits.Length];
			// create the task and set the triggered properties
			newtasks[0] = new TaskNode();
			newtasks[0].eVerb 		= eVerb.Reward;
			newtasks[0].eEntity		= targetResource;
			newtasks[0].nQuantity 	= quantityReceived;
			// The XP target gets its bonus folded into a single reward: 16 minus 4 per loss,
			// floored at 0. For example, 10 received with 1 loss gives 22.
			newtasks[0].nQuantity  += Mathf.Max(0, 16 - (lostUnits.Length * 4));
			newtasks[0].sString		= finalDescription;
	
			// if you had any losses, remove the units

			OptionsManager.PostGaslightFBPost(finalDescription);
			if (lostUnits.Length > 0)
			{
				for (int ii = 0; ii < lostUnits.Length; ii++)
				{
					newtasks[1+ii] = new TaskNode();
					newtasks[1+ii].eVerb = eVerb.Destroy;
					newtasks[1+ii].eEntity = lostUnits[ii];
					newtasks[1+ii].nQuantity = 1;
				}
			}
			return newtasks;
		}
		// or just xp and units
		else
		{
			// create an array of the correct size
			TaskNode[] newtasks = new TaskNode[1 + lostUnits.Length];
			// create the task and set the triggered properties
			newtasks[0] = new TaskNode();
			newtasks[0].eVerb 		= eVerb.Reward;
			newtasks[0].eEntity		= eEntity.Res_XP;
			// A new TaskNode presumably starts at 0, so a failed trip awards 4 XP. Unlike the
			// other branches, nothing is posted here.
			newtasks[0].nQuantity 	+= 4;
			newtasks[0].sString		= finalDescription;
			
			// remove any lost units
			if (lostUnits.Length > 0)
			{
				for (int ii = 0; ii < lostUnits.Length; ii++)
				{
					newtasks[1+ii] = new TaskNode();
					newtasks[1+ii].eVerb = eVerb.Destroy;
					newtasks[1+ii].eEntity = lostUnits[ii];
					newtasks[1+ii].nQuantity = 1;
				}
			}
			return newtasks;
		}
	}
}
