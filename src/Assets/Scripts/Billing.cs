/*
 * Wraps Unity IAP as one shared store listener. Initialize creates the single instance, registers
 * each premium pack as a consumable with its Apple and Google Play IDs, and starts
 * UnityPurchasing, whose OnInitialized or OnInitializeFailed callback sets State. TryMakePurchase
 * checks State before asking the controller to buy a pack, and the store answers later through
 * ProcessPurchase or OnPurchaseFailed. ProcessPurchase chooses a verification path from a settings
 * value, and the sync success callback runs postProcessPurchase, which saves the purchase, applies
 * the pack's category effect and updates metrics. The controller, extension provider and State are
 * static, so every caller shares one billing session.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.Framework.Context;

public class Billing : IStoreListener {
	/// <summary>
	/// Created by Initialize if still null and handed to UnityPurchasing as the listener.
	/// </summary>
	public static Billing Instance = null;

	/// <summary>
	/// Assigned only in OnInitialized, so it stays null until the store has answered successfully;
	/// RemoteStoreProducts and Initialized both test it.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	/// <summary>
	/// Read by TryMakePurchase to choose between the error path, the not-yet-initialized path and a
	/// real purchase; the initialization callbacks set it to Ready or Error.
	/// </summary>
	public static BillingStateID State;

	/// <summary>
	/// Gives null instead of throwing while the controller is unset, so callers must check for
	/// null.
	/// </summary>
	public static ProductCollection RemoteStoreProducts {
		get { return m_StoreController == null ? null : m_StoreController.products; }
	}

	public static bool Ready {
		get { return State == BillingStateID.Ready; }
	}

	/// <summary>
	/// Tests the stored store objects rather than State, so it becomes true only after
	/// OnInitialized has stored both.
	/// </summary>
	public static bool Initialized {
		get { return m_StoreController != null && m_StoreExtensionProvider != null; }
	}

	/// <summary>
	/// Repeated calls reuse the same instance, and InitializeInstance returns early once both store
	/// objects are set.
	/// </summary>
	public static void Initialize() {
		if (Instance == null) { Instance = new Billing(); }
		Instance.InitializeInstance();
	}

	private void InitializeInstance() {
		if (Initialized) { return; }

		// Definitions must be loaded before the loop below, since every product registered with
		// the store comes from them.
		PremiumCurrencyPackDefinition.LoadDefinitions();

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (var premiumPack in PremiumCurrencyPackDefinition.Definitions) {
			// Maps the pack's single UnityID to each store's own product ID, so later lookups such
			// as WithID use UnityID on any platform.
			var ids = new IDs();
			ids.Add(premiumPack.AppleProductID, AppleAppStore.Name);
			ids.Add(premiumPack.GooglePlayProductID, GooglePlay.Name);
			// Every pack is registered as Consumable, including those flagged as subscription,
			// land or bundle; postProcessPurchase records their one-off effects in the game's own
			// save data.
			builder.AddProduct(premiumPack.UnityID, ProductType.Consumable, ids);
		}

		// Initiate IAP requests
		UnityPurchasing.Initialize(Instance, builder);
	}

	#region IStoreListener Callbacks

	/// <summary>
	/// Called by Unity IAP once UnityPurchasing.Initialize succeeds.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		Debug.Log("Billing OnInitialized: PASS");
		
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		
		if (m_StoreController != null && m_StoreExtensionProvider != null) {
			State = BillingStateID.Ready;
			// Runs only after the controller is stored, so remote store data can be reached
			// through RemoteStoreProducts at this point.
			PremiumCurrencyPackDefinition.UpdateWithRemoteStoreData();
		} else {
			State = BillingStateID.Error;
			GuiManager.ErrorMessage("Error while initializing Billing.");
		}
	}

	/// <summary>
	/// Leaves the store objects unset, so Initialized stays false, and with State at Error
	/// TryMakePurchase refuses purchases.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("BILLING ERROR - OnInitializeFailed with reason:" + error);
		State = BillingStateID.Error;
	}

    /// <summary>
    /// Starts an asynchronous purchase of the pack's UnityID. Each path that cannot start it shows
    /// or logs an error and sends one funnel failure event, whose category follows the pack's flags
    /// in a fixed order: premium land, second land, starter pack, timed bundle, then generic IAP
    /// with a map or in-game location.
    /// </summary>
    public void TryMakePurchase(PremiumCurrencyPackDefinition premiumPack) {
		// Refuses the purchase without touching the store controller, which may be null in this
		// state.
		if (State == BillingStateID.Error) {
			GuiManager.ErrorMessage("Billing could not be initialized. No purchases can be made this session. Try again soon!");
            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Error, ScriptLocalization.Script.Dialog_Purcahase_NotAvailable_Body);

            if (premiumPack.IsPremiumLand)
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
            else if (premiumPack.IsPremiumLand2)
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
            else if (premiumPack.IsStarterPack)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                // The timer result is used without a null check, so this path expects the
                // "starter_pack_bundle" timer to be registered.
                var remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
                GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", remainingTime);
            }
            else if (premiumPack.IsTimedBundle)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");
                // Timed bundles read the timer named by the lower-cased UnityID, so the timer must
                // be registered under that lower-case name.
                var timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
            }
            else
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
            
            // Checked apart from the category chain above, so an alarm-bonus pack can send both a
            // category failure event and an alarm funnel failure event.
            if (premiumPack.IsAlarmBonus)
            {
                // No alarm event is sent when no alarm clock is tied to this store ID.
                var alarm = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);
                if (alarm != null)
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", alarm.id, alarm.attachedDrawnObjectGuid);
            }
			return;
		}

		// Shows a different dialog from the Error path, but sends the same failure analytics.
		if (State == BillingStateID.Initializing) {

            GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Error, ScriptLocalization.Script.Dialog_Purcahase_NotInitialized_Body);

            if (premiumPack.IsPremiumLand)
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
            else if (premiumPack.IsPremiumLand2)
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
            else if (premiumPack.IsStarterPack)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                var remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
                GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", remainingTime);
            }
            else if (premiumPack.IsTimedBundle)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");
                var timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
            }
            else
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
            
            if (premiumPack.IsAlarmBonus)
            {
                var alarm = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);
                if (alarm != null)
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", alarm.id, alarm.attachedDrawnObjectGuid);
            }
			return;
		}

		// An exception while querying or starting the purchase is caught below and reported with
		// the same failure analytics.
		try {
			// Trace all products that are part of our store
            foreach (var p in m_StoreController.products.all) {
				Debug.Log(p.definition.id);
			}

			// Buy the consumable product using its general identifier. Expect a response either 
			// through ProcessPurchase or OnPurchaseFailed asynchronously.
			Product purchasedProduct = m_StoreController.products.WithID(premiumPack.UnityID);
			// A product missing from the catalog or not available to purchase is reported as a
			// failure and never sent to the store.
			if (purchasedProduct != null && purchasedProduct.availableToPurchase) {
				Debug.Log(string.Format("Initiating purchase of product asychronously: '{0}'", purchasedProduct.definition.id));
				m_StoreController.InitiatePurchase(purchasedProduct);
			}
			// Otherwise ...
			else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                
                if (premiumPack.IsPremiumLand)
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
                else if (premiumPack.IsPremiumLand2)
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
                else if (premiumPack.IsStarterPack)
                {
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                    var remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
                    GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", remainingTime);
                }
                else if (premiumPack.IsTimedBundle)
                {
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");
                    var timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                    GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
                }
                else
                    GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
            
                if (premiumPack.IsAlarmBonus)
                {
                    var alarm = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);
                    if (alarm != null)
                        GGAnalyticsHelper.SendAlarmFunnelEvent("fail", alarm.id, alarm.attachedDrawnObjectGuid);
                }
            }
		} catch (System.Exception ex) {
			// This handler null-checks its timer lookups, so a missing timer does not throw a
			// second exception from inside the catch.
			GuiManager.ErrorMessage(ex, "TryMakePurchase() failed in Billing.cs when trying to purchase pack: " + premiumPack.UnityID);

            if (premiumPack.IsPremiumLand)
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "fail", premiumPack, "camp");
            else if (premiumPack.IsPremiumLand2)
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "fail", premiumPack, "camp");
            else if (premiumPack.IsStarterPack)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "fail", premiumPack, "camp");
                // Here the starter-pack timer is looked up by the pack's lower-cased UnityID, and
                // the bundle event is skipped when no such timer exists.
                var timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                if (timerData != null)
                    GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_fail", "starter_pack", timerData.RemainingTime);
            }
            else if (premiumPack.IsTimedBundle)
            {
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("timedbundlechest", "fail", premiumPack, "camp");
                var timerData = GGServices.GetTimerManager().GetTimer(premiumPack.UnityID.ToLower());
                if (timerData != null)
                    GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", premiumPack.UnityID, timerData.RemainingTime);
            }
            else
                GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "fail", premiumPack, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
            
            if (premiumPack.IsAlarmBonus)
            {
                var alarm = GGAlarmClockManager.GetAlarmClockWithStoreId(premiumPack.UnityID);
                if (alarm != null)
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", alarm.id, alarm.attachedDrawnObjectGuid);
            }
		}
	}

	/// <summary>
	/// Decides how verification relates to granting: NONE grants at once, SYNCED grants only when
	/// verification calls the sync success callback, and ASYNCED or any unknown value starts
	/// verification with the async callbacks and grants straight away. Complete is returned for
	/// every policy, including while SYNCED verification is still running.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        
        // The setting is unboxed straight to int, so it must be stored as a boxed int; any other
        // boxed type throws InvalidCastException.
        int iapVerificationPolicy = (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/iapvpolicy");
		bool isVerificationProcessing = false;
        switch (iapVerificationPolicy)
        {
            case (int)IAPVerificationPolicy.NONE:
                onVerifyPurchaseSuccessSync(string.Empty, args);
                break;
            case (int)IAPVerificationPolicy.SYNCED:
                // The purchase is granted only if verification succeeds; on failure
                // OnPurchaseFailed shows the unavailable dialog instead.
                isVerificationProcessing = verifyPurchase(args, onVerifyPurchaseSuccessSync, onVerifyPurchaseFailedSync);
                break;
            case (int)IAPVerificationPolicy.ASYNCED:
                verifyPurchase(args, onVerifyPurchaseSuccessAsync, onVerifyPurchaseFailedAsync);
                // Granting does not wait for verification here; the async callbacks only record
                // revenue, verified spend or a failure flag.
                onVerifyPurchaseSuccessSync(string.Empty, args);
                break;
            // Unknown policy values behave exactly like ASYNCED.
            default:
                verifyPurchase(args, onVerifyPurchaseSuccessAsync, onVerifyPurchaseFailedAsync);
                onVerifyPurchaseSuccessSync(string.Empty, args);
                break;
        }

		
		return PurchaseProcessingResult.Complete;
	}
		
	/// <summary>
	/// Grants the purchase, then reports revenue only for NONE and SYNCED; for the other policies
	/// onVerifyPurchaseSuccessAsync reports it, so a purchase is never reported by both callbacks.
	/// </summary>
	public void onVerifyPurchaseSuccessSync(string i_reason, PurchaseEventArgs i_args)
	{
		postProcessPurchase(i_args);

		string storeProductId = i_args.purchasedProduct.definition.id;
		PremiumCurrencyPackDefinition pack = PremiumCurrencyPackDefinition.DefinitionMap[storeProductId];

		
        int iapVerificationPolicy = (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/iapvpolicy");
        if (iapVerificationPolicy == (int)IAPVerificationPolicy.NONE
            || iapVerificationPolicy == (int)IAPVerificationPolicy.SYNCED)
        {
            GGAnalyticsHelper.SendRevenueEvent(pack, i_args.purchasedProduct);
        }
	}

	/// <summary>
	/// Reached only when SYNCED verification fails: flags the player and reuses OnPurchaseFailed
	/// with ProductUnavailable, so nothing is granted.
	/// </summary>
	public void onVerifyPurchaseFailedSync(string i_reason, PurchaseEventArgs i_args)
	{
		InnerMetrics.HasEverFailedIapVerification = true;
		OnPurchaseFailed(i_args.purchasedProduct, PurchaseFailureReason.ProductUnavailable);
	}
		
	/// <summary>
	/// Runs when verification started with the async callbacks succeeds; the purchase was already
	/// granted, so this only records revenue and verified spend.
	/// </summary>
	public void onVerifyPurchaseSuccessAsync(string i_reason, PurchaseEventArgs i_args)
	{
		string storeProductId = i_args.purchasedProduct.definition.id;
		PremiumCurrencyPackDefinition pack = PremiumCurrencyPackDefinition.DefinitionMap[storeProductId];

		
        int iapVerificationPolicy = (int)Context.GetInstance().GetData("mdsettingsctx", "sttg/iapvpolicy");
        
        if (iapVerificationPolicy != (int)IAPVerificationPolicy.NONE
            && iapVerificationPolicy != (int)IAPVerificationPolicy.SYNCED)
        {
            GGAnalyticsHelper.SendRevenueEvent(pack, i_args.purchasedProduct);
        }
		
		// Stores spend in hundredths, e.g. Cost 4.99 becomes 499; Convert.ToInt32 rounds to the
		// nearest integer rather than truncating, so a float product such as 498.9999 still gives
		// 499.
		InnerMetrics.DollarsSpentVerified += Convert.ToInt32(pack.Cost * 100f);
	}

	/// <summary>
	/// Only flags the failure; the purchase granted earlier is not taken back.
	/// </summary>
	public void onVerifyPurchaseFailedAsync(string i_reason, PurchaseEventArgs i_args)
	{
		InnerMetrics.HasEverFailedIapVerification = true;
	}


    /// <summary>
    /// Applies a purchase in two steps. It first saves a record by category: timed bundles by
    /// SaveID, land and starter packs by neither, every other pack through HardCoinPurchaseMade. It
    /// then applies exactly one category effect, chosen in a fixed priority order, and finally
    /// updates metrics, tracking and sound for every pack that was found.
    /// </summary>
    private void postProcessPurchase(PurchaseEventArgs args) {		
		// Get item pack by finding the definition with the bought Product's ID
		string storeProductId = args.purchasedProduct.definition.id;
        
        // An unknown product ID is reported and nothing is granted or counted, because the return
        // also skips the metrics at the end.
        if ( !PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey(storeProductId) ) {
            GuiManager.ErrorMessage("THIS SHOULD NEVER HAPPEN: Could not find purchasable item definition with ID: " + storeProductId);
            // Return without giving extended amount of item, since we couldn't find it in our list
            return;
        }
        
        PremiumCurrencyPackDefinition pack = PremiumCurrencyPackDefinition.DefinitionMap[storeProductId];

		// Save the purchase made. Handled differently based on category type.
		if (pack.IsTimedBundle) {
			ShopSaveManager.PurchasedTimedBundleChest(pack.SaveID);
		}
		else if (!pack.IsPremiumLand && !pack.IsPremiumLand2 && !pack.IsStarterPack) {
			ShopSaveManager.HardCoinPurchaseMade(pack);
		}

		// Special cases
		if (pack.IsSubscription) {
			DailyPass.NewDailyPassPurchased(pack);
		}
		else if (pack.IsPremiumLand) {
			ShopSaveManager.DidPurchasePremiumLand = true;
			// Complete the goal, which will cause subsequent QuestAreas to unlock their quests
			Goal premiumLandGoal = GoalManager.GetPremiumLandGoal();
			// A missing goal is tolerated; the purchase flag above is saved either way.
			if (premiumLandGoal != null)
				premiumLandGoal.ForceComplete();
            
            // The in-level UI handler is only updated when it currently exists.
            if (Singleton<InLevel_UIEventHandler>.Exists)
				Singleton<InLevel_UIEventHandler>.Instance.CompletePremiumLandPurchase();
            
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land", "success", pack, "camp");
		}
		else if (pack.IsPremiumLand2) {
			ShopSaveManager.DidPurchasePremiumLand2 = true;
			Goal premiumLand2Goal = GoalManager.GetPremiumLandGoal2();
			if (premiumLand2Goal != null)
				premiumLand2Goal.ForceComplete();
            
            if (Singleton<InLevel_UIEventHandler>.Exists)
				Singleton<InLevel_UIEventHandler>.Instance.CompletePremiumLandPurchase2();
            
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("premium_land_2", "success", pack, "camp");
		}
		else if (pack.IsStarterPack) {
			ShopSaveManager.DidPurchaseStarterPack = true;
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("starter_pack", "success", pack, "camp");
            var remainingTime = GGServices.GetTimerManager().GetTimer("starter_pack_bundle").RemainingTime;
            GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "purchase_success", "starter_pack", remainingTime);

            // The timer is stopped only after its RemainingTime has been read for the event above.
            GGServices.GetBundleManager().StopBundleTimer("starter_pack_bundle");

			// Remove the button from the map, if it's there presently
			if (DrawnObject.CategoryObjects.ContainsKey(CategoryID.StarterBundle_1)) {
				foreach (DrawnObject obj in DrawnObject.CategoryObjects[CategoryID.StarterBundle_1]) {
                    // Every starter-bundle object on the map is unlocked and loses its progress
                    // bar, not just the first.
                    obj.TryRemoveLock(true);
                    obj.DetachProgressBar();
                }
			}
		}
		else if (pack.IsTimedBundle) {
            var timerData = GGServices.GetTimerManager().GetTimer(pack.UnityID.ToLower());
            // Marks the bundle as PURCHASED under the lower-cased UnityID, the same key used for
            // its timer.
            GGServices.GetDB().SetInt(pack.UnityID.ToLower(), (int)BundleStatus.PURCHASED, false);

			GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_success", pack.UnityID, timerData.RemainingTime);
			GGServices.GetBundleManager().StopBundleTimer(pack.SaveID);

			// Remove the button from the map
			if (DrawnObject.CategoryObjects.ContainsKey(CategoryID.TreasureChests)) {
				foreach (DrawnObject obj in DrawnObject.CategoryObjects[CategoryID.TreasureChests]) {
					// SaveID is compared as is against a lower-cased prefab name, so it must
					// already be lower case for any chest to match.
					if (obj.Definition.PrefabName.ToLower().Equals(pack.SaveID)) {
                        obj.TryRemoveLock(true);
                        obj.DetachProgressBar();
                    }
				}
			}
		}
        else if (pack.IsAlarmBonus)
        {
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", pack, "camp");
            GGAlarmClockManager.OnPurchaseAlarm(pack.UnityID);
        }
        else if (pack.IsEventOffer)
        {
            // The funnel location is "camp" in a home area and "event" anywhere else.
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("event_offer", "success", pack, Game.InAHomeArea ? "camp" : "event");
            Singleton<GGEventManager>.Instance.OnPurchaseEventOffer();
        }

		// IAP PACK
		else {
			// Give item directly to player's bank
			Currencies.Credit(CurrencyID.Premium, pack.NumberOfGems, EnumEconEarnType.IAP, null, pack, args.purchasedProduct);
            // Only packs matching none of the flags above reach this branch, so only they credit
            // gems, count GemsPurchased and drop bonus items.
            GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "success", pack, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

            // Update inner metrics
			InnerMetrics.GemsPurchased += pack.NumberOfGems;

			AdjustEvents.OnPurchase();

			// The confirmation comes from the UI handler for the current game location, with a
			// generic one-button modal as the fallback.
			if (Game.InLevelOrHome) {
				Singleton<InLevel_UIEventHandler>.Instance.BoughtGemsModal.ShowFor(pack);
			}
			else if (Game.InWorld) {
				Singleton<WorldMap_UIEventHandler>.Instance.BoughtGemsModal.ShowFor(pack);
			}
			else {
				GuiManager.ShowModal_1Button(ScriptLocalization.Script.Currency_Premium_Plural, string.Format(ScriptLocalization.Script.Dialog_BoughtGems_Body, pack.NumberOfGems), ScriptLocalization.Script.Button_Okay, true);
			}

			// Drops items only for gem packs that list BundleItems, after the confirmation has
			// been shown.
			DropBonusItemsFromGemPack(pack);
		}

		// Update inner metrics
		InnerMetrics.NumPurchasesMade++;
		InnerMetrics.MostRecentSpend = TimeStamp.Current;


		// Send a message to track this purchase event
		Track.PurchaseGems(pack, InnerMetrics.NumPurchasesMade, pack.NumberOfGems);

        // Plays for every recognised pack, whatever its category.
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PremiumPurchased, 1);
	}

	/// <summary>
	/// Gives each bundle item Amount times. In the home level each copy is spawned into a free cell
	/// near the screen centre; elsewhere each copy is queued as a bring-home reward. For example,
	/// BundleItems of [A×2, B×1] yields three objects.
	/// </summary>
	private void DropBonusItemsFromGemPack(PremiumCurrencyPackDefinition def) {
        // Does nothing unless PREMIUM_SHOP_2_STATE equals 1 and the pack lists at least one bundle
        // item.
        if (MergeDragonsAppConfig.PREMIUM_SHOP_2_STATE == 1 && def.BundleItems != null && def.BundleItems.Count > 0) {
			if (Game.Instance.CurrentLevel != null && Game.Instance.CurrentLevel.IsHomeLevel()) {
                var screenCenterInScreenSpace = GuiManager.GetScreenCenterInScreenSpace();
                // The screen centre is turned into one world position that serves as the spawn
                // origin for every item.
                var position = CameraManager.Camera.ScreenToWorldPoint(screenCenterInScreenSpace);
                DrawnObject newObj = null;
                for (int i = 0; i < def.BundleItems.Count; i++)
                {
                    for (int j = 0; j < def.BundleItems[i].Amount; j++)
                    {
                        newObj = DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(def.BundleItems[i].BundleItemID), PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, true, true, position, 0.5f);
                        FloatingText.CreateInfoText("+" + newObj.Definition.Name + "!", InfoTextColorID.Green, newObj, TextAppearLocationID.Right);
                    }
                }

                // The camera follows the last object spawned; if every Amount were zero, newObj
                // would still be null here.
                CameraManager.Instance.SetFollowTarget(newObj, true);
                CameraManager.Instance.SetCameraCenterOffset(0, 0, 0, 0);
			} else {
				for (int i = 0; i < def.BundleItems.Count; i++) {
					for (int j = 0; j < def.BundleItems[i].Amount; j++) {
						SaveLoad.AddItemToSavedBringHomeRewards(def.BundleItems[i].BundleItemID);
					}
				}
			}
		}
	}

	
	//verify purchase.
	private bool verifyPurchase(PurchaseEventArgs i_args, Action<string, PurchaseEventArgs> i_onSuccess, Action<string, PurchaseEventArgs> i_onFail)
	{
		// Returns the helper's result; the helper is what invokes the success or failure action
		// once verification finishes.
		return GGIAPStoreHelper.VerifyPurchase(i_args, i_onSuccess, i_onFail);
	}

	#endregion IStoreListener Callbacks

	
	/// <summary>
	/// Handles failures from the store and from onVerifyPurchaseFailedSync. It sends the alarm
	/// failure event for alarm packs, shows a dialog chosen by the failure reason, then logs and
	/// tracks the reason.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {

		// Unknown product IDs skip the alarm event but still get the dialog and tracking.
		if ((PremiumCurrencyPackDefinition.DefinitionMap.ContainsKey(product.definition.id))) {
            var pack = PremiumCurrencyPackDefinition.DefinitionMap[product.definition.id];
            if (pack.IsAlarmBonus)
            {
                var alarm = GGAlarmClockManager.GetAlarmClockWithStoreId(pack.UnityID);
                if (alarm != null)
                    GGAnalyticsHelper.SendAlarmFunnelEvent("fail", alarm.id, alarm.attachedDrawnObjectGuid);
            }
        }


		string buttonText = ScriptLocalization.Script.Button_Okay;
		if (failureReason == PurchaseFailureReason.ExistingPurchasePending) {
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Incomplete_Title, 
				ScriptLocalization.Script.Dialog_Purcahse_StillPending_Body, buttonText);
		} else if (failureReason == PurchaseFailureReason.PaymentDeclined) {
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purcahase_Declined_Title, 
				ScriptLocalization.Script.Dialog_Purcahse_Declined_Body, buttonText);
		} else if (failureReason == PurchaseFailureReason.ProductUnavailable) {
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purcahase_Unavailable_Title, 
				ScriptLocalization.Script.Dialog_Purcahse_Unavailable_Body, buttonText);
		} else if (failureReason == PurchaseFailureReason.PurchasingUnavailable) {
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Incomplete_Title, 
				ScriptLocalization.Script.Dialog_Purcahse_BillingNotReady_Body, buttonText);
		} else if (failureReason == PurchaseFailureReason.UserCancelled) {
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purcahase_Cancelled_Title, 
				ScriptLocalization.Script.Dialog_Purcahse_UserCancelled_Body, buttonText);
		} else {
			GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_Purchase_Incomplete_Title, 
				ScriptLocalization.Script.Dialog_Purcahse_ErrorUnknown_Body, buttonText);
		}

		// Debug error
		GuiManager.ErrorMessage(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

		// Send a message to track this purchase event failed
		Track.PurchaseGems_Failed(failureReason.ToString());
	}

	/// <summary>
	/// Only Apple platforms run a restore, and only there is completion invoked with the store's
	/// result; before initialization or on other platforms it is never called.
	/// </summary>
	public void RestorePurchases(Action<bool> completion) {
		if (!Initialized) {
			GuiManager.ErrorMessage("RestorePurchases FAIL. Not initialized.");
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases.
			apple.RestoreTransactions 
			( 
				(result) => {                
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    if (completion != null)
                    {
                        completion(result);
                    }
                    return;
				}
			);
		} else {
			Debug.Log("RestorePurchases not supported on this platform. Current = " + Application.platform);
		}
	}

	private void SendPurchaseInfoToChartboost(PurchaseEventArgs args, PremiumCurrencyPackDefinition def) {
		if (args == null || def == null) { return; }

		// Don't send this data to Chartboost unless it's opted in
		if (Track.Disabled) { return; }

		// Prepare transaction ID
		string transactionID = string.Empty;
		// A null transaction ID is passed on as an empty string.
		if (args.purchasedProduct.transactionID != null) {
			transactionID = args.purchasedProduct.transactionID;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
		} else if (Application.platform == RuntimePlatform.Android) {
			ChartboostSDK.Chartboost.trackInAppGooglePlayPurchaseEvent(
				args.purchasedProduct.metadata.localizedTitle,
				args.purchasedProduct.metadata.localizedDescription,
				args.purchasedProduct.metadata.localizedPrice.ToString(), 
				args.purchasedProduct.metadata.isoCurrencyCode,
				def.GooglePlayProductID, 
				def.DebugAnalyticsStoreItemName,
				transactionID
			);
		}
	}


}
