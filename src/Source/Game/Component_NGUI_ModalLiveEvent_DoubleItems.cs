/*
 * End-of-event double-items offer built on the live-event modal: it shows the reached rewards as
 * slot machines and lets the player pay premium currency to spin them, and each spin marks three
 * distinct reached rewards at random as doubled. Each spin charges the current cost, starts every
 * reached slot and counts the slots down through SlotFinishedSpinning; purchases and collection
 * wait until that count reaches zero. A collect button appears after the first spin. Collecting,
 * or confirming close after a spin, queues the doubled rewards and shows one reward modal per
 * item, then hides the popup once the queue is empty.
 */
#region

using System.Collections.Generic;
using System.Linq;
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;

#endregion

public class Component_NGUI_ModalLiveEvent_DoubleItems : Component_NGUI_ModalLiveEvent
{
    public UILabel EventOverItemDescription;

    public UILabel ButtonDescription;

    private int purchaseCost;

    private bool hasItemBeenAwarded;

    private bool[] doublingVector;

    /// <summary>
    /// Slots still spinning: SpinWheel sets it to levelReached and each slot's finish callback
    /// lowers it by one.
    /// </summary>
    private int numSlotsSpinning = 0;

    /// <summary>
    /// Number of tiers reached, which is also the number of slots that spin.
    /// </summary>
    private int levelReached;

    /// <summary>
    /// Paid spins so far; it picks the cost and switches the UI after the first spin.
    /// </summary>
    private int spinCount = 0;

    public GameObject CollectButton;

    public Transform LeftButtonPosition;

    public Transform PurchaseButtonTransform;

    public GameObject RespinText;

    public GameObject CTAText;

    /// <summary>
    /// Set once collection starts; from then on AreSlotsSpinning reports true, so no further spin
    /// or collect can begin.
    /// </summary>
    private bool prizeCollected;

    private Queue<string> prizes;

    private string eventName;
    
    public void InitDoubleItems(string eventName, string[] rewardIds, int[] tierSegments, int eventProgress)
    {
        CollectButton.SetActive(false);
        CTAText.SetActive(true);
        RespinText.SetActive(false);
        spinCount = 0;
        progressFullWidth = progressContainer.width - 26;

        this.eventName = eventName;

        InitProgressDividers(tierSegments, false);
        InitRewards(rewardIds, false, true);

        titleLabel.text = I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Title;
        resourceIcon.gameObject.SetActive(false);

        // The thresholds here are cumulative, and progress below entry i puts the player in tier
        // i. Example: {10, 25, 45} with progress 30 gives tier 2, a target of 20 and 5 within the
        // tier. Progress at or past the last entry leaves the tier index at the tier count.
        int currentTierIndex = tierSegments.Length;
        int tierTargetAmount = 0;
        int currentAmountWithinTier = 0;

        for (int i = 0; i < tierSegments.Length; i++)
        {
            if (eventProgress < tierSegments[i])
            {
                currentTierIndex = i;

                int pointsBelowTier = i == 0 ? 0 : tierSegments[i - 1];
                tierTargetAmount = tierSegments[i] - pointsBelowTier;
                currentAmountWithinTier = eventProgress - pointsBelowTier;
                break;
            }
        }

        SetProgress(currentTierIndex, currentAmountWithinTier, tierTargetAmount);

        levelReached = currentTierIndex;
        purchaseCost = GetNextPurchaseCost();
        
        ButtonDescription.text = purchaseCost.ToString();
        hasItemBeenAwarded = false;

        // Slots for tiers that were not reached are hidden.
        for (int i = levelReached; i < rewardSlots.Length; i++)
        {
            rewardSlots[i].gameObject.SetActive(false);
        }

        foreach (Component_NGUI_LiveEvent_RewardDisc discs in rewardDiscs)
        {
            discs.ShowUncompleted();
        }

        // Shifts the rewards row right by 73.75 per hidden slot; with 5 slots and 3 reached it
        // moves 147.5.
        float distanceToMove = 73.75f * (rewardSlots.Length - levelReached);

        rewardsContainer.transform.localPosition += distanceToMove * Vector3.right;
    }

    private int GetNextPurchaseCost()
    {
        // Costs are indexed by spin count and clamped to the last entry, so once the spins outrun
        // the table the last cost repeats.
        return MDConsts.EVENT_DOUBLE_SPIN_COSTS[Mathf.Min(MDConsts.EVENT_DOUBLE_SPIN_COSTS.Length - 1, spinCount)];
    }

    private void SpinWheel()
    {
        numSlotsSpinning = levelReached;

        doublingVector = GenerateDoublingVector();

        for (int i = 0; i < levelReached; i++)
        {
            // Doubled rewards spin to slot index 0 and the others to index 1; the slot's own index
            // i is passed along with the finish callback.
            int slotToSpinTo = doublingVector[i] ? 0 : 1;

                rewardSlots[i].SpinTheWheel(
                    slotToSpinTo,
                    SlotFinishedSpinning,
                    i
                    );
        }
    }

    private void SlotFinishedSpinning()
    {
        numSlotsSpinning--;
    }

    private bool AreSlotsSpinning()
    {
        return numSlotsSpinning > 0 || prizeCollected;
    }

