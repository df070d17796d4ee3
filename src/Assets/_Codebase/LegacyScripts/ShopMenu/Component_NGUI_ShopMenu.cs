using BrataRen.MergeDragons;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static state for the two in-level shops, the chest shop and the egg shop. Scroll items are built
/// once per shop and refreshed on later opens.
/// </summary>
public class Component_NGUI_ShopMenu
{
    // List per tag
    public static Dictionary<string, List<ShopMenu_ItemDefinition>> MenuItemDefinitionsPerTag = new Dictionary<string, List<ShopMenu_ItemDefinition>>();

    // all the menu prefabs, so we can track sold out stuff etc, and refresh the scroll list properly.
    // so after purchase we just end up refreshing the state of these buttons.
    public static List<Component_NGUI_ShopMenu_Scroll_Item> NGUI_ChestButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
    public static List<Component_NGUI_ShopMenu_Scroll_Item> NGUI_EggButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();

    /// <summary>
    /// Remembered so RefreshCurrentlyShowingMenuItems can refresh the last opened shop.
    /// </summary>
    public static ShopButtonID s_mostRecentShopButton = ShopButtonID.NONE;

    // Used to track whether the shop is active or not
    public static bool IsShopActive = false;
    public static bool IsEggShopActive = false;
    public static int ShopCount = 0;
    public static int EggShopCount = 0;

    // Cleanup after scene load
    // Handy for checking whether the size of the list matches up with the size of the actual scroll menu.
    public static void SceneChangeCleanup()
    {
        if (NGUI_ChestButton_ShopItems.Count > 0)
        {
            // Cleanup
            NGUI_ChestButton_ShopItems.Clear();
            NGUI_ChestButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
        }

        if (NGUI_EggButton_ShopItems.Count > 0)
        {
            // Cleanup
            NGUI_EggButton_ShopItems.Clear();
            NGUI_EggButton_ShopItems = new List<Component_NGUI_ShopMenu_Scroll_Item>();
        }
    }

    /*
     * Function:    ShopMenuButtonPressed
     * Description: Called on main menu button press; opens the shop menu for the pressed button.
     */
    public static void ShopMenuButtonPressed(ShopButtonID shopButton)
    {
        TriggerShopMenu(shopButton);
    }

    // TriggerShopMenu
    // Called on button press from shop or shop icon.
    public static void TriggerShopMenu(ShopButtonID shopButton)
    {
        s_mostRecentShopButton = shopButton;

        // Any button other than ChestShop opens the egg container.
        GameObject prefab = shopButton == ShopButtonID.ChestShop ? Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Container.gameObject : Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Container.gameObject;

        // && binds tighter than ||, so each shop's own count decides whether to build or refresh.
        if ((shopButton == ShopButtonID.ChestShop && NGUI_ChestButton_ShopItems.Count == 0) 
            || shopButton == ShopButtonID.EggShop && NGUI_EggButton_ShopItems.Count == 0)
        {
            AddAllMenuItems(shopButton);
        }
        else
        {
            UpdateAllMenuItems(shopButton); // force update state in case it was purchased last time.
        }

        var transitioner = prefab.GetComponent<Component_NGUI_UITransition>();
        transitioner.Show();
		if (shopButton == ShopButtonID.EggShop) {
            // make sure the banner notification is hidden
            Singleton<InLevel_UIEventHandler>.Instance.Obj_EggButtonSpendBannerTransitioner.HideImmediate();
		}

		// Moves the challenge tutorial from "show button" to "shop open" on the first open after
		// the prompt.
		if (MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && Singleton<GGChallengeLevelController>.Instance.ShopTutorialState == GGChallengeLevelController.TutorialState.ShowShopButton) {
			Singleton<GGChallengeLevelController>.Instance.ShopTutorialState = GGChallengeLevelController.TutorialState.ShopIsOpen;
		}
    }

    // HideMenu
    // Called on close button press.
    public static void Hide()
    {
        // If the chest container is inactive, the egg container is hidden, whatever is actually
        // showing.
        GameObject container = Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Container.gameObject.activeSelf ? Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Container.gameObject : Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Container.gameObject;
        var transitioner = container.GetComponent<Component_NGUI_UITransition>();
        transitioner.Hide();
    }

    // Make all the menu items and sort them to refresh for new menus
    // Update: The shop is split into two parts. We only want to add the menu items that apply to the right half now.

