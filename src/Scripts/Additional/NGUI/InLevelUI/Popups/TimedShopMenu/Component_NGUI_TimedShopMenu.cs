#if NGUI
using System;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Saving;

public class Component_NGUI_TimedShopMenu
{
    public static List<TimedShopMenu_ItemDefinition> Slot1MenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();
    public static List<TimedShopMenu_ItemDefinition> Slot2MenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();
    public static List<TimedShopMenu_ItemDefinition> Slot3MenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();
    public static List<TimedShopMenu_ItemDefinition> SlotMysteryMenuItemDefinitions = new List<TimedShopMenu_ItemDefinition>();

    public static List<Component_NGUI_TimedShopMenu_Scroll_Item> NGUI_MenuItems = new List<Component_NGUI_TimedShopMenu_Scroll_Item>();
    public static Component_NGUI_TimedShopMenu_Mystery_Item NGUI_MysteryItemUnlockPanel = null;

    public static List<TimedShopMenu_ItemDefinition> smartTimedShopIds = new List<TimedShopMenu_ItemDefinition>();

    public static int TimedShopCount = 0;

    public static void SceneChangeCleanup()
    {
        if (NGUI_MenuItems.Count > 0)
        {
            NGUI_MenuItems.Clear();
            NGUI_MenuItems = new List<Component_NGUI_TimedShopMenu_Scroll_Item>();
            NGUI_MysteryItemUnlockPanel = null;
        }
    }

    public static void RefreshCountButtonAndPips()
    {
        if (!Game.InAHomeArea) return;

        int tempTimedShopCount = 0;

        for (int i = 0; i < smartTimedShopIds.Count; i++)
        {
            if (i == 3 && !IsMysteryItemUnlocked()) continue; // skip the last item if it's locked

            TimedShopMenu_ItemDefinition def = smartTimedShopIds[i];

            if(Currencies.CanAfford(CurrencyID.Premium, def.GetCurrentCost()))
            {
                SaveData_TimedShopEntry entry = ShopSaveManager.GetSaveDataForTimedShopDefinition(def);
                if (entry.m_timesPurchased < entry.m_saleLimit)
                {
                    tempTimedShopCount++;
                }
            }
        }

        TimedShopCount = tempTimedShopCount;
        InLevel_UIEventHandler.Instance.RefreshUberShop();
    }

    public static void MenuButtonPressed()          
    {
        TriggerTimedShopMenu();
	}

    public static void TriggerTimedShopMenu()
    {
        GameObject TimedShopMenu_Popup = InLevel_UIEventHandler.Instance.TimedShopMenu_Container.gameObject;

        if (NGUI_MenuItems.Count == 0)
        {
            AddAllMenuItems();
        }
        else
        {
            UpdateAllMenuItems();
        }

        Component_NGUI_UITransition transition = TimedShopMenu_Popup.GetComponent<Component_NGUI_UITransition>();
        transition.Show();
    }

    public static void HideTimedShopMenu()
    {
        GameObject TimedShopMenu_Popup = InLevel_UIEventHandler.Instance.TimedShopMenu_Container.gameObject;

        Component_NGUI_UITransition transition = TimedShopMenu_Popup.GetComponent<Component_NGUI_UITransition>();
        transition.Hide();
    }

    private static void AddAllMenuItems()
    {
        if (Game.Instance.CurrentLevel.Data.IsAHomeArea)
        {
            for (int i = 0; i < smartTimedShopIds.Count; i++)
            {
                TimedShopMenu_ItemDefinition def = smartTimedShopIds[i];
                bool isVeryLastIndex = i == 3; // last item
                if (isVeryLastIndex && !IsMysteryItemUnlocked()) continue; // skip the last item if it's locked

                bool isItemLocked = isVeryLastIndex && ShopSaveManager.SmartTimedShopEntries[i].m_timesPurchased == 0;
                AddItem(def, isItemLocked);
            }
        }

        if (!IsMysteryItemUnlocked())
        {
            AddMysteryPanel(); // must be added last because it gets hidden behind items
        }
    }

    private static void AddItem(TimedShopMenu_ItemDefinition def, bool isItemLocked)
    {
        UIGrid grid = InLevel_UIEventHandler.Instance.TimedShopMenu_Grid;

        Component_NGUI_TimedShopMenu_Scroll_Item instance = null;
        GameObject go = null;
        go = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_TimedShopMenu_Scroll_Item"));
        instance = go.GetComponent<Component_NGUI_TimedShopMenu_Scroll_Item>();

        instance.SetInfo(def, isItemLocked);

        NGUI_MenuItems.Add(instance);
    }

    private static void AddMysteryPanel()
    {
        UIGrid grid = InLevel_UIEventHandler.Instance.TimedShopMenu_Grid;
        GameObject instance = null;
        instance = NGUITools.AddChild(grid.gameObject, PrefabDB.GetPrefab("NGUI_TimedShopMenu_Mystery_Item"));
        NGUI_MysteryItemUnlockPanel = instance.GetComponent<Component_NGUI_TimedShopMenu_Mystery_Item>();
        NGUI_MysteryItemUnlockPanel.RefreshTicks();
    }

    public static void GenerateItemsForSmartTimedShop()
    {
        ShopSaveManager.SmartTimedShopEntries = new List<SaveData_TimedShopEntry>();
        smartTimedShopIds = new List<TimedShopMenu_ItemDefinition>();

        AddEntryForSlot(1);
        AddEntryForSlot(2);
        AddEntryForSlot(3);
        AddEntryForSlot(4);

        RefreshCountButtonAndPips();

        GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
    }

