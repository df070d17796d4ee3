using System;

using UnityEngine;

using BrataRen.Framework.Context;

namespace BrataRen.MergeDragons
{
	public static class MDConsts
	{
		public const string EVENT_UNLOCK_LEVEL = "Level_Grove_1";

		public const int GACHA_UNLOCK_THRESHOLD = 45;
		public const int SHOP_UNLOCK_THRESHOLD = 75;

		// EVENT
		public const float GEM_COST_PER_EVENT_CURRENCY_EVENT_OVER_OFFER = 0.15f;
		public const int NUMBER_OF_REWARDS_TO_UNLOCK_EVENT_OVER_OFFER = 3;
		//Double Spin
		public static readonly int[] EVENT_DOUBLE_SPIN_COSTS = {170,20,40,80,160,320};
		//rigged result for double spin
		public const int RIGGED_VICTORY_MIN = 0;
		public const int RIGGED_VICTORY_MAX = 5;
		public const int RIGGED_VICTORY_SLOT = 4;

		// STORE TYPES
		public const string STORE_TYPE__EGG = "egg_shop";
		public const string STORE_TYPE__IAP = "iap";
		public const string STORE_TYPE__BUILD = "build_shop";
		public const string STORE_TYPE__SHOP = "shop";
		public const string STORE_TYPE__PREMIUM_LAND = "premium_land";
		public const string STORE_TYPE__PREMIUM_LAND_2 = "premium_land_2";
		public const string STORE_TYPE__PREMIUM_LAND_2a = "premium_land_2a";
		public const string STORE_TYPE__PREMIUM_LAND_2b = "premium_land_2b";
		public const string STORE_TYPE__STARTER_PACK = "starter_pack";
		public const string STORE_TYPE__GACHA = "gacha";
		public const string STORE_TYPE__EVENT_TIMED_OFFER = "event_offer";
		public const string STORE_TYPE__TIMEDBUNDLECHEST = "timedbundlechest";

		// store funnel event types
		public const string STORE_FUNNEL_EVENT_TYPE__STORE_OPEN = "storeOpen";
		public const string STORE_FUNNEL_EVENT_TYPE__ITEM_CLICKED = "itemClicked";
		public const string STORE_FUNNEL_EVENT_TYPE__CANCEL = "cancel";
		public const string STORE_FUNNEL_EVENT_TYPE__FAIL = "fail";
		public const string STORE_FUNNEL_EVENT_TYPE__SUCCESS = "success";
		public const string STORE_FUNNEL_EVENT_TYPE__ACHIEVE = "achieve";
		public const string STORE_FUNNEL_EVENT_TYPE__STARTER_PACK_CLICKED = "starterPackClicked";

		// cloud funnel event types
		public const string CLOUD_FUNNEL_EVENT_TYPE__OPEN_SETTINGS = "open";
		public const string CLOUD_FUNNEL_EVENT_TYPE__FB_CONNECT = "connect";
		public const string CLOUD_FUNNEL_EVENT_TYPE__FB_SUCCESS = "fb_success";
		public const string CLOUD_FUNNEL_EVENT_TYPE__FB_FAIL = "fb_fail";
		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_SUCCESS = "cloud_success";
		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_FAIL = "cloud_fail";
		public const string CLOUD_FUNNEL_EVENT_TYPE__GIFT_REWARDED = "claim_gift";
		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_LOGOUT = "cloud_logout";
		public const string CLOUD_FUNNEL_EVENT_TYPE__CLOUD_DEACTIVATE = "deactivate";

