/*
 * Runs the screen where the player names their city. Tapping the name field opens the on-screen
 * keyboard, and Update copies its text into the label each frame. GuiApply trims the name and
 * checks that it is not empty, at most 32 characters long, and free of listed words. Only then
 * does it store it in PlayerPrefs, save to local and server, and close.
 */
using UnityEngine;
using System;

public class FormCityName : MonoBehaviour
{
	/// <summary>
	/// Names longer than this are rejected by GuiApply; the length is checked after trimming.
	/// </summary>
	private const int MAX_CITYNAME_LENGTH = 32;
	
	// Inspector:
	public TextMesh CityName;
	public TextAsset Profanity;
	
	// Members:
	private iPhoneKeyboard mKeyboard;
	private TextMesh mFocusTextMesh;
	
	// -------------------------------------------
	// Unity Interface:
	// -------------------------------------------
	void Start()
	{
		Gui.Forms[26] = transform;
		Gui.SetVisible(transform, false);
	}
	// -------------------------------------------
	void OnDestroy()
	{
		Gui.Forms[26] = null;
	}
	// -------------------------------------------
	void OnEnable()
	{
		// Dropping the keyboard reference stops Update from copying text from a keyboard opened
		// during an earlier showing.
		mKeyboard = null;	//a keyboard of an earlier showing writes no more
		CityName.text = PlayerPrefs.GetString("CityName");
	}
	// -------------------------------------------
	void Update()
	{
		// Copies the text only when it differs, so the label follows the keyboard as the player
		// types.
		if (mKeyboard != null && mKeyboard.text != mFocusTextMesh.text) mFocusTextMesh.text = mKeyboard.text;
	}
	// -------------------------------------------
	// Click Events:
	// -------------------------------------------
	void GuiClose()
	{
		// Closing hides a keyboard that is still open.
		if (mKeyboard != null && mKeyboard.active) mKeyboard.active = false;
		Gui.SetVisible(transform, false);
		
		TaskManager.CompleteGuiTask(eEntity.Gui_CityName);
	}
	// -------------------------------------------
	void GuiCityName()
	{
		mFocusTextMesh = CityName;
		mKeyboard = iPhoneKeyboard.Open(mFocusTextMesh.text, iPhoneKeyboardType.Default, false, false, false);
	}
	// -------------------------------------------
	void GuiApply()
	{
		bool bProceed = true;
		// Trimming first means a name of only spaces fails the empty check, and spaces at the ends
		// do not count toward the length limit.
		CityName.text = CityName.text.Trim();

		if (bProceed && CityName.text.Length == 0)
		{
			bProceed = false;
			Gui.ShowPromptOK("City Name must be\nat least 1 character", "OK", null);
		}
		
		// Checks run in order and stop at the first failure, so only one prompt is shown.
		if (bProceed && CityName.text.Length > MAX_CITYNAME_LENGTH)
		{
			bProceed = false;
			Gui.ShowPromptOK("City Name must not be\nlonger than " + MAX_CITYNAME_LENGTH + " characters", "OK", null);
		}

		if (bProceed && GetProfanityMatch(CityName.text))
		{
			bProceed = false;
			Gui.ShowPromptOK("City Name uses invalid words", "OK", null);
		}

		if (bProceed)
		{
			// The name goes to PlayerPrefs before the save, which goes to both local storage and
			// the server.
			PlayerPrefs.SetString("CityName", CityName.text);
			SaveManager.Save(SaveManager.eSaveType.SaveLocalAndServer, null);
			
			Gui.SetVisible(transform, false);
			TaskManager.CompleteGuiTask(eEntity.Gui_CityName);
		}
	}
	// -------------------------------------------
	bool GetProfanityMatch(string inCityName)
	{
		// Padding the name with spaces lets every entry be matched as a whole word or phrase. An
		// entry "ab" matches "x ab y" and "ab", but not "xaby".
		string SpacedCityName = " " + inCityName + " ";
		// One entry per line of the asset; carriage returns are removed so Windows line endings do
		// not stick to entries, and blank lines are dropped.
		string[] ProfanityEntries = Profanity.text.Replace("\r", String.Empty).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < ProfanityEntries.Length; i++)
		{
			// Matching ignores case, and the first hit returns true and logs the entry.
			if (SpacedCityName.IndexOf(" " + ProfanityEntries[i] + " ", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				Debug.Log("Warning - Profanity check failed on: " + ProfanityEntries[i]);
				return true;
			}
		}
		
		return false;
	}
}
