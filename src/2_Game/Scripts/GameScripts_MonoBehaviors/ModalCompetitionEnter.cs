/*
 * Drives the competition entry popup, where the player spends a life to play the score attack and
 * can buy lives or boosters with premium currency. The popup switches between three panels: the
 * play panel when lives remain, the life purchase options, and a booster shop chosen by
 * boosterSelected. Show resets the selection and refreshes everything once. UpdateUI and
 * UpdateBoosterShopUI decide panel visibility from current lives and the selection, while Update
 * rewrites counts, button states, the refill cost and the timer every frame. Purchases go through
 * PurchaseAndCreditBooster and PurchaseAndCreditLife, which either close the competition modal
 * when premium currency is short, or charge, log, play a sound and credit the item.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components;
using BrataRen.MergeDragons.Components.GGCompetition;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using System;
using UnityEngine;

public class Component_NGUI_ModalCompetitionEnter : MonoBehaviour
{

    public UILabel NumHeartsLeftLabel;
    public UILabel TimeUntilRefillLabel;
    public UILabel CostPerPlayLabel;

    public GameObject PositiveLivesUI;
    public GameObject PuchaseLivesOptions;
    public GameObject BoosterShop;

    public UILabel CostOfOneMoreLifeLabel;
    public UILabel CostOfRefillLabel;

    public GameObject HeartIcon;
    public GameObject LivesFull;

    public UILabel labelCostOfOne;
    public UILabel labelCostOfBundle;

    public GameObject descriptionShovel;
    public GameObject descriptionBomb;
    public GameObject descriptionSwapper;

    public GameObject shovelOne;
    public GameObject shovelBundle;
    public GameObject bombOne;
    public GameObject bombBundle;
    public GameObject swapperOne;
    public GameObject swapperBundle;

    public GameObject purchaseButtonShovel;
    public GameObject purchaseButtonBomb;
    public GameObject purchaseButtonSwapper;
    public UILabel quantityShovel;
    public UILabel quantityBomb;
    public UILabel quantitySwapper;
    public GameObject purchaseLivesButton;

    public Component_NGUI_UITransition m_transitioner;

    public GameObject DiscountRosette;
    public UILabel FullRefillLabel;

    public Component_LifeAppointment appointment;

    /// <summary>
    /// Which booster's shop is open; None means the shop is hidden. It is set only by the
    /// AddBooster methods and cleared by Show, ClosePopup and a successful booster purchase.
    /// </summary>
    GGBoosterType boosterSelected;

    public void Show()
    {

        boosterSelected = GGBoosterType.None;
        NumHeartsLeftLabel.text = string.Format( "{0}", Currencies.Life );
        CostPerPlayLabel.text = GGScorePuzzleLevelController.LifeCostPerPlay.ToString();
        CostOfOneMoreLifeLabel.text = "" + Currencies.k_lifeCostPerEachInPremium;
        UpdateUI();
        UpdateBoosterShopUI();
        HeartIcon.SetActive( true );
        // The full refill label appends the life cap in parentheses after the localized text.
        FullRefillLabel.text = I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Extra_Life_Full_Refill + " (" + Currencies.CurrencyCaps[ CurrencyID.Life ] + ")";
        m_transitioner.Show();
    }

    void UpdateUI()
    {
        // At the cap the buy-lives button and the refill timer are hidden and the full marker is
        // shown instead.
        if( Currencies.Life == Currencies.CurrencyCaps[ CurrencyID.Life ] )
        {
            LivesFull.SetActive( true );
            purchaseLivesButton.SetActive( false );
            TimeUntilRefillLabel.gameObject.SetActive( false );
        }
        else
        {
            LivesFull.SetActive( false );
            purchaseLivesButton.SetActive( true );
            TimeUntilRefillLabel.gameObject.SetActive( true );
        }

        // The play panel shows with at least one life and the purchase options show with none.
        if( Currencies.Life > 0 )
        {
            PositiveLivesUI.SetActive( true );
            PuchaseLivesOptions.SetActive( false );
        }
        else
        {
            PositiveLivesUI.SetActive( false );
            PuchaseLivesOptions.SetActive( true );
        }

        // This only hides the shop; showing it is left to UpdateBoosterShopUI, so a selected
        // booster keeps its shop open here.
        if( boosterSelected == GGBoosterType.None )
        {
            BoosterShop.SetActive( false );
        }
    }

    public void ClosePopup()
    {
        // Closing acts as a back step: with a booster shop open it only clears the selection and
        // returns to the lives panels, and a second close hides the popup and closes the
        // leaderboard window.
        if( boosterSelected != GGBoosterType.None )
        {
            boosterSelected = GGBoosterType.None;
            UpdateUI();
        }
        else
        {
            m_transitioner.Hide();
            GGCompetitionLeaderboardModal.CloseWindow();
        }
    }

    /// <summary>
    /// Switches to the life purchase options without touching the booster selection.
    /// </summary>
    public void AddHearts()
    {
        PositiveLivesUI.SetActive( false );
        PuchaseLivesOptions.SetActive( true );
    }

    public void AddBoosterShovel()
    {
        // The shop only opens when the player owns none of this booster, matching Update, which
        // shows this booster's purchase button only at zero.
        if( Currencies.GetCurrencyAmount( CurrencyID.Booster_Shovel ) <= 0 )
        {
            PositiveLivesUI.SetActive( false );
            PuchaseLivesOptions.SetActive( false );
            boosterSelected = GGBoosterType.ShovelSelected;
            UpdateBoosterShopUI();
        }
    }

    public void AddBoosterBomb()
    {
        if( Currencies.GetCurrencyAmount( CurrencyID.Booster_Bomb ) <= 0 )
        {
            PositiveLivesUI.SetActive( false );
            PuchaseLivesOptions.SetActive( false );
            boosterSelected = GGBoosterType.BombSelected;
            UpdateBoosterShopUI();
        }
    }

    public void AddBoosterSwapper()
    {
        if( Currencies.GetCurrencyAmount( CurrencyID.Booster_Swapper ) <= 0 )
        {
            PositiveLivesUI.SetActive( false );
            PuchaseLivesOptions.SetActive( false );
            boosterSelected = GGBoosterType.SwapperSelected;
            UpdateBoosterShopUI();
        }
    }

    void UpdateBoosterShopUI()
    {
        // Each booster's single item, bundle and description are shown only for the matching
        // selection. The cost labels are rewritten only when a booster is selected, so with None
        // they keep their last values.
        BoosterShop.SetActive( boosterSelected != GGBoosterType.None );
        shovelOne.SetActive( boosterSelected == GGBoosterType.ShovelSelected );
        shovelBundle.SetActive( boosterSelected == GGBoosterType.ShovelSelected );
        descriptionShovel.SetActive( boosterSelected == GGBoosterType.ShovelSelected );

        bombOne.SetActive( boosterSelected == GGBoosterType.BombSelected );
        bombBundle.SetActive( boosterSelected == GGBoosterType.BombSelected );
        descriptionBomb.SetActive( boosterSelected == GGBoosterType.BombSelected );

        swapperOne.SetActive( boosterSelected == GGBoosterType.SwapperSelected );
        swapperBundle.SetActive( boosterSelected == GGBoosterType.SwapperSelected );
        descriptionSwapper.SetActive( boosterSelected == GGBoosterType.SwapperSelected );

        if( boosterSelected == GGBoosterType.ShovelSelected )
        {
            labelCostOfOne.text = "" + Currencies.k_PremiumCostShovel;
            labelCostOfBundle.text = "" + Currencies.k_PremiumCostBundleShovel;
        }

        else if( boosterSelected == GGBoosterType.BombSelected )
        {
            labelCostOfOne.text = "" + Currencies.k_PremiumCostBomb;
            labelCostOfBundle.text = "" + Currencies.k_PremiumCostBundleBomb;
        }

        else if( boosterSelected == GGBoosterType.SwapperSelected )
        {
            labelCostOfOne.text = "" + Currencies.k_PremiumCostSwapper;
            labelCostOfBundle.text = "" + Currencies.k_PremiumCostBundleSwapper;
        }
    }

    public void EnterScoreAttack()
    {
        // Charges one life and records it with the current level's id, or World_Map when no level
        // is loaded, before entering the event.
        Currencies.Charge( CurrencyID.Life, 1 );

        string levelName = Game.Instance.CurrentLevel != null ? Game.Instance.CurrentLevel.Data.LevelID : "World_Map";
        GGAnalyticsHelper.SendEconSpendEvent( CurrencyID.Life, EnumEconSpendType.PLAY_SCORE_ATTACK, levelName, null, -1, 1 );

        Singleton<GGEventManager>.Instance.EnterCompetitionEvent();
    }

    public void OnPurchaseSingleLifeClicked()
    {
        PurchaseAndCreditLife( 1 );
    }

    public void OnPurchaseFullLifeClicked()
    {
        // Buys as many lives as are missing; PurchaseAndCreditLife caps the price at the refill
        // cost.
        PurchaseAndCreditLife( Currencies.LifeDepleted );
    }

    public void OnPurchaseOneBoosterClicked()
    {
        // Cost 5 and the shovel are the fallback when no booster is selected; each case replaces
        // both.
        int cost = 5;
        CurrencyID boosterID = CurrencyID.Booster_Shovel;
        switch( boosterSelected )
        {
            case GGBoosterType.ShovelSelected:
                cost = Currencies.k_PremiumCostShovel;
                boosterID = CurrencyID.Booster_Shovel;
                break;

            case GGBoosterType.BombSelected:
                cost = Currencies.k_PremiumCostBomb;
                boosterID = CurrencyID.Booster_Bomb;
                break;

            case GGBoosterType.SwapperSelected:
                cost = Currencies.k_PremiumCostSwapper;
                boosterID = CurrencyID.Booster_Swapper;
                break;
        }

        PurchaseAndCreditBooster( 1, cost, boosterID );
    }

    public void OnPurchaseBundleBoosterClicked()
    {
        int cost = 5;
        CurrencyID boosterID = CurrencyID.Booster_Shovel;
        switch( boosterSelected )
        {
            case GGBoosterType.ShovelSelected:
                cost = Currencies.k_PremiumCostBundleShovel;
                boosterID = CurrencyID.Booster_Shovel;
                break;

            case GGBoosterType.BombSelected:
                cost = Currencies.k_PremiumCostBundleBomb;
                boosterID = CurrencyID.Booster_Bomb;
                break;

            case GGBoosterType.SwapperSelected:
                cost = Currencies.k_PremiumCostBundleSwapper;
                boosterID = CurrencyID.Booster_Swapper;
                break;
        }

        // A bundle credits 5 of the selected booster at the bundle price.
        PurchaseAndCreditBooster( 5, cost, boosterID );
    }

    void PurchaseAndCreditBooster( int quantity, int cost, CurrencyID currencyId )
    {
        // When premium currency is short, the not-enough prompt is shown and the competition modal
        // is closed. The world map or in-level handler is used depending on Game.InWorld, and
        // nothing is charged or credited.
        if( !Currencies.CanAfford( CurrencyID.Premium, cost ) )
        {
            Currencies.ShowNotEnoughPremiumCurrency( false );

            if( Game.InWorld )
            {
                Singleton<WorldMap_UIEventHandler>.Instance.CloseCompetitionModal();
            }
            else
            {
                Singleton<InLevel_UIEventHandler>.Instance.CloseCompetitionModal();
            }

            return;
        }

        // Premium is charged before the booster is credited, and analytics records the premium
        // amount spent.
        Currencies.Charge( CurrencyID.Premium, cost );

        string levelName = Game.Instance.CurrentLevel != null ? Game.Instance.CurrentLevel.Data.LevelID : "World_Map";
        GGAnalyticsHelper.SendEconSpendEvent( CurrencyID.Premium, EnumEconSpendType.BOOSTER_PURCHASE, levelName, null, -1, cost );

        Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_BuyBoost, 1f );
        Currencies.Credit( currencyId, quantity );

        // Clearing the selection and hiding the shop return the popup to the lives panels.
        boosterSelected = GGBoosterType.None;

        BoosterShop.SetActive( false );
        UpdateUI();
    }

    void PurchaseAndCreditLife( int quantity )
    {
        // The price is the per-life cost times quantity, capped at the refill cost. For example,
        // with a per-life cost of 10 and a refill cost of 30, buying 4 lives costs 30 and buying 2
        // costs 20.
        int cost = Currencies.k_lifeCostPerEachInPremium * quantity;
        if( Currencies.k_lifeCostToRefill < cost )
        {
            cost = Currencies.k_lifeCostToRefill;
        }

        if( !Currencies.CanAfford( CurrencyID.Premium, cost ) )
        {
            Currencies.ShowNotEnoughPremiumCurrency( false );

            if( Game.InWorld )
            {
                Singleton<WorldMap_UIEventHandler>.Instance.CloseCompetitionModal();
            }
            else
            {
                Singleton<InLevel_UIEventHandler>.Instance.CloseCompetitionModal();
            }
        }
        else
        {
            Currencies.Charge( CurrencyID.Premium, cost );

            string levelName = Game.Instance.CurrentLevel != null ? Game.Instance.CurrentLevel.Data.LevelID : "World_Map";
            GGAnalyticsHelper.SendEconSpendEvent( CurrencyID.Premium, EnumEconSpendType.BUY_HEART, levelName, null, -1, cost );

            Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_BuyLives, 1f );
            Currencies.Credit( CurrencyID.Life, quantity );
        }

        // The hearts label and panels refresh on both paths, including after a failed purchase has
        // closed the modal.
        NumHeartsLeftLabel.text = string.Format( "{0}", Currencies.Life );
        UpdateUI();
    }

    /// <summary>
    /// Runs every frame while active, so counts, buttons and the refill price follow purchases and
    /// timers without explicit refresh calls.
    /// </summary>
    void Update()
    {
        quantityShovel.text = Currencies.GetCurrencyAmount( CurrencyID.Booster_Shovel ).ToString();
        quantityBomb.text = Currencies.GetCurrencyAmount( CurrencyID.Booster_Bomb ).ToString();
        quantitySwapper.text = Currencies.GetCurrencyAmount( CurrencyID.Booster_Swapper ).ToString();

        // A booster's purchase button shows only while the player owns none of it.
        if( Currencies.GetCurrencyAmount( CurrencyID.Booster_Bomb ) > 0 )
        {
            purchaseButtonBomb.SetActive( false );
        }
        else
        {
            purchaseButtonBomb.SetActive( true );
        }

        if( Currencies.GetCurrencyAmount( CurrencyID.Booster_Shovel ) > 0 )
        {
            purchaseButtonShovel.SetActive( false );
        }
        else
        {
            purchaseButtonShovel.SetActive( true );
        }

        if( Currencies.GetCurrencyAmount( CurrencyID.Booster_Swapper ) > 0 )
        {
            purchaseButtonSwapper.SetActive( false );
        }
        else
        {
            purchaseButtonSwapper.SetActive( true );
        }

        // This is the same capped refill price that PurchaseAndCreditLife charges when called with
        // LifeDepleted.
        int cost = Currencies.k_lifeCostPerEachInPremium * Currencies.LifeDepleted;
        cost = Math.Min( cost, Currencies.k_lifeCostToRefill );
        CostOfRefillLabel.text = "" + cost;

        // The discount rosette appears only when no lives are left.
        DiscountRosette.SetActive( Currencies.Life < 1 );

        // The refill timer text is updated only when an appointment is assigned; otherwise the
        // label keeps its previous text.
        if( appointment != null )
        {
            TimeUntilRefillLabel.text = appointment.GetTimer().GetDisplayString( 2 );
        }

        NumHeartsLeftLabel.text = string.Format( "{0}", Currencies.Life );
    }
}
