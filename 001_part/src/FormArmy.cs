/*
 * Drives the army screen, which lists unpaid and paid units grouped by entity type. It registers
 * itself as Gui.Forms[2] and hides at start, and each time it is enabled it rebuilds gold text,
 * both icon rows and button states. Paying moves one entity from Game.mUnpaidArmy to
 * Game.mPaidArmy, takes its cost from Economy.nGold and rebuilds both rows. The battle, explore
 * and conquest handlers hide the form, complete the Gui_Army task and show another entry of
 * Gui.Forms.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormArmy : MonoBehaviour
{
    public Transform[] UnpaidIcons;
    public Transform[] PaidIcons;

    public Transform BnPayAll;
    public Transform BnExplore;
    public Transform BnBattle;

    public Transform AllPaid;
    public Transform UnpaidLeft;
    public Transform UnpaidRight;

    public TextMesh GoldText;
    public TextMesh PayAllText;

    /// <summary>
    /// Number of unpaid groups scrolled past, in a row that shows three groups at a time.
    /// </summary>
    int nUnpaidOffset = 0;
    /// <summary>
    /// Groups as last built by UnitTaskGroup.GroupEntities. UpdateButtonStates and the pay handlers
    /// read these lists, so the Setup methods must run first.
    /// </summary>
    List<UnitTaskGroup> mPaidGroups = new List<UnitTaskGroup>();
    List<UnitTaskGroup> mUnpaidGroups = new List<UnitTaskGroup>();

    void Start()
    {
        Gui.Forms[2] = transform;
        Gui.SetVisible(transform, false);
    }

    void OnDestroy()
    {
        Gui.Forms[2] = null;
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so the first enable returns here before the form has
        // registered itself.
        if (Gui.Forms[2] == null) return;
        SetupUnpaidIcons();
        SetupPaidIcons();
        UpdateButtonStates();
    }

    void SetupUnpaidIcons()
    {
        GoldText.text = Economy.nGold.ToString();
        PayAllText.text = (Game.mUnpaidArmy.Count == 0) ? string.Empty :
            "(" + GetCostToPayAll().ToString() + " Gold)";
        AllPaid.gameObject.active = (Game.mUnpaidArmy.Count == 0);

        UnitTaskGroup.GroupEntities(Game.mUnpaidArmy, ref mUnpaidGroups);
        // Clamps the scroll so the last three groups fill the row. With 4 groups and an offset of
        // 3, the offset becomes max(1, 0) = 1, and with 3 or fewer groups it becomes 0.
        if (nUnpaidOffset > mUnpaidGroups.Count - 3)
            nUnpaidOffset = Mathf.Max(mUnpaidGroups.Count - 3, 0);
        for (int i = 0; i < UnpaidIcons.Length; i++)
            if (i < mUnpaidGroups.Count)
                SetupIcon(UnpaidIcons[i], mUnpaidGroups[i + nUnpaidOffset]);
            else
                Gui.SetVisible(UnpaidIcons[i], false);

        // Arrows show only at a scrollable edge. With 5 groups and an offset of 2, left is shown
        // and right is hidden, because 2 < 2 is false.
        UnpaidLeft.gameObject.active = Game.mUnpaidArmy.Count > 3 && nUnpaidOffset > 0;
        UnpaidRight.gameObject.active = Game.mUnpaidArmy.Count > 3 && 
            nUnpaidOffset < mUnpaidGroups.Count - 3;
    }

    void SetupPaidIcons()
    {
        UnitTaskGroup.GroupEntities(Game.mPaidArmy, ref mPaidGroups);
        // The paid row does not scroll, so only the first PaidIcons.Length groups appear.
        for (int i = 0; i < PaidIcons.Length; i++)
            if (i < mPaidGroups.Count)
            {
                Gui.SetVisible(PaidIcons[i], true);
                SetupIcon(PaidIcons[i], mPaidGroups[i]);
            }
            else
                Gui.SetVisible(PaidIcons[i], false);
    }

    void UpdateButtonStates()
    {
        // Pay All greys out when nothing is unpaid, and Explore and Battle grey out when nothing
        // is paid.
        BnPayAll.SendMessage("SetState",
            mUnpaidGroups.Count > 0 ? UIButton.eState.Normal : UIButton.eState.Grey);
        BnExplore.SendMessage("SetState",
            mPaidGroups.Count > 0 ? UIButton.eState.Normal : UIButton.eState.Grey);
        BnBattle.SendMessage("SetState", 
            mPaidGroups.Count > 0 ? UIButton.eState.Normal : UIButton.eState.Grey);
    }

    void SetupIcon(Transform inRoot, UnitTaskGroup inUnitGroup)
    {
        eTextureList eTexList;
        // Leaves the picture unchanged when the entity type has no icon entry.
        if (Entity.DictionaryIcons.TryGetValue(inUnitGroup.eEntity, out eTexList))
            RunTimeAtlas.SetTexture(inRoot.FindChild("pcPic"), eTexList);
        SetupUnitStats(inRoot, inUnitGroup);

        Transform trCost = inRoot.FindChild("lbCost");
        // The cost label is optional per icon and shows the price of one unit, not of the whole
        // group.
        if (trCost) trCost.GetComponent<TextMesh>().text =
            GetCostToPayEntity(inUnitGroup.eEntity).ToString();
    }

    void SetupUnitStats(Transform inRoot, UnitTaskGroup inUnitGroup)
    {
        inRoot.FindChild("lbUnits").GetComponent<TextMesh>().text =
            "x" + inUnitGroup.nCount.ToString();
    }

    bool DoPayUnit(int inUnpaidIndex)
    {
        // Pays for a single entity of the group. With 40 gold, one Longrifles costs 35 and leaves
        // 5, and the call returns false without changes when gold is short.
        eEntity eEnt = mUnpaidGroups[inUnpaidIndex].eEntity;
        int nCost = GetCostToPayEntity(eEnt);
        if (Economy.nGold >= nCost)
        {
            Economy.nGold -= nCost;
            // Remove takes the first matching entity, so the group shrinks by one.
            Game.mUnpaidArmy.Remove(eEnt);
            Game.mPaidArmy.Add(eEnt);
            SetupUnpaidIcons();
            SetupPaidIcons();
            return true;
        }
        return false;
    }

    int GetCostToPayAll()
    {
        int nSum = 0;
        // Sums per entity, so two Unit_RebelSquad plus one Unit_Goliath cost 10 + 10 + 140 = 160.
        for (int i = 0; i < Game.mUnpaidArmy.Count; i++)
            nSum += GetCostToPayEntity(Game.mUnpaidArmy[i]);
        return nSum;
    }

    int GetCostToPayEntity(eEntity inEntity)
    {
        switch (inEntity)
        {
            case eEntity.Unit_RebelSquad:   return 10;
            case eEntity.Unit_Longrifles:   return 35;
            case eEntity.Unit_RockHound:    return 35;
            case eEntity.Unit_Engineer:     return 50;
            case eEntity.Unit_HotJohnny:    return 50;
            case eEntity.Unit_SteamTank:    return 70;
            case eEntity.Unit_TunnelRat:    return 70;
            case eEntity.Unit_Gunship:      return 90;
            case eEntity.Unit_Bombardiers:  return 90;
            case eEntity.Unit_IronVanguard: return 140;
            case eEntity.Unit_Goliath:      return 140;
            case eEntity.Unit_Phantoms:      return 120;
            case eEntity.Unit_CSAPirates:    return 130;
            // Any entity type not listed costs 20.
            default:                        return 20;
        }
    }

    void GuiClose()
    {
        Gui.SetVisible(transform, false);
        TaskManager.CompleteGuiTask(eEntity.Gui_Army);
    }

    void GuiUnpaidLeft()
    {
        // SetupUnpaidIcons applies the clamp and refreshes the arrows.
        nUnpaidOffset--;
        SetupUnpaidIcons();
    }

    void GuiUnpaidRight()
    {
        nUnpaidOffset++;
        SetupUnpaidIcons();
    }

    void GuiUnpaid()
    {
        int nUnpaidIndex = -1;
        // Finds the unpaid icon that is the parent of the focused control and adds the scroll
        // offset to turn that slot into a group index.
        for (int i = 0; i < UnpaidIcons.Length; i++)
            if (Gui.FocusControl.parent == UnpaidIcons[i])
            {
                nUnpaidIndex = i + nUnpaidOffset;
                break;
            }
        if (nUnpaidIndex < mUnpaidGroups.Count)
            DoPayUnit(nUnpaidIndex);
        UpdateButtonStates();
    }

    void GuiPayAll()
    {
        // Repeatedly pays group 0 as DoPayUnit rebuilds the list. It stops when the list empties
        // or at the first unaffordable payment, even if a later group would be affordable.
        for (bool bSuccess = true; bSuccess && 0 < mUnpaidGroups.Count;
            bSuccess = DoPayUnit(0)) ;
        UpdateButtonStates();
    }

    void GuiBattle()
    {
        int nCleared = 0;
        for (int i = 0; i < Unlocks.eConquestBattles.Length; i++)
            if (Unlocks.eConquestBattles[i] != 0) nCleared++;

        // Difficulty follows the share of nonzero conquest entries: 4 of 12 is 0.333, so Medium,
        // and 8 of 12 is 0.667, so Hard. An empty array gives NaN, which fails both tests and
        // picks Easy.
        float fProportion = (float)nCleared / (float)Unlocks.eConquestBattles.Length;
        List<eEntity> mBattle;
        if (0.66f <= fProportion)
            mBattle = FormBattle.GetRandomBattleEntities(FormBattle.eBattleDifficulty.Hard);
        else if (0.33f <= fProportion)
            mBattle = FormBattle.GetRandomBattleEntities(FormBattle.eBattleDifficulty.Medium);
        else mBattle = FormBattle.GetRandomBattleEntities(FormBattle.eBattleDifficulty.Easy);

        // Read before the Add, so it is the index the new battle node will occupy.
        FormBattle.nBattleIndex = Game.mBattles.Count;
        TaskNode tnRoot = new TaskNode(eVerb.Skirmish, eEntity.None);
        tnRoot.nTime = 7;
        if (tnRoot.mSubtasks == null) tnRoot.mSubtasks = new List<TaskNode>();
        for (int i = 0; i < mBattle.Count; i++)
            tnRoot.mSubtasks.Add(new TaskNode(eVerb.Battle, mBattle[i], 1));
        Game.mBattles.Add(tnRoot);

        Gui.SetVisible(transform, false);
        TaskManager.CompleteGuiTask(eEntity.Gui_Army);
        Gui.SetVisible(Gui.Forms[9], true);
    }

    void GuiExplore()
    {
        Gui.SetVisible(transform, false);
        TaskManager.CompleteGuiTask(eEntity.Gui_Army);
        Gui.SetVisible(Gui.Forms[12], true);
    }

    void GuiConquest()
    {
        Gui.SetVisible(transform, false);
        TaskManager.CompleteGuiTask(eEntity.Gui_Army);
        Gui.SetVisible(Gui.Forms[16], true);
    }
}
