/*
 * Builds the catalogue of purchasable packs from a spreadsheet tab and links it to store data.
 * LoadDefinitions reads every row and constructs a definition from each row that has an AppleID.
 * It registers those whose tags pass GGIAPStoreHelper.IsValidTag in both Definitions and
 * DefinitionMap, keyed by UnityID. UpdateWithRemoteStoreData later copies each store product's
 * localized price and title into the definition whose UnityID equals the product id. The static
 * getters fetch fixed packs from the same map, so they and the update depend on LoadDefinitions
 * having run first.
 */
using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine.Purchasing;
using UnityEngine;

public class PremiumCurrencyPackDefinition
{
	private const string k_DataResourceFileName = "_Data_Catalog - Dragon Gems";
	private const string k_TabName = "Catalog - Dragon Gems";

	/// <summary>
	/// Definitions keeps load order, and DefinitionMap holds the same objects by UnityID.
	/// LoadDefinitions adds to both together, which keeps them in step.
	/// </summary>
	public static List<PremiumCurrencyPackDefinition> Definitions = new List<PremiumCurrencyPackDefinition>();
	public static UberDictionary<string, PremiumCurrencyPackDefinition> DefinitionMap = new UberDictionary<string, PremiumCurrencyPackDefinition>("DefinitionMap", "PremiumCurrencyPackDefinition");

	public GameObject IconPrefab;
	public GameObject ParticlesOnGotGemsDialog;
	public int SubscriptionDays;
	public string UnityID;
	public string AppleProductID;
	public string GooglePlayProductID;
	public int NumberOfGems;
	public string DebugAnalyticsStoreItemName;
	public bool LimitToOne;
	public string SaveID;
	public float Cost;
	/// <summary>
	/// Both texts stay ??? until SetLocalizedNameAndCost runs for this pack.
	/// </summary>
	public string LocalizedCost = "???";
	public string LocalizedProductName = "???";
	public string SizzleTextLocKey;
	public List<string> Tags;
	public List<BundleItem> BundleItems = new List<BundleItem>();
	public bool IsCurrencyPack;
	
	
	/// <summary>
	/// Column headers must match the sheet exactly. Prefab columns are resolved through
	/// PrefabDB.GetPrefab immediately, so a blank cell gives null and a wrong name is reported
	/// during loading.
	/// </summary>
	public PremiumCurrencyPackDefinition(ExcelRow row)
	{
		UnityID = (string)row["Unity ID"];
		SaveID = (string)row["Save ID"];

		string prefabPath = (string)row["Icon Prefab"];
		IconPrefab = !string.IsNullOrEmpty(prefabPath) ? PrefabDB.GetPrefab(prefabPath) : null;
		NumberOfGems = (int)row["Amount"];
		AppleProductID = (string)row["AppleID"];
		GooglePlayProductID = (string)row["GooglePlayID"];
		DebugAnalyticsStoreItemName = (string)row["Analytics Name"];
		LimitToOne = (bool)row["Limite to One?"];
		SizzleTextLocKey = (string)row["Key - Sizzle"];
		IsCurrencyPack = (bool)row["Currency Pack?"];
		Cost = (float) row["Cost"];

		string particlesOnGotGemsDialogPath = (string) row["Particle on Buy"];
		ParticlesOnGotGemsDialog = !string.IsNullOrEmpty(particlesOnGotGemsDialogPath)
			? PrefabDB.GetPrefab(particlesOnGotGemsDialogPath)
			: null;

		// A blank cell leaves SubscriptionDays at 0, which makes IsSubscription false.
		if (row["Subscription Days"].HasValue) {
			SubscriptionDays = (int)row["Subscription Days"];
		}

		// Tags is null when the sheet has no Tag column, and an empty or filled list when it does.
		if (row.HasColumn("Tag")) {
			Tags = new List<string>();
			string[] tagArray = row["Tag"].StringArray();
			if (tagArray != null) {
				Tags.AddRange(tagArray);
			}
		}

		// Up to three bundle items are read. A missing item cell skips that slot, and a missing
		// count defaults to 1, so an item listed with no count adds one of it.
		TryLoadBundleItem(row, "Bundle Item 1", "Bundle Item 1 Count");
		TryLoadBundleItem(row, "Bundle Item 2", "Bundle Item 2 Count");
		TryLoadBundleItem(row, "Bundle Item 3", "Bundle Item 3 Count");
	}
	public bool IsPremiumLand
	{
		get
		{
			return UnityID.Equals("premium_land");
		}
	}

