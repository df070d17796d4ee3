#if NGUI
using BrataRen.MergeDragons;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopMenu_ItemDefinition
{
	private const string k_DataResourceFileName = "_Data_Catalog - Shop";
	private const string k_TabName = "Catalog - Shop";

	// Connect to saving have data including 'should be shown in this menu', stars required to unlock and 'required discovery to appear in this menu' flags
	public string SaveID;
	public GameObject Prefab;
	public CurrencyID CurrencyType;
	public int BaseCost;
	public int CostCap = -1;
	public int StarsToUnlock;
	public int CategoryCostIncrement;
	public int PermaCostIncrement;
	public CategoryID CostIncrementCategory;
	public string PermaIncrementTag;
	public MatchObjectDefinition ObjectDef;
	public MatchObjectDefinition RequireDiscoveryOf;
	public List<string> Tags;
	public Boolean ShowInShopMenu_Eggs;
	public Boolean ShowInShopMenu_Chest;
    public float IconScaleFactor = 1;

	public ShopMenu_ItemDefinition(ExcelRow row)
	{
		SaveID = (string)row["Save ID"];
		Prefab = PrefabDB.GetPrefab((string)row["Prefab"]);
		CurrencyType = row["Currency"].Enum<CurrencyID>();
		BaseCost = (int)row["Cost"];
		CategoryCostIncrement = (int)row["Cost Increment"];
		PermaCostIncrement = (int)row["Perma-Increment"];
		StarsToUnlock = (int)row["Stars to Unlock"];

		if (CategoryCostIncrement > 0)
		{
			if (row["Cost Increment Category"].HasValue)
			{
				CostIncrementCategory = row["Cost Increment Category"].Enum<CategoryID>();
			}
			else
			{
				GuiManager.ErrorMessage("Expected shop definition " + Prefab + " to have a Cost Increment Category because it has a Cost Increment.");
			}
		}

		if (PermaCostIncrement > 0)
		{
			if (row["Perma-Increment Tag"].HasValue)
			{
				PermaIncrementTag = (string)row["Perma-Increment Tag"];
			}
			else
			{
				GuiManager.ErrorMessage("Expected shop definition " + Prefab + " to have a Perma-Increment Tag because it has a Perma-Increment.");
			}
		}

		if (row["Cost Cap"].HasValue)
		{
			CostCap = (int)row["Cost Cap"];
		}

		// This happens to make things easier later on
		ObjectDef = MatchObjectDefinition.Definitions[Prefab.name];

		ShowInShopMenu_Eggs = (Boolean)row["Show in: Egg Button"];
		ShowInShopMenu_Chest = (Boolean)row["Show in: Chest Button"];
		Tags = new List<string>();
		if (row.HasColumn("Tag"))
		{
			string[] tags = row["Tag"].StringArray();
			if (tags != null)
			{
				Tags.AddRange( tags );
			}
		}
	
		if (row["Required Discovery"].HasValue)
		{
			string discoveryRequirement = (string)row["Required Discovery"];

			if(!MatchObjectDefinition.Definitions.ContainsKey(discoveryRequirement))
			{
				GuiManager.ErrorMessage("Shop data has a bad entry in _Required Discovery_ of: " + discoveryRequirement);
			}
			else
			{
				RequireDiscoveryOf = MatchObjectDefinition.Definitions[discoveryRequirement];
			}
		}
        if (row["Icon Scale Factor"].HasValue)
        {
            IconScaleFactor = (float)row["Icon Scale Factor"];
        }
	}

	public bool Unlocked
	{
		get
		{
			return StarsToUnlock <= 0 || ShopSaveManager.DidPlayerActivateUnlock(SaveID);
		}
	}

	public bool ReadyToUnlock
	{
		get
		{
			if (StarsToUnlock <= 0) return false; // no need for player to click someting is already unlocked
			return LevelDataManager.TotalStarsEarned >= StarsToUnlock && !ShopSaveManager.DidPlayerActivateUnlock(SaveID);
		}
	}

	public bool Locked
	{
		get
		{
			return LevelDataManager.TotalStarsEarned < StarsToUnlock;
		}
	}

	public int UnlockIn
	{
		get
		{
			return Math.Max(0, StarsToUnlock - LevelDataManager.TotalStarsEarned);
		}
	}

	public bool HasCategoryCostIncrement
	{
		get
		{
			return CategoryCostIncrement > 0;
		}
	}

	public bool HasPermaCostIncrement
	{
		get
		{
			return PermaCostIncrement > 0;
		}
	}

	public int GetCurrentCost()
	{
		int currentCost = BaseCost;

		if (HasCategoryCostIncrement)
		{
			// This looks confusing, but the gist is that Dragons have a level > 0, and benches have
			// a level = 0. Benches should cost the same when no dragons are in play, but when we're
			// counting dragon levels, we should start from 0 and not from 1 (so dragon1 doesn't cost
			// the same as bench).
			if (DrawnObject.CategoryObjects.ContainsKey(CostIncrementCategory))
			{
				List<DrawnObject> costIncrementObjects = DrawnObject.CategoryObjects[CostIncrementCategory];

				int costDelta = 0;
				foreach (DrawnObject currObj in costIncrementObjects)
				{
					int ciLevel = currObj.Definition.ItemLevel;
					if (ciLevel > 0) ciLevel--;

					costDelta += (int)Math.Pow(3, ciLevel);
				}

				currentCost += costDelta * CategoryCostIncrement;
			}
		}

		if (HasPermaCostIncrement)
		{
			currentCost += PermaCostIncManager.GetIncrementValue(PermaIncrementTag);
		}

		if (CostCap >= BaseCost && currentCost > CostCap)
		{
			currentCost = CostCap;
		}

		return currentCost;
	}

	public static void Init_LoadDefinitions()
	{
		ExcelTextDatabase d = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);

		// Items are added multiple times, because they should appear in multiple menus.
		// See the data to verify.
		List<string> savedIdList = new List<string>();

		foreach (ExcelRow row in d.Rows)
		{
			if (!row["Prefab"].HasValue) continue;

			ShopMenu_ItemDefinition def = new ShopMenu_ItemDefinition(row);

			if (!savedIdList.Contains(def.SaveID))
			{
				foreach (string tag in def.Tags)
				{
                    if (!Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.ContainsKey(tag))
                    {
                        Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag.Add(tag, new List<ShopMenu_ItemDefinition>());
                    }

                    Component_NGUI_ShopMenu.MenuItemDefinitionsPerTag[tag].Add(def);
				}

				savedIdList.Add(def.SaveID);
			}
		}
	}
	
	internal bool CanShowInShop()
	{
		// Always allowed to show if there is no item required for discovery
		if(RequireDiscoveryOf == null)
		{
			return true;
		}
		
		return (RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.Discovered || RequireDiscoveryOf.m_discoveryState == DiscoveryItemStateID.JustDiscoveredAndUnlockable);
	}
}
#endif
