/*
 * Runs a paged in-game shop window: it downloads the item catalogue from the game server as JSON
 * and keeps the full list in a static array. It also keeps a filtered view in theMarketArray and
 * shows one page of that view across a fixed set of slot buttons. Category buttons refilter the
 * full list, the arrow handlers move the page start by one slot count, and each slot handler turns
 * its slot number into an index into the current page. Purchases go either to the in-app purchase
 * plugin or to in-game Aether spending, and a building purchase switches the world into build mode
 * and closes the window. A download coroutine and a timeout coroutine share bIsStoreDownloading
 * and stop each other by name, so both must be started with string names.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class FormMarket : MonoBehaviour
{
    /// <summary>
    /// These must match the server's "Type" field exactly, because BuyItemWithInGame switches on it
    /// and SortMarketByType filters on it with case-sensitive string equality.
    /// </summary>
    private const string sTypeCivilianBuilding = "Civilian"; //Used for sorting from DB by Building type
    private const string sTypeMilitaryBuilding = "Military"; //Used for sorting from DB by Building type
    private const string sTypeEconomy = "Resources"; //Used for sorting from DB by Building type

    //These are the PHP files for the possible queries of the Databse
    private const string sGetAllStore = "GetStore.php";	
    private const string sGetStoreEconomy = "GetStoreResources.php";
    private const string sGetCivilianBuildings = "GetStoreCivilianBuildings.php";
    private const string sGetMilitaryBuildings = "GetStoreMilitaryBuildings.php";

    /// <summary>
    /// Passed to GetStoreData as the request path; the shown code only ever sets it to
    /// sGetAllStore.
    /// </summary>
    private string sCurrentSort = sGetAllStore; //This is the default setting
    /// <summary>
    /// Set true when IEGetStoreData begins and cleared when it ends or when the timeout fires;
    /// StartTimeout reads it to avoid starting a second timer.
    /// </summary>
    private bool bIsStoreDownloading = false;

    /// <summary>
    /// SortMarketByType also treats any value outside the first three as All.
    /// </summary>
    public enum eMarketType
    {
        Economy,
        Civilian,
        Military,
        All
    }

    public TextMesh AetherTotalText;
    public TextMesh GoldTotalText;
    /// <summary>
    /// theMarketArray is the filtered view that paging and slot clicks index into.
    /// theAllMarketArray is static, so the parsed download survives closing and reopening the
    /// window. Sorting never modifies it, because Where and PutTogether both build new arrays.
    /// </summary>
    public MarketButtonData[] theMarketArray;
    public static MarketButtonData[] theAllMarketArray;

    public Transform[] theSlots;
    /// <summary>
    /// Parallel to theSlots: theButtons[k] is the UIButton on theSlots[k], filled once in Start.
    /// </summary>
    UIButton[] theButtons;
    /// <summary>
    /// Static, so the chosen filter is shared by all instances; OnEnable and the end of a download
    /// read it, and GuiClose resets it to All.
    /// </summary>
    public static eMarketType eCurrentMarketType = eMarketType.All;

    public Transform theLeftArrow;
    public Transform theRightArrow;
    public TextMesh theText;

    /// <summary>
    /// nPageNumber is 1-based. nCurrentStartPosition is the theMarketArray index shown in slot 0,
    /// and it only moves from 0 in steps of theSlots.Length, so it is always a whole multiple of
    /// the slot count.
    /// </summary>
    int nNumberofPage = 1;
    int nPageNumber = 1;
    int nCurrentStartPosition = 0;

    void Start()
    {
        Game.bLoadedStoreData = false;
        theButtons = new UIButton[theSlots.Length];
		
        for ( int i = 0; i < theSlots.Length; i ++)
        {
            theButtons[ i ] = theSlots[ i ].GetComponent<UIButton>();
            
        }
		
		// OnEnable returns early while this entry is null. That covers the OnEnable Unity issues
		// before Start and any enable after OnDestroy has cleared it.
		Gui.Forms[ 3 ] = transform;
		Gui.SetVisible( transform ,false );
		
		SaveManager.LoadEarnedAether();
    }
	
	void OnDestroy()
	{
		Gui.Forms[ 3 ] = null;
	}

	void OnEnable()
	{
		
			if(  Gui.Forms[ 3 ] == null ) 
			{
				return;
			} 

            // All refresh work waits until the runtime atlas has a UV array; before that, enabling
            // the window changes nothing.
            if ( RunTimeAtlas.GetUVArray() != null)
            {
                sCurrentSort = sGetAllStore;
                // The first opening downloads the data, and the list is filled in asynchronously
                // afterwards. Later openings re-sort from the cached list only for Civilian or
                // All; for Economy or Military the previous theMarketArray is kept as it is.
                if (Game.bLoadedStoreData == false)
                    GetStoreData(sCurrentSort);
                else if (eCurrentMarketType == eMarketType.Civilian && theAllMarketArray.Length > 0)
                    SortMarketByType(eMarketType.Civilian);
                else if (eCurrentMarketType == eMarketType.All && theAllMarketArray.Length > 0)
                    SortMarketByType(eMarketType.All);

                SaveManager.LoadEarnedAether();
                if (AetherTotalText != null && GoldTotalText != null)
                {
                    AetherTotalText.text = Economy.nAether.ToString();
                    GoldTotalText.text = Economy.nGold.ToString();
                }

                
                // Ceiling division: with 10 items and 8 slots, 10 / 8 = 1 and the remainder 2 adds
                // a page, giving "Page: 1 of 2". During a fresh download this uses whatever array
                // existed before; SortMarketByType recomputes it once the data arrives.
                nPageNumber = 1;
                if(theMarketArray != null)
                {
                    nNumberofPage = theMarketArray.Length / theSlots.Length;
                    if (theMarketArray.Length % theSlots.Length != 0)
                        nNumberofPage++;
                }
                theText.text = "Page: " + nPageNumber + " of " + nNumberofPage;
                nCurrentStartPosition = 0;
                // Page 1 has nothing to its left. The right arrow is left as the last sort or page
                // move set it.
                theLeftArrow.gameObject.active = false;
                CycleThoughButtons();
            }
	}

    void Update()
    {
        // Repainted every frame so that Aether and gold changes made elsewhere show while the
        // window is open.
        AetherTotalText.text = Economy.nAether.ToString();
        GoldTotalText.text = Economy.nGold.ToString();
    }

    void GuiClose()
    {
        Gui.SetVisible(transform, false);
        TaskManager.CompleteGuiTask(eEntity.Gui_Market);
        SaveManager.LoadEarnedAether();
        // The next OnEnable therefore takes its All branch and shows the full list again.
        eCurrentMarketType = eMarketType.All; //When you close the window, always default back to All Mode
    }

    void GuiStore() { }

    /// <summary>
    /// Each GuiCategoryN handler passes its zero-based slot index (N - 1), and MarketItemData adds
    /// the current page start to it.
    /// </summary>
    void GuiCategory1()
    {
        MarketItemData(0);
    }

    void GuiCategory2()
    {
        MarketItemData(1);
    }

    void GuiCategory3()
    {
        MarketItemData(2);
    }

    void GuiCategory4()
    {
        MarketItemData(3);
    }

    void GuiCategory5()
    {
        MarketItemData(4);
    }

    void GuiCategory6()
    {
        MarketItemData(5);
    }

    void GuiCategory7()
    {
        MarketItemData(6);
    }

    void GuiCategory8()
    {
        MarketItemData(7);
    }

    void Exchange()
    {
        TaskManager.CompleteGuiTask(eEntity.None);
        // Opens Gui.Forms[4] on top without hiding this window.
        Gui.SetVisible(Gui.Forms[4], true);
    }

    void ResourcesButton()
    {
        TaskManager.CompleteGuiTask(eEntity.Gui_Highlight);
        SortMarketByType(eMarketType.Economy);

    }

    void CivilianBuildingsButton()
    {
        TaskManager.CompleteGuiTask(eEntity.Gui_Highlight);
        SortMarketByType(eMarketType.Civilian);
    }
    void MilitaryBuildingButton()
    {
        TaskManager.CompleteGuiTask(eEntity.Gui_Highlight);
        SortMarketByType(eMarketType.Military);
    }
    

    void GuiLeft()
    {
       // Steps back one page only when not already on the first one; the buttons are redrawn
       // either way.
       if  (nCurrentStartPosition > 0)
       {
           nCurrentStartPosition -= theSlots.Length;
           nPageNumber--;
           theText.text = "Page: " + nPageNumber  + " of " + nNumberofPage;
           theRightArrow.gameObject.active = true;
           if (nPageNumber == 1)
               theLeftArrow.gameObject.active = false;
       }

       CycleThoughButtons();
    }

    void GuiRight()
    {
        // Advances only when the next page holds at least one item. With 10 items and 8 slots,
        // start 0 moves to 8 (page 2); then 8 + 8 < 10 fails, so the right arrow is hidden.
        if (nCurrentStartPosition + theSlots.Length < theMarketArray.Length)
        {
            nCurrentStartPosition += theSlots.Length;
            nPageNumber++;
            theText.text = "Page: " + nPageNumber + " of " + nNumberofPage;
            theLeftArrow.gameObject.active = true;
        }

        CycleThoughButtons();

        if (nCurrentStartPosition + theSlots.Length < theMarketArray.Length)
        {
            theRightArrow.gameObject.active = true;
        }
        else
        {
            theRightArrow.gameObject.active = false;
        }

    }
    private void ShowOffers()
    {
        if (Game.theTapJoyInstance != null)
        {
            // The user ID is set before the offers are shown, the same order used by the
            // Res_Aether purchase branch.
            Game.theTapJoyInstance.SetUserID(Game.nServerGameID.ToString());
            Game.theTapJoyInstance.ShowOffers();
           
        }
    }

    /// <summary>
    /// Redraws the current page in three passes. The first resets every slot to a placeholder
    /// picture, "0" price, hidden sale badge and the text "Empty". The second fills the slots that
    /// have an item from nCurrentStartPosition onward. The third deactivates every slot still
    /// labelled "Empty", including one whose item title is literally "Empty".
    /// </summary>
    private void CycleThoughButtons()
    {
        //Reset Market
        foreach (Transform theSlot in theSlots)
        {
            theSlot.gameObject.SetActiveRecursively ( true);
        }

        int nSlotNumber = 0;
        foreach (Transform theSlot in theSlots)
        {
            // Runs after every slot was reactivated above, so its active check passes; it only
            // clears the offer-wall decorations on the first slot.
            HideTapJoyIcons(theSlot, nSlotNumber);
            nSlotNumber++;
            Transform thepcPic = theSlot.transform.FindChild("pcPic").GetComponent<Transform>();
            if (null != thepcPic)
            {
                RunTimeAtlas.SetTexture(thepcPic, eTextureList.Gear); //Put bogus image here for non-selected slots
            }

            TextMesh thelbDollar = theSlot.transform.FindChild("lbDollar").GetComponent<TextMesh>();
            if (null != thelbDollar)
            {
                thelbDollar.text = "0";
            }

            Transform thesalePic = theSlot.transform.FindChild("salePic");
            if (null != thesalePic)
            {
                thesalePic.gameObject.active = false;
            }

            TextMesh thesalelb =theSlot.transform.FindChild("salelb").GetComponent<TextMesh>();
            if (null != thesalelb)
            {
                thesalelb.gameObject.active = false;
            }

            TextMesh thelbDescription = theSlot.transform.FindChild("lbDescription").GetComponent<TextMesh>();
            if (null != thelbDescription)
            {
                thelbDescription.text = "Empty";
                thelbDescription.transform.localPosition = new Vector3(0.9f, thelbDescription.transform.localPosition.y, thelbDescription.transform.localPosition.z);
                thelbDescription.anchor = TextAnchor.MiddleRight;
                thelbDescription.alignment = TextAlignment.Right;
            }

            
            	

        }

        // Because the start is a multiple of the slot count, i % theSlots.Length is the slot on
        // this page. With 8 slots on page 2, items 8 to 15 go to slots 0 to 7, and indexes past
        // the array end are skipped and stay "Empty".
        for (int i = nCurrentStartPosition; i < nCurrentStartPosition + theSlots.Length; i++)
        {
            if (i < theMarketArray.Length)
            {
                UIButton theCurrentButton = theButtons[i % theSlots.Length];

                // The offer-wall entry is recognised by its sItem marker and drawn by
                // TapjoyIconSetup instead of with a price and title.
                if ("TapjoyButton" != theMarketArray[i].sItem)
                {
                    Transform thepcPic = theCurrentButton.transform.FindChild("pcPic").GetComponent<Transform>();
                    if (null != thepcPic)
                    {
                        RunTimeAtlas.SetTexture(thepcPic, theMarketArray[i].theTexture);
                    }

                    TextMesh thelbDollar = theCurrentButton.transform.FindChild("lbDollar").GetComponent<TextMesh>();
                    // In-app items show a dollar price such as "$4.99"; all others show the cost
                    // as a currency amount, for example "250 Aether".
                    if (null != thelbDollar && theMarketArray[i].bIsIAPItem == true)
                    {
                        thelbDollar.text = "$" + theMarketArray[i].fCost;
                    }
                    else if (null != thelbDollar)
                    {
                        thelbDollar.text = theMarketArray[i].fCost.ToString() + " Aether";
                    }

                    Transform thesalePic = theCurrentButton.transform.FindChild("salePic");
                    if (null != thesalePic)
                    {
                        thesalePic.gameObject.active = theMarketArray[i].bFeatured;
                    }

                    TextMesh thesalelb = theCurrentButton.transform.FindChild("salelb").GetComponent<TextMesh>();
                    if (null != thesalelb && theMarketArray[i].bFeatured == true)
                        {
                            thesalelb.gameObject.active = true;
                            thesalelb.text = theMarketArray[i].sBonus;
                        }
                    else
                    {
                        thesalelb.gameObject.active = false;
                    }

                    TextMesh thelbDescription = theCurrentButton.transform.FindChild("lbDescription").GetComponent<TextMesh>();
                    if (null != thelbDescription)
                    {
                        thelbDescription.text = theMarketArray[i].sTitle;
                        thelbDescription.transform.localPosition = new Vector3(0.9f, thelbDescription.transform.localPosition.y, thelbDescription.transform.localPosition.z);
                        thelbDescription.anchor = TextAnchor.MiddleRight;
                        thelbDescription.alignment = TextAlignment.Right;
                    }
                }
                else
                {
                    TapjoyIconSetup(theCurrentButton, i);
                }
                

            }

        }

       foreach (Transform theSlot in theSlots)
        {
            
            TextMesh thelbDescription = theSlot.transform.FindChild("lbDescription").GetComponent<TextMesh>();
            if (null != thelbDescription)
            {
                if (thelbDescription.text == "Empty") {
                    theSlot.gameObject.SetActiveRecursively(false);
                   }
            }
        }


    }

    public void MarketItemData(int nSlotNumber)
    {
        // Converts the clicked slot to an array index. On page 2 with 8 slots the start is 8, so
        // GuiCategory3 (slot 2) selects item 10. Any index past the end only logs.
        int nPositionInArrayToUse = nCurrentStartPosition + nSlotNumber;

        if (nPositionInArrayToUse < theMarketArray.Length)
        {
           if (theMarketArray[ nPositionInArrayToUse ].bIsIAPItem == true)
           {
                // An in-app item is bought through the plugin only when the plugin exists and, for
                // an energy item, energy is below the maximum. A full-energy item shows the popup
                // instead, and with no plugin nothing is bought.
                if (Game.theIAPPlugin != null && CheckEnergyLevel( theMarketArray[ nPositionInArrayToUse ]))
                {
                    Game.theIAPPlugin.PurchaseAetherAmount(theMarketArray[nPositionInArrayToUse].sIAPString,theMarketArray[nPositionInArrayToUse].nItemAmount);
                    Game.ListenForPurchaseServerResponse();
                    Debug.Log(theMarketArray[nPositionInArrayToUse].Tier);
                }
                else if (Game.theIAPPlugin != null && !CheckEnergyLevel(theMarketArray[nPositionInArrayToUse]))
                    EnergyIsFull();
			
                Debug.Log("This slot number is " + nPositionInArrayToUse + " and is a IAP purchase");
            }
            else
            {
                BuyItemWithInGame(theMarketArray[nPositionInArrayToUse]);
                Debug.Log("This slot number is " + nPositionInArrayToUse + " and is a non-IAP purchase");
            }
        }
        else
        {
            Debug.Log("This slot number is " + nPositionInArrayToUse + " and is empty");
        }
    }

    /// <summary>
    /// Dispatches on the server's Type string. Resources items are paid for here, Civilian and
    /// Military items start building placement without charging here, and any other type does
    /// nothing.
    /// </summary>
    private void BuyItemWithInGame(MarketButtonData theItem)
    {
        switch (theItem.sType)
        {
            case (sTypeEconomy):
                // The cost is truncated to an int before it is compared with the Aether balance,
                // so a cost of 120 needs at least 120 Aether; otherwise the shortage is reported.
                if ((int)theItem.fCost <= Economy.nAether)
                    CanBuyEconomyItem(theItem);
                else
                    Economy.NotEnoughResources((int)theItem.fCost, eEntity.Res_Aether, false);
                break;
            case (sTypeCivilianBuilding) :
            case (sTypeMilitaryBuilding):
                SetupEntityToPlace(theItem.eEntity);
                break;
             default:
                break;
        }
    }

    void GetStoreData(string sPHPSort)
    {
        // The timer is started first, while bIsStoreDownloading is still false, because the
        // download coroutine sets that flag as soon as it runs.
        StartTimeout();
        StartCoroutine("IEGetStoreData", sPHPSort);

    }

    System.Collections.IEnumerator IEGetStoreData( string sPHPSort)
    {
        bIsStoreDownloading = true;
        // Resets to page 1 and redraws with the old array so the page shows from the start while
        // the request is in flight.
        nCurrentStartPosition = 0;
        nPageNumber = 1;
        theText.text = "Page: " + nPageNumber;
        CycleThoughButtons();
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            ShowThinkingScreen("Retrieving Store Items...");
            WWW theWWWStoreData;
            
            theWWWStoreData = new WWW(Game.sServerURL +  sPHPSort);

            yield return theWWWStoreData;

            // The fixed half-second pause runs even on success, so the thinking screen stays up at
            // least that long.
            yield return new WaitForSeconds(0.5f); //Throwing a wait for the case person has poor connection, we don't bitch at them with an error...

            if (theWWWStoreData.error == null)	//If no error, throw answer into data we'll read from the database
            { 

                // The response must decode to a JSON array of objects. Each record needs every key
                // read below, and Amount, Cost, IAP and Featured must hold numeric text; otherwise
                // parsing throws. A non-array response leaves the old arrays and the loaded flag
                // unchanged.
                object theObject = MiniJSON.JsonDecode(theWWWStoreData.text);

                //Array is read in a hashtable format, so each object has a name and a value appended...

                if (theObject != null && theObject.GetType() == typeof(System.Collections.ArrayList))
                {
                    ArrayList theAlist = (ArrayList)theObject;
                    theMarketArray = new MarketButtonData[theAlist.Count];
                    for (int i = 0; i < theMarketArray.Length; i++)
                    {
                        theMarketArray[i] = new MarketButtonData();
                    }
                    for (int i = 0; i < theAlist.Count; i++)
                    {
                        Hashtable result = (Hashtable)theAlist[i];
                        theMarketArray[i].sTitle = result["Title"].ToString();
                        theMarketArray[i].nItemAmount = int.Parse(result["Amount"].ToString());
                        theMarketArray[i].fCost = float.Parse(result["Cost"].ToString());
                        theMarketArray[i].eEntity = ReturnEntityType(result["Item"].ToString());
                        theMarketArray[i].theTexture = ReturnTextureType(result["Texture"].ToString());
                        // IAP and Featured arrive as integers: "1" gives true, "0" gives false,
                        // and any other nonzero value also gives true.
                        theMarketArray[i].bIsIAPItem = System.Convert.ToBoolean(int.Parse(result["IAP"].ToString()));
                        theMarketArray[i].sIAPString = result["IAPString"].ToString();
                        theMarketArray[i].bFeatured = System.Convert.ToBoolean(int.Parse(result["Featured"].ToString()));
                        theMarketArray[i].sType = result["Type"].ToString();
                        theMarketArray[i].sBonus = result["Bonus"].ToString();
                    }

                    // The raw list becomes the shared cache, and the current filter is applied to
                    // it before the loaded flag is set, so later OnEnable calls sort from the
                    // cache instead of downloading again.
                    theAllMarketArray = theMarketArray;
                    SortMarketByType(eCurrentMarketType);
                    Game.bLoadedStoreData = true;
                    
                }

                if (RunTimeAtlas.GetUVArray() != null)
                    CycleThoughButtons();
                
                HideThinkingScreen();
            }
            else
            {
                ShowThinkingScreen("Server Error.");
                yield return new WaitForSeconds(1.75f);
                HideThinkingScreen();
            }

        }
        else
        {
            ShowThinkingScreen("Cannot Retrieve Store Items.");
            yield return new WaitForSeconds(1.75f);
            HideThinkingScreen();
        }

        // Ends the timeout watcher. This also runs after the error messages' 1.75-second waits.
        StopCoroutine("IEStartTimeout");
        bIsStoreDownloading = false;
    }

    /// <summary>
    /// Only one timeout watcher is started per download, so a second request while one is running
    /// adds no extra timer; a finished download stops its watcher.
    /// </summary>
    void StartTimeout()
    {
        if(bIsStoreDownloading == false)
            StartCoroutine("IEStartTimeout");
    }

    System.Collections.IEnumerator IEStartTimeout()
    {
        // If the download is still flagged after 10 seconds, it is stopped by name and a timed-out
        // message is shown for 1.75 seconds.
        yield return new WaitForSeconds(10.0f);

        if (bIsStoreDownloading == true)
        {
            StopCoroutine("IEGetStoreData");
            ShowThinkingScreen("Timed Out.");
            yield return new WaitForSeconds(1.75f);
            HideThinkingScreen();
            Debug.Log("poop");
        }

        // Cleared in both outcomes, so the next StartTimeout can start a new watcher.
        bIsStoreDownloading = false;

    }

    eTextureList ReturnTextureType(string sTextureName)
    {
        // Unknown texture names fall back to eTextureList.Gear, the same picture used for empty
        // slots.
        if (RunTimeAtlas.DictionaryTextureNames.ContainsKey(sTextureName))
            return RunTimeAtlas.DictionaryTextureNames[sTextureName];
        return eTextureList.Gear;
    }

    eEntity ReturnEntityType( string sItemName)
    {
        // Unknown item names map to eEntity.None, and that value is still passed on to building
        // placement.
        if (Entity.DictionaryNames.ContainsKey(sItemName))
            return Entity.DictionaryNames[sItemName];
        return eEntity.None;
    }

    void SetupEntityToPlace(eEntity inEntity)
    {
        // Does nothing unless Economy.BuildAllowed approves the entity. The listed buildings
        // produce a post such as "Built Capitol I" for Bld_CapitolI.
        if (Economy.BuildAllowed(inEntity, true))
        {
			if( "None" != CheckBuildType(inEntity))
			{
				string myPost = string.Empty;
				myPost = "Built " + CheckBuildType(inEntity);
				OptionsManager.PostGaslightFBPost(myPost);
			}
			
            // An object being moved is snapped to the grid at the last ray hit and deselected
            // before the mode switches to Build.
            if (WorldNavControls.theOp == eOperation.Move)
            {
                // If we were moving something, snap to grid.
                GridMaster.MoveOrBuildSnap(WorldNavControls.pRH.point);
                GridMaster.bHaveUnitSelected = false;
                WorldNavControls.bTimeToSnap = false;
            }
            WorldNavControls.theOp = eOperation.Build;
            Game.eEntityToPlace = inEntity;
            // Closing also resets the market filter to All and completes the market GUI task.
            GuiClose();
            if(null!= Game.theTapJoyInstance)
            {
                if(eEntity.Bld_InstituteI == inEntity)
                    Game.theTapJoyInstance.ActionComplete("YOUR_TAPJOY_ACTION_ID");
            }
        }
    }

    void CanBuyEconomyItem(MarketButtonData theItem)
    {
        switch (theItem.eEntity)
        {
            case  eEntity.Res_Energy:
                // Energy needs enough Aether and energy below the maximum, and it is clamped
                // afterwards. With a maximum of 20, energy 18 and an item amount of 5, energy
                // becomes 23 and then 20. With enough Aether but full energy, the popup is shown
                // instead.
                if (((int)(Economy.nAether - theItem.fCost) > -1) && Economy.nEnergy < Economy.GetMaxEnergy(ref Game.mLevelingData))
                {
                    Economy.nAether -= (int)theItem.fCost;
                    Economy.nEnergy += theItem.nItemAmount;
                    if (Economy.nEnergy > Economy.GetMaxEnergy(ref Game.mLevelingData))
                    {
                        Economy.nEnergy = Economy.GetMaxEnergy(ref Game.mLevelingData);
                    }
                }
                else if  ((int)(Economy.nAether - theItem.fCost) > -1)
                {
                    EnergyIsFull();
                }
                break;
            case eEntity.Res_Gold:
                if ((int)(Economy.nAether - theItem.fCost) > -1)
                {
                    Economy.nAether -= (int)theItem.fCost;
                    Economy.nGold += theItem.nItemAmount;
                }
                break;
            case eEntity.Res_Population:
                if ((int)(Economy.nAether - theItem.fCost) > -1)
                {
                    Economy.nAether -= (int)theItem.fCost;
                    Economy.nPopulation += theItem.nItemAmount;
                }
                break;
            case eEntity.Res_XP:
                if ((int)(Economy.nAether - theItem.fCost) > -1)
                {
                    Economy.nAether -= (int)theItem.fCost;
                    Leveling.IncrementLevelExperience(ref Game.mLevelingData, theItem.nItemAmount);
                }
                break;
            // The Aether entry charges nothing and only opens the offer wall when the instance
            // exists.
            case eEntity.Res_Aether:
                //Show Tapjoy Offerwall here
                if (Game.theTapJoyInstance != null)
                {
                    Game.theTapJoyInstance.SetUserID(Game.nServerGameID.ToString());
                    Debug.Log("Showing Offer Wall");
                    Game.theTapJoyInstance.ShowOffers();
                }
                break;
             default:
                break;
        }
    }

    /// <summary>
    /// Maps only these buildings to display names; every other entity gives "None", which
    /// SetupEntityToPlace treats as "post nothing".
    /// </summary>
    private string CheckBuildType(eEntity theEntity)
    {
        switch (theEntity)
        {
            case (eEntity.Bld_InstituteI) :
                return "Institute I";
            case (eEntity.Bld_InstituteII):
                return "Institute II";
            case (eEntity.Bld_InstituteIII):
                return "Institute III";
            case (eEntity.Bld_InstituteIV):
                return "Institute IV";
            case (eEntity.Bld_InstituteV):
                return "Institute V";
            case (eEntity.Bld_CapitolI) :
                return "Capitol I";
            case (eEntity.Bld_Archives):
                return "Archives";
            default :
                return "None";
        }
    }

    void GuiHideForm()
    {
        Gui.SetVisible(transform, false);
    }

    void HideThinkingScreen()
    {
        Gui.SetVisible(Gui.Forms[33], false);
    }

    void ShowThinkingScreen(string sMessage)
    {
        TaskManager.CompleteGuiTask(eEntity.None);
        // The static message is set before the form is made visible so that it shows the new text.
        FormThinking.sMessage = sMessage;
        Gui.SetVisible(Gui.Forms[33], true);
       
    }

    private bool CheckEnergyLevel(MarketButtonData theItem)
    {
        // Non-energy items always pass. Energy items pass only below the maximum that GetMaxEnergy
        // computes from the current leveling data.
        if (theItem.eEntity != eEntity.Res_Energy)
            return true;
        else
        {
            if (Economy.nEnergy < Economy.GetMaxEnergy(ref Game.mLevelingData))
                return true;
            else
                return false;
               
        }
    }

    /// <summary>
    /// Uses no instance state, so it works without a market instance. It hides Gui.Forms[17] and
    /// shows a centred one-button popup whose "Okay" handler is GridMaster.DoNothing.
    /// </summary>
    public static void EnergyIsFull()
    {
        Gui.SetVisible(Gui.Forms[17], false);
        TaskNode[] theTasks = new TaskNode[1];
        theTasks[0] = new TaskNode();
        theTasks[0].sString = "Okay";
        theTasks[0].sPic = eTextureList.Energy;

        List<Gui.TaskEvent> theEvents = new List<Gui.TaskEvent>();
        theEvents.Add(new Gui.TaskEvent(GridMaster.DoNothing));
        Gui.ShowContextualPopup(new Vector2(Screen.width / 2, Screen.height / 2), theTasks, theEvents.ToArray(), "You have full energy. \n No need to replenish.");
        Sound.PlaySound(Sound.eSoundID.eAetherPickup);
    }

    void SortMarketByType(eMarketType eType)
    {
        // Resets to page 1 and redraws the previous array before filtering. theAllMarketArray must
        // already be loaded, because it is copied into a list below.
        nCurrentStartPosition = 0;
        nPageNumber = 1;
        theLeftArrow.gameObject.active = false;
        theText.text = "Page: " + nPageNumber;
        CycleThoughButtons();

        List<MarketButtonData> theFilteredResults = new List<MarketButtonData>(theAllMarketArray);
        switch (eType )
        {
            case (eMarketType.Economy):
                
                theMarketArray = theFilteredResults.Where(linqIsTheBest => linqIsTheBest.sType == sTypeEconomy).ToArray();
                // The Economy and All views get the offer-wall entry prepended at index 0, so it
                // lands in slot 0 of page 1. Civilian and Military views do not include it.
                PutTogether(ref theMarketArray, CreateTapjoyMarketButton(), theMarketArray);
                break;
            case (eMarketType.Civilian):

                theMarketArray = theFilteredResults.Where(linqIsTheBest => linqIsTheBest.sType == sTypeCivilianBuilding).ToArray();
                break;
            case (eMarketType.Military):
                theMarketArray = theFilteredResults.Where(linqIsTheBest => linqIsTheBest.sType == sTypeMilitaryBuilding).ToArray();
                break;
            case ( eMarketType.All )  :
                default:
                    PutTogether(ref theMarketArray, CreateTapjoyMarketButton(), theAllMarketArray);
                    break;
        }
        // The right arrow shows only when more items exist than fit on one page. For example, 3
        // resource records plus the prepended entry are 4 items, which fill one page of 8 slots.
        if (theMarketArray.Length <= theSlots.Length)
            theRightArrow.gameObject.active = false;
        else
            theRightArrow.gameObject.active = true;
        nNumberofPage = theMarketArray.Length / theSlots.Length;
        if (theMarketArray.Length % theSlots.Length != 0)
            nNumberofPage++;
        theText.text = "Page: " + nPageNumber + " of " + nNumberofPage;
        CycleThoughButtons();
    }
//Hardcoding Tapjoy Button into Market List, since it won't be stored in Database
    private MarketButtonData[] CreateTapjoyMarketButton()
    {
        // The -1 amount and cost are never displayed, because CycleThoughButtons draws this entry
        // through TapjoyIconSetup. When it is clicked it is not in-app, its type is Resources, and
        // -1 passes the Aether check, so CanBuyEconomyItem reaches the Res_Aether case and charges
        // nothing.
        MarketButtonData[] TempMarketArray = new MarketButtonData[1];
        TempMarketArray[0] = new MarketButtonData();

        TempMarketArray[0].sTitle = "Aether";
        TempMarketArray[0].nItemAmount = -1;
        TempMarketArray[0].fCost = -1;
        TempMarketArray[0].Tier = PurchaseTiers.None;
        TempMarketArray[0].theTexture = eTextureList.MultiAether;
        TempMarketArray[0].eEntity = eEntity.Res_Aether;
        TempMarketArray[0].sItem = "TapjoyButton";
        TempMarketArray[0].sTexture = "Texture";
        TempMarketArray[0].bIsIAPItem = false;
        TempMarketArray[0].sIAPString = string.Empty;
        TempMarketArray[0].bFeatured = false;
        TempMarketArray[0].sType = sTypeEconomy;
        TempMarketArray[0].sBonus = string.Empty;
        return TempMarketArray;
    }

    private void PutTogether(ref MarketButtonData[] theCombinedArray, MarketButtonData[] theArray1, MarketButtonData[] theArray2)
    {
        // If either input is null, the ref target keeps its old array. In the Economy case
        // theArray2 is the current theMarketArray, which is copied into the new array before the
        // reference is replaced.
        if (theArray1 != null && theArray2 != null)
        {
            int sizeofCombinedArray = theArray1.Length + theArray2.Length;
            theCombinedArray = new MarketButtonData[sizeofCombinedArray];
            theArray1.CopyTo(theCombinedArray,0);
            theArray2.CopyTo(theCombinedArray, theArray1.Length);
        }

    }

    private void TapjoyIconSetup(UIButton theButton, int i)
    {
        // Only array index 0 gets the decorations, and the entry sits there only after
        // SortMarketByType has prepended it.
        if (i == 0)
        {
            Transform thepcPurpleFrame = theButton.transform.FindChild("pcPurpleFrame").GetComponent<Transform>();
            if (null != thepcPurpleFrame)
            {
                thepcPurpleFrame.gameObject.active = true;
            }

            Transform thesaleTJ = theButton.transform.FindChild("saleTJ").GetComponent<Transform>();
            if (null != thesaleTJ)
            {
                thesaleTJ.gameObject.active = true;
            }

            Transform thepcPic = theButton.transform.FindChild("pcPic").GetComponent<Transform>();
            if (null != thepcPic)
            {
                RunTimeAtlas.SetTexture(thepcPic, eTextureList.MultiAether);
            }

            TextMesh thelbDollar = theButton.transform.FindChild("lbDollar").GetComponent<TextMesh>();
            if (null != thelbDollar)
            {
                thelbDollar.text = "Free Aether!!";
            }

            TextMesh thelbDescription = theButton.transform.FindChild("lbDescription").GetComponent<TextMesh>();
            if (null != thelbDescription)
            {
                thelbDescription.text = "Free!!";
                // Centres the label at x 0, unlike the right-aligned 0.9 used for items; the next
                // CycleThoughButtons resets it to right alignment.
                thelbDescription.transform.localPosition = new Vector3(0.0f, thelbDescription.transform.localPosition.y, thelbDescription.transform.localPosition.z);
                thelbDescription.anchor = TextAnchor.MiddleCenter;
                thelbDescription.alignment = TextAlignment.Center;
            }
        }
    }

    private void HideTapJoyIcons(Transform theButton, int nIndex)
    {
        // Only acts on the first slot, and only while it is active, removing the frame and badge
        // that TapjoyIconSetup turns on.
        if (null != theButton && theButton.gameObject.active == true && nIndex == 0)
        {
            Transform thepcPurpleFrame = theButton.FindChild("pcPurpleFrame").GetComponent<Transform>();
            if (null != thepcPurpleFrame)
            {
                thepcPurpleFrame.gameObject.active = false;
            }

            Transform thesaleTJ = theButton.FindChild("saleTJ").GetComponent<Transform>();
            if (null != thesaleTJ)
            {
                thesaleTJ.gameObject.active = false;
            }
        }
    
    }
}
