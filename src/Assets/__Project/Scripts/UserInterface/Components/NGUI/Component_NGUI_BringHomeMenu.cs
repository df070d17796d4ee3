/*
 * Builds and runs the take-home reward menu shown after a level. AddAllMenuItems rolls the rewards
 * and adds them to a grid, together with objects carried over from the level. Each reward is
 * wrapped in a Component_NGUI_BringHomeMenuItem, which is kept in the static NGUI_MenuItems list.
 * TriggerBringHomeMenu shows the container only when that list is non-empty, and items call back
 * into UpdateNumSelected and UpdateAffordabilityOfAllItems as the player toggles them. Afterwards
 * TrackSelectedPurchases reports spending, and GetSaveDataObject turns the selections into save
 * data; since all state is static, SceneChangeCleanup must reset it between scenes.
 */
using UnityEngine;

using System.Collections.Generic;

using BrataRen.MergeDragons.Components;

public class Component_NGUI_BringHomeMenu : MonoBehaviour
{
	void Update()
	{
		// Back button or ESC closes the menu the same way as the Done button, and it also clears
		// the console's simulated back-press flag.
		if (Game.AndroidBackButtonOrESCPressed())
		{
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
			InLevel_UIEventHandler.Instance.DoneWithBringHomeMenuClicked();
		}
	}
	
	
	
	public static void SceneChangeCleanup()
	{
		// Resets the selection counter and drops every item reference so the next menu starts from
		// zero.
		s_numSelected = 0;
		
		if(NGUI_MenuItems.Count > 0)
		{
			NGUI_MenuItems.Clear();
			NGUI_MenuItems = new List<Component_NGUI_BringHomeMenuItem>(); 
		}
	}
	
	
	/// <summary>
	/// Adds delta (+1, -1, or 0 just to refresh) to the running selection count and writes it over
	/// the total item count; for example, 2 selected of 5 items shows "2/5".
	/// </summary>
	public static void UpdateNumSelected(int delta)
	{
		s_numSelected += delta;
		
		InLevel_UIEventHandler.Instance.BringHomeMenu_SelectedObjectCount.text = s_numSelected.ToString() + "/" + NGUI_MenuItems.Count;
	}
	
	
	public static void TriggerBringHomeMenu()
	{
		GameObject BringHomeCenter = InLevel_UIEventHandler.Instance.BringHomeMenu_Container.gameObject;

		AddAllMenuItems();

        // Items are created before this check, so an empty result skips showing the container
        // entirely; once it is shown, the selection label is refreshed with a delta of 0.
        if (NGUI_MenuItems.Count == 0)
		{
            return;
		}

        Component_NGUI_UITransition tran = BringHomeCenter.GetComponent<Component_NGUI_UITransition>();
		tran.Show(false);
		UpdateNumSelected(0);
	}
	
	
	public static void HideMenu()
	{
		GameObject BringHomeCenter = InLevel_UIEventHandler.Instance.BringHomeMenu_Container.gameObject;
		Component_NGUI_UITransition tran = BringHomeCenter.GetComponent<Component_NGUI_UITransition>();
        tran.HideWithParams(false);
	}

