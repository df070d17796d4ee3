using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Saving;
using I2.Loc;
using System;

/// <summary>
/// Tab indices are fixed: 0 timed shop, 1 egg shop, 2 chest shop, 3 build menu, 4 premium currency
/// menu. Tab 4 never stays highlighted and is never stored as the current tab.
/// </summary>
public class Component_NGUI_UberShop : MonoBehaviour
{
    public Component_NGUI_UberShop_Tab[] TabButtons;
    public UILabel KalaCountdownText;

    //Remember the last menu tab shown, to preserve state between openings
    private static int currentTabIndex = 0;


    private void OnEnable()
    {
        // Each enable must be matched by the decrement in OnDisable, or the back-button handler
        // count drifts.
        Game.NumAndroidBackButtonHandlersShowing++;
    }

    private void OnDisable()
    {
        // Guarded so the count never drops below zero if a disable arrives without a matching
        // enable.
        if (Game.NumAndroidBackButtonHandlersShowing > 0)
        {
            Game.NumAndroidBackButtonHandlersShowing--;
        }
    }


    public void Awake()
    {
        for (int i = 0; i < TabButtons.Length; i++)
        {
            UIButton button = TabButtons[i].GetComponent<UIButton>();
            int index = i;
            // The method is bound by name, so renaming OnTabClicked silently breaks every tab
            // button.
            EventDelegate del = new EventDelegate(this, "OnTabClicked");

            // The tab's array index is the single argument OnTabClicked receives.
            del.parameters[0].value = index;
            EventDelegate.Set(button.onClick, del);

            //Tabs start off disabled regardless of any save data.
            SetTabActive(i, false);
        }
    }


    private void Update()
    {
        //Update time for kala on display
        KalaCountdownText.text = FormatTime(Game.Instance.DailyQuestManager.GetTimeRemaining());

        // The click that selected a tab also reaches this frame's outside-click check; skipping
        // one frame stops that click from closing the shop.
        if (isTabButtonJustClicked)
        {
            isTabButtonJustClicked = false;
        }
        else
        {
            if (Game.AndroidBackButtonOrESCPressed())
            {
                // Clears the test flag so one simulated back press closes the shop only once.
                ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
                CloseShopClicked();
            }
            else if (InputManager.InputJustPressed(KeyInputID.MainAction))
            {
                if (InputManager.NGUI_TouchedObject != null)
                {
                    GameObject touchedObject = InputManager.NGUI_TouchedObject;

                    // A press anywhere inside the shop's own hierarchy never closes it.
                    if (!touchedObject.transform.IsChildOf(transform))
                    {
                        Component_NGUI_IsModal modal = touchedObject.GetComponent<Component_NGUI_IsModal>();
                        // Only the touched object and its direct parent are checked for a modal
                        // marker, not further ancestors.
                        if (modal != null || (touchedObject.transform.parent != null && touchedObject.transform.parent.gameObject.GetComponent<Component_NGUI_IsModal>() != null))
                        {
                            return;
                        }
						// An outside press does not close the shop while one of its child menus is
						// open.
						if (Singleton<InLevel_UIEventHandler>.Instance.TimedShopMenu_Container.gameObject.activeSelf || 
                            Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Container.gameObject.activeSelf ||
                            Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Container.gameObject.activeSelf ||
                            Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_Container.gameObject.activeSelf)
                        {
                            return;
                        }

                        //This is on purpose due to how NGUI event firing works, 
                        //if the shop is pressed we need to stop the foresting of a shop close
                        //this object is colidable so we kind of cheat by checking its components to override it
                        if (touchedObject.GetComponent<Component_NGUI_UberShop>() != null ||
                            touchedObject.GetComponentInParent<Component_NGUI_UberShop>() != null ||
                            touchedObject.GetComponent<Component_NGUI_UberShop_Tab>() != null ||
                            touchedObject.GetComponentInParent<Component_NGUI_UberShop_Tab>() != null)
                        {
                            Debug.Log("NGUI touched Object is uber shop");
                            return;
                        }

                        CloseShopClicked();
                    }
                }
                else
                {
                    Debug.Log("NGUI touched Object is null");
                    CloseShopClicked(); // A child menu is open and the onScreenButtons is disappearing so this always calls to close the whole shop
                }
            }
        }
    }