    private static bool IsMysteryItemUnlocked()
    {
        if (ShopSaveManager.SmartTimedShopEntries.Count < 3) return false;

        for (int i = 0; i < 3; i++)
        {
            SaveData_TimedShopEntry entry = ShopSaveManager.SmartTimedShopEntries[i];
            if (entry.m_timesPurchased < entry.m_saleLimit) return false;
        }

        return true;
    }

    private static void AddEntryForSlot(int slotNumber)
    {
        TimedShopMenu_ItemDefinition def = GetRandomlyChosenItem(slotNumber);

        def.SaleLimit = def.SaleLimitRange.Random();
        smartTimedShopIds.Add(def);

        SaveData_TimedShopEntry entry = new SaveData_TimedShopEntry();
        entry.m_timedShopId = def.TimedShopId;
        entry.m_prefabId = def.ObjectDef.PrefabName;
        entry.m_saleLimit = def.SaleLimit;
        entry.m_timesPurchased = 0;

        ShopSaveManager.SmartTimedShopEntries.Add(entry);
    }

    public static void LoadItemsForSmartTimedShopFromSave()
    {
        smartTimedShopIds = new List<TimedShopMenu_ItemDefinition>();

        if (ShopSaveManager.SmartTimedShopEntries.Count <= 0)
        {
            GenerateItemsForSmartTimedShop();
        }
        else
        {
            LoadItemFromSave(0, Slot1MenuItemDefinitions);
            LoadItemFromSave(1, Slot2MenuItemDefinitions);
            LoadItemFromSave(2, Slot3MenuItemDefinitions);
            if (ShopSaveManager.SmartTimedShopEntries.Count >= 4)
            {
                LoadItemFromSave(3, SlotMysteryMenuItemDefinitions);
            }
        }
        RefreshCountButtonAndPips();
    }

    private static void LoadItemFromSave(int index, List<TimedShopMenu_ItemDefinition> definitions)
    {
        SaveData_TimedShopEntry smartEntry = ShopSaveManager.SmartTimedShopEntries[index];
        foreach (TimedShopMenu_ItemDefinition def in definitions)
        {
            if (def.TimedShopId == smartEntry.m_timedShopId)
            {
                def.ObjectDef = MatchObjectDefinition.Definitions[smartEntry.m_prefabId];
                def.PrefabId = smartEntry.m_prefabId;
                def.SaleLimit = smartEntry.m_saleLimit;
                def.Prefab = PrefabDB.GetPrefab(def.ObjectDef.PrefabName);

                smartTimedShopIds.Add(def);
            }
        }
    }

    private static TimedShopMenu_ItemDefinition GetRandomlyChosenItem(int slotNumber)
    {
        List<TimedShopMenu_ItemDefinition> weightedItemDefinitions = new List<TimedShopMenu_ItemDefinition>();
        List<TimedShopMenu_ItemDefinition> definitionsToWeight;
        TimedShopMenu_ItemDefinition chosenItem = null;
        float totalWeight = 0f;

        switch (slotNumber)
        {
            case 1: definitionsToWeight = Slot1MenuItemDefinitions; break;
            case 2: definitionsToWeight = Slot2MenuItemDefinitions; break;
            case 3: definitionsToWeight = Slot3MenuItemDefinitions; break;
            case 4: definitionsToWeight = SlotMysteryMenuItemDefinitions; break;
            default: definitionsToWeight = Slot1MenuItemDefinitions; break;
        }

        foreach (TimedShopMenu_ItemDefinition def in definitionsToWeight)
        {
            if (def.RequireDiscoveryOf == null || def.RequireDiscoveryOf.m_discoveryState != DiscoveryItemStateID.Undiscovered)
            {
                totalWeight += def.Weight;
                weightedItemDefinitions.Add(def);
            }
        }
        
        float indicator = UnityEngine.Random.Range(0f, totalWeight);

        totalWeight = 0f;
        string item = string.Empty;

        foreach (TimedShopMenu_ItemDefinition def in weightedItemDefinitions)
        {
            totalWeight += def.Weight;

            if (totalWeight > indicator)
            {
                chosenItem = def;
                break;
            }
        }

        if (chosenItem == null && weightedItemDefinitions.Count > 0)
        {
            chosenItem = weightedItemDefinitions[weightedItemDefinitions.Count - 1];
        }

        if (chosenItem.LootId != null)		// If this chest uses a loot table
        {
            LootTable BasicChestLootTable = Globals.TryGetLoot(chosenItem.LootId);

            // Replace "item" with randomly chosen result from BasicChest loot table...
            List<GameObject> pickablesList = BasicChestLootTable.GetAllLoots();
            item = pickablesList[UnityEngine.Random.Range(0, pickablesList.Count)].name;
            chosenItem.ObjectDef = MatchObjectDefinition.Definitions[item];
        }

        chosenItem.Prefab = PrefabDB.GetPrefab(chosenItem.ObjectDef.PrefabName);

        return chosenItem;
    }

    public static void UpdateAllMenuItems()
    {
        foreach (Component_NGUI_TimedShopMenu_Scroll_Item item in NGUI_MenuItems)
        {
            item.UpdateInfo();
        }

        if (NGUI_MysteryItemUnlockPanel != null) NGUI_MysteryItemUnlockPanel.RefreshTicks();

        if (IsMysteryItemUnlocked() && NGUI_MysteryItemUnlockPanel != null)
        {
            UnityEngine.Object.Destroy(NGUI_MysteryItemUnlockPanel.gameObject);
            AddItem(smartTimedShopIds[3], true);
            InLevel_UIEventHandler.Instance.TimedShopMenu_Grid.enabled = true;
        }
    }
}
#endif