    /// <summary>
    /// Rolls the rewards for the current level and adds one menu item per reward. Free and
    /// pick-and-choose rewards are budgeted by freeItemCount against maxFreeItems and by
    /// count_pickAndChoose against the level's allowed count. The victory chest, premium reward,
    /// nest chest and forced objects are added without touching either counter. Slots still open at
    /// the end are filled from objects the player can carry home from the level.
    /// </summary>
    static void AddAllMenuItems()
    {
        UIGrid grid = InLevel_UIEventHandler.Instance.BringHomeMenu_Grid;

        LevelData data = Game.Instance.CurrentLevel.Data;

        int count_pickAndChoose = 0;
        int maxPickAndChooseItemsForThisLevel = LevelDataManager.GetNumPickAndChooseRewardsAllowed();
        int freeItemCount = 0;
        int maxFreeItems = data.MaxFreeLoot;

        // A negative MaxFreeLoot means there is no cap on free items.
        if (maxFreeItems < 0)
        {
            maxFreeItems = int.MaxValue;
        }

        // With no pick-and-choose slots allowed, an error is logged and the level's take-home step
        // is ended at once, so no items are added.
        if (maxPickAndChooseItemsForThisLevel < 1)
        {
            GuiManager.ErrorMessage("Trying to add rewards to Take Home menu, but the level says it has a max of: " + maxPickAndChooseItemsForThisLevel + ". We shouldn't have gotten here.");
            Game.Instance.CurrentLevel.BringHomeMenuDone();

            return;
        }

        // The victory chest uses the current tier's entry, taken from the big-size list with the
        // rare-egg chance and otherwise from the basic list.
        if (BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.FeatureIsActive() && data.HasTimedChests)
        {
            int tier = BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.GetCurrentTierIndex();
            bool bigChest = Globals.Chance(Globals.k_rareEggChance);
            string defName = bigChest ? data.TimedChests_BigSize[tier] : data.TimedChests_BasicSize[tier];
            MatchObjectDefinition def = MatchObjectDefinition.Definitions[defName];
            AddVictoryChestMenuItem(grid, def);
        }
        float basicEggIsFreeChance = BrataRen.MergeDragons.MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED ? Globals.k_pickAndChoose_BasicEggIsFreeChance_VictoryChest : Globals.k_pickAndChoose_BasicEggIsFreeChance;
        // The basic egg is free only when the roll succeeds and free items are allowed; if it is
        // not free it can still appear, at a price, on its own chance.
        bool thisOneIsFree = Globals.Chance(basicEggIsFreeChance) && maxFreeItems > 0;

        if (thisOneIsFree || Globals.Chance(Globals.k_pickAndChoose_ChanceOfBasicEggIfNotFree))
        {
            // Whether free or paid, the egg is rare with the rare-egg chance and takes one
            // pick-and-choose slot.
            if (Globals.Chance(Globals.k_rareEggChance))
            {
                AddMenuItem(grid, data.RareRewardEgg, thisOneIsFree, 1);
            }

            else
            {
                AddMenuItem(grid, data.FreeRewardEgg, thisOneIsFree, 1);
            }

            count_pickAndChoose++;

            if (thisOneIsFree)
                freeItemCount++;
        }

        if (data.PremiumReward != null && Globals.Chance(data.PremiumRewardChance))
        {
            AddMenuItem(grid, data.PremiumReward, false, 1);
        }
		
		// The nest chest or vault appears only if the camp dragon power reaches the rolled egg's
		// minimum and the egg has a mapped chest or vault; it is always free.
		if(Globals.Chance(LevelData.k_chanceOfFreeEggChest))
		{
			int dragonPower = Monster.TryGetCampDragonPower();
			MatchObjectDefinition checkEggDefinition = Globals.Chance(Globals.k_rareEggChance) ? data.RareRewardEgg : data.FreeRewardEgg;

			if(checkEggDefinition != null && dragonPower >= checkEggDefinition.LEVEL_EGG_Proxy_MinDragonPower) 
			{

				MatchObjectDefinition TryNestChest = null;

				if(Globals.Chance(LevelData.k_chanceOfFreeEggVaultInsteadOfChest))
				{
					TryNestChest = EggNestChestMap.TryGetVaultDefinition(checkEggDefinition.PrefabName);
				}
				else
				{
					TryNestChest = EggNestChestMap.TryGetChestDefinition(checkEggDefinition.PrefabName);
				}

				if (TryNestChest != null)
				{
					AddMenuItem(grid, TryNestChest, true, 1);
				}
			}
		}
		
        List<DrawnObject> canBringHome = DrawnObject.GetCanBringHomeList();
        List<DrawnObject> forceIntoList = new List<DrawnObject>();

        #region Extract Monsters for which ForceIntoTakeHomeList is true
        // Walks backwards so RemoveAt does not shift unvisited entries; forced objects leave
        // canBringHome so the filling loop below cannot add them again.
        for (int i = canBringHome.Count - 1; i >= 0; i--)
        {
            if (canBringHome[i].Definition.ForceIntoTakeHomeList)
            {
                forceIntoList.Add(canBringHome[i]);
                canBringHome.RemoveAt(i);
            }
        } 
        #endregion

        #region add Monsters for which ForceIntoTakeHomeList is true to Take Home Menu
        foreach (DrawnObject drawnObject in forceIntoList)
        {
            // Forced objects are free exactly when their take-home cost is zero.
            AddMenuItem(grid, drawnObject, drawnObject.Definition.TakeHomeCost == 0);
        } 
        #endregion

        // Beyond this point of the function, Monsters for which 'ForceIntoTakeHomeList' is true are not supported.

        if (freeItemCount < maxFreeItems && count_pickAndChoose < maxPickAndChooseItemsForThisLevel)
        {
            // This one's always free
            if (data.FreeCoin1 != null)
            {
                AddMenuItem(grid, data.FreeCoin1, true, data.FreeCoin_CountRange.Random());
                count_pickAndChoose++;
                freeItemCount++;
            }
        }

        List<MatchObjectDefinition> pickAndChooseNestEggs = new List<MatchObjectDefinition>();

        // See if we have any room left for more rewards
        if (count_pickAndChoose < maxPickAndChooseItemsForThisLevel)
        {
            // See if we get exalted or elite nest eggs.
            if (data.ExaltedReward_Nest != null &&
                Globals.Chance(Globals.k_pickAndChoose_ExaltedNestChance))
            {
                pickAndChooseNestEggs.Add(data.ExaltedReward_Nest);
                count_pickAndChoose++;
            }

            if (count_pickAndChoose < maxPickAndChooseItemsForThisLevel &&
                data.EliteReward_Nest != null &&
                Globals.Chance(Globals.k_pickAndChoose_EliteNestChance))
            {
                pickAndChooseNestEggs.Add(data.EliteReward_Nest);
                count_pickAndChoose++;
            }
        }

        // grantFreeRewards gates the two chance rewards: the first needs a value above 0, the
        // second a value above 1.
        int grantFreeRewards = Globals.RandomInt(1, 2);
        // Requiring count below max minus 1 leaves at least one slot open; for max 4 and count 2
        // the first reward passes (2 < 3) and raises count to 3, so the second then fails (3 < 3).
        if (
            freeItemCount < maxFreeItems &&
            count_pickAndChoose < maxPickAndChooseItemsForThisLevel - 1 &&
			grantFreeRewards > 0)
        {
            if (data.FreeReward_Chance1 != null)
            {
                // See if we need to adjust the count since we already got two sure-things
                int count = LevelData.k_countRangePerNormalFreeItem.Random();

                // Counts of 3 or more are cut to 2 on a coin flip.
                if (count >= 3 && Globals.CoinFlip())
                    count = 2;

                AddMenuItem(grid, data.FreeReward_Chance1, true, count);
                count_pickAndChoose++;
                freeItemCount++;
            }
        }

        if (
            freeItemCount < maxFreeItems &&
            count_pickAndChoose < maxPickAndChooseItemsForThisLevel - 1 &&
			grantFreeRewards > 1)
        {
            if (data.FreeReward_Chance2 != null)
            {
                // See if we need to adjust the count since we already got two sure-things
                int count = LevelData.k_countRangePerNormalFreeItem.Random();

                if (count >= 3 && Globals.CoinFlip())
                    count = 2;

                AddMenuItem(grid, data.FreeReward_Chance2, true, count);
                count_pickAndChoose++;
                freeItemCount++;
            }
        }

        // Now add the nest eggs
        foreach (MatchObjectDefinition nest in pickAndChooseNestEggs)
        {
            AddMenuItem(grid, nest, false, 1);
        }

        // Runs before the early returns below, so home-level goals are initialised whenever
        // execution gets past the slot check at the top.
        GoalManager.InitActiveGoalsWithSaveFileData("Level_Home");

        // Creation loot fills only slots that are still open, and is skipped entirely when the
        // level disables it.
        if (count_pickAndChoose >= maxPickAndChooseItemsForThisLevel)
		{
			return;
		}
		if(data.CreationLootDisabled)
        {
            return;
        }
		
        // Now add what we can of the DrawnObject.CanBringHome stuffs
        List<DrawnObject> monsters = new List<DrawnObject>();
        DrawnObject nextOne = null;

        int emptySlotsLeft = maxPickAndChooseItemsForThisLevel - count_pickAndChoose;

        // Random objects are removed until exactly emptySlotsLeft remain; for 2 open slots and 5
        // candidates, 3 are removed. Monsters among the removed ones are kept aside, and one of
        // them is added back as an extra paid item.
        while (canBringHome.Count > emptySlotsLeft)
        {
            nextOne = Globals.RemoveRandomElement(canBringHome);

            if (nextOne.IsAMonster)
                monsters.Add(nextOne);
        }

        // See if we pull a monster egg to put in there, too
        if (monsters.Count > 0)
        {
            AddMenuItem(grid, Globals.RandomElement(monsters), false);
        }

        foreach (DrawnObject obj in canBringHome)
        {
            // Every remaining candidate is offered as a paid item.
            AddMenuItem(grid, obj, false);
        }
    }
	
	
	/// <summary>
	/// Instantiates the shared scroll-item prefab under the grid and fills it from a definition
	/// with count copies. It then registers the item in NGUI_MenuItems so counting, affordability
	/// and saving can see it.
	/// </summary>
	static void AddMenuItem(UIGrid grid, MatchObjectDefinition def, bool isFreeItem, int count = 1)
	{
		GameObject tempObj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BringHomeMenu_Scroll_Item"));
		Component_NGUI_BringHomeMenuItem itemObj = tempObj.GetComponent<Component_NGUI_BringHomeMenuItem>();
		itemObj.SetInfo(def, isFreeItem, count);
		
        NGUI_MenuItems.Add(itemObj);
	}
	
	
	/// <summary>
	/// Same as above but for a live level object; the count is always 1, and the instance is kept
	/// so that its own save data is used.
	/// </summary>
	static void AddMenuItem(UIGrid grid, DrawnObject obj, bool isFreeItem)
	{
		GameObject tempObj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BringHomeMenu_Scroll_Item"));
		Component_NGUI_BringHomeMenuItem itemObj = tempObj.GetComponent<Component_NGUI_BringHomeMenuItem>();
		itemObj.SetInfo(obj, isFreeItem, 1);
		
        NGUI_MenuItems.Add(itemObj);
	}


