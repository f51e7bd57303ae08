/*
 * Drives the in-battle booster menu, where the player picks one of the combat boosters and spends
 * Aether to trigger it. The boosters are laid out in enum order. Each shows its title and a locked
 * or unlocked frame from Unlocks.bCombatBoosts. Selecting one shows its description or unlock hint
 * and sets the Boost button's state from unlock state and Aether. Boosting first checks the
 * booster would have a target in the current FormBattle unit lists, then closes this form and
 * hands the booster to FormBattle.DoBoost.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormCombatBoosters : MonoBehaviour
{
	public const int BOOST_COST = 125;
	
	// Inspector:
	public Transform BnBoost;
	public Transform[] Boosters;
	public Transform Highlight;
	public TextMesh Description;
	public Camera GuiCamera;
	public TextMesh theAetherAmount;
	
	// Members:
	private int nSelIndex;
	
	/// <summary>
	/// Maps the button index to a booster; OnEnable fills it with every enum value in order, so
	/// button i is booster i.
	/// </summary>
	private List<eCombatBooster> mBoostMap = new List<eCombatBooster>();
	
	// -------------------------------------------
	// Unity Interface:
	// -------------------------------------------
	void Start()
	{
		Gui.Forms[15] = transform;
		Gui.SetVisible(transform, false);
	}
	// -------------------------------------------
	void OnDestroy()
	{
		Gui.Forms[15] = null;
	}
	// -------------------------------------------
	void OnEnable()
	{
		nSelIndex = 0;
		
		mBoostMap.Clear();
		// Filled up to MAX_VALUES, so the Boosters array must not be longer than the number of
		// enum values.
		for (int i = 0; i < (int)eCombatBooster.MAX_VALUES; i++) mBoostMap.Add((eCombatBooster)i);
		
		for (int i = 0; i < Boosters.Length; i++)
		{
			// Shows the frame when unlocked and the disabled overlay when locked; the two are
			// always opposite.
			SetupBoostGui(Boosters[i], mBoostMap[i]);
		}
		
		SelectCombatBoost(0, true);
		
		theAetherAmount.text = Economy.nAether.ToString();
	}
	// -------------------------------------------
	// UI Interface:
	// -------------------------------------------
	void SetupBoostGui(Transform inParent, eCombatBooster inBoost)
	{
		inParent.FindChild("lbTitle").GetComponent<TextMesh>().text = CombatBooster.GetKeyByValue(inBoost);
		
		inParent.FindChild("pcFrame").gameObject.active = Unlocks.bCombatBoosts[(int)inBoost];
		inParent.FindChild("pcDisabled").gameObject.active = !Unlocks.bCombatBoosts[(int)inBoost];
	}
	// -------------------------------------------
	void SelectCombatBoost(int inIndex, bool inForce)
	{
		nSelIndex = inIndex;
		eCombatBooster eBoost = mBoostMap[nSelIndex];
		
		Highlight.position = Boosters[nSelIndex].position;
		
		string outDescription;
		// Unlocked boosters show what they do, while locked ones show how to get them; if the
		// dictionary has no entry, the previous text stays.
		if (Unlocks.bCombatBoosts[(int)eBoost])
		{
			if (CombatBooster.DictionaryDescriptions.TryGetValue(eBoost, out outDescription))
			{
				Description.text = outDescription;
			}
		}
		else
		{
			if (CombatBooster.DictionaryHowToGet.TryGetValue(eBoost, out outDescription))
			{
				Description.text = outDescription;
			}
		}
		
		// OnEnable passes inForce so opening the form never raises the Aether prompt. A player
		// click with too little Aether raises the prompt instead, and the button state is left
		// unchanged.
		if (Economy.nAether >= BOOST_COST || inForce)
		{
			// The button is enabled only when the booster is unlocked and Aether is at least
			// BOOST_COST (125).
			BnBoost.SendMessage("SetState", Unlocks.bCombatBoosts[(int)eBoost] == true && Economy.nAether >= BOOST_COST ? UIButton.eState.Normal : UIButton.eState.Disabled);
		}
		else
		{
			// The callback receives the chosen button's text, which GuiPromptAether compares
			// against "Buy Aether".
			Gui.ShowPromptYesNo("You do not have enough\nAether to boost. Would you like\nto buy some now?", "Buy Aether", "No Thanks", GuiPromptAether);
		}

	}
	// -------------------------------------------
	// Gui Events:
	// -------------------------------------------
	void GuiPromptAether(string inResponse)
	{
		// Buying Aether hides this form and shows form slot 3.
		if (inResponse == "Buy Aether")
		{
			Gui.SetVisible(Gui.Forms[15], false);
			Gui.SetVisible(Gui.Forms[3], true);
		}
	}
	// -------------------------------------------
	// Click Events:
	// -------------------------------------------
	void GuiClose()
	{
		Gui.SetVisible(transform, false);
	}
	// -------------------------------------------
	void GuiSelect()
	{
		int nTriggeredIndex = -1;
		for (int i = 0; i < Boosters.Length; i++)
		{
			if (Gui.FocusControl.parent == Boosters[i]) 
			{
				nTriggeredIndex = i;
				break;
			}
		}
		
		// A click whose focused control is not a child of any booster leaves the selection
		// unchanged.
		if (nTriggeredIndex != -1) SelectCombatBoost(nTriggeredIndex, false);
	}
	// -------------------------------------------
	void GuiBoost()
	{
		eCombatBooster eBoost = mBoostMap[nSelIndex];
		// A locked booster, or one with nothing to act on, does nothing; the check shows its own
		// prompt explaining why.
		if (Unlocks.bCombatBoosts[(int)eBoost] && GuiCheckBoostDoesSomething(eBoost))
		{
			GuiClose();
			// The form is closed before the boost is applied, and the Aether label is refreshed
			// afterwards for its next showing.
			Gui.Forms[11].GetComponent<FormBattle>().DoBoost(mBoostMap[nSelIndex]);
			
			// Update boost amount gui:
			theAetherAmount.text = Economy.nAether.ToString();
		}
	}
	// -------------------------------------------
	bool GuiCheckBoostDoesSomething(eCombatBooster inBoost)
	{
		// Starts true, so boosters without a case here, and the ones listed with no tests, always
		// pass.
		bool bCanWeBoost = true;
		switch (inBoost)
		{
		// Heal needs an infantry unit that is alive (HP above 0) and below max HP.
		case eCombatBooster.Heal:
			bCanWeBoost = false;
			for (int i = 0; i < FormBattle.mPlayerUnits.Count; i++) 
			{
				// I need to heal something:
				if (Entity.GetIsInfantryUnit(FormBattle.mPlayerUnits[i].theEntity) && FormBattle.mPlayerUnits[i].fHP > 0 && 
					FormBattle.mPlayerUnits[i].fHP < FormBattle.mPlayerUnits[i].fMaxHP) 
				{
					bCanWeBoost = true;
					break;
				}
			}
			if (!bCanWeBoost)
			{
				Gui.ShowPromptOK("There are no infantry units\nthat need healing!", "OK", null);
			}		
			break;
		// Repair needs a vehicle or air unit that is alive and damaged.
		case eCombatBooster.Repair:
			bCanWeBoost = false;
			for (int i = 0; i < FormBattle.mPlayerUnits.Count; i++) 
			{
				// I need to repair something:
				if (Entity.GetIsVehicleUnit(FormBattle.mPlayerUnits[i].theEntity) || Entity.GetIsAirUnit(FormBattle.mPlayerUnits[i].theEntity))
				{
					if (FormBattle.mPlayerUnits[i].fHP > 0 && FormBattle.mPlayerUnits[i].fHP < FormBattle.mPlayerUnits[i].fMaxHP) 
					{
						bCanWeBoost = true;
						break;
					}
				}
			}
			if (!bCanWeBoost)
			{
				Gui.ShowPromptOK("There are no vehicle units\nthat need repairing!", "OK", null);
			}		
			break;
			
		// Reinforce needs a non-empty paid army and at least one fallen player unit (HP at or
		// below 0); each failure has its own prompt.
		case eCombatBooster.Reinforce:
			bCanWeBoost = false;
			if (Game.mPaidArmy.Count == 0)
			{	
				bCanWeBoost = false;
				Gui.ShowPromptOK("Reinforce not avilable.\nNo units available in army!", "OK", null);
			}
			else
			{
				
				for (int i = 0; i < FormBattle.mPlayerUnits.Count; i++) 
				{
					if (FormBattle.mPlayerUnits[i].fHP <= 0) 
					{
						bCanWeBoost = true;
						break;
					}
				}
				if (!bCanWeBoost)
				{
					Gui.ShowPromptOK("Reinforce not avilable.\nThere are no fallen units!", "OK", null);
				}		
			}
			break;
		case eCombatBooster.Courage:
			// No tests:
			break;
		// Skyfire needs a living enemy air unit.
		case eCombatBooster.Skyfire:
			bCanWeBoost = false;
			for (int i = 0; i < FormBattle.mEnemyUnits.Count; i++) 
			{
				if (Entity.GetIsAirUnit(FormBattle.mEnemyUnits[i].theEntity) && FormBattle.mEnemyUnits[i].fHP > 0) 
				{
					bCanWeBoost = true;
					break;
				}
			}
			if (!bCanWeBoost)
			{
				Gui.ShowPromptOK("There is no enemy aircraft\nto target at this time!", "OK", null);
			}		
			break;
		case eCombatBooster.Haste:
		case eCombatBooster.Ghost:
		case eCombatBooster.Critical:
			// No tests:
			break;			
		}
		
		// True means the boost may go ahead; false has already shown an OK prompt.
		return bCanWeBoost;
	}
}
