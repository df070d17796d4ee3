#if NGUI
using UnityEngine;
using BrataRen.MergeDragons;
using I2.Loc;

public class Component_NGUI_ShopMenu_Scroll_Item : MonoBehaviour
{
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnShopItemIcon;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UIButtonScale m_buttonScaler;
	public UIButtonScale m_lockScaler;
	public UILabel m_itemName;
	public UILabel m_itemLevel;
	public UILabel m_itemDesc;
	public UILabel m_cost;
	public GameObject m_rays;
	public GameObject obj_tapToUnlock;
	public GameObject m_container_unlockedItems;
	public GameObject m_container_lockedItems;
	public UILabel m_unlockStarCount;
	public UILabel m_unlockText;
    public ShopButtonID m_currentShopFilter;

	private ShopMenu_ItemDefinition m_itemDefinition;
	private Material m_originalMaterial;
	private DrawnObject m_itemDrawnObject;
	public int CurrentCost;
	
	public void Event_Pressed()
	{
		if (m_itemDefinition.Locked) return;

		if (m_itemDefinition.ReadyToUnlock)
		{
			AudioManager.Instance.Play(AudioManager.Instance.SFX_Unlock);
			AudioManager.Instance.Play(AudioManager.Instance.SFX_LevelComplete_1);
		
			ShopSaveManager.NewUnlockActivated(m_itemDefinition.SaveID);
			UpdateInfo();
			Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_itemName, m_button.gameObject);
			return;
		}

		GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop",
		                                       "itemClicked",
		                                       m_itemDefinition.ObjectDef,
		                                       -1,
		                                       Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