    private string FormatTime(TimeSpan timeSpan)
    {
        if (timeSpan.TotalHours > 0)
        {
            return string.Format("{0}h {1}m {2}s", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        if (timeSpan.TotalMinutes > 0)
        {
            return string.Format("{0}m {1}s", timeSpan.Minutes, timeSpan.Seconds);
        }

        return string.Format("{0}s", timeSpan.Seconds);
    }



    /// <summary>
    /// Sets the shop buttons pip and gray status based on menu count and local active status.
    /// </summary>
    public void RefreshAllPips()
    {
        // The disabled look is the inverse of the tab's active rule; inactive tabs always show
        // zero pips.
        for (int i = 0; i < TabButtons.Length; i++)
        {
            TabButtons[i].SetIsDisabled(!GetIsActiveAtIndex(i));

            Component_NGUI_ShopButton button = TabButtons[i].GetComponent<Component_NGUI_ShopButton>();
            if (button != null)
            {
                button.SetPipStatus(GetPipCountAtIndex(i));
            }
        }
    }


    public void Show()
    {
        gameObject.SetActive(true);

        //Set details of each Tab after any shop updates 
        RefreshAllPips();

        // Tab 4 is always active, so when tabs 0 to 3 are all inactive, opening the shop falls
        // through to the premium currency menu.
        if (GetIsActiveAtIndex(currentTabIndex))
        {
            SetTabActive(currentTabIndex, true);
        }
        else //currently selected tab is inactive, so select the first active element
        {
            for (int i = 0; i < TabButtons.Length; i++)
            {
                if (GetIsActiveAtIndex(i))
                {
                    SetTabActive(i, true);
                    break;
                }
            }
        }
    }

    public void ShowBuildTab()
    {
        // This goes through the click path, so it does nothing if the build tab is already current
        // or inactive. It also suppresses the next frame's close check.
        OnTabClicked(3);
    }

    bool isTabButtonJustClicked = false;

    /// <summary>
    /// Tab 4 and any out-of-range index always report zero.
    /// </summary>
    private int GetPipCountAtIndex(int index)
    {
        if (!GetIsActiveAtIndex(index))
        {
            return 0;
        }

        if (index == 0)
        {
            return Component_NGUI_TimedShopMenu.TimedShopCount;
        }
        else if (index == 1)
        {
            return Component_NGUI_ShopMenu.EggShopCount;
        }
        else if (index == 2)
        {
            return Component_NGUI_ShopMenu.ShopCount;
        }
        else if (index == 3)
        {
            return Component_NGUI_BuildMenu.BuildShopCount;
        }

        return 0;
    }


    /// <summary>
    /// Tab 4 is always active; any index other than 0 to 4 is inactive.
    /// </summary>
    private bool GetIsActiveAtIndex(int index)
    {
        if (index == 0)
        {
            return Game.InAHomeArea && Component_NGUI_TimedShopMenu.smartTimedShopIds.Count > 0;
        }
        else if (index == 1)
        {
            return Component_NGUI_ShopMenu.IsEggShopActive;
        }
        else if (index == 2)
        {
            return Component_NGUI_ShopMenu.IsShopActive;
        }
        else if (index == 3)
        {
            return Component_NGUI_BuildMenu.IsBuildShopActive;
        }
        else if (index == 4)
        {
            return true;
        }

        return false;
    }



    private void OnTabClicked(int tabIndex)
    {
        isTabButtonJustClicked = true;

        //Clicked the same tab or Clicking disabled tab, just return.
        if (tabIndex == currentTabIndex || !GetIsActiveAtIndex(tabIndex))
        {
            // The just-clicked flag is already set, so even an ignored click skips the next
            // frame's close check.
            return;
        }

        //Deselect the old tab
        if (currentTabIndex >= 0)
        {
            SetTabActive(currentTabIndex, false);
        }

        SetTabActive(tabIndex, true);
        if (tabIndex != 4)//so as not to reset tab so uber shop reopens on last selected tab.
        {
            currentTabIndex = tabIndex;
        }
    }


    private void SetTabActive(int index, bool isActive)
    {
        //Note - we dont want to slelect the last tab.
        if (index != 4 || !isActive)
        {
            // Tab 4 only opens the premium menu and never becomes current, so a highlight on it
            // would never be cleared. Deselecting it is still allowed.
            TabButtons[index].SetSelected(isActive);
        }


        if (isActive)
        {
            //Always hide menus before calling a new one
            Component_NGUI_ShopMenu.Hide();
            // The premium currency menu is not hidden here; only these three submenus are.
            Component_NGUI_BuildMenu.HideBuildMenu();
            Component_NGUI_TimedShopMenu.HideTimedShopMenu();


            if (index == 0)
            {
                //Have to reset active status of  menu item contents too
                Component_NGUI_TimedShopMenu.MenuButtonPressed();

                //Update great shop item icon
                Component_NGUI_TimedShopMenu.RefreshCountButtonAndPips();
            }
            else if (index == 1)
            {
                Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.EggShop);
            }
            else if (index == 2)
            {
                Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.ChestShop);
            }
            else if (index == 3)
            {
                Component_NGUI_BuildMenu.BuildMenuButtonPressed();
            }
            else if (index == 4)
            {
                Component_NGUI_PremiumCurrencyMenu.TriggerMenu(true);
            }
        }
    }


    public void CloseShopClicked()
    {
        // Deactivating triggers OnDisable, which releases this shop's back-button handler count.
        gameObject.SetActive(false);

        Component_NGUI_ShopMenu.Hide();
        Component_NGUI_BuildMenu.HideBuildMenu();
        Component_NGUI_TimedShopMenu.HideTimedShopMenu();

    }


}
