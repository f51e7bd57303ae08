/*
 * Lists the player's saved cities, newest first, in a fixed set of buttons with up and down
 * scrolling. Each row shows the city name, its age as text and its position number. Picking a row
 * clears the task dictionary and game and unlock state, stores the chosen city name and server
 * game id, and reloads the game scene through the Loader.
 */
using UnityEngine;
using System;

public class FormCityPicker : MonoBehaviour
{
	// Inspector:
	public Transform[] BnCities;
	public Transform BnUp;
	public Transform BnDown;
	
	// Members:
	private int nScrollOffset;
	
	// -------------------------------------------
	// Unity Interface:
	// -------------------------------------------
	void Start()
	{
		Gui.Forms[27] = transform;
		Gui.SetVisible(transform, false);
	}
	// -------------------------------------------
	void OnDestroy()
	{
		Gui.Forms[27] = null;
	}
	// -------------------------------------------
	void OnEnable()
	{
		// Each showing starts at the top of the list, re-sorted, before the rows are filled.
		nScrollOffset = 0;
		
		// Sorting by age ascending puts the most recently used city first.
		if (Game.mGameIDs.Count > 1) Game.mGameIDs.Sort(CompareGameID);
		
		UpdateCities();
	}
	// -------------------------------------------
	int CompareGameID(GameID inNode1, GameID inNode2)
	{
		// Orders by nSecondsOld, smaller first; equal ages compare as 0.
		if (inNode1.nSecondsOld > inNode2.nSecondsOld) return 1;
		if (inNode1.nSecondsOld == inNode2.nSecondsOld) return 0;
		return -1;
	}
	// -------------------------------------------
	void UpdateCities()
	{
		for (int i = 0; i < BnCities.Length; i++)
		{
			if (i < Game.mGameIDs.Count)
			{
				// Row i shows entry i + nScrollOffset, and its slot label is one-based: offset 2,
				// row 0 reads "3:".
				BnCities[i].FindChild("lbText").GetComponent<TextMesh>().text = Game.mGameIDs[i + nScrollOffset].sCityName;
				BnCities[i].FindChild("lbTime").GetComponent<TextMesh>().text = GetTimeAgo(Game.mGameIDs[i + nScrollOffset].nSecondsOld);
				BnCities[i].FindChild("lbSlot").GetComponent<TextMesh>().text = (i + nScrollOffset + 1).ToString() + ":";
			}
			else
			{
				Gui.SetVisible(BnCities[i], false);
			}
		}
		
		// Up shows only when scrolled down. Down shows while entries remain past the last button;
		// for example, 5 cities and 3 buttons show Down for offsets 0 and 1.
		Gui.SetVisible(BnUp, nScrollOffset > 0);
		Gui.SetVisible(BnDown, nScrollOffset < Game.mGameIDs.Count - BnCities.Length);
	}
	// -------------------------------------------
	string GetTimeAgo(int inSecondsAgo)
	{
		// Thresholds are strict, so exactly 86400 seconds falls through to "24 hours ago". 90000
		// seconds gives 90000 / 86400 = 1, which reads "1 day ago".
		if (inSecondsAgo > 60*60*24)
		{
			int t = inSecondsAgo / (60*60*24);
			return t.ToString() + ((t > 1) ? " days ago" : " day ago");
		}
		if (inSecondsAgo > 60*60)
		{
			int t = inSecondsAgo / (60*60);
			return t.ToString() + ((t > 1) ? " hours ago" : " hour ago");
		}
		if (inSecondsAgo > 60)
		{
			int t = inSecondsAgo / 60;
			return t.ToString() + ((t > 1) ? " minutes ago" : " minute ago");
		}
		
		// Any age up to 60 seconds, including zero or negative values, ends here.
		return "Less than a minute ago";
	}
	// -------------------------------------------
	// Click Events:
	// -------------------------------------------
	void GuiClose()
	{
		Gui.SetVisible(transform, false);
	}
	// -------------------------------------------
	void GuiCity1()
	{
		GuiSelectCity(0);
	}
	// -------------------------------------------
	void GuiCity2()
	{
		GuiSelectCity(1);
	}
	// -------------------------------------------
	void GuiCity3()
	{
		GuiSelectCity(2);
	}
	// -------------------------------------------
	void GuiUp()
	{
		nScrollOffset--;
		UpdateCities();
	}
	// -------------------------------------------
	void GuiDown()
	{
		nScrollOffset++;
		UpdateCities();
	}
	// -------------------------------------------
	void GuiSelectCity(int inIndex)
	{
		// The button index is shifted by the scroll offset to get the list entry; indices past the
		// list end do nothing.
		int nSelIndex = inIndex + nScrollOffset;
		
		if (nSelIndex < Game.mGameIDs.Count)
		{
			// State is cleared before the new city's id is set, so the loaded scene starts from
			// the chosen city.
			TaskDictionary.ClearDictionary();
			Game.Reset();
			Unlocks.Reset();
			
			PlayerPrefs.SetString("CityName", Game.mGameIDs[nSelIndex].sCityName);
			Game.nServerGameID = Game.mGameIDs[nSelIndex].nGameID;
			
			FormLoader.sNextSceneName = "GameScene";
			Application.LoadLevel("Loader");
		}
	}
}
