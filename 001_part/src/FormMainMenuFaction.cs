/*
 * Faction choice panel in Gui.Forms slot 29, which the main menu's new-game handler opens. Each
 * time it is enabled with exactly two factions, it swaps their positions with even odds and moves
 * the selector to whichever faction sits at or left of x = 0. Choosing a faction moves the
 * selector beside it and records the choice in Game.bIsMemberOfCoalition. GuiStart then resets
 * game state and loads a new game.
 */
using UnityEngine;

public class FormMainMenuFaction : MonoBehaviour 
{
    public string LevelToLoad;
    public Transform[] Factions;
    public Transform Selector;

	// Use this for initialization
    void Start() 
    {
        Gui.Forms[29] = this.transform;
        Gui.SetVisible(Gui.Forms[29], false);
	}

    void OnEnable()
    {
        int nFactions = Factions.Length;

        if ( nFactions == 2 ) {
            // Range(0, 10) yields 0 to 9, so values 5 to 9 swap the factions: a 50% chance.
            int nFactionToCheck = Random.Range(0, 10);
            if ( nFactionToCheck >= 5 ) {
                Vector3 tmpPosition = Factions[0].position;
                Factions[0].position = Factions[1].position;
                Factions[1].position = tmpPosition;
            }

            // Now find out which is on the left
            int nFactionLeft = 0;
            for ( int index = 0; index < nFactions; index++ ) {
                // Takes the first faction at or left of x = 0; if neither is, index 0 is used.
                if ( Factions[index].position.x <= 0 ) {
                    nFactionLeft = index;
                    break;
                }
            }

            this.AdjustSelectorLocation(nFactionLeft);
        }
    }
	
	// Update is called once per frame
	void Update() 
    {
	}

    void GuiClose()
    {
        Gui.SetVisible(this.transform, false); 
    }

    void GuiFact0()
    {
        this.AdjustSelectorLocation(0);
    }

    void GuiFact1()
    {
        this.AdjustSelectorLocation(1);
    }

    void GuiStart()
    {
        TaskDictionary.ClearDictionary();
        Game.Reset();
        Unlocks.Reset();
        TaskTest.Reset();
        // A zero server ID marks a fresh game, and a new random city name is stored for it.
        Game.nServerGameID = 0;
        PlayerPrefs.SetString("CityName", SaveManager.GetRandCityName());
        FormLoader.sNextSceneName = "GameScene";
        Application.LoadLevel(this.LevelToLoad);
    }

    void AdjustSelectorLocation(int nFactionIndex)
    {
        if ( (nFactionIndex < 2) && Factions[nFactionIndex] && Selector ) {
            // The selector keeps its distance from centre and flips to the faction's side; at x =
            // 3 with the faction at x = -2 it moves to -3.
            float posX = Mathf.Abs(this.Selector.position.x);
            Vector3 newPos = this.Selector.position;
            newPos.x = Factions[nFactionIndex].position.x <= 0 ? posX * -1 : posX;
            Selector.position = newPos;

            // Time to save the faction toggle status
            if ( nFactionIndex == 1 ) {
                // Index 1 is the coalition; any other valid index clears the flag.
                Game.bIsMemberOfCoalition = true;
            } else {
                Game.bIsMemberOfCoalition = false;
            }
        }
    }
}