		// save switch event types
		public const string CLOUD_FUNNEL_EVENT_TYPE__REMOTE_SAVE_FOUND = "save_found";
		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE = "retrieve_save";
		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CONFIRM = "retrieve_save_confirm";
		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CONFIRM2 = "retrieve_save_confirm2";
		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CANCEL = "retrieve_save_cancel";
		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SAVE_CANCEL2 = "retrieve_save_cancel2";
		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_SUCCESS = "retrieve_success";
		public const string CLOUD_FUNNEL_EVENT_TYPE__RETRIEVE_REMOTE_FAIL = "retrieve_fail";
		public const string CLOUD_FUNNEL_EVENT_TYPE__KEEP_LOCAL_SAVE = "keep_current";
		public const string CLOUD_FUNNEL_EVENT_TYPE__UPLOAD_LOCAL_TO_REMOTE = "upload_save";
		public const string CLOUD_FUNNEL_EVENT_TYPE__UPLOAD_LOCAL_TO_REMOTE_CONFIRM = "upload_save_confirm";
		public const string CLOUD_FUNNEL_EVENT_TYPE__UPLOAD_LOCAL_TO_REMOTE_CANCEL = "upload_save_cancel";
		public const string CLOUD_FUNNEL_EVENT_TYPE__DONT_UPLOAD_LOCAL_TO_REMOTE = "dont_upload";
		public const string CLOUD_FUNNEL_SCREEN__MAP = "map";
		public const string CLOUD_FUNNEL_SCREEN__SETTINGS = "cloud_settings";
		public const string CLOUD_FUNNEL_SCREEN__SAVE_FOUND = "cloud_save_found";
		public const string CLOUD_FUNNEL_SCREEN__UPLOAD_CHOICE = "cloud_upload_choice";



		// === AB TEST SETTINGS ===
		public const string SETTINGS__CONTEXT_KEY = "mdsettingsctx";
    	public const string SETTINGS__KEY__IAP_VERIFICATION_POLICY = "sttg/iapvpolicy";
		public const string SETTINGS__KEY__IAP_ACTIVE_ITEMS_FILTER_ENABLED = "sttg/iapitemfilterenabled";
		public const string SETTINGS__KEY__IAP_ACTIVE_ITEMS_LIST = "sttg/iapactiveilist";

		public const string SETTINGS__KEY__STARTER_PACK_ENABLED = "sttg/starterpackenabled";
		public const string SETTINGS__KEY__PREMIUM_LAND_ENABLED = "sttg/premiumlandenabled";
		public const string SETTINGS__KEY__LOCAL_NOTIF_ENABLED = "sttg/localnotifenabled";
		public const string SETTINGS__KEY__REWARDED_VIDEO_ENABLED = "sttg/rewardedenabled";
		public const string SETTINGS__KEY__CHALICE_DATA = "sttg/chalicedata";
		public const string SETTINGS__KEY__ALARM_BONUSES_ENABLED = "sttg/alarmbonusenabled";
		public const string SETTINGS__KEY__RETENTION_CHESTS_ENABLED = "sttg/retentionchestsenabled";
		public const string SETTINGS__KEY__QUEST_ENABLED = "sttg/questenabled";
		public const string SETTINGS__KEY__TIMED_BUNDLES_ENABLED = "sttg/timedchestbundlesenabled";
		public const string SETTINGS__KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE = "sttg/premiumtimedbundlecheststate";
		public const string SETTINGS__KEY__CHALLENGE_LEVELS_ENABLED = "sttg/challengelevelsenabled";
		public const string SETTINGS__KEY__PREMIUM_LAND_2_STATE = "sttg/premiumland2state";
		public const string SETTINGS__KEY__PREMIUM_SHOP_2_STATE = "sttg/premiumshop2state";
		public const string SETTINGS__KEY__CHALLENGE_LEVEL_2_VARIANT = "sttg/challengeversion2";
		public const string SETTINGS__KEY__DRAGON_SLEEPING_VARIANT = "sttg/dragonsleepingversion";
		public const string SETTINGS__KEY__LOCKED_CHEST_MERGE_VARIANT = "sttg/lockedchestmerge";
		public const string SETTINGS__KEY__PURPLE_STAR_DROP_RATE = "sttg/purplestardroprate";
		public const string SETTINGS__KEY__INITIAL_GEM_AMOUNT = "sttg/initialgemamount";