		if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
		{
			Currencies.ShowNotEnoughPremiumCurrency();

			GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop",
			                                       "fail",
			                                       m_itemDefinition.ObjectDef,
			                                       -1,
			                                       Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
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

	
	private void TryConfirmPurchase()
	{
		string header = ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
		string body = ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;
		
		body = body.Replace("{NAME}", m_itemDefinition.ObjectDef.Name);
		GuiManager.ShowModal_PurchaseConfirmation(header, body, m_itemDefinition.CurrencyType, CurrentCost, true, CompletePurchase, null, m_itemDefinition.ObjectDef.PrefabName);
	}


	private void CompletePurchase()
	{
		if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium)
		{
			Currencies.ShowNotEnoughPremiumCurrency();

			GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop",
			                                       "fail",
			                                       m_itemDefinition.ObjectDef,
			                                       -1,
			                                       Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
			return;
		}

		int menuHeight = Component_NGUI_ShopMenu.s_mostRecentShopButton == ShopButtonID.EggShop ? InLevel_UIEventHandler.Instance.EggMenu_BG.height : InLevel_UIEventHandler.Instance.ShopMenu_BG.height;
		int menuHeightInScreenSpace = (int)GuiManager.GuiPixelsToScreenPixels(menuHeight);
		int screenCenterOffset = menuHeightInScreenSpace / 2;
		
		Vector3 screenCenterScreenSpace = GuiManager.GetScreenCenterInScreenSpace();
		screenCenterScreenSpace = new Vector3(screenCenterScreenSpace.x, screenCenterScreenSpace.y + screenCenterOffset, screenCenterScreenSpace.z);
		Vector3 worldPosToPlaceObject = CameraManager.Camera.ScreenToWorldPoint(screenCenterScreenSpace);

		DrawnObject newObject = DrawnObject.CreateInFreeCell(m_itemDefinition.Prefab,
		                                                     PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"),
		                                                     true, true, true,
		                                                     worldPosToPlaceObject,
		                                                     0.5f);
		
		FloatingText.CreateInfoText("+" + newObject.Definition.Name + "!", InfoTextColorID.Green, newObject, TextAppearLocationID.Right);
		
		AudioManager.Instance.Play(AudioManager.Instance.SFX_BuyFromShop);
		CameraManager.Instance.SetFollowTarget(newObject);
		CameraManager.Instance.SetCameraCenterOffset(0, 0, menuHeightInScreenSpace, 0);
		
		Currencies.Charge(m_itemDefinition.CurrencyType, CurrentCost, EnumEconSpendType.BUY_ITEM, m_itemDefinition.ObjectDef);
		Track.PurchasedStoreOrBuildItem(m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType);
		
		if (m_itemDefinition.HasPermaCostIncrement)
		{
			PermaCostIncManager.ItemPurchasedWithIncrementTag(m_itemDefinition.PermaIncrementTag, m_itemDefinition.PermaCostIncrement);
		}

		Component_NGUI_ShopMenu.RefreshCurrentlyShowingMenuItems();

		GGAnalyticsHelper.SendStoreFunnelEvent(m_currentShopFilter == ShopButtonID.EggShop ? "egg_shop" : "shop",
		                                       "success",
		                                       m_itemDefinition.ObjectDef,
		                                       -1,
		                                       Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
	}

	public void SetInfo(ShopMenu_ItemDefinition def, ShopButtonID shopFilter)
	{
		m_itemDefinition = def;

		m_itemName.text = m_itemDefinition.ObjectDef.Name;
		m_itemName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
		m_itemName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;
		m_itemLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel ? ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel : string.Empty;
        m_itemDesc.text = m_itemDefinition.ObjectDef.DescriptionShort_Base;

		m_drawnShopItemIcon.m_scale = m_itemDefinition.IconScaleFactor;
		m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon, true);

        DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_itemDefinition.CurrencyType], m_drawnCurrencyIcon);

        //Locked
		m_unlockStarCount.text = LevelDataManager.TotalStarsEarned + "/" + def.StarsToUnlock; 

		if (m_itemDefinition.ReadyToUnlock)
		{
			m_unlockText.text = ScriptLocalization.Script.TapToUnlock;
		}

		m_rays.SetActive(m_itemDefinition.Unlocked && m_itemDefinition.ObjectDef.Rarity.Rareness >= RarityID.Epic);

        m_currentShopFilter = shopFilter;

        UpdateInfo();
	}

	public void UpdateInfo()
	{
		UpdateLockedState();
		UpdateCost();
		m_cost.text = string.Format("{0:n0}", CurrentCost);
		
		bool canAfford = Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) || (m_itemDefinition.CurrencyType == CurrencyID.Premium);	// If the item is a premium item, we might be able to afford it.
		bool disallowedPremiumChildModePurchase = (m_itemDefinition.CurrencyType == CurrencyID.Premium && Game.ChildModeOn);
		if ((canAfford && m_itemDefinition.Unlocked) || m_itemDefinition.ReadyToUnlock)
		{
			if (!disallowedPremiumChildModePurchase)
			{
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

		m_lockScaler.enabled = m_itemDefinition.ReadyToUnlock;
		obj_tapToUnlock.SetActive(m_itemDefinition.ReadyToUnlock);
	}

	private void UpdateLockedState()
	{
		bool previousState = m_container_lockedItems.activeSelf;
		m_container_lockedItems.SetActive(!m_itemDefinition.Unlocked);
		m_container_unlockedItems.SetActive(m_itemDefinition.Unlocked);

		// If something has changed, cleanup and re-create
		if (previousState != m_container_lockedItems.activeSelf)
		{
			if (m_container_lockedItems.activeSelf) // lock the item
			{
				m_originalMaterial = Globals.SetMaterialOnAll(m_itemDrawnObject.Root, Globals.HSV_BLACK_Material, MaterialTypeID.SharedMaterial, MaterialTypeID.SharedMaterial);
				m_buttonScaler.enabled = false;
			}
			else // unlock the item
			{
				m_itemDrawnObject.DestroyDrawnObject_UI_Icon();
				m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon, true);
				m_buttonScaler.enabled = true;
			}
		}
	}
	
	private void UpdateCost()
	{
		CurrentCost = m_itemDefinition.GetCurrentCost();
	}
}
#endif
