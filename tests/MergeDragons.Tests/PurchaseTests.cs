using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>
	/// Spending and buying as the start plays it: the gem button's premium menu and the store's answer, the daily pass, the
	/// camp's shop and build menus, Kala's timed shop, chalice refills, a challenge's extra time, and the ads that never come.
	/// </summary>
	public class PurchaseTests : StartFixture
	{
		const string k_modal = "UI Root/Camera/ModalPanel/ModalDialogGeneric1Button(Clone)";
		const string k_modalPanel = "UI Root/Camera/ModalPanel/";

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		void BuyTheFirstGemPack()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Tap(k_worldMapUI + "/PremiumPurchaseButton");
			Component_NGUI_PremiumMenuScrollItem[] packs = GameObject.Find(k_worldMapUI + "/PremiumMenu_Menu/Grid").GetComponentsInChildren<Component_NGUI_PremiumMenuScrollItem>();
			Assert.Equal("+100", packs[1].m_premiumCurrencyAmount.text);		// after the daily pass
			packs[1].gameObject.SendMessage("OnClick");
			PlayerLoop.Step(10);
		}

		[Fact]
		public void TheStoreDeclinesAGemPackAndNoGemsAreCredited()
		{
			BuyTheFirstGemPack();

			Assert.Equal("Purchase Declined", Text(k_modal + "/m_header"));
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Premium]);
		}

		[Fact]
		public void AGemPackTheStoreCompletesIsCreditedAndShownWhileItsReceiptIsVerified()
		{
			InnerMetrics.HasEverFailedIapVerification = false;
			UnityPurchasing.TestPurchasesSucceed = true;
			try
			{
				BuyTheFirstGemPack();
			}
			finally
			{
				UnityPurchasing.TestPurchasesSucceed = false;
			}

			Assert.Equal(100, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.True(GameObject.Find(k_worldMapUI + "/BoughtGemsModal") != null);
			Assert.Equal("You bought 100 gems!", Text(k_worldMapUI + "/BoughtGemsModal/BodyText"));
			Tap(k_worldMapUI + "/BoughtGemsModal/OkButton");
			Assert.False(WorldMap_UIEventHandler.Instance.BoughtGemsModal.gameObject.activeSelf);
			// the receipt goes to the verification server on this machine, where nothing answers: the gems stay, the failure is noted
			MockHttpApi.StepUntil(() => InnerMetrics.HasEverFailedIapVerification);
			Assert.Equal(100, Currencies.CurrencyAmounts[CurrencyID.Premium]);
		}
	
		[Fact]
		public void TenCampStarsDropATimedBundleChestThatGemsUnlockAndThatThenPoursOutTheBundle()
		{
			const string modal = k_levelUI + "/ModalTimedBundle";
			System.IO.File.WriteAllText(System.IO.Path.Combine(m_PersistentDataPath, "ggpersistency.json"), "{\"sttg/timedchestbundlesenabled\":[\"bool\",\"true\"],\"sttg/premiumtimedbundlecheststate\":[\"int\",\"1\"]}");
			LaunchTo(SceneID.Scene_WorldMap);
			EarnCampStars(10);
			DrawnObject chest = Assert.Single(Objects("TimedBundleChest_1"));
			Assert.True(chest.IsLockedTimedBundleChest());

			FingerTap(chest);
			Assert.Equal("Grass Dragon Nest x4", Text(modal + "/Item2/Name"));
			Assert.Equal("100", Text(modal + "/PurchaseButton/buttonLabel"));
			Currencies.Credit(CurrencyID.Premium, 100);
			int gems = Currencies.CurrencyAmounts[CurrencyID.Premium];
			Tap(modal + "/PurchaseButton");
			Assert.Equal(gems - 100, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.False(chest.IsLockedTimedBundleChest());

			FingerTap(chest);
			FingerTap(chest, 300);		// selected, then opened

			Assert.Empty(Objects("TimedBundleChest_1"));
			LootOrb bundle = System.Array.Find(Object.FindObjectsOfType<LootOrb>(), orb => orb.GetComponent<DrawnObject>().CustomLootBundle.Count == 7);
			Assert.Equal("Dreamflower_5", bundle.GetComponent<DrawnObject>().CustomLootBundle.GetPrefabAtIndex(0).name);
		}

		[Fact]
		public void TheCampsGoldenChestDropsTheStarterPacksVaultWhoseOfferGoesToTheStore()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			FingerTap(Assert.Single(Objects("StarterPack_GoldChest")), 120);
			Assert.Single(Objects("Dragon_Grass_Chest"));
			DrawnObject vault = Assert.Single(Objects("Gold_Vault_1"));
			Assert.True(vault.IsLockedStarterBundleObject());

			FingerTap(vault, 30);		// the vault drops selected: a tap opens its offer
			Assert.Equal("Pegasus Dragon Nest x3", Text(k_levelUI + "/ModalTimedBundle/Item3/Name"));
			Tap(k_levelUI + "/ModalTimedBundle/PurchaseButton");

			Assert.Equal("Purchase Declined", Text(k_modal + "/m_header"));
			Assert.False(ShopSaveManager.DidPurchaseStarterPack);
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Premium]);
		}

		[Fact]
		public void TooFewChalicesForALevelOfferARefillThatChargesGemsForEachMissingChalice()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			Currencies.Charge(CurrencyID.Energy, 15);
			Currencies.Credit(CurrencyID.Premium, 40);

			Tap("WorldMapManager/Level_Grove_1");
			Tap(k_worldMapUI + "/LevelInfoPanel/PlayButton");
			Assert.Equal("Not Enough Chalices", Text(k_modalPanel + "ModalDialogGeneric2Button(Clone)/m_header"));
			Assert.Contains("costs 8 chalices", Text(k_modalPanel + "ModalDialogGeneric2Button(Clone)/m_body"));
			Tap(k_modalPanel + "ModalDialogGeneric2Button(Clone)/GreenButton");
			Assert.Equal("30", Text(k_modalPanel + "ModalDialogConfirmPurchase(Clone)/m_confirmButton/m_costLabel"));
			Tap(k_modalPanel + "ModalDialogConfirmPurchase(Clone)/m_confirmButton");

			Assert.Equal(10, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal(20, Currencies.CurrencyAmounts[CurrencyID.Energy]);
			Assert.Equal(SceneID.Scene_WorldMap.ToString(), Application.loadedLevelName);
		}
	
		const string k_levelUI = "UI Root/Camera/InLevel_UIEventHandler";

		static int OnTheBoard(CategoryID category)
		{
			return DrawnObject.CategoryObjects.ContainsKey(category) ? DrawnObject.CategoryObjects[category].Count : 0;
		}

		/// <summary>The camp with what the wallet has earned, then the shop button and the UberShop's tab.</summary>
		static void OpenCampShopTab(string tab, CurrencyID currency, int earned)
		{
			EnterLevel("WorldMapManager/Location_Home");
			Currencies.Credit(currency, earned);
			Tap(k_levelUI + "/UberShopButton");
			Tap(k_levelUI + "/UberShop/" + tab);
		}

		[Fact]
		public void TheBuildTabChargesStoneForABuildSiteThatTheDragonWorksIntoTheItem()
		{
			const string item = k_levelUI + "/BuildMenu_Container/BuildMenu_Grid/NGUI_BuildMenu_Scroll_Item(Clone)";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			FingerTap(Objects("Stone_1_Root")[0]);
			Tap(k_levelUI + "/UberShopButton");
			Tap(k_levelUI + "/UberShop/Tab_Build");
			Assert.Equal("Dragon Home", Text(item + "/m_buildingName"));
			Assert.Equal("2", Text(item + "/m_cost"));		// one home in the camp already

			Tap(item);
			Assert.Equal(0, Currencies.CurrencyAmounts[CurrencyID.Stone]);
			Assert.Single(DrawnObject.Buildables);
			Input.ReleaseKey(KeyCode.Escape);		// the shop closed
			for (int frame = 0; frame < 9000 && DrawnObject.Buildables.Count > 0; frame++)
				PlayerLoop.Step();
			PlayerLoop.Step(30);

			Assert.Empty(DrawnObject.Buildables);
			Assert.Equal(2, OnTheBoard(CategoryID.MonsterHouse));
			Assert.Equal(3, Component_NGUI_BuildMenu.MenuItemDefinitions[0].GetCurrentCost());
		}

		[Fact]
		public void AGemItemAsksFirstChargesNothingWhenGemsAreShortAndCostsMoreForEachEggInTheCamp()
		{
			const string item = k_levelUI + "/EggMenu_Container/EggMenu_Grid/NGUI_ShopMenu_Scroll_Item(Clone)";
			LaunchTo(SceneID.Scene_WorldMap);
			OpenCampShopTab("Tab_Eggs", CurrencyID.Premium, 0);
			Assert.Equal("10", Text(item + "/m_cost"));
			Tap(item);
			Assert.Equal("Not Enough Gems", Text(k_modalPanel + "ModalDialogGeneric2Button(Clone)/m_header"));
			Tap(k_modalPanel + "ModalDialogGeneric2Button(Clone)/RedButton");
			Assert.Equal(0, OnTheBoard(CategoryID.Eggs));

			Currencies.Credit(CurrencyID.Premium, 12);		// gems count as affordable whatever the wallet holds
			Tap(item);
			Assert.Equal("10", Text(k_modalPanel + "ModalDialogConfirmPurchase(Clone)/m_confirmButton/m_costLabel"));
			Assert.Equal(0, OnTheBoard(CategoryID.Eggs));
			Tap(k_modalPanel + "ModalDialogConfirmPurchase(Clone)/m_confirmButton");

			Assert.Equal(2, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal(1, OnTheBoard(CategoryID.Eggs));
			Tap(k_levelUI + "/UberShop/Tab_Shop");
			Tap(k_levelUI + "/UberShop/Tab_Eggs");
			Assert.Equal("15", Text(item + "/m_cost"));
		}

		[Fact]
		public void EachChestBoughtRaisesTheNextOnesCostUpToItsCap()
		{
			const string item = k_levelUI + "/ShopMenu_Container/ShopMenu_Grid/NGUI_ShopMenu_Scroll_Item(Clone)";
			LaunchTo(SceneID.Scene_WorldMap);
			OpenCampShopTab("Tab_Shop", CurrencyID.Emblems, 10);
			int chests = OnTheBoard(CategoryID.TreasureChests);		// the camp's golden chest
			foreach (string cost in new[] { "1", "2", "3", "3" })
			{
				Assert.Equal(cost, Text(item + "/m_cost"));
				Tap(item);
			}

			Assert.Equal(1, Currencies.CurrencyAmounts[CurrencyID.Emblems]);
			Assert.Equal(chests + 4, OnTheBoard(CategoryID.TreasureChests));
		}
	
		[Fact]
		public void KalasTimedShopOpensOnTheSecondCampEntryAndSellsItsItemsForGemsWithinTheirLimit()
		{
			const string item = k_levelUI + "/TimedShopMenu_Container/TimedShopMenu_Grid/NGUI_TimedShopMenu_Scroll_Item(Clone)";
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Location_Home");
			Tap(k_levelUI + "/Obj_HomeArea_ExitToWorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			OpenCampShopTab("Tab_TimedShop", CurrencyID.Premium, 5);
			Assert.Equal(4, Component_NGUI_TimedShopMenu.smartTimedShopIds.Count);		// a slot each and the mystery item
			Assert.Equal("Dragon Sprout", Text(item + "/m_container_unlockedItems/m_itemName"));
			int limit = ShopSaveManager.SmartTimedShopEntries[0].m_saleLimit;		// drawn from its range, 2 or 3
			Assert.Equal(limit + " left", Text(item + "/m_container_unlockedItems/m_quantityLeft"));
			int sprouts = Objects("Flower_1_Root").Length;

			Tap(item);
			Tap(k_modalPanel + "ModalDialogConfirmPurchase(Clone)/m_confirmButton");

			Assert.Equal(3, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal(sprouts + 1, Objects("Flower_1_Root").Length);
			Assert.Equal(1, ShopSaveManager.SmartTimedShopEntries[0].m_timesPurchased);
			Assert.Equal(limit - 1 + " left", Text(item + "/m_container_unlockedItems/m_quantityLeft"));
		}
	
		[Fact]
		public void ADailyPassTheStoreCompletesGivesTodaysGemsAndIsKeptForTheNextDaysGemsFromTheHudButton()
		{
			UnityPurchasing.TestPurchasesSucceed = true;
			try
			{
				LaunchTo(SceneID.Scene_WorldMap);
				Tap(k_worldMapUI + "/PremiumPurchaseButton");
				Tap(k_worldMapUI + "/PremiumMenu_Menu/Grid/NGUI_PremiumMenu_Scroll_Item(Clone)");
				Assert.Equal("Get 10 gems every day for 30 days!", Text(k_worldMapUI + "/Modal_DailyPassConfirm/BodyText"));
				Tap(k_worldMapUI + "/Modal_DailyPassConfirm/OkButton");
			}
			finally
			{
				UnityPurchasing.TestPurchasesSucceed = false;
			}
			Assert.Equal(10, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal("Daily gems collected on 1 days, 0 missed, 29 to go.", Text(k_worldMapUI + "/Modal_CollectDailyGems/BodyText"));
			Assert.True(GameObject.Find(k_worldMapUI + "/DailyPassHudButton") == null);		// today's are collected

			DailyPass.Debug_SetTodayAsNotCollected();		// a day later
			EnterLevel("WorldMapManager/EzrasLevel");		// a level's start saves the shop
			QuitAndStartAgain();
			LaunchTo(SceneID.Scene_Level);
			Tap(k_levelUI + "/DailyPassHudButton");

			Assert.Equal(20, Currencies.CurrencyAmounts[CurrencyID.Premium]);
			Assert.Equal(2, DailyPass.Instance.DaysCollected);
		}
	
		[Fact]
		public void WithRewardedVideosOnAndFewChalicesNoAdIsReadySoTheMapsAndCampsAdButtonsStayHidden()
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(m_PersistentDataPath, "ggpersistency.json"), "{\"sttg/rewardedenabled\":[\"bool\",\"true\"]}");
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.True(BrataRen.MergeDragons.MergeDragonsAppConfig.REWARDED_VIDEO_ENABLED);
			Currencies.Charge(CurrencyID.Energy, 17);
			EnterLevel("WorldMapManager/Location_Home");
			Assert.False(HUD_Button_Ad.Instance.gameObject.activeSelf);

			Tap(k_levelUI + "/Obj_HomeArea_ExitToWorldButton");
			LaunchTo(SceneID.Scene_WorldMap);
			Assert.False(WorldMap_UIEventHandler.Instance.rewardedVideoButton.activeSelf);		// three chalices: it would show for a ready ad
		}
	
		[Fact]
		public void AChallengesTimerRunsOutToAnOfferOfMoreTimeTheFirstFreeThenForGems()
		{
			LaunchTo(SceneID.Scene_WorldMap);
			EnterLevel("WorldMapManager/Level_Grasslands_4");
			Assert.Equal("Level_Grasslands_4_Challenge", Game.Instance.CurrentLevel.ID);
			Tap(k_levelUI + "/Component_NGUI_ModalChallengeIntro/StartButton");
			PlayerLoop.Step(550);		// down to the last 30% of its 20 seconds: the shop tip pauses it
			Tap(k_levelUI + "/TomeTipWindowComponent");
			Tap(k_levelUI + "/UberShopButton");
			Input.ReleaseKey(KeyCode.Escape);		// the shop closed, the clock runs again
			PlayerLoop.Step(300);

			Assert.Equal("0s", Text(k_levelUI + "/LevelTimer/TimerLabel"));
			Assert.Equal("Get 30 more seconds", Text(k_levelUI + "/ModalBuyTime/TimeAddedLabel"));
			Assert.True(GameObject.Find(k_levelUI + "/ModalBuyTime/SpecialFreeBadge") != null);
			Tap(k_levelUI + "/ModalBuyTime/ConfirmButton");
			Assert.InRange(GGChallengeLevelController.Instance.TimeLeftInSeconds, 29f, 30f);

			PlayerLoop.Step(960);
			Assert.Equal("50", Text(k_levelUI + "/ModalBuyTime/GemCostLabel"));
			Tap(k_levelUI + "/ModalBuyTime/ConfirmButton");
			Assert.Equal("Not Enough Gems", Text(k_modalPanel + "ModalDialogGeneric1Button(Clone)/m_header"));
			Assert.Equal(0f, GGChallengeLevelController.Instance.TimeLeftInSeconds);
		}
	}
}
