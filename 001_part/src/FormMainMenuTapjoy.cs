using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable so each purchase tier's button, cost, amount and title can be set in the inspector.
/// </summary>
[Serializable]
public class AEtherButtonData
{
    public UIButton theButton;
    public int nTapJoyCost;
    public int nAEtherAmount;
    public string sTitle = "ButtonName";
}

public class FormMainMenuTapjoy : MonoBehaviour 
{
    public AEtherButtonData[] AEtherButtons;
    public UIButton ShowOffersButton;
    public TextMesh TextAEther;
    public TextMesh TextTapjoy;

    /// <summary>
    /// Tier of the pending purchase. ReEnableButtons credits the AEther amount of this entry.
    /// </summary>
    private int nCurrentAEtherIndex;

	// Use this for initialization
	void Start() 
    {
        Gui.Forms[30] = this.transform;
        Gui.SetVisible(Gui.Forms[30], false);

        // Both labels are drawn black.
        this.TextAEther.renderer.material.color = Color.black;
        this.TextTapjoy.renderer.material.color = Color.black;
	}

    void OnEnable()
    {
        // Each time the form is shown, button states and labels are refreshed from current points.
        // Without a Tapjoy instance nothing changes.
        this.ReEnableAfterUpdatedPointCheck("From Main Menu");
    }

    /// <summary>
    /// Every Buy method subscribes first, disables the buttons, records its tier and then spends.
    /// The handler and index must be set before SpendTapPoints, because the callback reads them.
    /// Disabling the buttons stops a second purchase, and a second subscription, while one is
    /// pending. Buy1 through Buy2000 use slots 0–7, so AEtherButtons needs at least 8 entries.
    /// </summary>
    void Buy1()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 0;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[0].nTapJoyCost);
        }
    }

    void Buy10()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 1;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[1].nTapJoyCost);
        }
    }

    void Buy24()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 2;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[2].nTapJoyCost);
        }
    }

    void Buy70()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 3;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[3].nTapJoyCost);
        }
    }

    void Buy150()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 4;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[4].nTapJoyCost);
        }
    }

    void Buy320()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 5;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[5].nTapJoyCost);
        }
    }

    void Buy900()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 6;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[6].nTapJoyCost);
        }
    }

    void Buy2000()
    {
        if ( Game.theTapJoyInstance != null ) {
            // Setup new callback so can update when points updated in Tapjoy
            TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

            // So can re-enable buttons quickly upon return. Then do blocking call to update points.
            this.DisableAllAetherButtons();

            this.nCurrentAEtherIndex = 7;
            Game.theTapJoyInstance.SpendTapPoints(this.AEtherButtons[7].nTapJoyCost);
        }
    }

    void ShowOffers()
    {
        if ( Game.theTapJoyInstance != null ) {
            Game.theTapJoyInstance.ShowOffers();
        }
    }

    private void GuiBttnDwn()
    {
        Sound.PlaySound(Sound.eSoundID.eAccept);
    }

    public void ReEnableButtons(string sServerMessage)
    {
        // Adds the amount of the tier recorded by the last Buy call.
        Economy.nAether += AEtherButtons[nCurrentAEtherIndex].nAEtherAmount;

        // Unddate the event handler so only do the below payment process once
        TapJoyPlugInManager.evnt_CheckTapPoints -= new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableButtons);

        // The blocking call
        TapJoyPlugInManager.evnt_CheckTapPoints += new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableAfterUpdatedPointCheck);
        // The handler is swapped before points are requested, so the refreshed total reaches
        // ReEnableAfterUpdatedPointCheck and this credit runs only once.
        Game.theTapJoyInstance.GetTapPoints();
    }

    public void ReEnableAfterUpdatedPointCheck(string sServerMessage)
    {
        if ( Game.theTapJoyInstance != null ) {

            // A button is enabled only when current points cover its cost. With 30 points, tiers
            // costing 30 or less are enabled.
            foreach ( AEtherButtonData btnData in this.AEtherButtons ) {
                if ( btnData.nTapJoyCost <= Game.theTapJoyInstance.GetCurrentPoints() ) {
                    btnData.theButton.SetState(UIButton.eState.Normal);
                } else {
                    btnData.theButton.SetState(UIButton.eState.Disabled);
                }
            }
            
            // Unsubscribes itself so it runs once per point check.
            TapJoyPlugInManager.evnt_CheckTapPoints -= new TapJoyPlugInManager.CheckPointsEventHandler(ReEnableAfterUpdatedPointCheck);

            Debug.Log("AEther amount is: " + Economy.nAether + " Tapjoy point amount is: " + Game.theTapJoyInstance.GetCurrentPoints());

            this.TextTapjoy.text = "Tapjoy: " + Game.theTapJoyInstance.GetCurrentPoints();
            this.TextAEther.text = "AEther: " + Economy.nAether;
        }
    }

    public void DisableAllAetherButtons()
    {
        foreach ( AEtherButtonData btnData in this.AEtherButtons ) {
            btnData.theButton.SetState(UIButton.eState.Disabled);
        }

        // If we have no TJ servers to talk to
        if ( Application.platform == RuntimePlatform.WindowsEditor ||
             Application.platform == RuntimePlatform.OSXEditor ) {
            Debug.LogWarning("In editor cannot communicate with Tapjoy's servers.  Simulating purchase.");
            StartCoroutine(this.EditorPurchase());
        }
    }

    public IEnumerator EditorPurchase()
    {
        //point deduction will always occur even if the purchase event fails on TapJoy servers
        yield return new WaitForSeconds(1.5f);

        //force event change to the success without the need for server ping
        this.ReEnableButtons("Success");
        // Called directly because the editor run gets no point-check event to trigger it.
        this.ReEnableAfterUpdatedPointCheck("Success");
    }
}
