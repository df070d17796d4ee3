/*
 * Holds one timed-shop offer parsed from a spreadsheet row and computes its price.
 * Init_LoadDefinitions reads every row, builds a definition for each, and sorts it into the timed
 * shop menu's slot lists by its Slot value. GetCurrentCost adds to the base price an increase
 * based on the purchase count from save data, and CanShowInShop hides an offer until the object it
 * requires has been discovered.
 */
using System.Collections.Generic;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Saving;
using I2.Loc;
using UnityEngine;

public class TimedShopMenu_ItemDefinition
{
	private const string k_DataResourceFileName = "_Data_TimedShop";
	private const string k_TabName = "TimedShop";

	#region DATA FIELDS
	public string TimedShopId;	// public for StoreTester
	public string LootOrPrefabId;
	public string Slot;
	public int Weight;
	public CurrencyID CurrencyType;
	public int BaseCost;
	public int CostIncrement;
	public int CostCap = -1;
	public RangeI SaleLimitRange;
	public int SaleLimit;	// set once, at Shop Entry creation time
	public GameObject Prefab;
	public string PrefabId;

	public string LootId;
	public MatchObjectDefinition ObjectDef;
	public MatchObjectDefinition RequireDiscoveryOf;
	public List<string> Tags;
	#endregion

	public TimedShopMenu_ItemDefinition(ExcelRow row)
	{
		TimedShopId = (string)row["Timed Shop ID"];
		LootOrPrefabId = (string)row["Loot or Prefab ID"];
		Slot = (string)row["Slot"];
		Weight = (int)row["Weight"];
		SaleLimitRange = (RangeI)row["Sale Limit Range"];
		CurrencyType = row["Currency"].Enum<CurrencyID>();
		BaseCost = (int)row["Base Cost"];
		CostIncrement = (int)row["Cost Increment"];

		// An id that names a loot table is kept as LootId and leaves ObjectDef null; any other id
		// is treated as a prefab id and its ObjectDef is looked up.
		if (LootTable.LootTables.ContainsKey(LootOrPrefabId))
		{
			LootId = LootOrPrefabId;
		}
		else
		{
			PrefabId = LootOrPrefabId;
			ObjectDef = MatchObjectDefinition.Definitions[PrefabId];
		}

		Tags = new List<string>();
		if (row.HasColumn("Tag"))
		{
			var tags = row["Tag"].StringArray();
			if (tags != null)
			{
				Tags.AddRange(tags);
			}
		}


		// An unknown discovery id logs an error and returns, leaving RequireDiscoveryOf null so
		// the offer shows with no requirement.
		if (row["Required Discovery"].HasValue)
		{
			var reqDisc = (string)row["Required Discovery"];
			if (!MatchObjectDefinition.Definitions.ContainsKey(reqDisc))
			{
				GuiManager.ErrorMessage("Shop data has a bad entry in _Required Discovery_ of: " + reqDisc);
				return;
			}

			RequireDiscoveryOf = MatchObjectDefinition.Definitions[reqDisc];
		}
	}

	//------------------------------------------------------------------------//
	// NEW STATE PROPERTIES
	//------------------------------------------------------------------------//
	public bool Unlocked
	{
		// These state properties are fixed: every offer is unlocked, and none is ready to unlock
		// or locked.
		get
		{
			return true;    //always unlocked
		}
	}

	public bool ReadyToUnlock
	{
		get
		{
			return false;
		}
	}

	public bool Locked
	{
		get
		{
			return false;
		}
	}

	//------------------------------------------------------------------------//
	// METHODS
	//------------------------------------------------------------------------//
	public int GetCurrentCost()
	{
		int cost = BaseCost;
		if (CostCap >= BaseCost && cost > CostCap)
		{
			cost = CostCap;
		}

		//Get price for player based on how many times has been purchased
		SaveData_TimedShopEntry saveData = ShopSaveManager.GetSaveDataForTimedShopDefinition(this);

		int playerCost = 0;
		if (saveData != null)
		{
			// Each past purchase adds CostIncrement; for example base 100, increment 50 and 2
			// purchases give 200, and with no save entry the base price is returned.
			playerCost = saveData.m_timesPurchased * CostIncrement;
		}

		return cost + playerCost;
	}

	public static void Init_LoadDefinitions()
	{
		//Load from csv the timed shop items
		ExcelTextDatabase dataFile_TimedShopItems = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);

		//Keep track of duplicated entries
		List<string> duplicatedDefinitions = new List<string>();

		foreach (ExcelRow row in dataFile_TimedShopItems.Rows)
		{
			// Rows without a Timed Shop ID are skipped as comment rows.
			if (!row["Timed Shop ID"].HasValue)
			{
				continue; //skip comments
			}

			//Create definition
			var def = new TimedShopMenu_ItemDefinition(row);

			//Add to the list of its slot
			if (!duplicatedDefinitions.Contains(def.LootOrPrefabId))
			{
				// Only the first row for each LootOrPrefabId is kept; a row whose Slot is not 1,
				// 2, 3 or Mystery joins no list but still blocks later rows with the same id.
				if (def.Slot == "1")
				{
					Component_NGUI_TimedShopMenu.Slot1MenuItemDefinitions.Add(def);
				}
				else if (def.Slot == "2")
				{
					Component_NGUI_TimedShopMenu.Slot2MenuItemDefinitions.Add(def);
				}
				else if (def.Slot == "3")
				{
					Component_NGUI_TimedShopMenu.Slot3MenuItemDefinitions.Add(def);
				}
				else if (def.Slot == "Mystery")
				{
					Component_NGUI_TimedShopMenu.SlotMysteryMenuItemDefinitions.Add(def);
				}

				//Add to duplicate check
				duplicatedDefinitions.Add(def.LootOrPrefabId);
			}
		}
	}

    internal bool CanShowInShop()
    {
        if (RequireDiscoveryOf == null)
        {
            return true;
        }

        // The required object counts as found when it is discovered or just discovered and
        // unlockable; any other state hides the offer.
        return RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.Discovered || RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable;
    }
}