    private bool[] GenerateDoublingVector()
    {
        bool[] result = new bool[levelReached];
        List<int> rewardIndices = new List<int>();

        // Keeps drawing indices below levelReached until three distinct ones are picked.
        while (rewardIndices.Count < 3)
        {
            int selectedReward = Random.Range(0, levelReached);

            if (!rewardIndices.Contains(selectedReward))
            {
                rewardIndices.Add(selectedReward);
            }
        }

        for (int i = 0; i < levelReached; i++)
        {
            result[i] = rewardIndices.Contains(i);
        }

        return result;
    }

    public void OnPurchaseClicked()
    {
        if (AreSlotsSpinning())
        {
            return;
        }

        if (Currencies.CanAfford(CurrencyID.Premium, purchaseCost) == false)
        {
            Currencies.ShowNotEnoughPremiumCurrency();
            return;
        }

        // The first purchase is reported as a spin; later ones are reported as respins with the
        // indices doubled by the previous spin, read before SpinWheel replaces them.
        if (spinCount == 0)
        {
            GGAnalyticsHelper.SendEventOverDoubleEvent("spin", null, levelReached, spinCount, purchaseCost.ToString());

            GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.SPIN, eventName, null, -1L, purchaseCost);
        }
        else
        {
            GGAnalyticsHelper.SendEventOverDoubleEvent("respin", GetCurrentObjectIndices(), levelReached, spinCount, purchaseCost.ToString());

            GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.RESPIN, eventName, null, -1L, purchaseCost);
        }

        Currencies.Charge(CurrencyID.Premium, purchaseCost);

        SpinWheel();
        // Counted after the spin, so CheckToShowCollectButton sees 1 on the first purchase.
        spinCount++;

        CheckToShowCollectButton();

        //so that if we add a cost at 3 spins then we'll already have the new cost at third spin.
        purchaseCost = GetNextPurchaseCost();
        ButtonDescription.text = purchaseCost.ToString();
    }

    void CheckToShowCollectButton()
    {
        // On the first spin only, the collect button appears, the purchase button moves to the
        // left position and the call-to-action text gives way to the respin text.
        if (spinCount == 1)
        {
            CollectButton.SetActive(true);
            PurchaseButtonTransform.position = LeftButtonPosition.position;
            CTAText.SetActive(false);
            RespinText.SetActive(true);
        }
    }

    public void OnCollectClicked()
    {
        if (AreSlotsSpinning())
        {
            return;
        }

        // Collect can only be reached after a spin, so doublingVector is set by now; each doubled
        // reward ID is queued in tier order.
        prizes = new Queue<string>(3);
        for (int i = 0; i < doublingVector.Length; i++ )
        {
            if (doublingVector[i])
            {
                prizes.Enqueue(rewardIds[i]);
            }
        }

        ShowNextRewardOrHidePopup();
        // Set after the first reward modal opens; it blocks any further purchase or collect.
        prizeCollected = true;
        GGAnalyticsHelper.SendEventOverDoubleEvent("collect", GetCurrentObjectIndices(), levelReached, spinCount, purchaseCost.ToString());

    }

    private int[] GetCurrentObjectIndices()
    {
        List<int> output = new List<int>();

        for (int i = 0; i < doublingVector.Length; i++ )
        {
            if (doublingVector[i])
            {
                output.Add(i);
            }
        }

        return output.ToArray();
    }

    public void OnCloseClicked()
    {
        GuiManager.ShowModal_2Button(
                    GGEventDefinition.EventName,
                    ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Confirm_Exit,
                    ScriptLocalization.Script.Button_Okay,
                    ScriptLocalization.Script.Button_Cancel,
                    OnPopupCloseConfirm
                );
    }

    private void OnPopupCloseConfirm()
    {
        // After any spin, confirming close collects the doubled rewards; with no spin it just
        // closes and reports a rejection.
        if (spinCount > 0)
        {
            OnCollectClicked();
        }
        else
        {
            HidePopup();
            GGAnalyticsHelper.SendEventOverDoubleEvent("reject", null, levelReached, spinCount, purchaseCost.ToString());
        }
    }

    private void HidePopup()
    {
        transitioner.Hide();
    }

    /// <summary>
    /// Each reward modal's close callback comes back here, so the rewards show one after another
    /// and the popup hides after the last one.
    /// </summary>
    private void ShowNextRewardOrHidePopup()
    {
        if (prizes.Count == 0)
        {
            HidePopup();
        }
        else
        {
            AwardExtraReward(prizes.Dequeue());
        }
    }

    private void AwardExtraReward(string extraRewardId)
    {
        // The item is saved before its modal is shown.
        SaveLoad.AddItemToSavedBringHomeRewards(extraRewardId);
        MatchObjectDefinition definition = MatchObjectDefinition.Definitions[extraRewardId];

        GuiManager.ShowModal_1Button(
                    ScriptLocalization.Script.Event_Reward_Title,
                    string.Format(ScriptLocalization.Script.Event_Reward_Description, 1, definition.Name),
                    ScriptLocalization.Script.Button_Okay,
                    true,
                    extraRewardId,
                    true,
                    ShowNextRewardOrHidePopup
                );
    }
}