    /// <summary>
    /// Victory chests are added as paid single items; the item detects that it is a chest from its
    /// definition's timed unlock.
    /// </summary>
    static void AddVictoryChestMenuItem(UIGrid grid, MatchObjectDefinition def)
    {
        GameObject tempObj = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_BringHomeMenu_Scroll_Item"));
        Component_NGUI_BringHomeMenuItem itemObj = tempObj.GetComponent<Component_NGUI_BringHomeMenuItem>();
        itemObj.SetInfo(def, false, 1);

        NGUI_MenuItems.Add(itemObj);
    }

	
	/// <summary>
	/// Called after every selection change, because charging or refunding changes what the player
	/// can afford.
	/// </summary>
	public static void UpdateAffordabilityOfAllItems()
	{
        foreach(Component_NGUI_BringHomeMenuItem item in NGUI_MenuItems)
		{
			item.UpdateAffordability();
		}
	}
	
	
	public static List<Component_NGUI_BringHomeMenuItem> GetSelectedItems()
	{
		List<Component_NGUI_BringHomeMenuItem> selectedList = new List<Component_NGUI_BringHomeMenuItem>();

        foreach (Component_NGUI_BringHomeMenuItem item in NGUI_MenuItems)
        {
			if(item.m_selected)
			{
				selectedList.Add(item);	
			}
		}
		
		return selectedList;
	}
	
	
	/// <summary>
	/// Reports one gem spend per selected paid item with a positive take-home cost, plus a purchase
	/// event for victory chests. Every item, selected or not, also sends a level reward event
	/// carrying its selected flag.
	/// </summary>
	public static void TrackSelectedPurchases()
	{
		int totalCost = 0;

        foreach (Component_NGUI_BringHomeMenuItem item in NGUI_MenuItems)
        {
			if(item.m_selected && !item.m_free && item.m_drawnObjectDef.TakeHomeCost > 0)
			{
                Track.SpendGems(Game.Instance.CurrentLevel.Data.LevelID, item.m_drawnObjectDef.TakeHomeCost, "Take Home: " + Track.GetDrawnObjDisplayName(item.m_drawnObjectDef));
                
				totalCost += item.m_drawnObjectDef.TakeHomeCost;

				BrataRen.MergeDragons.GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, BrataRen.MergeDragons.EnumEconSpendType.LEVEL_REWARD, Game.Instance.CurrentLevel.Data.LevelID,
					item.m_drawnObjectDef, -1L, item.m_drawnObjectDef.TakeHomeCost);

                if(item.m_isVictoryChest)
                {
                    BrataRen.MergeDragons.GGAnalyticsHelper.SendRewardChestEvent("victory", "purchased", item.m_drawnObjectDef.PrefabName, BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.NumberOfOccupiedSlots(), -1);
                }
            }
			
			BrataRen.MergeDragons.GGAnalyticsHelper.SendLevelRewardEvent(Game.Instance.CurrentLevel.Data.LevelID, item.m_drawnObjectDef,
				-1L, item.m_selected, CurrencyID.Premium, item.m_drawnObjectDef.TakeHomeCost);
		}
	}
	
	
	/// <summary>
	/// Builds save data for the selected items on top of any take-home data already saved, so
	/// earlier unclaimed items are kept; returns null when nothing is selected.
	/// </summary>
	public static SaveData_BringHome GetSaveDataObject()
	{		
		List<Component_NGUI_BringHomeMenuItem> selectedItems = GetSelectedItems();

        if (selectedItems == null || selectedItems.Count == 0)
        {
			return null;
		}
		
		SaveData_BringHome takeHome = new SaveData_BringHome();
		
		// Add any previously added objects to the SaveData_BringHome lists
		SaveData_BringHome previous = BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData();

		if(previous != null)
		{
			// The previously loaded list is reused and appended to.
			takeHome.m_drawnObjectsData		= previous.m_drawnObjectsData;

		}
		else
		{
			takeHome.m_drawnObjectsData	= new List<SaveData_DrawnObject>();

		}
		
		foreach(Component_NGUI_BringHomeMenuItem item in selectedItems)
		{
            // DrawnObject
            if (item.m_drawnObjectInstance != null)
            {
				// A live object is saved once, from its own state.
				SaveLoad.ProcessRewardObjectForSave(item.m_drawnObjectInstance);
                takeHome.m_drawnObjectsData.Add(item.m_drawnObjectInstance.GetSaveDataObject());
            }

            else
            {
				// Definition-only items become m_count fresh entries; for example, a reward with
				// count 3 adds three entries, each marked as already paid for on tap.
				for(int i = 0; i < item.m_count; i ++)
				{
					SaveData_DrawnObject obj = DrawnObject.Create_SaveData(item.m_drawnObjectDef);
					obj.m_onTapCostPaid = true;
					
	                takeHome.m_drawnObjectsData.Add(obj);
				}
            }
		}

		return takeHome;
	}
	
	
	/// <summary>
	/// Menu items in creation order; only SceneChangeCleanup empties this list.
	/// </summary>
	public static List<Component_NGUI_BringHomeMenuItem>	NGUI_MenuItems = new List<Component_NGUI_BringHomeMenuItem>();
	
	/// <summary>
	/// Number of currently selected items, kept in step by each item's Event_Pressed.
	/// </summary>
	static int 		s_numSelected 	= 0;
}