    private static void AddAllMenuItems(ShopButtonID shopFilter)
    {
        // Pieces are split between the two
		// Special items are only on the chest button shop (eggs can never have special items, like Daily Pass)
        if (shopFilter == ShopButtonID.ChestShop)
        {
            AddAllMenuItems_FilterAndAdd(Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Grid, NGUI_ChestButton_ShopItems, shopFilter);
        }
        else
        {
            AddAllMenuItems_FilterAndAdd(Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Grid, NGUI_EggButton_ShopItems, shopFilter);
        }
    }

    /// <summary>
    /// Grid order follows the three passes: unlocked, then ready to unlock, then locked. Rows are
    /// never reordered on refresh, so an item that unlocks later keeps its slot until ClearGrid
    /// rebuilds the grid.
    /// </summary>
    private static void AddAllMenuItems_FilterAndAdd(UIGrid grid, List<Component_NGUI_ShopMenu_Scroll_Item> scrollItems, ShopButtonID shopFilter)
    {
        List<ShopMenu_ItemDefinition> candidates = GetCandidateShopItemDefinitions(shopFilter);

        GameObject prefab = PrefabDB.GetPrefab("NGUI_ShopMenu_Scroll_Item");

        // 1. FIRST ADD ALL UNLOCKED ITEMS
        foreach(ShopMenu_ItemDefinition def in candidates)
        {
            if (!def.Unlocked)
                continue;

            if (!def.CanShowInShop())
                continue;

            // Unlocked items are first
            var newMenuObject = NGUITools.AddChild(grid.gameObject, prefab);
            Component_NGUI_ShopMenu_Scroll_Item newMenuItem = newMenuObject.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
            newMenuItem.SetInfo(def, shopFilter);

            scrollItems.Add(newMenuItem);
        }

        // 2. THEN ADD ALL READY TO UNLOCK ITEMS
        foreach (ShopMenu_ItemDefinition def in candidates)
        {
            if (!def.ReadyToUnlock)
                continue;

            if (!def.CanShowInShop())
                continue;

            // Items that are ready to unlock even if they're locked after the unlocked items
            var newMenuObject = NGUITools.AddChild(grid.gameObject, prefab);
            Component_NGUI_ShopMenu_Scroll_Item newMenuItem = newMenuObject.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
            newMenuItem.SetInfo(def, shopFilter);

            scrollItems.Add(newMenuItem);
        }

        // 3. FINALLY ADD ALL LOCKED ITEMS
        foreach (ShopMenu_ItemDefinition def in candidates)
        {
            if (!def.Locked)
                continue;

            if (!def.CanShowInShop())
                continue;

            // Finally add the locked items to the end
            var newMenuObject = NGUITools.AddChild(grid.gameObject, prefab);
            Component_NGUI_ShopMenu_Scroll_Item newMenuItem = newMenuObject.GetComponent<Component_NGUI_ShopMenu_Scroll_Item>();
            newMenuItem.SetInfo(def, shopFilter);

            scrollItems.Add(newMenuItem);
        }
    }

    private static List<ShopMenu_ItemDefinition> GetCandidateShopItemDefinitions(ShopButtonID shopButton) {

        // A set, so a definition listed under several tags is shown once. Its enumeration order,
        // not tag order, sets the order within each pass.
        HashSet<ShopMenu_ItemDefinition> definitionsToShow = new HashSet<ShopMenu_ItemDefinition>();

        // Special items (Shop tutorial, Daily Pass, etc.)
        if (Singleton<GGChallengeLevelController>.Instance.ShopTutorialState != GGChallengeLevelController.TutorialState.Disabled) {
            definitionsToShow.UnionWith(MenuItemDefinitionsPerTag["shop_tutorial"]);
        }

        // With no tags, only tutorial items (if any) are candidates. Tags with no entry are
        // skipped.
        if (Game.Instance.CurrentLevel.Data.ShopTags != null) {
            foreach (string tag in Game.Instance.CurrentLevel.Data.ShopTags) {
                if (MenuItemDefinitionsPerTag.ContainsKey(tag)) {
                    definitionsToShow.UnionWith(MenuItemDefinitionsPerTag[tag]);
                }
            }
        }

        List<ShopMenu_ItemDefinition> candidates = new List<ShopMenu_ItemDefinition>(definitionsToShow);

        if (candidates.Count > 0)
        {
            // Walks backwards so RemoveAt does not shift unvisited entries. An item flagged for
            // both shops stays in either one.
            for (int i = candidates.Count - 1; i >= 0; i--)
            {
                if (candidates[i].ShowInShopMenu_Eggs && shopButton == ShopButtonID.EggShop)
                    continue;
                else if (candidates[i].ShowInShopMenu_Chest && shopButton == ShopButtonID.ChestShop)
                    continue;
                else
                    candidates.RemoveAt(i);
            }
        }

        return candidates;
    }

