using UnityEngine;

//####################################################################################################
// Maps verb names to the eVerb values used by tasks.
//####################################################################################################
public class Verb {
	
	public static System.Collections.Generic.Dictionary<string, eVerb> 	DictionaryNames;
	
	public Verb()
	{
	}
	
	//####################################################################################################
	// Fills the verb lookup table once for the whole game.
	static Verb()
	{
		// A duplicate key makes Add throw and breaks the type, so each verb name must be unique.
		// Keys are matched case-sensitively.
		DictionaryNames = new System.Collections.Generic.Dictionary<string, eVerb>();
		DictionaryNames.Add("none", 									eVerb.None);
		DictionaryNames.Add("show", 									eVerb.Show);
		DictionaryNames.Add("reward",									eVerb.Reward);
		DictionaryNames.Add("unlock",									eVerb.Unlock);
		DictionaryNames.Add("explore",									eVerb.Explore);
		DictionaryNames.Add("quest",									eVerb.Quest);
		DictionaryNames.Add("battle",									eVerb.Battle);
		DictionaryNames.Add("skirmish",									eVerb.Skirmish);
		DictionaryNames.Add("conquest",									eVerb.Conquest);
		DictionaryNames.Add("collect",									eVerb.Collect);
		DictionaryNames.Add("create",									eVerb.Create);
		DictionaryNames.Add("destroy",									eVerb.Destroy);
		DictionaryNames.Add("enlist",									eVerb.Enlist);
		DictionaryNames.Add("hurryup",									eVerb.HurryUp);
		DictionaryNames.Add("finish",									eVerb.Finish);
		// Unlike the other keys, this one is capitalised and contains a space, so lookups must
		// match it exactly.
		DictionaryNames.Add("Start Random", 							eVerb.StartRandom);
	}
	
	// This method reverses the search on the dicionary - so we can return the KEY of the verb
	public static string GetKeyByValue(eVerb entity)
	{
		// This is a linear reverse lookup. It returns null if the verb has no name.
		foreach (System.Collections.Generic.KeyValuePair<string, eVerb> item in DictionaryNames)
		{
			if (item.Value == entity)
				return item.Key;
		}
		return null;
	}
}
