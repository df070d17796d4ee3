/*
 * Build shop for the current level or home area. Rows of the build catalog are loaded as
 * BuildMenu_ItemDefinition objects into the static MenuItemDefinitions list.
 * Component_NGUI_BuildMenu creates one scroll item per matching definition the first time the menu
 * opens and afterwards only refreshes those items; it also counts visible and affordable entries
 * for the build button. Each Component_NGUI_BuildMenu_Scroll_Item shows one entry's name, cost and
 * lock state, and handles the star-unlock tap. On purchase it places a build site above the menu,
 * charges the cost and reopens the menu so prices refresh. The item list persists between openings
 * until SceneChangeCleanup empties it.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using BrataRen.MergeDragons;
using System;

/// <summary>
/// Static hub of the build menu: it holds the definitions and the live scroll items, and opens,
/// hides and refreshes the menu.
/// </summary>
public class Component_NGUI_BuildMenu
{
	/// <summary>
	/// Emptying the list makes the next TriggerBuildMenu create fresh items for the new scene
	/// instead of updating the items from the previous one.
	/// </summary>
	public static void SceneChangeCleanup()
	{
		if (NGUI_MenuItems.Count > 0)
		{
			NGUI_MenuItems.Clear();
			NGUI_MenuItems = new List<Component_NGUI_BuildMenu_Scroll_Item>();
		}
	}

	/// <summary>
	/// Filled by BuildMenu_ItemDefinition.Init_LoadDefinitions. Its order sets the order of items
	/// inside each group of the menu.
	/// </summary>
	public static List<BuildMenu_ItemDefinition> MenuItemDefinitions = new List<BuildMenu_ItemDefinition>();
	/// <summary>
	/// Live scroll items. An empty list is what makes TriggerBuildMenu create them.
	/// </summary>
	public static List<Component_NGUI_BuildMenu_Scroll_Item> NGUI_MenuItems = new List<Component_NGUI_BuildMenu_Scroll_Item>();
	/// <summary>
	/// Both values are written only by RefreshBuildCountButtonAndPips: whether any visible item is
	/// not Locked, and how many of those the player can currently afford.
	/// </summary>
	public static bool IsBuildShopActive = false;
	public static int BuildShopCount = 0;

	/// <summary>
	/// Counts items that are shown in this kind of area and are not Locked; ready-to-unlock items
	/// still count. It then counts how many of those are affordable at their current cost. For
	/// example, three such items with one affordable give IsBuildShopActive true and BuildShopCount
	/// 1, and then the uber shop is refreshed.
	/// </summary>
	public static void RefreshBuildCountButtonAndPips()
	{
		// Outside a level or home area nothing is counted, and the previous values stay as they
		// were.
		if (!Game.InLevelOrHome)
		{
			return;
		}

		//Build Menu Item Count And Pips
		int itemCount = 0;
		int purchaseableCount = 0;
		foreach (BuildMenu_ItemDefinition item in MenuItemDefinitions)
		{
			if ( Game.Instance.CurrentLevel.Data.IsAHomeArea && !item.ShowInHomeMenu )
			{
				continue;
			}
			
			if ( Game.Instance.CurrentLevel.Data.IsALevel && !item.ShowInLevelMenu )
			{
				continue;
			}
			
			if (item.Locked)
			{
				continue; 
			}

			itemCount++;

			if (Currencies.CanAfford(item.CurrencyType, item.GetCurrentCost()))
			{
				purchaseableCount++;
			}
		}
		
		Component_NGUI_BuildMenu.IsBuildShopActive = itemCount != 0;
		Component_NGUI_BuildMenu.BuildShopCount = purchaseableCount;
		
		//UberShop
		InLevel_UIEventHandler.Instance.RefreshUberShop();
	}

	public static void BuildMenuButtonPressed()
	{
		TriggerBuildMenu();
	}
	
	public static void ShowNoBuilders()
	{
		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_NoBuilders_Title, ScriptLocalization.Script.Dialog_NoBuilders_Body);
	}

	/// <summary>
	/// The first opening creates the items; later openings call UpdateInfo on each existing item,
	/// so costs and lock states match the current stars and balance.
	/// </summary>
	public static void TriggerBuildMenu()
	{
		GameObject BuildMenuObj = InLevel_UIEventHandler.Instance.BuildMenu_Container.gameObject;

		if (NGUI_MenuItems.Count == 0)
		{
			AddAllMenuItems();
		}
		else
		{
			UpdateAllMenuItems();
		}

		Component_NGUI_UITransition target = BuildMenuObj.GetComponent<Component_NGUI_UITransition>();
		target.Show();

		//Force close the banner
		InLevel_UIEventHandler.Instance.Obj_BuildButtonSpendBannerTransitioner.HideImmediate();
	}

	public static void HideBuildMenu()
	{
		GameObject BuildMenuObj = InLevel_UIEventHandler.Instance.BuildMenu_Container.gameObject;

        Component_NGUI_UITransition target = BuildMenuObj.GetComponent<Component_NGUI_UITransition>();
        target.Hide();
	}
	
	/// <summary>
	/// Creates one prefab instance per matching definition under the grid in three passes: unlocked
	/// items, then items ready to unlock, then locked items, each group in catalog order. Any area
	/// that is not a home area uses the level-menu flag.
	/// </summary>
	private static void AddAllMenuItems()
	{
		UIGrid root = InLevel_UIEventHandler.Instance.BuildMenu_Grid;

		Component_NGUI_BuildMenu_Scroll_Item NGUIMenuItem = null;
		GameObject NGUIMenuItemObject;
		
		List<BuildMenu_ItemDefinition> filteredMenuItems = new List<BuildMenu_ItemDefinition>();
		foreach (BuildMenu_ItemDefinition item in MenuItemDefinitions)
		{
			bool isHome = Game.Instance.CurrentLevel.Data.IsAHomeArea;
			if ((isHome && item.ShowInHomeMenu) || (!isHome && item.ShowInLevelMenu))
			{
				filteredMenuItems.Add(item);
			}
		}

		//Unlocked items first
		foreach (BuildMenu_ItemDefinition item in filteredMenuItems)
		{
			if (!item.Unlocked)
			{
				continue;
			}

			NGUIMenuItemObject = NGUITools.AddChild(root.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
			NGUIMenuItem = NGUIMenuItemObject.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();
			NGUIMenuItem.SetInfo(item);
			NGUI_MenuItems.Add(NGUIMenuItem);
		}

		//Then items that are ready to unlock
		foreach (BuildMenu_ItemDefinition item in filteredMenuItems)
		{
			if (!item.ReadyToUnlock)
			{
				continue;
			}

			NGUIMenuItemObject = NGUITools.AddChild(root.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
			NGUIMenuItem = NGUIMenuItemObject.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();
			NGUIMenuItem.SetInfo(item);
			NGUI_MenuItems.Add(NGUIMenuItem);
		}

		//Locked items last
		foreach (BuildMenu_ItemDefinition item in filteredMenuItems)
		{
			if (!item.Locked)
			{
				continue;
			}

			NGUIMenuItemObject = NGUITools.AddChild(root.gameObject, PrefabDB.GetPrefab("NGUI_BuildMenu_Scroll_Item"));
			NGUIMenuItem = NGUIMenuItemObject.GetComponent<Component_NGUI_BuildMenu_Scroll_Item>();
			NGUIMenuItem.SetInfo(item);
			NGUI_MenuItems.Add(NGUIMenuItem);
		}
	}

	/// <summary>
	/// Items keep the definition and grid position they were created with, and only their display
	/// is refreshed. An item that moves between groups therefore stays in its old place until the
	/// list is rebuilt.
	/// </summary>
	private static void UpdateAllMenuItems()
	{
		foreach (Component_NGUI_BuildMenu_Scroll_Item menuItem in NGUI_MenuItems)
		{
			menuItem.UpdateInfo();
		}
	}
}

/// <summary>
/// One entry in the build menu grid. SetInfo must bind a definition before any other method runs,
/// because every method reads m_itemDefinition.
/// </summary>
public class Component_NGUI_BuildMenu_Scroll_Item : MonoBehaviour
{
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnBuildingIcon;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UIButtonScale m_buttonScaler;
	public UIButtonScale m_lockScaler;
	public UILabel m_buildingName;
	public UILabel m_buildingLevel;
	public UILabel m_buildingDesc;
	public UILabel m_cost;
	public GameObject m_rays;
	public GameObject obj_tapToUnlock;
	public GameObject m_container_unlockedItems;
	public GameObject m_container_lockedItems;
	public UILabel m_unlockStarCount;
	public UILabel m_unlockText;
	/// <summary>
	/// Cached by UpdateCost from GetCurrentCost. The purchase checks and the charge use this cached
	/// value, so it is only as current as the last UpdateInfo.
	/// </summary>
	public int CurrentCost;

	private BuildMenu_ItemDefinition m_itemDefinition;
	private Material m_originalMaterial;
	/// <summary>
	/// The building icon. It is drawn again from scratch when the item becomes unlocked, because
	/// the locked state blacks it out.
	/// </summary>
	private DrawnObject m_itemDrawnObject;

	/// <summary>
	/// Taps on locked items are ignored. A tap on a ready-to-unlock item records the unlock with
	/// ShopSaveManager and refreshes this item, with no charge. Otherwise the purchase flow runs.
	/// </summary>
	public void Event_Pressed()
	{
		if (m_itemDefinition.Locked)
		{
			return;
		}

		if (m_itemDefinition.ReadyToUnlock)
		{
			AudioManager.Instance.Play(AudioManager.Instance.SFX_Unlock, 1.0f);
			AudioManager.Instance.Play(AudioManager.Instance.SFX_LevelComplete_2, 1.0f);
			ShopSaveManager.NewUnlockActivated(m_itemDefinition.SaveID);
			UpdateInfo();
			Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_buildingName, m_button.gameObject);
			return;
		}

		GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "itemClicked", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

		// Premium buttons stay enabled even when unaffordable (see UpdateInfo), so a short premium
		// balance is caught here. A non-premium item skips this check and goes straight to
		// CompletePurchase.
		if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
		{
			Currencies.ShowNotEnoughPremiumCurrency(true);
			GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "fail", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
			return;
		}

		if (m_itemDefinition.CurrencyType != CurrencyID.Premium)
		{
			CompletePurchase();
		}
		else
		{
			TryConfirmPurchase();
		}
	}

	/// <summary>
	/// The {NAME} placeholder in the body text is replaced with the item name. Confirming calls
	/// CompletePurchase, which checks affordability again before charging.
	/// </summary>
	private void TryConfirmPurchase()
	{
		string header = ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
		string body = ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;
		body = body.Replace("{NAME}", m_itemDefinition.ObjectDef.Name);
		GuiManager.ShowModal_PurchaseConfirmation(header, body, m_itemDefinition.CurrencyType, CurrentCost, true, CompletePurchase, null, m_itemDefinition.ObjectDef.PrefabName, true);
	}

	private void CompletePurchase()
	{
		// Nothing is charged until a build site exists and has a Component_Constructible. A board
		// with no free cell, or a missing component, returns before Charge.
		if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
		{
			Currencies.ShowNotEnoughPremiumCurrency(true);
			GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "fail", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
			return;
		}

		//Place the build site in the visible area above the menu
		int menuHeight = InLevel_UIEventHandler.Instance.BuildMenu_BG.height;
		// The menu background height is given in GUI units and converted to screen pixels. The
		// target point is raised above screen center by half of it, e.g. a menu 400 pixels tall
		// moves the target 200 pixels up.
		int menuHeightPixels = (int)GuiManager.GuiPixelsToScreenPixels(menuHeight);
		int halfMenuHeightPixels = menuHeightPixels / 2;
		Vector3 screenPosition = GuiManager.GetScreenCenterInScreenSpace();
		screenPosition = new Vector3(screenPosition.x, screenPosition.y + halfMenuHeightPixels, screenPosition.z);
		Vector3 worldPosition = CameraManager.Camera.ScreenToWorldPoint(screenPosition);

		DrawnObject buildSite = DrawnObject.CreateInFreeCell(m_itemDefinition.BuildSitePrefab, PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, false, true, worldPosition, 0.5f);
		// A null result from CreateInFreeCell is treated as having no free space.
		if (buildSite == null)
		{
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_NotEnoughSpace_Title, ScriptLocalization.Script.Dialog_NotEnoughSpace_Body);
			return;
		}

		Component_Constructible constructible = buildSite.GetComponent<Component_Constructible>();
		if (constructible == null)
		{
			GuiManager.ErrorMessage("Constructible component was NULL on purchased object: " + buildSite);
			return;
		}

		constructible.Init(m_itemDefinition);

		string infoText = "+ " + ScriptLocalization.Script.FloatingText_BuildSite + " " + m_itemDefinition.ObjectDef.Name;
		FloatingText.CreateInfoText(infoText, InfoTextColorID.Green, buildSite, TextAppearLocationID.OverlapObject);

		CameraManager.Instance.SetFollowTarget(buildSite, true);
		CameraManager.Instance.SetCameraCenterOffset(0, 0, menuHeightPixels, 0);

		Currencies.Charge(m_itemDefinition.CurrencyType, CurrentCost, EnumEconSpendType.BUY_ITEM, m_itemDefinition.ObjectDef, -1);
		Track.PurchasedStoreOrBuildItem(m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType);

		AudioManager.Instance.Play(AudioManager.Instance.SFX_BuyFromShop, 1.0f);

		// Reopening the menu refreshes every item after the charge, so costs that grow with the
		// number of objects in their category, and each button's affordability, are updated.
		Component_NGUI_BuildMenu.TriggerBuildMenu();

		GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "success", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
	}

	/// <summary>
	/// Binds the definition, fills the texts and icons that do not change, then runs UpdateInfo for
	/// the parts that do. The star label reads earned over required, e.g. "12/20". Rays show only
	/// for unlocked items with a rareness of 3 or more.
	/// </summary>
	public void SetInfo(BuildMenu_ItemDefinition def)
	{
		m_itemDefinition = def;

		m_buildingName.text = m_itemDefinition.ObjectDef.Name;
		m_buildingName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
		m_buildingName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;
		m_buildingLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel ? ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel : string.Empty;
		m_buildingDesc.text = m_itemDefinition.ObjectDef.DescriptionShort_Base;

		m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnBuildingIcon, true);
		DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_itemDefinition.CurrencyType], m_drawnCurrencyIcon, false);

		m_unlockStarCount.text = LevelDataManager.TotalStarsEarned + "/" + def.StarsToUnlock;
		if (m_itemDefinition.ReadyToUnlock)
		{
			m_unlockText.text = ScriptLocalization.Script.TapToUnlock;
		}

		m_rays.SetActive(m_itemDefinition.Unlocked && (int)m_itemDefinition.ObjectDef.Rarity.Rareness >= 3);

		UpdateInfo();
	}

	/// <summary>
	/// The button is enabled when the item is unlocked and affordable, or when it is ready to
	/// unlock, unless it costs premium currency while child mode is on. Premium always counts as
	/// affordable here, so a tap reaches the shortage prompt.
	/// </summary>
	public void UpdateInfo()
	{
		UpdateLockedState();
		UpdateCost();

		// The "n0" format groups thousands and drops decimals, e.g. 12500 shows as "12,500" in an
		// English culture.
		m_cost.text = string.Format("{0:n0}", CurrentCost);

		bool canAfford = Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) || m_itemDefinition.CurrencyType == CurrencyID.Premium;
		bool blockedByChildMode = m_itemDefinition.CurrencyType == CurrencyID.Premium && Game.ChildModeOn;

		if (((canAfford && m_itemDefinition.Unlocked) || m_itemDefinition.ReadyToUnlock) && !blockedByChildMode)
		{
			// The cost color changes only when the button's enabled state actually flips.
			if (!m_button.isEnabled)
			{
				m_button.isEnabled = true;
				m_cost.color = Currencies.Color_CurrencyText;
			}
		}
		else
		{
			if (m_button.isEnabled)
			{
				m_button.isEnabled = false;
				m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
			}
		}

		m_lockScaler.enabled = m_itemDefinition.ReadyToUnlock;
		obj_tapToUnlock.SetActive(m_itemDefinition.ReadyToUnlock);
	}

	/// <summary>
	/// Compares the locked container's active state before and after the update, so the icon work
	/// runs only on a change. Becoming locked blacks out the icon with a shared material; becoming
	/// unlocked destroys the icon and draws a new one. On the first call from SetInfo, the "before"
	/// state comes from the instantiated prefab.
	/// </summary>
	private void UpdateLockedState()
	{
		bool wasLocked = m_container_lockedItems.activeSelf;

		// The locked container shows for every item that is not Unlocked, including items that are
		// ready to unlock.
		m_container_lockedItems.SetActive(!m_itemDefinition.Unlocked);
		m_container_unlockedItems.SetActive(m_itemDefinition.Unlocked);

		if (wasLocked != m_container_lockedItems.activeSelf)
		{
			if (m_container_lockedItems.activeSelf)
			{
				m_originalMaterial = Globals.SetMaterialOnAll(m_itemDrawnObject.Root, Globals.HSV_BLACK_Material, MaterialTypeID.SharedMaterial, MaterialTypeID.SharedMaterial);
				m_buttonScaler.enabled = false;
			}
			else
			{
				m_itemDrawnObject.DestroyDrawnObject_UI_Icon();
				m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnBuildingIcon, true);
				m_buttonScaler.enabled = true;
			}
		}

		m_lockScaler.enabled = m_itemDefinition.ReadyToUnlock;
	}

	private void UpdateCost()
	{
		CurrentCost = m_itemDefinition.GetCurrentCost();
	}
}

/// <summary>
/// One row of the build catalog: what to build, its build-site prefab, its pricing rules, its star
/// requirement and the menus that list it.
/// </summary>
public class BuildMenu_ItemDefinition
{
	private const string k_DataResourceFileName = "_Data_Catalog - Build";
	private const string k_TabName = "Catalog - Build";

	public string SaveID;
	public GameObject Prefab;
	public GameObject BuildSitePrefab;
	public int BuildTime_Hours;
	public int BuildTime_Mins;
	public int BuildTime_Seconds;
	public int StarsToUnlock;
	public CurrencyID CurrencyType;
	public int SpeedUpCost;
	public int BaseCost;
	public int CostIncrement;
	public CategoryID CostIncrementCategory;
	public bool ShowInHomeMenu;
	public bool ShowInLevelMenu;
	public MatchObjectDefinition ObjectDef;
	public List<string> Tags;

	/// <summary>
	/// Reads typed columns by header name. A Cost Increment above zero needs a Cost Increment
	/// Category; without one an error message is shown and the category keeps its default value.
	/// ObjectDef is looked up by the prefab's name, so the dictionary indexer throws if that name
	/// is missing. Tags stays null when the sheet has no Tag column.
	/// </summary>
	public BuildMenu_ItemDefinition(ExcelRow row)
	{
		SaveID = (string)row["Save ID"];
		Prefab = PrefabDB.GetPrefab((string)row["Prefab"]);
		CurrencyType = row["Currency"].Enum<CurrencyID>();
		BaseCost = (int)row["Cost"];
		CostIncrement = (int)row["Cost Increment"];
		StarsToUnlock = (int)row["Stars to Unlock"];

		if (CostIncrement > 0)
		{
			if (row["Cost Increment Category"].HasValue)
			{
				CostIncrementCategory = row["Cost Increment Category"].Enum<CategoryID>();
			}
			else
			{
				GuiManager.ErrorMessage("Expected build definition " + Prefab + " to have a Cost Increment Category because it has a Cost Increment.");
			}
		}

		BuildTime_Hours = (int)row["Build Hrs"];
		BuildTime_Mins = (int)row["Build Mins"];
		BuildTime_Seconds = (int)row["Build Secs"];
		BuildSitePrefab = PrefabDB.GetPrefab((string)row["Build Site Prefab"]);
		ShowInHomeMenu = (bool)row["Show in Home Menu"];
		ShowInLevelMenu = (bool)row["Show in Level Menu"];
		SpeedUpCost = (int)row["Speed Up Cost"];
		ObjectDef = MatchObjectDefinition.Definitions[Prefab.name];

		if (row.HasColumn("Tag"))
		{
			Tags = new List<string>();
			string[] tags = row["Tag"].StringArray();
			if (tags != null)
			{
				Tags.AddRange(tags);
			}
		}
	}

	/// <summary>
	/// Items with no star requirement are always unlocked. Other items are unlocked only once the
	/// player has activated the unlock, even if they already have enough stars.
	/// </summary>
	public bool Unlocked
	{
		get { return StarsToUnlock <= 0 || ShopSaveManager.DidPlayerActivateUnlock(SaveID); }
	}

	/// <summary>
	/// True only when there is a positive requirement, enough stars and no activation yet. For
	/// example, a requirement of 20 with 25 stars earned and no activation gives true.
	/// </summary>
	public bool ReadyToUnlock
	{
		get
		{
			if (StarsToUnlock <= 0)
			{
				return false;
			}
			return LevelDataManager.TotalStarsEarned >= StarsToUnlock && !ShopSaveManager.DidPlayerActivateUnlock(SaveID);
		}
	}

	/// <summary>
	/// Looks only at stars, not at activation.
	/// </summary>
	public bool Locked
	{
		get { return LevelDataManager.TotalStarsEarned < StarsToUnlock; }
	}

	/// <summary>
	/// The number of stars still missing, floored at zero. For example, a requirement of 20 with 12
	/// earned gives 8.
	/// </summary>
	public int UnlockIn
	{
		get { return Math.Max(0, StarsToUnlock - LevelDataManager.TotalStarsEarned); }
	}

	public bool HasCostIncrement
	{
		get { return CostIncrement > 0; }
	}

	/// <summary>
	/// Rows without a Prefab are skipped. The first accepted row for a SaveID wins, and rows whose
	/// tags GGIAPStoreHelper.IsValidTag rejects are dropped. A row rejected for its tags does not
	/// reserve its SaveID, so a later row with the same SaveID can still be added.
	/// </summary>
	public static void Init_LoadDefinitions()
	{
		ExcelTextDatabase database = new ExcelTextDatabase(k_DataResourceFileName, k_TabName);
		List<string> addedSaveIDs = new List<string>();

		foreach (ExcelRow row in database.Rows)
		{
			if (!row["Prefab"].HasValue)
			{
				continue;
			}

			BuildMenu_ItemDefinition definition = new BuildMenu_ItemDefinition(row);
			if (!addedSaveIDs.Contains(definition.SaveID) && GGIAPStoreHelper.IsValidTag(definition.Tags))
			{
				Component_NGUI_BuildMenu.MenuItemDefinitions.Add(definition);
				addedSaveIDs.Add(definition.SaveID);
			}
		}
	}

	/// <summary>
	/// The cost grows with the objects already present in CostIncrementCategory. Each object adds
	/// 3^(ItemLevel-1) increments, with level 0 counted like level 1. For example, base 100,
	/// increment 10 and objects at levels 1, 2 and 3 give 1+3+9 = 13 increments, so the cost is 100
	/// + 130 = 230.
	/// </summary>
	public int GetCurrentCost()
	{
		int cost = BaseCost;

		if (!HasCostIncrement)
		{
			return cost;
		}

		// With no object list for the category, the base cost is returned.
		if (!DrawnObject.CategoryObjects.ContainsKey(CostIncrementCategory))
		{
			return cost;
		}

		List<DrawnObject> categoryObjects = DrawnObject.CategoryObjects[CostIncrementCategory];
		int incrementCount = 0;
		foreach (DrawnObject drawnObject in categoryObjects)
		{
			int level = drawnObject.Definition.ItemLevel;
			if (level > 0)
			{
				level--;
			}
			incrementCount += (int)Math.Pow(3, level);
		}

		cost += incrementCount * CostIncrement;
		return cost;
	}
}
