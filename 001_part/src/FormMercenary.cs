/*
 * Runs the mercenary hiring screen. Players press plus and minus on unit icons to build an order,
 * a receipt column and a running total track it, and buying checks the total against gold before
 * passing the cost to the battle picker. Icon slot i always matches entry i of
 * Game.mUnitsAvailable4Hire. unitsOrder maps each receipt row to one unit type, in the order types
 * were first added, and ReceiptSubTotals holds each row's cost. The static unitsToBuy keeps one
 * entry per hired unit, so SelectInThePicker can copy it after this form closes, and Init clears
 * all of this when the form opens or closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormMercenary : MonoBehaviour
{
	public Transform BnBuy;
	public Transform[] PlayerUnits;
	public Transform[] PlayerRecieptLbs;
	public Transform theTotalLb;
	public TextMesh theGold;
	
	/// <summary>
	/// Number of units in the current order; GuiPlus adds it to the picker's player count to cap
	/// hiring.
	/// </summary>
	private int nMercsToBuy;
	/// <summary>
	/// Cost sum for each receipt row, indexed like unitsOrder; Init sizes it to 8.
	/// </summary>
	private int [] ReceiptSubTotals;
	private List<eEntity> unitsOrder =  new List<eEntity>();
	/// <summary>
	/// Set by CheckAccount to the order total, or to -1 when a unit prefab fails to load.
	/// </summary>
	public static int nMercCost = 0;
	private static List<eEntity> unitsToBuy = new List<eEntity>();
	
	void Start()
	{
		Gui.Forms[(int)eGui.Mercenary] = transform;
		Gui.SetVisible(transform, false);
	}

	void OnDestroy()
	{
		Gui.Forms[(int)eGui.Mercenary] = null;
	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start, so on the first activation the form is not yet
		// registered and setup is skipped; later openings rebuild the screen.
		if (!Gui.Forms[(int)eGui.Mercenary])	return;

		ShowPlayerUnits();
		SetupBuyButton();
		Init();
		// The tutorial only fires after the first few frames, and the flag is saved before the
		// task runs so it never repeats.
		if ( Time.frameCount > 5 )
			if( PlayerPrefs.GetInt("MercenaryTutorial") == 0 )
			{
				PlayerPrefs.SetInt("MercenaryTutorial",1);
				TaskNode task = TaskDictionary.instance.GetTaskNode("Merc Tutorial 01");
				if ( task != null ) TaskManager.ProcessTask(task);
			}
			
		theGold.text = Economy.nGold.ToString();
	}

	public void Init()
	{
		ReceiptSubTotals = new int[8];
		theTotalLb.GetComponent<TextMesh>().text = "$0";
		unitsToBuy.Clear();
		unitsOrder.Clear();	//the receipt rows start again from the first
		nMercsToBuy = 0;
		nMercCost = 0;
		
		// Hides every receipt row and writes each slot's unit price, or clears the slot when no
		// unit is for hire there.
		for ( int i = 0; i < PlayerRecieptLbs.Length; i++ )
		{
			PlayerRecieptLbs[i].gameObject.active = false;

			if ( i < Game.mUnitsAvailable4Hire.Count )
			{
				UnitBaseClass unit = ((GameObject)Resources.Load(GridMaster.GetResPath(Game.mUnitsAvailable4Hire[i]))).GetComponent<UnitBaseClass>();
				PlayerUnits[i].FindChild("lbUnits").GetComponent<TextMesh>().text = "$"+unit.resourceCost;
			}
			else
			{
				PlayerUnits[i].FindChild("lbUnits").GetComponent<TextMesh>().text = string.Empty;
			}
		}
	}

	void ShowPlayerUnits()
	{	
		int nAvailableCount = 0;
		for( int i = 0; i < Game.mUnitsAvailable4Hire.Count; i++ )
			nAvailableCount++;
		
		for (int i = 0; i < PlayerUnits.Length; i++)
		{
			if (i < nAvailableCount)
			{
				SetupPlayerIcon(PlayerUnits[i], i);
				Gui.SetVisible(PlayerUnits[i], true);
			}
			else
			{
				Gui.SetVisible(PlayerUnits[i], false);
			}
		}
	}

	void SetupPlayerIcon(Transform inRoot, int index)
	{
		eTextureList eTex;

		if (Entity.DictionaryIcons.TryGetValue(Game.mUnitsAvailable4Hire[index], out eTex))
		{
			RunTimeAtlas.SetTexture(inRoot.FindChild("pcPic"), eTex);
		}
	}

	void SetupBuyButton()
	{
	}


	/// <summary>
	/// Returns the icon slot whose child has focus, or -1 when focus is elsewhere.
	/// </summary>
	int GetIconGuiIndex()
	{
		for (int i = 0; i < PlayerUnits.Length; ++i)
			if (Gui.FocusControl.parent == PlayerUnits[i])
				return i;
		return -1;
	}

	void GuiClose()
	{
		Gui.SetVisible(transform, false);
		Init ();
		Gui.SetVisible(Gui.Forms[(int)eGui.BattlePicker], true); 
	}
	
	void GuiMerc()
	{
		Gui.SetVisible(transform, false);
		Gui.SetVisible(Gui.Forms[(int)eGui.Mercenary], true); 
	}
	
	/// <summary>
	/// Sums the prefab cost of each ordered unit, so two units at 50 and one at 30 give 130.
	/// Returns -1 as soon as any prefab fails to load.
	/// </summary>
	int Total()
	{
		int total = 0;
		for ( int i = 0; i < unitsToBuy.Count; i++ )
		{
			Object go = Resources.Load(GridMaster.GetResPath(unitsToBuy[i]));
			if ( go != null )
			{
				total += ((GameObject)go).GetComponent<BattleUnit>().resourceCost;
			}
			else
			{
				return -1;
			}
		}
		
		return total;
	}
	
	void GuiPlus()
	{	
		// Stops hiring once picked players plus ordered mercs reach the picker maximum.
		if ( FormBattlePicker.nPlayerCount + nMercsToBuy >= FormBattlePicker.nPlayerMax ) return;
		
		int i = GetIconGuiIndex();
		
		if (i >= 0 && i < Game.mUnitsAvailable4Hire.Count) 
		{   
			// A new unit type gets the next free receipt row, whose index equals the row count
			// before the add; a type already ordered reuses its row.
			int num = unitsOrder.Count;
			eEntity entEntity = Game.mUnitsAvailable4Hire[i];
			if ( unitsOrder.Contains(entEntity) )
			{
				for ( int j = 0; j < unitsOrder.Count; j++ )
				{
					if ( unitsOrder[j] == entEntity )
					{
						num = j;
						break;
					}
				}
				
				if ( num == unitsOrder.Count ) Debug.LogError("this shouldnt show up");
				
			}
			else
			{
				unitsOrder.Add(entEntity);
			}
			
			Object unitGo = Resources.Load(GridMaster.GetResPath(entEntity));
			
			if ( unitGo == null ) { Debug.Log("null"); return; }
			
			int cost = ((GameObject)unitGo).GetComponent<BattleUnit>().resourceCost;
			ReceiptSubTotals[num] += cost;
			
			if ( !PlayerRecieptLbs[num].gameObject.active ) PlayerRecieptLbs[num].gameObject.active = true;
			
			// add player unit
			nMercsToBuy++;
			unitsToBuy.Add(entEntity);
			
			// new total
			PlayerRecieptLbs[num].GetComponent<TextMesh>().text = "+ "+ReceiptSubTotals[num];
			theTotalLb.GetComponent<TextMesh>().text ="$"+Total();
			
			ShowPlayerUnits();
			SetupBuyButton();
			// The icon label derives the count from the row sum, so a cost of 50 pressed twice
			// gives 100 and shows "2 x $50".
			if ( ReceiptSubTotals[num] != 0 )
				PlayerUnits[i].FindChild("lbUnits").GetComponent<TextMesh>().text = (ReceiptSubTotals[num]/cost) + " x $"+cost;
			else
				PlayerUnits[i].FindChild("lbUnits").GetComponent<TextMesh>().text = "$"+cost;
		}
	}
	
	void GuiBuy()
	{
		// if success
		if ( CheckAccount() )
		{
			Debug.Log("buy success!");
			Gui.SetVisible(transform, false);
			Gui.SetVisible(Gui.Forms[(int)eGui.BattlePicker], true); 
			FormBattlePicker.nMercCost = nMercCost;
			Sound.PlaySound(Sound.eSoundID.ePurchase);
		}
		else
		{
			Economy.NotEnoughResources(Total(), eEntity.Res_Gold, true);
			
			Debug.Log("buy fail");
		}
	}
	
	/// <summary>
	/// Stores the total in nMercCost and succeeds only if every prefab loads and the total does not
	/// exceed current gold.
	/// </summary>
	bool CheckAccount()
	{
		bool success = false;
		nMercCost = Total();
		
		if ( nMercCost == -1 ) return success;
			
		if ( nMercCost <= Economy.nGold )
		{
			success = true;
		}
		
		return success;
	}
	
	/// <summary>
	/// Static so the picker can collect the order after this form has been hidden.
	/// </summary>
	public static void SelectInThePicker()
	{	
		FormBattlePicker.mMercs.AddRange(unitsToBuy);
	}
	
	void GuiMinus()
	{
		int i = GetIconGuiIndex();
		if ( i >= 0 && i < Game.mUnitsAvailable4Hire.Count ) 
		{
			int num = unitsOrder.Count;
			eEntity entEntity = Game.mUnitsAvailable4Hire[i];
			if ( unitsOrder.Contains(entEntity) )
			{
				for ( int j = 0; j < unitsOrder.Count; j++ )
				{
					if ( unitsOrder[j] == entEntity )
					{
						num = j;
						break;
					}
				}
				
				if ( num == unitsOrder.Count ) Debug.LogError("this shouldnt show up");
				
			}
			else
			{
				return;
			}
			
			// A row already at zero has nothing left to remove.
			if ( ReceiptSubTotals[num] == 0 ) { Debug.Log("zero"); return; }
			
			Object unitGo = Resources.Load(GridMaster.GetResPath(entEntity));
			
			if ( unitGo == null ) { Debug.Log("null"); return; }
			
			
			int cost = ((GameObject)unitGo).GetComponent<BattleUnit>().resourceCost;
			ReceiptSubTotals[num] -= cost;
			
			if ( ReceiptSubTotals[num] != 0 )
				PlayerUnits[i].FindChild("lbUnits").GetComponent<TextMesh>().text = (ReceiptSubTotals[num]/cost) + " x $"+cost;
			else
				PlayerUnits[i].FindChild("lbUnits").GetComponent<TextMesh>().text = "$"+cost;
			
			// When a row empties, its type leaves unitsOrder so later types move up one row, and
			// ShuffleDown moves the receipt labels and sums up to match.
			if ( ReceiptSubTotals[num] == 0 ) 
			{
				unitsOrder.Remove(entEntity);
				ShuffleDown(num);
			}
			
			nMercsToBuy--;
			// Removes only the first matching entry from the per-unit list.
			unitsToBuy.Remove(entEntity);
			PlayerRecieptLbs[num].GetComponent<TextMesh>().text = "+ "+ReceiptSubTotals[num];
			theTotalLb.GetComponent<TextMesh>().text ="$"+Total();
			
			ShowPlayerUnits();
			SetupBuyButton();
		}
	}

	/// <summary>
	/// Copies each row from the row below it, starting at the given row, until the next row is past
	/// the end or hidden; that last row is zeroed and hidden. Example: with rows 0 to 2 shown and
	/// row 0 emptied, row 0 takes row 1, row 1 takes row 2, and row 2 is hidden.
	/// </summary>
	void ShuffleDown ( int indexToStartAt )
	{
		if ( indexToStartAt+1 >= PlayerRecieptLbs.Length || !PlayerRecieptLbs[indexToStartAt+1].gameObject.active )
		{
			ReceiptSubTotals[indexToStartAt] = 0;
			PlayerRecieptLbs[indexToStartAt].gameObject.active = false;
			return;
		}
		
		PlayerRecieptLbs[indexToStartAt].GetComponent<TextMesh>().text = PlayerRecieptLbs[indexToStartAt+1].GetComponent<TextMesh>().text;
		ReceiptSubTotals[indexToStartAt] = ReceiptSubTotals[indexToStartAt+1];
		ShuffleDown(indexToStartAt+1);
	}
}
