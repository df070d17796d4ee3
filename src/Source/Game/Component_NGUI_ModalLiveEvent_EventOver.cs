/*
 * End-of-event offer built on the live-event modal: it shows the player's progress in the tier
 * they did not finish, previews that tier as filled, and sells its reward for premium currency
 * scaled to the missing points. The public InitEventEnd taking save data must be used, because the
 * purchase writes the added progress into that save data and then saves player data. HidePopup
 * runs both when close is confirmed and after the reward modal is closed; it reports analytics,
 * hides the modal and loads the home scene when the item was bought or the current level is a
 * resource-collection event level.
 */
#region

using System.Linq;
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;

#endregion

public class Component_NGUI_ModalLiveEvent_EventOver : Component_NGUI_ModalLiveEvent
{
    public UISprite ProgressFillPreviewImage;

    public UILabel EventOverItemDescription;

    public UILabel ButtonDescription;

    private string rewardId;

    private int purchaseCost;

    private bool hasItemBeenAwarded;

    private int pointsToNextItem;

    private SaveData_Event eventSaveData;

    private float fractionalProgressInTier;

    private string eventName;

    public void InitEventEnd(SaveData_Event eventSaveData)
    {
        InitEventEnd(eventSaveData.m_eventName, eventSaveData.m_rewardIds, eventSaveData.m_rewardProgressThresholds, eventSaveData.m_eventProgress);
        // Stored after init; AwardExtraReward later writes the new progress into it.
        this.eventSaveData = eventSaveData;
    }

    private void InitEventEnd(string eventName, string[] rewardIds, int[] tierSegments, int eventProgress)
    {
        progressFullWidth = progressContainer.width - 26;
        InitProgressDividers(tierSegments);
        InitRewards(rewardIds, false);

        titleLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Title, eventName);
        resourceIcon.gameObject.SetActive(false);
        this.eventName = eventName;

        // Same cumulative threshold scan as the double-items offer: progress 30 with thresholds
        // {10, 25, 45} gives tier 2, a target of 20 and 5 within the tier.
        int currentTierIndex = -1;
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

        pointsToNextItem = tierTargetAmount - currentAmountWithinTier;
        fractionalProgressInTier = (float)currentAmountWithinTier / tierTargetAmount;

        // The preview bar reaches the end of the current tier, showing what buying the item would
        // fill.
        ProgressFillPreviewImage.width = Mathf.FloorToInt(dividerDistance * (currentTierIndex + 1));
        ProgressFillPreviewImage.transform.localPosition =
            new Vector2(-progressFullWidth / 2f + ProgressFillPreviewImage.width / 2f, 0);

        rewardId = rewardIds[currentTierIndex];
        MatchObjectDefinition definition = MatchObjectDefinition.Definitions[rewardId];
        EventOverItemDescription.text = string.Format(
            I2.Loc.ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer1,
            definition.Name
            );

        // The cost is 15 percent of the missing points, rounded up: 15 missing points give 2.25
        // and so a cost of 3.
        purchaseCost = Mathf.CeilToInt(
            (tierTargetAmount - currentAmountWithinTier) * 0.15f
            );
        ButtonDescription.text = purchaseCost.ToString();
        hasItemBeenAwarded = false;
    }

    public void OnPurchaseClicked()
    {
        // Only one purchase is allowed per popup.
        if (hasItemBeenAwarded)
        {
            return;
        }

        if (Currencies.CanAfford(CurrencyID.Premium, purchaseCost) == false)
        {
            Currencies.ShowNotEnoughPremiumCurrency();
            return;
        }

        Currencies.Charge(CurrencyID.Premium, purchaseCost);
        AwardExtraReward();
        hasItemBeenAwarded = true;

        GGAnalyticsHelper.SendEconSpendEvent(
            CurrencyID.Premium, EnumEconSpendType.EVENT_FINAL_ITEM, eventName, null, -1L, purchaseCost
            );
    }

    public void OnCloseClicked()
    {
        GuiManager.ShowModal_2Button(
                    GGEventDefinition.EventName,
                    ScriptLocalization.Script.Thanksgiving_End_of_Event_Offer2_Confirm_Exit,
                    ScriptLocalization.Script.Button_Okay,
                    ScriptLocalization.Script.Button_Cancel,
                    HidePopup
                );
    }

    private void HidePopup()
    {
        MatchObjectDefinition matchDefinition = MatchObjectDefinition.Definitions[rewardId];

        GGAnalyticsHelper.SendEventOverPopupEvent(
            hasItemBeenAwarded.ToString(),
            matchDefinition,
            0,
            fractionalProgressInTier.ToString(),
            purchaseCost.ToString()
            );

        transitioner.Hide();

        if (hasItemBeenAwarded || Game.Instance.CurrentLevel.Data.IsEventLevel_Type1_ResourceCollection)
        {
            // If player comes from Event Level 1 we should show the Home scene
            // regardless of what the user did with popup buttons
            Game.Instance.Request_LoadHome(true);
        }
    }

    private void AwardExtraReward()
    {
        SaveLoad.AddItemToSavedBringHomeRewards(rewardId);
        MatchObjectDefinition definition = MatchObjectDefinition.Definitions[rewardId];

        // Adds one past the missing points, so progress ends one beyond the tier threshold; with
        // progress 30 and 15 missing it becomes 46.
        eventSaveData.m_eventProgress += pointsToNextItem + 1;
        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

        // HidePopup is this modal's close callback, so closing it reports the purchase and loads
        // home.
        GuiManager.ShowModal_1Button(
            ScriptLocalization.Script.Event_Reward_Title,
            string.Format(ScriptLocalization.Script.Event_Reward_Description, 1, definition.Name),
            ScriptLocalization.Script.Button_Okay,
            true,
            rewardId,
            true,
            HidePopup
        );
    }
}