		public const string BUNDLE__STATUS_KEY = "bundlestatus/";
		public const string BUNDLE__STARTER_PACK__ID = "starter_pack_bundle";
		public const string BUNDLE__STARTER_PACK__PREMIUM_PACK_ID = "starter_pack"; // should match the product id in PROD. Needed for status checking on homescreen
		public const string BUNDLE__STARTER_PACK_EXPIRED__ID = "starter_pack_expired_bundle";
		public const string BUNDLE__STARTER_PACK_GOLDCHEST__ID = "starter_pack_goldchest_bundle";
		public const string BUNDLE__TIMED_BUNDLE_1__ID = "TimedBundleChest_1";
		public const string BUNDLE__TIMED_BUNDLE_2__ID = "TimedBundleChest_2";
		public const string BUNDLE__TIMED_BUNDLE_3__ID = "TimedBundleChest_3";
		public const string BUNDLE__TIMED_BUNDLE_4__ID = "TimedBundleChest_4";
		public const string BUNDLE__TIMED_BUNDLE_5__ID = "TimedBundleChest_5";
		public const string BUNDLE__TIMED_BUNDLE_6__ID = "TimedBundleChest_6";
		public const string BUNDLE__TIMED_BUNDLE_7__ID = "TimedBundleChest_7";
		public const string BUNDLE__TIMED_BUNDLE_8__ID = "TimedBundleChest_8";
		public const string BUNDLE__TIMED_BUNDLE_9__ID = "TimedBundleChest_9";
		public const string BUNDLE__TIMED_REMOTE_TEST_ID = "remotetimedbundle_test";
		public const string BUNDLE__PREMIUM_BUNDLE_TEST__ID = "PremiumBundleTest_1";

    	public const string PERSISTENCY_KEY__TIMER_MANAGER_DATA = "md__timermanager";

    	public const string AB_TEST_KEY__STARTER_PACK_ENABLED = "sp_enabled";
    	public const string AB_TEST_KEY__PREMIUM_LAND_ENABLED = "pl_enabled";
    	public const string AB_TEST_KEY__LOCAL_NOTIF_ENABLED = "ln_enabled";
    	public const string AB_TEST_KEY__REWARDED_VIDEO_ENABLED = "rv_enabled";
    	public const string AB_TEST_KEY__CHALICE_DATA = "chalice_data";
    	public const string AB_TEST_KEY__ALARM_BONUSES_ENABLED = "abonus_enabled";
	  	public const string AB_TEST_KEY__RETENTION_CHESTS_ENABLED = "retention_chests_enabled";
    	public const string AB_TEST_KEY__QUEST_ENABLED = "dq_enabled";
    	public const string AB_TEST_KEY__TIMED_BUNDLES_ENABLED = "timed_bundle_chests_enabled";
		public const string AB_TEST_KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE = "premium_timed_bundle_chests_state";
	  	public const string AB_TEST_KEY__CHALLENGE_LEVELS_ENABLED = "challenge_levels_enabled";
		public const string AB_TEST_KEY__PREMIUM_LAND_2_STATE = "premium_land_2_state";
		public const string AB_TEST_KEY__PREMIUM_SHOP_2_STATE = "premium_shop_2_state";
		public const string AB_TEST_KEY__CHALLENGE_VERSION_2 = "challenge_version_2";
		public const string AB_TEST_KEY__DRAGON_SLEEPING_VARIANT = "dragon_sleeping_variant";
		public const string AB_TEST_KEY__LOCKED_CHEST_MERGE_VARIANT = "local_chest_merge_variant";
		public const string AB_TEST_KEY__PURPLE_STAR_DROP_RATE = "purple_star_drop_rate";
		public const string AB_TEST_KEY__INITIAL_GEM_AMOUNT = "initial_gem_amount";

