using UnityEngine;
using BrataRen.MergeDragons;
using System.Collections.Generic;

/// <summary>
/// Static entry points for the premium currency menu. The menu object, grid and item list persist
/// between opens and are looked up only on the first successful open.
/// </summary>
public class Component_NGUI_PremiumCurrencyMenu : MonoBehaviour
{
	// So all the items can be refreshed after the menu closed and reopened.
    public static List<Component_NGUI_PremiumMenuScrollItem> NGUI_MenuItems = new List<Component_NGUI_PremiumMenuScrollItem>();

	public UISprite Sprite_Background;
    public UISprite Sprite_Backdrop;

    /// <summary>
    /// Null until the first lookup in TriggerMenu. HideMenu expects s_menuTransitionScript to be
    /// set already.
    /// </summary>
    public static GameObject s_menu = null;

    public static Component_NGUI_UITransition s_menuTransitionScript = null;
    public static UIGrid s_grid = null;


    public static UISprite s_spriteBackground = null;

    // Whether the menu was opened while the shop was showing, so the shop can be shown again on close.
    private static bool isRevealedViaShop = false;

    // Cleanup after scene load
    // Handy for checking whether the size of the list matches up with the size of the actual scroll menu.
    public static void SceneChangeCleanup()
    {
        if (NGUI_MenuItems.Count > 0)
        {
            // Cleanup
            NGUI_MenuItems.Clear();
            NGUI_MenuItems = new List<Component_NGUI_PremiumMenuScrollItem>();
        }
    }

    // TriggerMenu
    // Called on button press from shop or shop icon.
    public static void TriggerMenu(bool isRevealedFromShop = false) {

	    // Captured before the shop is closed at the end of TriggerMenu. After that,
	    // activeInHierarchy would read false and HideMenu would not bring the shop back.
	    isRevealedViaShop = !Game.InWorld && Singleton<InLevel_UIEventHandler>.Instance.UberShop.gameObject.activeInHierarchy;
        isRevealedViaShop |= isRevealedFromShop;

        // Billing must be ready before any menu work. Otherwise the player gets the purchase-fail
        // modal and nothing is built.
        if(!Billing.Ready) {
            GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_Purchase_Fail_Title, I2.Loc.ScriptLocalization.Script.Dialog_Purchase_Fail_Body);
            return;
        }

        // only do stuff if main menu doesn't exist (it doesn't exist the first time)
        if (s_menu == null)
        {
            // create in right place depending if we are in the world or in a level
            s_menu = Game.InWorld
                ? Singleton<WorldMap_UIEventHandler>.Instance.PremiumMenu_Menu
                : Singleton<InLevel_UIEventHandler>.Instance.PremiumMenu_Menu;

			// Returning here leaves s_menu null, so the next call tries the lookup again.
			if (s_menu == null) {
                GuiManager.ErrorMessage("Had a problem instantiating the Dragon Gem menu.");
				return;
			}

			s_menuTransitionScript = s_menu.GetComponent<Component_NGUI_UITransition>();
			var grids = s_menu.GetComponentsInChildren<UIGrid>(true);
			if (grids.Length > 0) {
				s_grid = grids[0];
			} else {
				GuiManager.ErrorMessage("Had a problem grabbing the UI grid from the Premium menu.");
				return;
			}

			if (s_menuTransitionScript == null || s_grid == null) {
				GuiManager.ErrorMessage("Could not find the UI Transition component on the Premium menu.");
                return;
            }
        }

        // Items are built once and kept. SceneChangeCleanup empties the list, which makes the next
        // open rebuild them in the new scene's grid.
        if (NGUI_MenuItems.Count == 0) // first open of the menu I guess, otherwise it's possible all the items haven't been instantiated
        {
		    AddAllMenuItems();
        }
        else
        {
            // We may just need to refresh the items' sold out value since the menu may have reopened after a purchase
            UpdateMenuItemState();
        }

        s_menuTransitionScript.Show();
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OpenSpecialMenu, 1f);

	    // Hides the shop only after the menu is shown. isRevealedViaShop was already recorded
	    // above.
	    bool hasShop = !Game.InWorld && Singleton<InLevel_UIEventHandler>.Instance.UberShop.gameObject.gameObject.activeInHierarchy;
		if (hasShop)
	        Singleton<InLevel_UIEventHandler>.Instance.UberShop.CloseShopClicked();
    }

    // HideMenu
    // Called on close button press.
    public static void HideMenu()
    {
        s_menuTransitionScript.Hide();
	    // Only reopens the shop when it was open, or the caller passed isRevealedFromShop, at the
	    // last TriggerMenu.
	    if (isRevealedViaShop) {
		    Singleton<InLevel_UIEventHandler>.Instance.UberShop.Show();
	    }
    }

    public void HideMenuViaCloseButton() {
        HideMenu();
        Debug.Log("Close Premium");
    }

    // Make all the menu items and sort them to refresh for new menus
    private static void AddAllMenuItems()
    {
        // A pack skipped here stays absent until the list is rebuilt. UpdateMenuItemState only
        // refreshes items that already exist.
        foreach(PremiumCurrencyPackDefinition pack in PremiumCurrencyPackDefinition.Definitions)
        {
            if (ShopSaveManager.HardCoinEverPurchased(pack) && pack.LimitToOne) // if the player has ever purchased the pack, don't show the pack in the premium menu.
                continue;

            if (!pack.IsCurrencyPack) // only display currency packs
                continue;

            if (pack.IsSubscription && DailyPass.Instance != null) // if player has daily pass, don't display daily pass
                continue; 

            GameObject prefab = PrefabDB.GetPrefab("NGUI_PremiumMenu_Scroll_Item");
            var newMenuObject = NGUITools.AddChild(s_grid.gameObject, prefab);
            Component_NGUI_PremiumMenuScrollItem newMenuItem = newMenuObject.GetComponent<Component_NGUI_PremiumMenuScrollItem>();
            newMenuItem.SetInfo(pack);
            NGUI_MenuItems.Add(newMenuItem);
        }
    }

    // Update the sold out state in case the menu closed and the player made a purchase.
    private static void UpdateMenuItemState()
    {
        foreach(Component_NGUI_PremiumMenuScrollItem menuItem in NGUI_MenuItems) {
            menuItem.UpdateAfterMenuReopened();
        }
    }
}