	public bool IsPremiumLand2
	{
		get
		{
			return UnityID.Equals("premium_land_2a") || UnityID.Equals("premium_land_2b");
		}
	}

	public bool IsStarterPack
	{
		get
		{
			return UnityID.Equals("starter_pack");
		}
	}

	public bool IsAlarmBonus {
		get {
			return UnityID.StartsWith("alarm_bonus_", System.StringComparison.Ordinal);
		}
	}
	public bool IsEventOffer {
		get {
			return UnityID.Equals("event_offer");
		}
	}

    public bool IsTimedBundle {
        get {
            return UnityID.StartsWith("timedbundlechest_");
        }
    }

	public bool IsSubscription 
	{
		get 
		{
			return SubscriptionDays > 0;
		}
	}

	private void TryLoadBundleItem(ExcelRow row, string headerItemID, string headerItemCount) {
		if (!row[headerItemID].HasValue) {
			return;
		}

		string itemID = (string) row[headerItemID];
		int itemCount = 1;
		if (row[headerItemCount].HasValue) {
			itemCount = (int) row[headerItemCount];
		}

		BundleItems.Add(new BundleItem(itemID, BundleItemType.IN_GAME_ITEM, itemCount));
	}

	/// <summary>
	/// An empty localized price falls back to ???, while the title is copied as it is.
	/// </summary>
	public void SetLocalizedNameAndCost(Product item) {
		LocalizedCost = item.metadata.localizedPriceString == string.Empty ? "???" : item.metadata.localizedPriceString;
		LocalizedProductName = item.metadata.localizedTitle;
	}

	public static void LoadDefinitions() 
	{
		ExcelTextDatabase excelData = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);
		foreach (ExcelRow row in excelData.Rows) 
		{
			// Rows without an AppleID are skipped before construction. The rest are built, which
			// loads their prefabs, even when the tag check then drops them.
			if (row["AppleID"].HasValue) 
			{
				PremiumCurrencyPackDefinition definition = new PremiumCurrencyPackDefinition(row);
				// The ContainsKey check keeps the first row for a UnityID and ignores later
				// duplicates. It also means a repeated call adds nothing that is already present.
				if (GGIAPStoreHelper.IsValidTag(definition.Tags) && !DefinitionMap.ContainsKey(definition.UnityID)) 
				{
					Definitions.Add( definition );
					DefinitionMap.Add(definition.UnityID, definition);
				}
			}
		}
	}

	public static void UpdateWithRemoteStoreData() {
		ProductCollection apples = Billing.RemoteStoreProducts;
		// Nothing is changed when the store list is null or empty.
		if (apples == null || apples.all == null || apples.all.Length == 0) {
			GuiManager.ErrorMessage("Could not update PremiumCurrencyPackDefinitions with remote store data. Data was null or empty.");
			return;
		}

		foreach (Product apple in apples.all) {
			string id = apple.definition.id;

			// Store products without a matching definition are reported and skipped. Definitions
			// that get no product keep their ??? texts.
			if(!PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey(id)) {
				GuiManager.ErrorMessage("Premium Currency Pack Definition not found for: "+id);
				continue;
			}

			PremiumCurrencyPackDefinition def = PremiumCurrencyPackDefinition.DefinitionMap[id];
			def.SetLocalizedNameAndCost(apple);
		}
	}

	public static PremiumCurrencyPackDefinition GetPremiumLandDefinition() 
	{
		return DefinitionMap["premium_land"];
	}

	public static PremiumCurrencyPackDefinition GetPremiumLand2Definition() 
	{
		int abTestValue = MergeDragonsAppConfig.PREMIUM_LAND_2_STATE;
		// A config value of 1 picks the 2a pack; every other value, including 0, picks 2b.
		if (abTestValue == 1) 
		{
			return DefinitionMap["premium_land_2a"];
		}

		return DefinitionMap["premium_land_2b"];
	}
	
	public static PremiumCurrencyPackDefinition GetStarterPackDefinition() 
	{
		return DefinitionMap["starter_pack"];
	}

	public static PremiumCurrencyPackDefinition GetTimedEventOffer() 
	{
		return DefinitionMap["event_offer"];
	}

	public static PremiumCurrencyPackDefinition GetBundlePackDefinition(string i_bundlePremiumPackID)
	{
		// Null or empty IDs return null without a map lookup.
		if (!string.IsNullOrEmpty(i_bundlePremiumPackID)) 
		{
			return DefinitionMap[i_bundlePremiumPackID];
		}

		return null;
	}

    public static PremiumCurrencyPackDefinition GetTimedBundleChestDefinition(string id)
    {
        return DefinitionMap[id];
    }
}