	  	public const string TAG_FIELD_DEFAULT = "default";
		public const string IAP_AB_TEST_DATA_KEY = "iap_tags";

		public static readonly int[] CHALLENGE_SPINNER_1_COSTS = {0, 3, 5, 7, 10, 12};
		public static readonly int[] CHALLENGE_SPINNER_2_COSTS = {0, 10, 20, 30, 40, 50};
	}

	public static class MergeDragonsAppConfig
	{
		public const string APPLICATION_ID_SERVOGRAM = "YOUR_APPLICATION_ID";
		public const string APPLICATION_TOKEN_ADJUST = "YOUR_ADJUST_APP_TOKEN";

		public static bool PREMIUM_LAND_ENABLED
		{
			#if APP_PRODUCTION
			get { return true; }
			#elif APP_SOFT_LAUNCH
			get { return true; }
			#else
			get { return true; }
			#endif
		}

		public static bool STARTER_PACK_ENABLED
		{
			#if APP_PRODUCTION
			get { return true; }
			#elif APP_SOFT_LAUNCH
			get { return true; }
			#else
			get { return true; }
			#endif
		}

		public static bool LOCAL_NOTIFICATIONS_ENABLED
		{
			#if APP_PRODUCTION
			get { return true; }
			#elif APP_SOFT_LAUNCH
			get { return true; }
			#else
			get { return true; }
			#endif
		}

