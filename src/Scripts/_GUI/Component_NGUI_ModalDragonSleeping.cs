/*
 * Runs the sleeping-dragons popup. Init switches between the sleeping and awake layouts, draws the
 * best-home and alarm icons, and writes their discount and level labels, while RefreshInfo writes
 * the countdown, progress bar and wake cost. Wake now hides this popup and opens the premium
 * purchase confirmation, whose confirm callback charges the player and wakes the dragons. The shop
 * button either opens the build tab or loads the home. The left and right tabs cycle through three
 * description pages with matching pips.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_ModalDragonSleeping : MonoBehaviour
{
    public GameObject WakeNowButton;
    public GameObject ShopButton;
    public GameObject WakeNowText;
    public GameObject DragonSleepingIcon;
    public GameObject DragonAwakeIcon;
    public UILabel WakeNowCostLabel;
    public UILabel TimeToAwakeLabel;
    public UISprite ProgressFill;
    public UILabel DescriptionLabel;
    public UISprite[] Pips;
    public Component_NGUI_DrawnObjectIcon SmallBestHome;
    public Component_NGUI_DrawnObjectIcon LargeBestHome;
    public Component_NGUI_DrawnObjectIcon AlarmIcon;
    public GameObject HomeDiscountcontainer;
    public GameObject AlarmDiscountcontainer;
    public UILabel HomeDiscountLabel;
    public UILabel AlarmDiscountLabel;
    public UILabel HomeLevelLabel;

    /// <summary>
    /// The description page, from 0 to 2; it starts at 0 and wraps around at both ends.
    /// </summary>
    private int _pageIndex;

    void Awake()
    {
        // Fills in the description and pips for the first page as soon as the object wakes.
        ShowDescriptionAtIndex(_pageIndex);
    }

    public void RefreshInfo(string timeToAwake, float fractionComplete, int gemCostToWake)
    {
        TimeToAwakeLabel.text = timeToAwake;
        // The fill width is the fraction of an 868-unit bar, truncated; for example, 0.5 gives
        // 434.
        ProgressFill.width = (int)(fractionComplete * 868);
        WakeNowCostLabel.text = gemCostToWake.ToString();
    }

    public void Init(string bestHomeId, string alarmId, int homeDiscount, int alarmDiscount, bool AreDragonsSleeping)
    {
        WakeNowButton.SetActive(AreDragonsSleeping);
        WakeNowText.SetActive(AreDragonsSleeping);
        ShopButton.SetActive(!AreDragonsSleeping);

        DragonSleepingIcon.SetActive(AreDragonsSleeping);
        DragonAwakeIcon.SetActive(!AreDragonsSleeping);

        // The same home prefab is drawn into both the small and the large icon.
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(bestHomeId), SmallBestHome, false, true, RenderQueueModifierID.FRONT);
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(bestHomeId), LargeBestHome, false, true, RenderQueueModifierID.FRONT);
        DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(alarmId), AlarmIcon, false, true, RenderQueueModifierID.FRONT);

        HomeDiscountLabel.text = string.Format("-{0}%", homeDiscount);
        AlarmDiscountLabel.text = string.Format("-{0}%", alarmDiscount);

        // The level text comes from the definitions table, looked up by the same home id.
        HomeLevelLabel.text = MatchObjectDefinition.Definitions[bestHomeId].GetVisibleLevelText();

        // With no alarm discount, the alarm badge is hidden and the home badge moves to x 46,
        // keeping its y and z.
        if (alarmDiscount <= 0)
        {
            AlarmDiscountcontainer.SetActive(false);

            HomeDiscountcontainer.transform.localPosition =
                new Vector3(46, HomeDiscountcontainer.transform.localPosition.y, HomeDiscountcontainer.transform.localPosition.z);
        }
    }

    public void OnWakeNowClicked()
    {
        GetComponent<Component_NGUI_UITransition>().Hide();

        // No charge is made here; it happens only in OnAwakeSpendConfirmed, which is passed as the
        // confirm callback.
        GuiManager.ShowModal_PurchaseConfirmation(
                                                  ScriptLocalization.Script.Dialog_WakeAll_Title,
                                                  ScriptLocalization.Script.Dialog_WakeAll_Body,
                                                  CurrencyID.Premium,
                                                  GGDragonSleepingController.GetAwakeNowCost(),
                                                  true,
                                                  OnAwakeSpendConfirmed,
                                                  null,
                                                  GGDragonSleepingController.GetIdOfBestHome(),
                                                  false);
    }

    private void OnAwakeSpendConfirmed()
    {
        // The cost is fetched again and the balance checked at confirm time; a short balance gets
        // the shortfall dialog with only its close button.
        if (Currencies.CanAfford(CurrencyID.Premium, GGDragonSleepingController.GetAwakeNowCost()))
        {
            Currencies.Charge(CurrencyID.Premium, GGDragonSleepingController.GetAwakeNowCost());
            GGDragonSleepingController.AwakeAllDragonsPurchased();
        }
        else
        {
            Currencies.ShowNotEnoughPremiumCurrency(false);
        }
    }

    public void OnShopClicked()
    {
        // In a home area the shop opens on its build tab; anywhere else the home is loaded
        // instead.
        if (Game.InAHomeArea)
        {
            Singleton<InLevel_UIEventHandler>.Instance.ShowUberShop();
            Singleton<InLevel_UIEventHandler>.Instance.UberShop.ShowBuildTab();
        }
        else
        {
            Game.Instance.Request_LoadHome(false);
        }

        GetComponent<Component_NGUI_UITransition>().Hide();
    }

    public void OnTabLeft()
    {
        // Wraps around, so going left from page 0 lands on page 2.
        if (_pageIndex > 0)
        {
            --_pageIndex;
        }
        else
        {
            _pageIndex = 2;
        }

        ShowDescriptionAtIndex(_pageIndex);
    }

    public void OnTabRight()
    {
        // Going right from page 2 wraps back to page 0.
        if (_pageIndex < 2)
        {
            ++_pageIndex;
        }
        else
        {
            _pageIndex = 0;
        }

        ShowDescriptionAtIndex(_pageIndex);
    }

    private void ShowDescriptionAtIndex(int index)
    {
        if (index == 0)
        {
            DescriptionLabel.text = ScriptLocalization.Script.Sleeping_Time_Popup_Desc1;
        }

        if (index == 1)
        {
            DescriptionLabel.text = ScriptLocalization.Script.Sleeping_Time_Popup_Desc2;
        }

        if (index == 2)
        {
            DescriptionLabel.text = ScriptLocalization.Script.Sleeping_Time_Popup_Desc3;
        }

        // Only the pip at the current index gets the full sprite; if there are more pips than
        // pages, the extra pips stay empty.
        for (int i = 0; i < Pips.Length; ++i)
        {
            Pips[i].spriteName = i == index ? "MasteryInfoPipFull":"MasteryInfoPip";
        }
    }
}
