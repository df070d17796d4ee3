/*
 * Shows one timed-shop offer and runs its purchase. SetInfo stores the item definition and fills
 * labels and icons, then UpdateInfo reads the save entry to show remaining quantity, sold-out
 * state, cost and button enablement. A press passes through sold-out, lock and mystery gates, then
 * either buys directly or, for premium currency, opens a confirmation modal whose callback is
 * CompletePurchase. CompletePurchase drops the item into the world, charges the currency, records
 * the purchase and asks the timed shop menu to refresh every item, which re-reads the raised cost.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Saving;
using I2.Loc;
using System;
using UnityEngine;

public class Component_NGUI_TimedShopMenu_Scroll_Item : MonoBehaviour {

	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnShopItemIcon;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UIButtonScale m_buttonScaler;
	public UIButtonScale m_lockScaler;
	public UILabel m_itemName;
	public UILabel m_itemLevel;
	public UILabel m_itemDesc;
	public UILabel m_cost;
	public UILabel m_soldOutItemName;
	public UILabel m_soldOutItemLevel;
	public GameObject m_rays;
	public GameObject m_container_lockedState;
	public GameObject m_container_unlockedItems;
	public GameObject m_container_soldOut;
	public UILabel m_quantityLeft;
	public ShopButtonID m_currentShopFilter;

	/// <summary>
	/// Price shown and charged, refreshed by UpdateCost from the definition and the number of times
	/// already bought, so it rises after each purchase.
	/// </summary>
	public int CurrentCost;
	/// <summary>
	/// Set by SetInfo and read by every other method here, so SetInfo must run before UpdateInfo or
	/// a press.
	/// </summary>
	private TimedShopMenu_ItemDefinition m_itemDefinition;

	private Material m_originalMaterial;
	private DrawnObject m_itemDrawnObject;
	/// <summary>
	/// True while a mystery offer is still hidden, in which case the first press only reveals it
	/// instead of buying.
	/// </summary>
	private bool m_isMysteryLocked;
	

	/// <summary>
	/// The gates run in order: a sold-out or locked item ignores the press, a ready-to-unlock item
	/// unlocks, and a hidden mystery item is revealed, each without buying.
	/// </summary>
	public void Event_Pressed()
	{
		// A null entry means no purchase record exists, so the item is treated as not sold out.
		SaveData_TimedShopEntry saveData = ShopSaveManager.GetSaveDataForTimedShopDefinition(m_itemDefinition);

		//Do nothing if the shop item has already been bought for the day at its max
		if (saveData != null && saveData.m_timesPurchased >= saveData.m_saleLimit)
		{
			return;
		}

		if (m_itemDefinition.Locked)
		{
			return;
		}

		if (m_itemDefinition.ReadyToUnlock)
		{
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Unlock);
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_1);

            ShopSaveManager.NewUnlockActivated(m_itemDefinition.LootOrPrefabId);
            // Refreshes labels and button state right after the unlock is recorded so the slot
            // reflects it.
            UpdateInfo();
            Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_itemName, m_button.gameObject);
			return;
		}

		if (m_isMysteryLocked)
		{
			SetMysteryItemLocked(false);
			return;
		}

		GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop"), "itemClicked", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

		// Only premium items are stopped here with the not-enough prompt; non-premium items depend
		// on UpdateInfo having disabled the button when they are unaffordable.
		if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
		{
			Currencies.ShowNotEnoughPremiumCurrency(true);
			GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop"), "fail", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

			return;
		}

		// Purchase directly with Kala
		if (m_itemDefinition.CurrencyType != CurrencyID.Premium)
		{
			CompletePurchase();
		}
		// Show confirmation panel for Gala
		else
		{
			TryConfirmPurchase();
		}
	}

	private void TryConfirmPurchase()
	{
		//Show confirm dialog first
		string purchaseTitle = ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
		string message = ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;
		// Inserts the item's display name at the {NAME} placeholder of the localized body text.
		message = message.Replace("{NAME}", m_itemDefinition.ObjectDef.Name);

		//If purchase was free then don't prompt
		if (CurrentCost == 0)
		{
			CompletePurchase();
		}
		else
		{
			// CompletePurchase is the modal's confirm callback, so charging waits for the player
			// to accept; a free item skips the modal entirely.
			GuiManager.ShowModal_PurchaseConfirmation(purchaseTitle, message, m_itemDefinition.CurrencyType, CurrentCost, true, CompletePurchase, null,m_itemDefinition.ObjectDef.PrefabName);
		}
	}


	/// <summary>
	/// Re-checks affordability because the premium balance may have changed while the confirmation
	/// modal was open.
	/// </summary>
	private void CompletePurchase()
	{
		//Check again in case item was updated in modal validation
		//If it is not a guaranteed purchase as this is directly after calling CanAfford
		if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
		{
			Currencies.ShowNotEnoughPremiumCurrency(true);
			GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop"), "fail", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

			return;
		}
		// Uses the egg menu background height when the most recently opened shop was the egg shop,
		// otherwise the regular shop background height.
		int shopBGHeight = Component_NGUI_ShopMenu.s_mostRecentShopButton == ShopButtonID.EggShop ?
			InLevel_UIEventHandler.Instance.EggMenu_BG.height : InLevel_UIEventHandler.Instance.ShopMenu_BG.height;
		int shopBGscreenHeight = (int)(GuiManager.GuiPixelsToScreenPixels(shopBGHeight));
		// Half the background's screen height; for example a background of 1000 screen pixels
		// gives 500.
		int shopBGscreenHeightNormalized = (shopBGscreenHeight / 2);

		Vector3 shopBotomMidScreenSpace = GuiManager.GetScreenCenterInScreenSpace();
		// The drop point is the screen centre shifted up by half the background height, then
		// converted to world space through the main camera.
		shopBotomMidScreenSpace = new Vector3(shopBotomMidScreenSpace.x, shopBotomMidScreenSpace.y + (shopBGscreenHeightNormalized), shopBotomMidScreenSpace.z);
		var shopBottomMidWorldSpace = CameraManager.Camera.ScreenToWorldPoint(shopBotomMidScreenSpace);


		//Drop the game object in world
		DrawnObject drop = DrawnObject.CreateInFreeCell(m_itemDefinition.Prefab,
			PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, true, true, shopBottomMidWorldSpace, 0.5f);

		//Display purchase dialog
		FloatingText.CreateInfoText("+" + drop.Definition.Name + "!", InfoTextColorID.Green, drop, TextAppearLocationID.Right);

		//Play purchase sound
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyFromShop);

		//Center on shop elements, to show the animation of item dropping in
		CameraManager.Instance.SetFollowTarget(drop, true);
		// Offsets the camera centre by the full background height while it follows the dropped
		// item.
		CameraManager.Instance.SetCameraCenterOffset(0, 0, shopBGscreenHeight, 0);

		//Consume currency
		Currencies.Charge(m_itemDefinition.CurrencyType, CurrentCost, EnumEconSpendType.BUY_ITEM_KALA, m_itemDefinition.ObjectDef);
		Track.PurchasedStoreOrBuildItem(m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType);

		// Records the purchase in save data before refreshing all menu items, so refreshed costs
		// and remaining quantities include this sale.
		ShopSaveManager.PurchaseSmartTimedShopItem(m_itemDefinition);
		Component_NGUI_TimedShopMenu.UpdateAllMenuItems();
		GGAnalyticsHelper.SendStoreFunnelEvent((m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop"), "success", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
	}

	/// <summary>
	/// Switches between the locked cover and the item details, and hides the item icon and rays
	/// while locked.
	/// </summary>
	private void SetMysteryItemLocked(bool isLocked)
	{
		m_container_lockedState.SetActive(isLocked);
		m_container_unlockedItems.SetActive(!isLocked);
		m_isMysteryLocked = isLocked;

		//hide rays and icon when locked
		m_drawnShopItemIcon.gameObject.SetActive(!isLocked);
		m_rays.gameObject.SetActive(!isLocked);
	}

	public void SetInfo(TimedShopMenu_ItemDefinition def, bool isMysteryLocked)
	{
		m_itemDefinition = def;

		//Set up visual revealed state
		SetMysteryItemLocked(isMysteryLocked);

		m_itemName.text = m_itemDefinition.ObjectDef.Name;
		m_itemName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
		m_itemName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;

		m_itemLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel ? ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel : string.Empty;

		m_itemDesc.text = m_itemDefinition.ObjectDef.DescriptionShort_Base;

		m_soldOutItemName.text = m_itemDefinition.ObjectDef.Name;
		m_soldOutItemName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
		m_soldOutItemName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;

		m_soldOutItemLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel ? ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel : string.Empty ;

		// Keeps the item's icon object; the currency icon is drawn into its own widget and not
		// stored.
		m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon, true);
		DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_itemDefinition.CurrencyType], m_drawnCurrencyIcon, false);

		//Only show rare item rays when we unlocked item and if not common
		m_rays.SetActive(m_itemDefinition.Unlocked && m_itemDefinition.ObjectDef.Rarity.Rareness >= RarityID.Rare? true : false);

		// Runs after the static labels are set so quantity, sold-out state, cost and button state
		// come from the current save data.
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		SaveData_TimedShopEntry saveData = ShopSaveManager.GetSaveDataForTimedShopDefinition(m_itemDefinition);
		if (saveData != null)
		{
			// Remaining count is the sale limit minus times bought; for example a limit of 3 with
			// 1 bought shows 2.
			m_quantityLeft.text = string.Format(ScriptLocalization.Script.Smart_Timed_Shop_Quantity_Left, (saveData.m_saleLimit - saveData.m_timesPurchased));

			//Sold out case
			if (saveData.m_timesPurchased >= saveData.m_saleLimit)
			{
				// Once purchases reach the limit, the item details are replaced by the sold-out
				// panel.
				m_container_unlockedItems.SetActive(false);
				m_container_soldOut.SetActive(true);
			}
		}

		UpdateCost();
		if (CurrentCost > 0)
		{
			// Formats with group separators, so 1500 becomes 1,500 under a culture that groups
			// with commas.
			m_cost.text = string.Format("{0:n0}", CurrentCost);
		}
		else
		{
			m_cost.text = ScriptLocalization.Script.FreeExclamation;
		}

		// Premium items stay pressable even when unaffordable so a press can open the
		// not-enough-currency prompt; other currencies need enough funds.
		bool buttonShouldBeEnabled = (Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) || m_itemDefinition.CurrencyType == CurrencyID.Premium);

		//run only condition
		bool runOnly_disableButton_premium = (m_itemDefinition.CurrencyType == CurrencyID.Premium) && Game.ChildModeOn;

		if ((buttonShouldBeEnabled && m_itemDefinition.Unlocked) || m_itemDefinition.ReadyToUnlock)
		{
			// In child mode, premium items are disabled even when they are affordable.
			if (!runOnly_disableButton_premium)
			{
				// The button and cost colour change only when enablement flips, so the colour is
				// rewritten only on a transition.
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
		}
		else
		{
			if (m_button.isEnabled)
			{
				m_button.isEnabled = false;
				m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
			}
		}

		// Follows ReadyToUnlock, which is always false for these definitions, so the lock scaler
		// ends up disabled.
		m_lockScaler.enabled = m_itemDefinition.ReadyToUnlock;
	}



	private void UpdateCost()
	{
		// Delegates to the definition, whose cost grows with the stored purchase count.
		CurrentCost = m_itemDefinition.GetCurrentCost();
	}


}
