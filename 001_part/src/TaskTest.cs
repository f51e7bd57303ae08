/*
 * At start, seeds PlayerPrefs so every tutorial flag key exists, keeping its stored value or 0,
 * and picks a random city name when none is stored. Reset sets all tutorial flags back to 0.
 */
using UnityEngine;

public class TaskTest : MonoBehaviour
{
    public TaskManager TaskManager;

    public static readonly string [] tutorials = new string []
    {
		"TutCombat1",
		"TutCombat2",
		"ArmyTutorial",
		"BattlePickerTutorial",
		"ConquestTutorial",
		"ExplorePickerTutorial",
		"MarketTutorial",
		"MercenaryTutorial",
	};

    void Start()
    {
        for (int i = 0; i < tutorials.Length; i++)
        {
            PlayerPrefs.SetInt(tutorials[i], PlayerPrefs.GetInt(tutorials[i], 0));
        }

        // GetString returns an empty string for a missing key, so this also covers a first run.
        if (PlayerPrefs.GetString("CityName") == string.Empty)
        {
            PlayerPrefs.SetString("CityName", SaveManager.GetRandCityName());
        }
    }

    public static void Reset()
    {
        for (int i = 0; i < tutorials.Length; i++)
        {
            PlayerPrefs.SetInt(tutorials[i], 0);
        }
    }
}
