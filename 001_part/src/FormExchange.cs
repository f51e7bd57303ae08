/*
 * Lets the player choose how much Aether to convert into Gold at 30 Gold each, then applies the
 * trade to Economy. The pending amount resets to zero on every showing. The plus and minus
 * handlers keep it between 0 and the current Aether balance, and every change refreshes the labels
 * and the exchange button state.
 */
using UnityEngine;

public class FormExchange : MonoBehaviour
{
	public const int AETHER_TO_GOLD = 30;
	
	public Transform BnExchange;
	public TextMesh TextAmountAether;
	public TextMesh TextAmountGold;
	
	private int nExchangeAether = 0;
	
	void Start()
	{
		Gui.Forms[(int)Gui.eForms.Exchange] = transform;
		Gui.SetVisible(transform, false);
	}
	void OnDestroy()
	{
		Gui.Forms[(int)Gui.eForms.Exchange] = null;
	}
	void OnEnable()
	{
		nExchangeAether = 0;
		SetupExchangeItems();
	}
	private void SetupExchangeItems()
	{
		// Aether is shown as a negative amount, e.g. 3 selected reads -3 against +90 Gold.
		TextAmountAether.text = (-nExchangeAether).ToString();
		TextAmountGold.text = (nExchangeAether * AETHER_TO_GOLD).ToString();
		
		BnExchange.SendMessage("SetState", (nExchangeAether > 0 ? UIButton.eState.Normal : UIButton.eState.Accept));
	}
	
	void GuiClose()
	{
		Gui.SetVisible(transform, false);
		
		//Advance tutorial
		TaskManager.CompleteGuiTask(eEntity.Gui_Market);
	}
	void GuiGold()
	{
		if (nExchangeAether < Economy.nAether)
		{
			nExchangeAether++;
		
			SetupExchangeItems();
		}
	}
	void GuiMinus()
	{
		if (nExchangeAether > 0)
		{
			nExchangeAether--;
			
			SetupExchangeItems();
		}
	}
	void GuiExchange()
	{
		if (nExchangeAether > 0)
		{
			Economy.nAether -= nExchangeAether;
			Economy.nGold += (nExchangeAether * AETHER_TO_GOLD);
			
			GuiClose();
			
			Sound.PlaySound(Sound.eSoundID.ePurchase);
		}
	}
}