    /// <summary>
    /// Returns null when every candidate is unlocked or the list is empty. On equal UnlockIn, the
    /// first one met wins.
    /// </summary>
    private static ShopMenu_ItemDefinition GetNextUnlockableItemFromCandidateList(List<ShopMenu_ItemDefinition> candidates) 
    {
        ShopMenu_ItemDefinition minDef = null;

        // Get the first locked item. This has the lowest unlockIn level and is the next locked item.
        foreach (ShopMenu_ItemDefinition def in candidates)
        {
            if (def.Unlocked)
                continue;

            if (minDef == null || def.UnlockIn < minDef.UnlockIn) {
                minDef = def;
            }
        }

        return minDef;
    }

    public static void RefreshCurrentlyShowingMenuItems() {
        UpdateAllMenuItems(s_mostRecentShopButton);
    }

    // Refresh sold out and locked states for all items
    public static void UpdateAllMenuItems(ShopButtonID shopButton) {
        if (shopButton == ShopButtonID.ChestShop) {
            foreach(Component_NGUI_ShopMenu_Scroll_Item menuItem in NGUI_ChestButton_ShopItems)
            {
                menuItem.UpdateInfo();
            }
        } else {
            foreach (Component_NGUI_ShopMenu_Scroll_Item menuItem in NGUI_EggButton_ShopItems)
            {
                menuItem.UpdateInfo();
            }
        }
    }

    /// <summary>
    /// Recomputes the active flags and affordable counts that RefreshUberShop shows on the shop
    /// buttons.
    /// </summary>
    public static void RefreshShopCountButtonAndPips()
    {
        if (!Game.InLevelOrHome) // only applicable for in level shop
            return;

        if (!Game.Instance.CurrentLevel.Data.IsEventLevel) {
            RefreshShopCountButtonAndPips_ChestButtonFilter();
            RefreshShopCountButtonAndPips_EggButtonFilter();
        } else {
            // Event levels do not have eggs
            IsEggShopActive = false;
            RefreshShopCountButtonAndPips_ChestButtonFilter();
        }

    }

    private static void RefreshShopCountButtonAndPips_ChestButtonFilter() {
        int candidateCounter = 0;
        int affordCounter = 0;
        // Counts every non-locked candidate, without the CanShowInShop check the egg filter
        // applies.
        foreach (ShopMenu_ItemDefinition def in GetCandidateShopItemDefinitions(ShopButtonID.ChestShop)) {
            if (def.Locked)
                continue;

            candidateCounter++;
            if (Currencies.CanAfford(def.CurrencyType, def.GetCurrentCost()))
                affordCounter++;
        }

        // The shop is active with at least one non-locked candidate. ShopCount is how many of
        // those the player can afford right now.
        IsShopActive = candidateCounter != 0;
        ShopCount = affordCounter;

        Singleton<InLevel_UIEventHandler>.Instance.RefreshUberShop();
    }
	
    private static void RefreshShopCountButtonAndPips_EggButtonFilter() {
        int candidateCounter = 0;
        int affordCounter = 0;
        foreach (ShopMenu_ItemDefinition def in GetCandidateShopItemDefinitions(ShopButtonID.EggShop))
        {
            if (def.Locked || !def.CanShowInShop())
                continue;

            candidateCounter++;
            if (Currencies.CanAfford(def.CurrencyType, def.GetCurrentCost()))
                affordCounter++;
        }

        IsEggShopActive = candidateCounter != 0;
        EggShopCount = affordCounter;

        Singleton<InLevel_UIEventHandler>.Instance.RefreshUberShop();
    }

    /// <summary>
    /// Destroys both grids' rows and empties the tracking lists, so the next open of either shop
    /// rebuilds its items.
    /// </summary>
    public static void ClearGrid()
    {
        // just delete all children of the grid
        var t = Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Grid.transform;
        // Always takes child 0, which relies on NGUITools.Destroy detaching the child at once.
        // Otherwise childCount would never fall and the loop would not end.
        while (t.childCount > 0)
        {
            NGUITools.Destroy(t.GetChild(0).gameObject);
        }
        Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_Grid.repositionNow = true;

        var eggT = Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Grid.transform;
        while (eggT.childCount > 0)
        {
            NGUITools.Destroy(eggT.GetChild(0).gameObject);
        }
        Singleton<InLevel_UIEventHandler>.Instance.EggMenu_Grid.repositionNow = true;

        SceneChangeCleanup();
    }
}