		public static bool REWARDED_VIDEO_ENABLED
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__REWARDED_VIDEO_ENABLED) != null)
				{
					return (bool)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__REWARDED_VIDEO_ENABLED);
				}
				return false;
			}
		}

		public static bool ALARM_BONUSES_ENABLED
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__ALARM_BONUSES_ENABLED) != null)
				{
					return (bool)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__ALARM_BONUSES_ENABLED);
				}
				return false;
			}
		}

		public static ChaliceTestData CUSTOM_CHALICE_DATA
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__CHALICE_DATA) != null)
				{
					return (ChaliceTestData) Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__CHALICE_DATA);
				} else {
					return null;
				}
			}
		}

		public static bool RETENTION_CHESTS_ENABLED
		{
			#if APP_PRODUCTION
			get { return true; }
			#elif APP_SOFT_LAUNCH
			get { return true; }
			#else
			get { return true; }
			#endif
		}

		public static bool DAILY_QUEST_ENABLED
		{
			#if APP_PRODUCTION
			get { return true; }
			#elif APP_SOFT_LAUNCH
			get { return true; }
			#else
			get { return true; }
			#endif
		}

		public static bool TIMED_BUNDLE_CHESTS_ENABLED
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__TIMED_BUNDLES_ENABLED) != null)
				{
					return (bool)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__TIMED_BUNDLES_ENABLED);
				}
				return false;
			}
		}

		public static int PREMIUM_TIMED_BUNDLE_CHESTS_STATE
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE) != null)
				{
					return (int)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__PREMIUM_TIMED_BUNDLE_CHESTS_STATE);
				}
				return 0;
			}
		}

		public static bool CHALLENGE_LEVELS_ENABLED
		{
			#if APP_PRODUCTION
			get { return true; }
			#elif APP_SOFT_LAUNCH
			get { return true; }
			#else
			get { return true; }
			#endif
		}

		public static int PREMIUM_LAND_2_STATE
		{
			get {
					return 2;
			}
		}

		public static int PREMIUM_SHOP_2_STATE
		{
			get {
                return 1;
			}
		}

		public static bool CHALLENGE_LEVEL_VERSION_2_ACTIVE
		{
			get {
				return CHALLENGE_LEVEL_VERSION_2_VARIANT != 0;
			}
		}

		public static int CHALLENGE_LEVEL_VERSION_2_VARIANT
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__CHALLENGE_LEVEL_2_VARIANT) != null)
				{
					return (int)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__CHALLENGE_LEVEL_2_VARIANT);
				}
				return 0;
			}
		}

	  	public static ChallengeLevelV2VariantID CHALLENGE_LEVEL_VARIANT
		{
			get {
				if (CHALLENGE_LEVEL_VERSION_2_ACTIVE)
				{
					return (ChallengeLevelV2VariantID) (CHALLENGE_LEVEL_VERSION_2_VARIANT - 1);
				}
				return ChallengeLevelV2VariantID.Variant2_Normal;
			}
		}

		public static bool IS_NEW_DRAGON_SLEEPING_ACTIVE
		{
			get {
				return DRAGON_SLEEPING_VERSION != 0;
			}
		}

	  	public static SleepingTimeData.SleepingTimeVariant GetSleepingTimeVariant()
		{
			if (DRAGON_SLEEPING_VERSION == 1 || DRAGON_SLEEPING_VERSION == 4 || DRAGON_SLEEPING_VERSION == 7 || DRAGON_SLEEPING_VERSION == 10)
			{
				return SleepingTimeData.SleepingTimeVariant.Low;
			} else if (DRAGON_SLEEPING_VERSION == 2 || DRAGON_SLEEPING_VERSION == 5  || DRAGON_SLEEPING_VERSION == 8  || DRAGON_SLEEPING_VERSION == 11)
			{
				return SleepingTimeData.SleepingTimeVariant.Mid;
			} else if (DRAGON_SLEEPING_VERSION == 3 || DRAGON_SLEEPING_VERSION == 6  || DRAGON_SLEEPING_VERSION == 9  || DRAGON_SLEEPING_VERSION == 12)
			{
				return SleepingTimeData.SleepingTimeVariant.High;
			} else
			{
				Debug.LogError("Sleeping time variant not defined for version: " + DRAGON_SLEEPING_VERSION);
				return SleepingTimeData.SleepingTimeVariant.High;
			}
		}

	  	public static SleepingTimeData.WorkCapacityVariant GetWorkCapacityVariant()
		{
			if (DRAGON_SLEEPING_VERSION == 1 || DRAGON_SLEEPING_VERSION == 2 || DRAGON_SLEEPING_VERSION == 3)
			{
				return SleepingTimeData.WorkCapacityVariant.VeryLow;
			} else if (DRAGON_SLEEPING_VERSION == 4 || DRAGON_SLEEPING_VERSION == 5  || DRAGON_SLEEPING_VERSION == 6 )
			{
				return SleepingTimeData.WorkCapacityVariant.Low;
			} else if (DRAGON_SLEEPING_VERSION == 7 || DRAGON_SLEEPING_VERSION == 8  || DRAGON_SLEEPING_VERSION == 9 )
			{
				return SleepingTimeData.WorkCapacityVariant.Mid;
			} else if (DRAGON_SLEEPING_VERSION == 10 || DRAGON_SLEEPING_VERSION == 11  || DRAGON_SLEEPING_VERSION == 12 )
			{
				return SleepingTimeData.WorkCapacityVariant.High;
			} else
			{
				Debug.LogError("Work capacity variant not defined for version: " + DRAGON_SLEEPING_VERSION);
				return SleepingTimeData.WorkCapacityVariant.Low;
			}
		}

		public static int DRAGON_SLEEPING_VERSION {
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__DRAGON_SLEEPING_VARIANT) != null)
				{
					return (int)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__DRAGON_SLEEPING_VARIANT);
				}
				return 0;
			}
		}

	  	public static int LOCKED_CHEST_MERGE_VERSION
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__LOCKED_CHEST_MERGE_VARIANT) != null)
				{
					return (int)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__LOCKED_CHEST_MERGE_VARIANT);
				}
				return 0;
			}
		}

		public static int PURPLE_STARS_AB_TEST
		{
			get {
				if (Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__PURPLE_STAR_DROP_RATE) != null)
				{
					return (int)Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.SETTINGS__KEY__PURPLE_STAR_DROP_RATE);
				}
				return 0;
			}
		}
 	}
}
