/*
 * A ScriptableObject asset holding dialog nodes, each with a Coalition and an Underground text.
 * SetLength replaces the array with one of null entries, so any existing nodes are dropped.
 */
using UnityEngine;

public class ConquestDialog : ScriptableObject 
{
	[System.Serializable]	
	public class DialogNode
	{
		public string CoalitionDialog = string.Empty;
		public string UndergroundDialog = string.Empty;
		
		public DialogNode(string coalition, string underground)
		{
			CoalitionDialog = coalition;
			UndergroundDialog = underground;
		}
	}
	
	public DialogNode[] DialogList;
	
	public void SetLength(int length)
	{
		DialogList = new DialogNode[length];
	}
}
