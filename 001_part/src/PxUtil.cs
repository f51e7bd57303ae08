using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small shared helpers: time text, atlas UVs, save conversions, word wrap and enabling components
/// down a hierarchy.
/// </summary>
public static class PxUtil
{
	/// <summary>
	/// Countdown text in the form of CivBuildingActions.GetFormattedTime, e.g. 3725 gives
	/// "1h 2m 5s", 21600 gives "6h 0m 0s", 65 gives "1m 5s". Time already past shows "0s".
	/// </summary>
	public static string FormatTime(int nSeconds)
	{
		if (nSeconds < 0)
			nSeconds = 0;
		
		int nHours = nSeconds / 3600;
		int nMinutes = (nSeconds % 3600) / 60;
		nSeconds = nSeconds % 60;
		
		if (nHours > 0)
			return nHours + "h " + nMinutes + "m " + nSeconds + "s";
		if (nMinutes > 0)
			return nMinutes + "m " + nSeconds + "s";
		return nSeconds + "s";
	}
	
	/// <summary>
	/// The four UVs of cell (x, y) of a square atlas with nCells cells per side, in the vertex order
	/// the game's quads use: bottom-left, bottom-right, top-left, top-right. (0,0,1) is the whole
	/// texture.
	/// </summary>
	public static Vector2[] GenericSquareUV(int x, int y, int nCells)
	{
		float fStep = 1.0f / nCells;
		Vector2[] theArray = new Vector2[4];
		theArray[0] = new Vector2(x * fStep, y * fStep);
		theArray[1] = new Vector2((x + 1) * fStep, y * fStep);
		theArray[2] = new Vector2(x * fStep, (y + 1) * fStep);
		theArray[3] = new Vector2((x + 1) * fStep, (y + 1) * fStep);
		return theArray;
	}
	
	//save format: one int per bool, 1 for true and 0 for false
	public static int[] BoolToInt(bool[] inBools)
	{
		int[] theInts = new int[inBools.Length];
		for (int i = 0; i < inBools.Length; i++)
			theInts[i] = inBools[i] ? 1 : 0;
		return theInts;
	}
	
	public static bool[] IntToBool(int[] inInts)
	{
		bool[] theBools = new bool[inInts.Length];
		for (int i = 0; i < inInts.Length; i++)
			theBools[i] = inInts[i] != 0;
		return theBools;
	}
	
	/// <summary>
	/// Wraps at spaces so no line is longer than nMaxChars, lines joined with "\n". Line breaks
	/// already in the text are kept; a single word longer than a line is cut.
	/// </summary>
	public static string WordWrapByCharacters(string sText, int nMaxChars)
	{
		List<string> mLines = new List<string>();
		foreach (string sParagraph in sText.Split('\n'))
		{
			string sLine = string.Empty;
			foreach (string sPart in sParagraph.Split(' '))
			{
				string sWord = sPart;
				if (sWord.Length == 0)
					continue;
				
				if (sLine.Length > 0 && sLine.Length + 1 + sWord.Length <= nMaxChars)
				{
					sLine += " " + sWord;
					continue;
				}
				
				if (sLine.Length > 0)
					mLines.Add(sLine);
				
				//a word too long for one line is cut into full lines
				while (sWord.Length > nMaxChars)
				{
					mLines.Add(sWord.Substring(0, nMaxChars));
					sWord = sWord.Substring(nMaxChars);
				}
				sLine = sWord;
			}
			mLines.Add(sLine);
		}
		return string.Join("\n", mLines.ToArray());
	}
	
	/// <summary>
	/// Sets enabled on the T (a Renderer or Collider type) of inRoot and of every descendant,
	/// inactive ones included.
	/// </summary>
	public static void RecursiveSetChildComponentsTo<T>(Transform inRoot, bool bEnabled) where T : Component
	{
		Component theComponent = inRoot.GetComponent<T>();
		if (theComponent is Renderer)
			((Renderer)theComponent).enabled = bEnabled;
		else if (theComponent is Collider)
			((Collider)theComponent).enabled = bEnabled;
		
		for (int i = 0; i < inRoot.childCount; i++)
			RecursiveSetChildComponentsTo<T>(inRoot.GetChild(i), bEnabled);
	}
}
