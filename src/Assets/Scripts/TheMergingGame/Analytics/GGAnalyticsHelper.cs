/*
 * Builds analytics events for the merging game and hands them to the analytics service returned by
 * GGServices.GetAnalytics(). Nearly every sender follows the same path. It first fills a new
 * string-to-string map from its arguments. Then addCommonFields appends a snapshot of player
 * state. Then addItemFields, addPackFields or addStaminaFields append item, store-pack or stamina
 * data. Finally the map goes to TrackEvent under one of the event-name constants. The two revenue
 * methods instead build a purchase map from a Unity IAP Product and either call TrackRevenue or
 * return the server revenue event serialized as JSON. The class holds no mutable state; it reads
 * live game state from Monster, Currencies, LevelDataManager and Game at the moment of each call.
 * Because every value is inserted with Dictionary.Add, a key may appear only once per map, or Add
 * throws.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.GGAnalytics;
using BrataRen.Framework.GGAnalytics.SDK;
using UnityEngine.Purchasing;
using Newtonsoft.Json;

/// <summary>
/// To log analytic events, Merge.Analytics is deprecated.
/// </summary>
namespace BrataRen.MergeDragons
{
	/// <summary>
	/// Static helper with no instance state. Each call builds its own fresh dictionary, so callers
	/// never share or reuse a map between events.
	/// </summary>
	public class GGAnalyticsHelper
	{
		#region Fields
		/// <summary>
		/// Event names passed as the first argument of TrackEvent. Each sender below makes a single
		/// TrackEvent call with one of these.
		/// </summary>
		private const string EVENT_NAME__CAMP_QUEST 			= "camp_quest";
		private const string EVENT_NAME__CHEST 					= "chest";
		private const string EVENT_NAME__DESTROY 				= "destroy";
		private const string EVENT_NAME__DISCOVER 				= "discover";
		private const string EVENT_NAME__ECON_EARN 				= "econ_earn";
		private const string EVENT_NAME__ECON_SPEND 			= "econ_spend";
		private const string EVENT_NAME__END_GAME 				= "endgame";
		private const string EVENT_NAME__ID_MAPPING 			= "id_mapping";
		private const string EVENT_NAME__LEVEL_REWARD 			= "level_reward";
		private const string EVENT_NAME__MERGE 					= "merge";
		private const string EVENT_NAME__START 					= "start";
		private const string EVENT_NAME__CLOUD_FUNNEL 			= "fb_cloud_funnel";
		private const string EVENT_NAME__STORE_FUNNEL 			= "store_funnel";
		private const string EVENT_NAME__TUTORIAL_FUNNEL 		= "tutorial_funnel";
		private const string EVENT_NAME__UI 					= "ui";
		private const string EVENT_NAME__USE 					= "use";
		private const string EVENT_NAME__TIMEDOUT_REVENUE		= "timedout_revenue";
		private const string EVENT_NAME__FACEBOOK_PROFILE 		= "fb_profile";
		
		// Added for Event 1.1
		private const string EVENT_NAME__REWARDED_FUNNEL		= "rewarded_funnel";
		private const string EVENT_NAME__CLOUD_MIGRATE 			= "cloud_migrate";
		private const string EVENT_NAME__ALARM_FUNNEL 			= "alarm_funnel";
		private const string EVENT_NAME__EVENT_REWARD 			= "event_reward";
		private const string EVENT_NAME__EVENT_FUNNEL 			= "event_funnel";
		private const string EVENT_NAME__REWARD_CHESTS 			= "reward_chests";

		// Added for 1.3
		private const string EVENT_NAME__DAILY_QUEST 			= "daily_quest";

		// Added for 1.4
		private const string EVENT_NAME__LOAD_FAILED 			= "load_failed";
		private const string EVENT_NAME__OFFERS 				= "offers";
		
		// Added for m27 events
		private const string EVENT_NAME__CHALLENGE_FUNNEL 			= "challenge_funnel";
		private const string EVENT_NAME__PROGRESSION_DUPE_FUNNEL 	= "progression_dupe_funnel";
		private const string EVENT_NAME__EVENT_OVER_POPUP 			= "event_over_popup";
		private const string EVENT_NAME__EVENT_DOUBLE_POPUP 		= "event_double_popup";
		
		// Added for m28 events
		private const string EVENT_NAME__EVENT_NICKNAME 			= "nickname";
		private const string EVENT_NAME__SCORE_ATTACK_ENDGAME 		= "score_attack_endgame";
		private const string EVENT_NAME__SCORE_ATTACK_OBJECT 		= "score_attack_object";

		//Event data field keys
		private const string EVENT_DATA_KEY__REWARDED_TYPE 			= "rewarded_type";
		/// <summary>
		/// Keys of the event maps. Maps are filled with Dictionary.Add, which throws on a repeated
		/// key. A sender must therefore never put a key in its own initializer that one of the
		/// appender helpers it calls will also add.
		/// </summary>
		private const string EVENT_DATA_KEY__USER_ID 				= "user_id";
		private const string EVENT_DATA_KEY__SESSION_INDEX 			= "s_index";
		private const string EVENT_DATA_KEY__SESSION_TIME 			= "s_time";
		private const string EVENT_DATA_KEY__APP_VERSION 			= "app_version";
		/// <summary>
		/// d_power, q_stars, total_stars, ms_timestamp, fps, chalice_amount and gem_amount are the
		/// seven keys addCommonFields writes into every map it receives.
		/// </summary>
		private const string EVENT_DATA_KEY__DRAGON_POWER 			= "d_power";
		private const string EVENT_DATA_KEY__QUEST_STARS 			= "q_stars";
		private const string EVENT_DATA_KEY__TOTAL_STARS 			= "total_stars";
		private const string EVENT_DATA_KEY__TIMESTAMP 				= "ms_timestamp";
		private const string EVENT_DATA_KEY__FPS 					= "fps";
		private const string EVENT_DATA_KEY__GEM_AMOUNT 			= "gem_amount";
		private const string EVENT_DATA_KEY__CHALICE_AMOUNT 		= "chalice_amount";
		private const string EVENT_DATA_KEY__ALL_HEALED 			= "allHealed";
		private const string EVENT_DATA_KEY__ADID 					= "adid";
		private const string EVENT_DATA_KEY__AMOUNT 				= "amount";
		private const string EVENT_DATA_KEY__COIN 					= "coin";
		private const string EVENT_DATA_KEY__COIN_EARNED 			= "coin_earned";
		private const string EVENT_DATA_KEY__COMBO 					= "combo";
		private const string EVENT_DATA_KEY__COMBO_COUNT 			= "combo_count";
		private const string EVENT_DATA_KEY__COUNT 					= "count";
		private const string EVENT_DATA_KEY__CURRENCY 				= "currency";
		private const string EVENT_DATA_KEY__DURATION 				= "duration";
		private const string EVENT_DATA_KEY__GAME_INDEX 			= "game_index";
		private const string EVENT_DATA_KEY__GEM 					= "gem";
		private const string EVENT_DATA_KEY__GEM_EARNED 			= "gem_earned";
		private const string EVENT_DATA_KEY__IDFA 					= "idfa";
		/// <summary>
		/// item, item_level, item_fid and item_iid are written by both addItemFields and
		/// addPackFields. Only addItemFields also writes item_id and item_co.
		/// </summary>
		private const string EVENT_DATA_KEY__ITEM 					= "item";
		private const string EVENT_DATA_KEY__ITEM_INSTANCE_ID 		= "item_iid";
		private const string EVENT_DATA_KEY__ITEM_FAMILY_ID 		= "item_fid";
		private const string EVENT_DATA_KEY__ITEM_ID 				= "item_id";
		private const string EVENT_DATA_KEY__CHAIN_ORDER 			= "item_co";
		private const string EVENT_DATA_KEY__ITEM_LEVEL 			= "item_level";
		private const string EVENT_DATA_KEY__LEVEL 					= "level";
		private const string EVENT_DATA_KEY__LEVEL_INDEX 			= "level_index";
		private const string EVENT_DATA_KEY__LH_BOOST 				= "lh_boost";
		private const string EVENT_DATA_KEY__LH_END 				= "lh_end";
		private const string EVENT_DATA_KEY__LH_HEALED 				= "lh_healed";
		private const string EVENT_DATA_KEY__LH_HEART 				= "lh_heart";
		private const string EVENT_DATA_KEY__LH_MERGE 				= "lh_merge";
		private const string EVENT_DATA_KEY__MERGE_COUNT 			= "merge_count";
		private const string EVENT_DATA_KEY__MOVES_COUNT 			= "moves_count";
		private const string EVENT_DATA_KEY__ORDER_COUNT 			= "order_count";
		private const string EVENT_DATA_KEY__PRICE 					= "price";
		private const string EVENT_DATA_KEY__QUEST_1 				= "quest_1";
		private const string EVENT_DATA_KEY__QUEST_2 				= "quest_2";
		private const string EVENT_DATA_KEY__QUEST_3 				= "quest_3";
		private const string EVENT_DATA_KEY__QUEST_ID 				= "quest_id";
		private const string EVENT_DATA_KEY__SCORE 					= "score";
		private const string EVENT_DATA_KEY__SCREEN 				= "screen";
		private const string EVENT_DATA_KEY__SECRET 				= "secret";
		private const string EVENT_DATA_KEY__STEP 					= "step";
		private const string EVENT_DATA_KEY__STONE 					= "stone";
		private const string EVENT_DATA_KEY__STORE_TYPE 			= "store_type";
		private const string EVENT_DATA_KEY__STONE_EARNED 			= "stone_earned";
		private const string EVENT_DATA_KEY__TAKEN 					= "taken";
		private const string EVENT_DATA_KEY__TYPE 					= "type";
		private const string EVENT_DATA_KEY__FACEBOOK_PROFILE 		= "fb_profile";

		// Added for Event 1.1
		private const string EVENT_DATA_KEY__EVENT_NAME 			= "event_name";
		private const string EVENT_DATA_KEY__TIER_ID 				= "tier_id";
		private const string EVENT_DATA_KEY__CHEST_TYPE				= "chest_type";
		private const string EVENT_DATA_KEY__CHEST_ID				= "chest_id";
		private const string EVENT_DATA_KEY__CHEST_ROOM_SLOT		= "chest_slot";
		private const string EVENT_DATA_KEY__CHEST_COOLDOWN			= "chest_cooldown";
		private const string EVENT_DATA_KEY__OFFER_TYPE				= "offer_type";

		// Added for m27 events
		private const string EVENT_DATA_KEY__FRACTION_OF_TIER_COMPLETE 	= "fraction_of_tier_complete"; 
		private const string EVENT_DATA_KEY__SPIN_NUMBER 				= "spin_number";
		private const string EVENT_DATA_KEY__OBJECT_1 					= "object_1";
		private const string EVENT_DATA_KEY__OBJECT_2 					= "object_2";
		private const string EVENT_DATA_KEY__OBJECT_3 					= "object_3";
		private const string EVENT_DATA_KEY__TOTAL_OBJECTS 				= "total_objects";
		
		// Added for m28 events
		private const string EVENT_DATA_KEY__NICKNAME 					= "nickname";
		private const string EVENT_DATA_KEY__SHOVELS_USED 				= "shovels_used";
		private const string EVENT_DATA_KEY__BOMBS_USED 				= "bombs_used";
		private const string EVENT_DATA_KEY__SWAPPERS_USED 				= "swappers_used";

		// Event data field values
		private const string EVENT_DATA_VALUE__BUILD_SHOP 				= "build_shop";
		/// <summary>
		/// Values written under the type or currency keys by the switch statements in the econ,
		/// level start and level end senders and in getCurrencyStrValue.
		/// </summary>
		private const string EVENT_DATA_VALUE__BUY_ENERGY 				= "buy_energy";
		private const string EVENT_DATA_VALUE__BUY_COIN 				= "buy_coin";
		private const string EVENT_DATA_VALUE__BUY_ITEM 				= "buy_item";
		private const string EVENT_DATA_VALUE__BUY_ITEM_KALA			= "buy_item_kala";
		private const string EVENT_DATA_VALUE__BUY_STONE 				= "buy_stone";
		private const string EVENT_DATA_VALUE__CAMP 					= "camp";
		private const string EVENT_DATA_VALUE__CANCEL 					= "cancel";
		private const string EVENT_DATA_VALUE__COIN 					= "coin";
		private const string EVENT_DATA_VALUE__COLLECT 					= "collect";
		private const string EVENT_DATA_VALUE__DAILY 					= "daily";
		private const string EVENT_DATA_VALUE__EGG_SHOP 				= "egg_shop";
		private const string EVENT_DATA_VALUE__ENERGY 					= "energy";
		private const string EVENT_DATA_VALUE__FAIL 					= "fail";
		private const string EVENT_DATA_VALUE__GEM 						= "gem";
		private const string EVENT_DATA_VALUE__IAP 						= "iap";
		private const string EVENT_DATA_VALUE__ITEM_CLICKED 			= "itemClicked";
		private const string EVENT_DATA_VALUE__LEAVE 					= "leave";
		private const string EVENT_DATA_VALUE__LEVEL_REWARD 			= "level_reward";
		private const string EVENT_DATA_VALUE__LOSE 					= "lose";
		private const string EVENT_DATA_VALUE__MID_GAME 				= "midg";
		private const string EVENT_DATA_VALUE__NEW_GAME 				= "newg";
		private const string EVENT_DATA_VALUE__PLAY_LEVEL 				= "play_level";
		private const string EVENT_DATA_VALUE__BUY_GACHA 				= "buy_gacha";
		private const string EVENT_DATA_VALUE__RESTART 					= "restart";
		private const string EVENT_DATA_VALUE__SELL 					= "sell";
		private const string EVENT_DATA_VALUE__SHOP 					= "shop";
		private const string EVENT_DATA_VALUE__SPEEDUP 					= "speedup";
		private const string EVENT_DATA_VALUE__STONE 					= "stone";
		private const string EVENT_DATA_VALUE__STORE_OPEN 				= "storeOpen";
		private const string EVENT_DATA_VALUE__SUCCESS 					= "success";
		private const string EVENT_DATA_VALUE__TIME_PASS 				= "time_pass";
		private const string EVENT_DATA_VALUE__UNLOCK 					= "unlock";
		private const string EVENT_DATA_VALUE__WAKE_UP 					= "wake_up";
		/// <summary>
		/// Screen identifiers returned by GetCurrentScreenId. Scene_Level yields in_camp or in_game
		/// depending on Game.InAHomeArea.
		/// </summary>
		private const string EVENT_DATA_VALUE__SCREEN_IN_GAME 			= "in_game";
		private const string EVENT_DATA_VALUE__SCREEN_IN_CAMP 			= "in_camp";
		private const string EVENT_DATA_VALUE__SCREEN_WORLD_MAP 		= "map";

		private const string EVENT_DATA_VALUE__SCREEN_GAME_LOADER 		= "game_loader";
		private const string EVENT_DATA_VALUE__SCREEN_SCENE_SWITCH 		= "scene_switch";
		
		// Added for m27 events
		private const string EVENT_DATA_VALUE__BUY_TIME 				= "buy_time";
		private const string EVENT_DATA_VALUE__DOUBLE_REWARD 			= "double_reward";
		private const string EVENT_DATA_VALUE__DUPLICATE 				= "duplicate";

		// Event data field values: external
		public const string EVENT_DATA_VALUE__REWARDED_TYPE_WAKE_UP 	= "wake_up";
		/// <summary>
		/// Public values that callers pass in as type or step arguments. The senders copy these
		/// strings into the map unchanged and never check them, so any string is accepted.
		/// </summary>
		public const string EVENT_DATA_VALUE__REWARDED_TYPE_CHALICE 	= "chalice";

		/// <summary>
		/// Several public groups reuse the same spellings, such as "visible", "click" and
		/// "success". In the sent data they are told apart only by the event name they travel with.
		/// </summary>
		public const string EVENT_DATA_VALUE__REWARDED_STEP_VISIBLE 	= "visible";
		public const string EVENT_DATA_VALUE__REWARDED_STEP_CLICK 		= "click";
		public const string EVENT_DATA_VALUE__REWARDED_STEP_CONFIRM 	= "confirm";
		public const string EVENT_DATA_VALUE__REWARDED_STEP_CANCEL 		= "cancel";
		public const string EVENT_DATA_VALUE__REWARDED_STEP_SUCCESS 	= "success";

		// Event data field values: external
		public const string EVENT_DATA_VALUE__LIVE_EVENT_VISIBLE 			= "visible";
		public const string EVENT_DATA_VALUE__LIVE_EVENT_CLICK 				= "click";
		public const string EVENT_DATA_VALUE__LIVE_EVENT_PRE_EVENT 			= "pre_event";
		public const string EVENT_DATA_VALUE__LIVE_EVENT_CONFIRM_SUCCESS 	= "confirm_okay";
		public const string EVENT_DATA_VALUE__LIVE_EVENT_CONFIRM_CANCEL 	= "confirm_cancel";
		public const string EVENT_DATA_VALUE__LIVE_EVENT_OFFLINE 			= "offline";
		public const string EVENT_DATA_VALUE__LIVE_EVENT_SUCCESS 			= "success";
		public const string EVENT_DATA_VALUE__LIVE_EVENT_OVER 				= "over";

		/// <summary>
		/// Chest type values followed by chest step values, both written as plain strings under
		/// chest_type and step.
		/// </summary>
		public const string EVENT_DATA_VALUE__REWARD_CHEST_LOYALTY 			= "loyalty";
		public const string EVENT_DATA_VALUE__REWARD_CHEST_VICTORY 			= "victory";

		public const string EVENT_DATA_VALUE__REWARD_CHEST_RECEIVED 		= "received";
		public const string EVENT_DATA_VALUE__REWARD_CHEST_UNLOCK_STARTED 	= "unlock_started";
		public const string EVENT_DATA_VALUE__REWARD_CHEST_UNLOCK_SKIPPED 	= "unlock_skipped";
		public const string EVENT_DATA_VALUE__REWARD_CHEST_PURCHASED 		= "purchased";
		public const string EVENT_DATA_VALUE__REWARD_CHEST_COLLECTED 		= "collected";

		// Event data field values: external: timedbundle
		public const string EVENT_DATA_VALUE__TIMED_OFFER_TYPE_STARTER_PACK 	= "starter_pack";
		public const string EVENT_DATA_VALUE__TIMED_OFFER_TYPE_TIMED_BUNDLE 	= "timed_bundle";

		public const string EVENT_DATA_VALUE__TIMED_OFFER_VISIBLE 				= "visible";
		public const string EVENT_DATA_VALUE__TIMED_OFFER_CLICK 				= "click";
		public const string EVENT_DATA_VALUE__TIMED_OFFER_PURCHASE_SUCCESS	 	= "purchase_success";
		public const string EVENT_DATA_VALUE__TIMED_OFFER_EXPIRED 				= "expired";
		public const string EVENT_DATA_VALUE__TIMED_OFFER_PURCHASE_FAIL 		= "purchase_fail";

		// Added for m27 events
		private const string EVENT_DATA_KEY__STAMINA_TOTAL 				= "stamina_total";
		/// <summary>
		/// Written by addStaminaFields, which only the merge, use and end-level senders call, and
		/// only for home levels.
		/// </summary>
		private const string EVENT_DATA_KEY__STAMINA_LEFT 				= "stamina_left";
		/// <summary>
		/// Written as "True" or "False" by the level start and end senders.
		/// </summary>
		private const string EVENT_DATA_KEY__CHALLENGE 					= "challenge";
		/// <summary>
		/// Written by SendProgressionDupeEvent and SendChallengeFunnelEvent. The number is
		/// formatted with ToString, so the current culture's decimal separator applies.
		/// </summary>
		private const string EVENT_DATA_KEY__COOLDOWN 					= "cooldown";
		
		/// <summary>
		/// Challenge funnel step values, written under step by SendChallengeFunnelEvent.
		/// </summary>
		public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_START 			= "start";
		public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_ADD_TIME 		= "add_time";
		public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_STUCK 			= "stuck";
		public const string EVENT_DATA_VALUE__CHALLENGE_FUNNEL_VICTORY 			= "victory";

		/// <summary>
		/// Progression dupe step values, written under step by SendProgressionDupeEvent.
		/// </summary>
		public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_VISIBLE 	= "visible";
		public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_CLICK 	= "click";
		public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_PURCHASE 	= "purchase";
		public const string EVENT_DATA_VALUE__PROGRESSION_DUPE_FUNNEL_EXPIRE 	= "expire";

		/// <summary>
		/// "spin" and "respin" also serve as the spend types that SendEconSpendEvent writes for
		/// EnumEconSpendType.SPIN and RESPIN.
		/// </summary>
		public const string EVENT_DATA_VALUE__EVENT_DOUBLE_SPIN 				= "spin";
		public const string EVENT_DATA_VALUE__EVENT_DOUBLE_RESPIN 				= "respin";
		public const string EVENT_DATA_VALUE__EVENT_DOUBLE_REJECT 				= "reject";
		public const string EVENT_DATA_VALUE__EVENT_DOUBLE_COLLECT 				= "collect";
		public const string EVENT_DATA_VALUE__EVENT_FINAL_ITEM 					= "final_item";
		/// <summary>
		/// These five values are spend types selected in SendEconSpendEvent.
		/// </summary>
		public const string EVENT_DATA_VALUE__HEART 							= "buy_heart";
		public const string EVENT_DATA_VALUE__SCORE_ATTACK						= "score_attack";
		public const string EVENT_DATA_VALUE__BOOSTER							= "booster";
		public const string EVENT_DATA_VALUE__STANDARD_SPINNER					= "standard_spinner";
		public const string EVENT_DATA_VALUE__STANDARD_PREMIUM					= "premium_spinner";


		#endregion

		#region Score Attack Analytics

		/// <summary>
		/// Sends the nickname exactly as given, together with the common player-state fields.
		/// </summary>
		public static void SendNicknameEvent(string nickname) 
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() 
			{
				{ EVENT_DATA_KEY__NICKNAME, nickname } 
			};
			addCommonFields(eventDataMap);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__EVENT_NICKNAME, eventDataMap);
		}

		/// <summary>
		/// Sends the score attack result as seven fields. The integers are converted with ToString,
		/// so a score of 1200 becomes "1200". The common fields are then appended before tracking.
		/// </summary>
		public static void SendScoreAttackEndgameEvent(string levelId, int levelIndex, int score, int duration, int shovelsUsed, int bombsUsed, int swappersUsed)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() 
			{
				{ EVENT_DATA_KEY__LEVEL, levelId },
				{ EVENT_DATA_KEY__LEVEL_INDEX, levelIndex.ToString() },
				{ EVENT_DATA_KEY__SCORE, score.ToString() },
				{ EVENT_DATA_KEY__DURATION, duration.ToString() },
				{ EVENT_DATA_KEY__SHOVELS_USED, shovelsUsed.ToString() },
				{ EVENT_DATA_KEY__BOMBS_USED, bombsUsed.ToString() },
				{ EVENT_DATA_KEY__SWAPPERS_USED, swappersUsed.ToString() }
			};
			addCommonFields(eventDataMap);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__SCORE_ATTACK_ENDGAME, eventDataMap);
		}

		/// <summary>
		/// When i_itemIID is left at its default of -1, item_iid is sent as "-1". If i_objectDef is
		/// null, addItemFields ignores i_itemIID and writes its defaults instead.
		/// </summary>
		public static void SendScoreAttackObjects(string levelId, int levelIndex, MatchObjectDefinition i_objectDef, long i_itemIID = -1)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() 
			{
				{ EVENT_DATA_KEY__LEVEL, levelId },
				{ EVENT_DATA_KEY__LEVEL_INDEX, levelIndex.ToString() }
			};
			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__SCORE_ATTACK_OBJECT, eventDataMap);
		}

		/// <summary>
		/// The taken, fraction and amount values are strings sent as they are. The amount key does
		/// not collide with gem_amount from addCommonFields, so both appear in the event.
		/// </summary>
		public static void SendEventOverPopupEvent(string i_wasOfferAccepted, MatchObjectDefinition i_objectDef, long i_itemIID, string i_fractionOfTierComplete, string gemAmount)
		{
            Dictionary<string, string> eventDataMap =  new Dictionary<string, string>() 
            {
            	{ EVENT_DATA_KEY__TAKEN, i_wasOfferAccepted },
            	{ EVENT_DATA_KEY__FRACTION_OF_TIER_COMPLETE, i_fractionOfTierComplete },
				{ EVENT_DATA_KEY__AMOUNT, gemAmount }
            };
			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__EVENT_OVER_POPUP, eventDataMap);
		}
		
		/// <summary>
		/// Reports a step of the double-reward popup. The spin number and total object count are
		/// converted to strings.
		/// </summary>
		public static void SendEventOverDoubleEvent(string i_step, int[] i_objectIndices, 
		                                            int i_totalObjects, int i_spinNumber, string gemAmount)
		{
        Dictionary<string, string> eventDataMap =  new Dictionary<string, string>() 
        {
        	{ EVENT_DATA_KEY__STEP, i_step },
        	{ EVENT_DATA_KEY__SPIN_NUMBER, i_spinNumber.ToString() },
			{ EVENT_DATA_KEY__AMOUNT, gemAmount },
        	{ EVENT_DATA_KEY__TOTAL_OBJECTS, i_totalObjects.ToString() }
        };
			addCommonFields(eventDataMap);
			// A null i_objectIndices leaves out the three object keys. A non-null array must hold
			// at least three elements, or the indexing throws IndexOutOfRangeException before
			// anything is sent. Any elements past the third are ignored.
			if (i_objectIndices != null)
			{
	        	eventDataMap.Add(EVENT_DATA_KEY__OBJECT_1, i_objectIndices[0].ToString());
	        	eventDataMap.Add(EVENT_DATA_KEY__OBJECT_2, i_objectIndices[1].ToString());
	        	eventDataMap.Add(EVENT_DATA_KEY__OBJECT_3, i_objectIndices[2].ToString());
			}
			
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__EVENT_DOUBLE_POPUP, eventDataMap);
		}
		
		/// <summary>
		/// Sends a progression dupe step with its cooldown and the item that was shown. gemAmount
		/// defaults to -1, which is sent as "-1".
		/// </summary>
		public static void SendProgressionDupeEvent(string i_step, MatchObjectDefinition i_objectDef, long i_itemIID, double cooldown, long  gemAmount = -1)
		{
            Dictionary<string, string> eventDataMap =  new Dictionary<string, string>() 
            {
            	{ EVENT_DATA_KEY__STEP, i_step },
            	{ EVENT_DATA_KEY__COOLDOWN, cooldown.ToString() } // In-Game cooldown not Creative
            };
			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			// The amount is added after addItemFields. Its key is not one of the helper keys, so
			// the Add cannot collide.
			eventDataMap.Add(EVENT_DATA_KEY__AMOUNT, gemAmount.ToString());
			
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__PROGRESSION_DUPE_FUNNEL, eventDataMap);
		}

		/// <summary>
		/// Sent under the "offers" event name. The chest id is lowercased, so "Chest_A" is sent as
		/// "chest_a". A null chest id throws NullReferenceException before the map is built.
		/// </summary>
		public static void SendTimedBundleEvent(string i_offerType, string i_step, string i_chestId, double cooldown)
		{
            Dictionary<string, string> eventDataMap =  new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__OFFER_TYPE, i_offerType },
				{ EVENT_DATA_KEY__STEP, i_step },
            	{ EVENT_DATA_KEY__CHEST_ID, i_chestId.ToLower() },
            	{ EVENT_DATA_KEY__CHEST_COOLDOWN, cooldown.ToString() }
            };
			addCommonFields(eventDataMap);
			
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__OFFERS, eventDataMap);
		}
		
		/// <summary>
		/// Sends the id of a level that failed to load, with the common fields.
		/// </summary>
		public static void SendLoadFailedEvent(string i_levelId)
		{
            Dictionary<string, string> eventDataMap =  new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__LEVEL, i_levelId }
			};
			addCommonFields(eventDataMap);
			
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__LOAD_FAILED, eventDataMap);
		}

		#endregion
		
		#region Send Event

		/// <summary>
		/// Room slot and cooldown are converted to strings. The default cooldown of -1 is sent as
		/// "-1".
		/// </summary>
		public static void SendRewardChestEvent(string i_chestType, string i_step, string i_chestId, int i_chest_room_slot, int i_cooldown = -1)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__CHEST_TYPE, i_chestType },
				{ EVENT_DATA_KEY__STEP, i_step },
				{ EVENT_DATA_KEY__CHEST_ID, i_chestId },
				{ EVENT_DATA_KEY__CHEST_ROOM_SLOT, i_chest_room_slot.ToString() },
				{ EVENT_DATA_KEY__CHEST_COOLDOWN, i_cooldown.ToString() }
			};
			addCommonFields( eventDataMap );

			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__REWARD_CHESTS, eventDataMap );
		}

		/// <summary>
		/// The map carries only quest_id and step; addCommonFields is not called here, so no
		/// timestamp or currency snapshot is attached.
		/// </summary>
		public static void SendDailyQuestEvent(string i_questId, string i_step)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__QUEST_ID, i_questId },
				{ EVENT_DATA_KEY__STEP, i_step }
			};

			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__DAILY_QUEST, eventDataMap );
		}
		
		/// <summary>
		/// Sends the event name and step as given, plus the common fields.
		/// </summary>
		public static void SendEventFunnelEvent(string i_eventName, string i_step)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__EVENT_NAME, i_eventName },
				{ EVENT_DATA_KEY__STEP, i_step }
			};

			addCommonFields( eventDataMap );
			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__EVENT_FUNNEL, eventDataMap );
		}

		/// <summary>
		/// Passes 0 as the instance id. item_iid is therefore "0" when i_objectDef is set and "-1"
		/// when it is null.
		/// </summary>
		public static void SendEventRewardEvent(string i_eventName, string i_tierId, MatchObjectDefinition i_objectDef)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__EVENT_NAME, i_eventName },
				{ EVENT_DATA_KEY__TIER_ID, i_tierId }
			};

			addCommonFields( eventDataMap );
			addItemFields(eventDataMap, i_objectDef, 0);
			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__EVENT_REWARD, eventDataMap );
		}

		/// <summary>
		/// Uses the literal keys device_id and facebook_id rather than the key constants.
		/// </summary>
		public static void SendCloudMigrateEvent(string i_deviceId, string i_fbId) 
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ "device_id", i_deviceId },
				{ "facebook_id", i_fbId }
			};
			addCommonFields(eventDataMap);

			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__CLOUD_MIGRATE, eventDataMap );
		}

		/// <summary>
		/// Uses the literal keys alarm_id and alarm_index. The index arrives already as a string
		/// and is sent unchanged.
		/// </summary>
		public static void SendAlarmFunnelEvent(string i_type, string i_alarmId, string i_alarmIndex)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__TYPE, i_type },
				{ "alarm_id", i_alarmId },
				{ "alarm_index", i_alarmIndex }
			};
			addCommonFields( eventDataMap );

			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__ALARM_FUNNEL, eventDataMap );
		}

		/// <summary>
		/// Writes the rewarded type and step, typically drawn from the public REWARDED_TYPE and
		/// REWARDED_STEP constants.
		/// </summary>
		public static void SendRewardedFunnelEvent(string i_type, string i_step) 
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__REWARDED_TYPE, i_type },
				{ EVENT_DATA_KEY__STEP, i_step }
			};
			addCommonFields( eventDataMap );
			
			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__REWARDED_FUNNEL, eventDataMap );
		}

		/// <summary>
		/// Sent under the fb_cloud_funnel event name, with the type and screen taken from the
		/// arguments.
		/// </summary>
		public static void SendCloudSaveEvent(string i_type, string i_screen) 
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__TYPE, i_type },
				{ EVENT_DATA_KEY__SCREEN, i_screen }
			};
			addCommonFields( eventDataMap );

			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__CLOUD_FUNNEL, eventDataMap );
		}

		/// <summary>
		/// The button name is stored under the type key and the screen under screen. A caller can
		/// supply the screen from GetCurrentScreenId.
		/// </summary>
		public static void SendUIEvent(string i_activeScreen, string i_buttonName)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__TYPE, i_buttonName },
				{ EVENT_DATA_KEY__SCREEN, i_activeScreen }
			};

			addCommonFields(eventDataMap);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__UI, eventDataMap);
		}

		/// <summary>
		/// The tutorial step index is converted to a string alongside the level and item names.
		/// </summary>
		public static void SendTutorialEvent(string i_level, string i_item, int i_step)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__LEVEL, i_level },
				{ EVENT_DATA_KEY__ITEM, i_item },
				{ EVENT_DATA_KEY__STEP, i_step.ToString() }
			};

			addCommonFields(eventDataMap);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__TUTORIAL_FUNNEL, eventDataMap);
		}

		/// <summary>
		/// Field order is: call arguments, common fields, item fields, then stamina fields for home
		/// levels only. A non-home merge event therefore carries no stamina_total or stamina_left.
		/// </summary>
		public static void SendMergeEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID, int i_mergeObjetCount, int i_comboIndex, bool isHomeLevel)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__LEVEL, i_level },
				{ EVENT_DATA_KEY__COUNT, i_mergeObjetCount.ToString() },
				{ EVENT_DATA_KEY__COMBO, i_comboIndex.ToString() }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			
			if(isHomeLevel)
			{
				addStaminaFields(eventDataMap);
			}

			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__MERGE, eventDataMap);
		}

		/// <summary>
		/// Reads total and remaining work capacity from Monster at call time. Calling it twice on
		/// the same map would throw on the repeated keys, so each sender calls it at most once.
		/// </summary>
		static void addStaminaFields(Dictionary<string, string> eventDataMap)
		{
			int totalStamina = Monster.GetTotalWorkCapacity();
			int totalStaminaLeft = Monster.GetTotalRemainingWorkCapacity();
			
			eventDataMap.Add(EVENT_DATA_KEY__STAMINA_TOTAL, totalStamina.ToString());
			eventDataMap.Add(EVENT_DATA_KEY__STAMINA_LEFT, totalStaminaLeft.ToString());
		}

		public static void SendStartLevelEvent(bool i_isHomeLevel, bool i_newGame, string i_level, int i_levelWon, int i_levelPlayed, int i_totalLevelsPlayed, int i_currentCoin, int i_currentGem, int i_currentStone, bool i_isSecret, bool i_isChallenge)
		{
			// The type is chosen by priority. A home level is "camp" whatever i_newGame is.
			// Otherwise i_newGame selects "newg" over "midg"; for example, false and true give
			// "newg". level_index is taken from i_levelWon. Bools are written as "True" or
			// "False".
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__TYPE, i_isHomeLevel ? EVENT_DATA_VALUE__CAMP  : (i_newGame ? EVENT_DATA_VALUE__NEW_GAME : EVENT_DATA_VALUE__MID_GAME)},
				{ EVENT_DATA_KEY__LEVEL, i_level },
				{ EVENT_DATA_KEY__LEVEL_INDEX, i_levelWon.ToString() },
				{ EVENT_DATA_KEY__GAME_INDEX, i_totalLevelsPlayed.ToString() },
				{ "coin", i_currentCoin.ToString() },
				{ "gem", i_currentGem.ToString() },
				{ "stone", i_currentStone.ToString() },
				{ EVENT_DATA_KEY__SECRET, i_isSecret.ToString() },
				{ EVENT_DATA_KEY__CHALLENGE, i_isChallenge.ToString() }
			};

			addCommonFields(eventDataMap);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__START, eventDataMap);
		}

		/// <summary>
		/// Builds the end-of-level event from the end status, counters, quest flags, earnings and
		/// tile-heal counts. Stamina is added for home levels, then the challenge flag, then the
		/// common fields.
		/// </summary>
		public static void SendEndLevelEvent(
			EnumLevelEndStatus i_levelEndState, string i_level, int i_levelPlayed, int i_totalLevelsPlayed,
			float i_duration, int i_score, int i_mergeCount, int i_movesCount, int i_orderCount, int i_comboCount,
			bool i_quest1Completed, bool i_quest2Completed, bool i_quest3Completed,
			int i_coinsEarned, int i_gemsEarned, int i_stonesEarned,
			int i_noOfTilesHealedByMerge, int i_noOfTilesHealedByHearts, int i_noOfTilesHealedByBoosters, int i_noOfTilesHealedAutomaticallyAtEnd, 
			bool i_allHealed, bool i_isSecret, bool i_isHomeLevel, bool i_isChallengeLevel
		)
		{
			// Any status not listed in the switch keeps "success" as its type.
			string eventStatusString = "success";
			switch (i_levelEndState)
			{
				case EnumLevelEndStatus.SUCCESS:
					eventStatusString = "success";
					break;
				case EnumLevelEndStatus.LOSE:
					eventStatusString = EVENT_DATA_VALUE__LOSE;
					break;
				case EnumLevelEndStatus.LEAVE:
					eventStatusString = EVENT_DATA_VALUE__LEAVE;
					break;
				case EnumLevelEndStatus.CAMP:
					eventStatusString = EVENT_DATA_VALUE__CAMP;
					break;
				case EnumLevelEndStatus.RESTART:
					eventStatusString = EVENT_DATA_VALUE__RESTART;
					break;
			}

			// i_duration is a float converted with ToString, so 12.5 is sent as "12.5" under an
			// invariant-style culture and with a comma under cultures that use one.
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>(){
				{ EVENT_DATA_KEY__TYPE, eventStatusString },
				{ EVENT_DATA_KEY__LEVEL, i_level },
				{ EVENT_DATA_KEY__LEVEL_INDEX, i_levelPlayed.ToString() },
				{ EVENT_DATA_KEY__GAME_INDEX, i_totalLevelsPlayed.ToString() },
				{ EVENT_DATA_KEY__DURATION, i_duration.ToString() },
				{ EVENT_DATA_KEY__SCORE, i_score.ToString() },
				{ EVENT_DATA_KEY__MERGE_COUNT, i_mergeCount.ToString() },
				{ EVENT_DATA_KEY__MOVES_COUNT, i_movesCount.ToString() },
				{ EVENT_DATA_KEY__ORDER_COUNT, i_orderCount.ToString() },
				{ EVENT_DATA_KEY__COMBO_COUNT, i_comboCount.ToString() },
				{ EVENT_DATA_KEY__QUEST_1, i_quest1Completed.ToString() },
				{ EVENT_DATA_KEY__QUEST_2, i_quest2Completed.ToString() },
				{ EVENT_DATA_KEY__QUEST_3, i_quest3Completed.ToString() },
				{ EVENT_DATA_KEY__COIN_EARNED, i_coinsEarned.ToString() },
				{ EVENT_DATA_KEY__GEM_EARNED, i_gemsEarned.ToString() },
				{ EVENT_DATA_KEY__STONE_EARNED, i_stonesEarned.ToString() },
				{ EVENT_DATA_KEY__LH_MERGE, i_noOfTilesHealedByMerge.ToString() },
				{ EVENT_DATA_KEY__LH_HEART, i_noOfTilesHealedByHearts.ToString() },
				{ EVENT_DATA_KEY__LH_BOOST, i_noOfTilesHealedByBoosters.ToString() },
				{ EVENT_DATA_KEY__LH_END, i_noOfTilesHealedAutomaticallyAtEnd.ToString() },
				{ EVENT_DATA_KEY__ALL_HEALED, i_allHealed.ToString() },
				{ EVENT_DATA_KEY__SECRET, i_isSecret.ToString() }
			};
			if(i_isHomeLevel)
			{
				addStaminaFields(eventDataMap);
			}
            // The challenge flag is added after the optional stamina fields and before the common
            // fields; none of these keys overlap.
            eventDataMap.Add(EVENT_DATA_KEY__CHALLENGE, i_isChallengeLevel.ToString());
			addCommonFields(eventDataMap);
			
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__END_GAME, eventDataMap);
		}

		/// <summary>
		/// Sends local(on device) revenue events to the SDK that support it.
		/// </summary>
		/// <param name="i_premiumPackDef">Premium pack definition containing the cost </param>
		/// <param name="i_product">Product object provided by unity iap</param>
		/// <remarks>This event will not send purchase metrics to our event back end, however some partners many still accept this event in the client.</remarks>
		public static void SendRevenueEvent(PremiumCurrencyPackDefinition i_premiumPackDef, Product i_product)
		{
			// Nothing is sent when either input is null.
			if (i_premiumPackDef == null || i_product == null)
			{
				return;
			}
			// localizedPrice is a decimal in the store's currency. Multiplying by 100 and rounding
			// to an int gives minor units, so 4.99 becomes 499.
			int revenueUnits = System.Convert.ToInt32(i_product.metadata.localizedPrice * 100);
			// The raw receipt string is parsed into a receipt object. When that yields null, the
			// method ends without tracking anything.
			UnityReceiptObject receiptObject = GGIAPStoreHelper.ResolveUnityReceiptObject(i_product.receipt);
			if (receiptObject != null)
			{
				string androidReceipt = string.Empty;
				string androidSignature = string.Empty;
				// The receipt field carries only the Android purchase token. It is empty when
				// there is no Android receipt or its JSON part is missing.
				androidReceipt = receiptObject.androidReceipt != null && receiptObject.androidReceipt.jsonObject != null ? receiptObject.androidReceipt.jsonObject.purchaseToken : string.Empty;
				// The signature comes from the Android receipt if one exists and is empty
				// otherwise.
				androidSignature = receiptObject.androidReceipt != null ? receiptObject.androidReceipt.Signature : string.Empty;
				var eventDataMap = new Dictionary<string, string>()
				{
					// Add all the data from the unity product except the receipt (We don't want to send it back to our server)
					{ "transactionID", i_product.transactionID }, { "isoCurrencyCode", i_product.metadata.isoCurrencyCode }, { "productId", i_product.definition.id }, { "productStoreId", i_product.definition.storeSpecificId }, { "productType", i_product.definition.type.ToString() }, { "receipt", androidReceipt }, { "signature", androidSignature }
				};
				// Appends the pack's item fields. The common fields are not added to revenue
				// events.
				GGAnalyticsHelper.addPackFields(eventDataMap, i_premiumPackDef);
				// TrackRevenue receives the amount in minor units and the purchase map, not an
				// event name.
				GGServices.GetAnalytics().TrackRevenue(revenueUnits, eventDataMap);
			}
		}

		/// <summary>
		/// Builds the same purchase map as SendRevenueEvent but returns it as a serialized server
		/// revenue event instead of tracking it. It returns null when an input is null or the
		/// receipt does not resolve.
		/// </summary>
		public static string CreateServerRevenueEvent(PremiumCurrencyPackDefinition i_premiumPackDef, Product i_product)
		{
			string result = null;
			if (i_premiumPackDef != null && i_product != null)
			{
				int revenueUnits = System.Convert.ToInt32(i_product.metadata.localizedPrice * 100);
				UnityReceiptObject receiptObject = GGIAPStoreHelper.ResolveUnityReceiptObject(i_product.receipt);
				if (receiptObject != null)
				{
					string androidReceipt = string.Empty;
					string androidSignature = string.Empty;
					androidReceipt = receiptObject.androidReceipt != null && receiptObject.androidReceipt.jsonObject != null ? receiptObject.androidReceipt.jsonObject.purchaseToken : string.Empty;
					androidSignature = receiptObject.androidReceipt != null ? receiptObject.androidReceipt.Signature : string.Empty;
					var eventDataMap = new Dictionary<string, string>()
					{
						// Add all the data from the unity product except the receipt (We don't want to send it back to our server)
						{ "transactionID", i_product.transactionID }, { "isoCurrencyCode", i_product.metadata.isoCurrencyCode }, { "productId", i_product.definition.id }, { "productStoreId", i_product.definition.storeSpecificId }, { "productType", i_product.definition.type.ToString() }, { "receipt", androidReceipt }, { "signature", androidSignature }
					};
					GGAnalyticsHelper.addPackFields(eventDataMap, i_premiumPackDef);
					// The returned object is cast with as. If it is not an SDK Event, the cast
					// yields null, and JsonConvert.SerializeObject then returns the text "null".
					var serverRevenueEvent = GGServices.GetAnalytics().CreateServerRevenueEvent("GramAnalytics", revenueUnits, eventDataMap) as global::BrataRen.Framework.GGAnalytics.SDK.Event;
					result = JsonConvert.SerializeObject(serverRevenueEvent);
				}
			}
			return result;
		}

		/// <summary>
		/// Maps the earn type to its type string. Any earn type not listed leaves type as an empty
		/// string. BUY_STONE is written as "stone" here, while the spend side uses "buy_stone".
		/// </summary>
		public static void SendEconEarnEvent(CurrencyID i_currency, EnumEconEarnType i_earnType, string i_levelID, MatchObjectDefinition i_objectDef, long i_itemIID, int i_amount)
		{
			string type = string.Empty;

			switch (i_earnType)
			{
				case EnumEconEarnType.BUY_COIN:
					type = EVENT_DATA_VALUE__BUY_COIN;
					break;
				case EnumEconEarnType.BUY_ENERGY:
					type = EVENT_DATA_VALUE__BUY_ENERGY;
					break;
				case EnumEconEarnType.BUY_STONE:
					type = EVENT_DATA_VALUE__STONE;
					break;
				case EnumEconEarnType.COLLECT:
					type = EVENT_DATA_VALUE__COLLECT;
					break;
				case EnumEconEarnType.DAILY:
					type = EVENT_DATA_VALUE__DAILY;
					break;
				case EnumEconEarnType.IAP:
					type = EVENT_DATA_VALUE__IAP;
					break;
				case EnumEconEarnType.SELL:
					type = EVENT_DATA_VALUE__SELL;
					break;
				case EnumEconEarnType.TIME_PASS:
					type = EVENT_DATA_VALUE__TIME_PASS;
					break;
			}

			// Currencies without a mapping give an empty currency string; see getCurrencyStrValue.
			string currencyStrValue = getCurrencyStrValue(i_currency);

			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__CURRENCY, currencyStrValue},
				{ EVENT_DATA_KEY__TYPE, type },
				{ EVENT_DATA_KEY__LEVEL, i_levelID },
				{ EVENT_DATA_KEY__AMOUNT, i_amount.ToString() }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__ECON_EARN, eventDataMap);
		}

		/// <summary>
		/// Maps the spend type to its type string, and unlisted types leave it empty.
		/// SPINNER_PREMIUM writes EVENT_DATA_VALUE__STANDARD_PREMIUM, whose value is
		/// "premium_spinner".
		/// </summary>
		public static void SendEconSpendEvent(CurrencyID i_currency, EnumEconSpendType i_spendType, string i_levelID, MatchObjectDefinition i_objectDef, long i_itemIID, int i_amount)
		{
			string type = string.Empty;

			switch (i_spendType)
			{
				case EnumEconSpendType.BUY_ITEM:
					type = EVENT_DATA_VALUE__BUY_ITEM;
					break;
				case EnumEconSpendType.BUY_COIN:
					type = EVENT_DATA_VALUE__BUY_COIN;
					break;
				case EnumEconSpendType.BUY_ENERGY:
					type = EVENT_DATA_VALUE__BUY_ENERGY;
					break;
				case EnumEconSpendType.BUY_STONE:
					type = EVENT_DATA_VALUE__BUY_STONE;
					break;
				case EnumEconSpendType.LEVEL_REWARD:
					type = EVENT_DATA_VALUE__LEVEL_REWARD;
					break;
				case EnumEconSpendType.SPEEDUP:
					type = EVENT_DATA_VALUE__SPEEDUP;
					break;
				case EnumEconSpendType.UNLOCK:
					type = EVENT_DATA_VALUE__UNLOCK;
					break;
				case EnumEconSpendType.WAKE_UP:
					type = EVENT_DATA_VALUE__WAKE_UP;
					break;
				case EnumEconSpendType.PLAY_LEVEL:
					type = EVENT_DATA_VALUE__PLAY_LEVEL;
					break;
				case EnumEconSpendType.BUY_GACHA:
					type = EVENT_DATA_VALUE__BUY_GACHA;
					break;
				case EnumEconSpendType.BUY_TIME:
					type = EVENT_DATA_VALUE__BUY_TIME;
					break;
				case EnumEconSpendType.DOUBLE_REWARD:
					type = EVENT_DATA_VALUE__DOUBLE_REWARD;
					break;
				case EnumEconSpendType.DUPLICATE:
					type = EVENT_DATA_VALUE__DUPLICATE;
					break;
				case EnumEconSpendType.SPIN:
					type = EVENT_DATA_VALUE__EVENT_DOUBLE_SPIN;
					break;
				case EnumEconSpendType.RESPIN:
					type = EVENT_DATA_VALUE__EVENT_DOUBLE_RESPIN;
					break;
				case EnumEconSpendType.EVENT_FINAL_ITEM:
					type = EVENT_DATA_VALUE__EVENT_FINAL_ITEM;
					break;
				case EnumEconSpendType.BUY_HEART:
					type = EVENT_DATA_VALUE__HEART;
					break;
				case EnumEconSpendType.PLAY_SCORE_ATTACK:
					type = EVENT_DATA_VALUE__SCORE_ATTACK;
					break;
				case EnumEconSpendType.BOOSTER_PURCHASE:
					type = EVENT_DATA_VALUE__BOOSTER;
					break;
				case EnumEconSpendType.SPINNER_STANDARD:
					type = EVENT_DATA_VALUE__STANDARD_SPINNER;
					break;
				case EnumEconSpendType.SPINNER_PREMIUM:
					type = EVENT_DATA_VALUE__STANDARD_PREMIUM;
					break;
				case EnumEconSpendType.BUY_ITEM_KALA:
					type = EVENT_DATA_VALUE__BUY_ITEM_KALA;
					break;
			}

			string currencyStrValue = getCurrencyStrValue(i_currency);

			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__CURRENCY, currencyStrValue },
				{ EVENT_DATA_KEY__TYPE, type },
				{ EVENT_DATA_KEY__LEVEL, i_levelID },
				{ EVENT_DATA_KEY__AMOUNT, i_amount.ToString() }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__ECON_SPEND, eventDataMap);
		}

		/// <summary>
		/// Records whether a level reward item was taken home and its price. The price is sent in
		/// the currency named by getCurrencyStrValue.
		/// </summary>
		public static void SendLevelRewardEvent(string i_levelID, MatchObjectDefinition i_objectDef, long i_itemIID, bool i_takeHome, CurrencyID i_currency, int i_price)
		{
			string currencyStrValue = getCurrencyStrValue(i_currency);

			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__LEVEL, i_levelID },
				{ EVENT_DATA_KEY__TAKEN, i_takeHome.ToString() },
				{ EVENT_DATA_KEY__CURRENCY, currencyStrValue },
				{ EVENT_DATA_KEY__PRICE, i_price.ToString() }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__LEVEL_REWARD, eventDataMap);
		}

		/// <summary>
		/// Shares the store_funnel event name with SendStoreFunnelIAPEvent. This variant describes
		/// the item through addItemFields, which adds six item keys.
		/// </summary>
		public static void SendStoreFunnelEvent(string i_storeType, string i_eventType, MatchObjectDefinition i_objectDef, long i_itemIID, string i_screen)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__STORE_TYPE, i_storeType },
				{ EVENT_DATA_KEY__TYPE, i_eventType },
				{ EVENT_DATA_KEY__SCREEN, i_screen }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__STORE_FUNNEL, eventDataMap);
		}

		/// <summary>
		/// The IAP variant describes a premium currency pack through addPackFields instead. It
		/// writes only four item keys, with item_iid fixed at "-1".
		/// </summary>
		public static void SendStoreFunnelIAPEvent(string i_storeType, string i_eventType, PremiumCurrencyPackDefinition i_packDef, string i_screen)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__STORE_TYPE, i_storeType },
				{ EVENT_DATA_KEY__TYPE, i_eventType },
				{ EVENT_DATA_KEY__SCREEN, i_screen }
			};
			addCommonFields( eventDataMap );
			addPackFields( eventDataMap, i_packDef );
			
			GGServices.GetAnalytics().TrackEvent( EVENT_NAME__STORE_FUNNEL, eventDataMap );
		}

		/// <summary>
		/// Sends the destroyed item with its level and the common fields.
		/// </summary>
		public static void SendDestroyItemEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__LEVEL, i_level }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__DESTROY, eventDataMap);
		}

		/// <summary>
		/// Sends the discovered item with its level and the common fields.
		/// </summary>
		public static void SendDiscoverEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__LEVEL, i_level }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__DISCOVER, eventDataMap);
		}

		/// <summary>
		/// The chest event type is sent as given under the type key.
		/// </summary>
		public static void SendChestEvent(string i_eventType, string i_level, MatchObjectDefinition i_objectDef, long i_itemIID)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__TYPE, i_eventType },
				{ EVENT_DATA_KEY__LEVEL, i_level }
			};

			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__CHEST, eventDataMap);
		}

		/// <summary>
		/// Same field order as SendMergeEvent. Stamina fields are appended only for home levels.
		/// </summary>
		public static void SendUseEvent(string i_level, MatchObjectDefinition i_objectDef, long i_itemIID, bool isHomeLevel)
		{
			Dictionary<string, string> eventDataMap = new Dictionary<string, string>() {
				{ EVENT_DATA_KEY__LEVEL, i_level }
			};
			addCommonFields(eventDataMap);
			addItemFields(eventDataMap, i_objectDef, i_itemIID);
			
			if(isHomeLevel)
			{
				addStaminaFields(eventDataMap);
			}
			
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__USE, eventDataMap);
		}
		
		public static void SendFacebookProfileEvent(string i_facebookProfileData)
		{
			// A null or empty profile string returns early, so no event is sent.
			if (string.IsNullOrEmpty(i_facebookProfileData))
			{
				return;
			}
            Dictionary<string, string> eventDataMap =  new Dictionary<string, string>() 
            {
            	{ EVENT_DATA_KEY__FACEBOOK_PROFILE, i_facebookProfileData }
            };
			addCommonFields(eventDataMap);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__FACEBOOK_PROFILE, eventDataMap);
		}

		/// <summary>
		/// The float cooldown is converted with ToString before sending.
		/// </summary>
		public static void SendChallengeFunnelEvent(string i_levelName, string i_step, float cooldown)
		{
            Dictionary<string, string> eventDataMap =  new Dictionary<string, string>() 
            {
            	{ EVENT_DATA_KEY__LEVEL, i_levelName },
            	{ EVENT_DATA_KEY__STEP, i_step },
            	{ EVENT_DATA_KEY__COOLDOWN, cooldown.ToString() }
            };
			addCommonFields(eventDataMap);
			GGServices.GetAnalytics().TrackEvent(EVENT_NAME__CHALLENGE_FUNNEL, eventDataMap);
		}
		
		#endregion

		#region Misc Helpers
		/// <summary>
		/// Maps the scene stored in Game.Instance to a screen id, for example Scene_WorldMap to
		/// "map". A scene not listed in the switch returns an empty string.
		/// </summary>
		public static string GetCurrentScreenId()
		{
			switch (Game.Instance.m_currentScene)
			{
				case SceneID.Scene_WorldMap:
					return EVENT_DATA_VALUE__SCREEN_WORLD_MAP;
				case SceneID.GAME_LOADER:
					return EVENT_DATA_VALUE__SCREEN_GAME_LOADER;
				case SceneID.SCENE_SWITCH:
					return EVENT_DATA_VALUE__SCREEN_SCENE_SWITCH;
				case SceneID.Scene_Level:
					if (Game.InAHomeArea)
					{
						return EVENT_DATA_VALUE__SCREEN_IN_CAMP;
					}
					else
					{
						return EVENT_DATA_VALUE__SCREEN_IN_GAME;
					}
			}
			return string.Empty;
		}

		/// <summary>
		/// Appends a snapshot of player state read at call time: dragon power, quest stars, total
		/// stars, a millisecond timestamp, fps and the current gem and chalice balances.
		/// </summary>
		private static void addCommonFields(Dictionary<string, string> i_eventDataMap)
		{
			// A null map is replaced by a local one, so the Add calls below do not throw.
			if (i_eventDataMap == null) {
				i_eventDataMap = new Dictionary<string, string>();
			}

			int dragonPower = Monster.TryGetCampDragonPower();
			int questStars = Monster.TryGetCampTotalStars();
			int totalStars = LevelDataManager.TotalStarsEarned;
			// Subtracts the Unix epoch from the current UTC time and divides the ticks by 10,000
			// per millisecond. For example, 1.5 s after the epoch is 15,000,000 ticks, which gives
			// 1500.
			long timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / TimeSpan.TicksPerMillisecond;
			string framesPerSecond = GGUtils.GetFramesPerSecond();
			// The gem balance comes from the Premium currency and the chalice balance from Energy.
			int currentGem = Currencies.GetCurrencyAmount(CurrencyID.Premium);
			int currentChalice = Currencies.GetCurrencyAmount(CurrencyID.Energy);
			
			i_eventDataMap.Add(EVENT_DATA_KEY__DRAGON_POWER, dragonPower.ToString());
			i_eventDataMap.Add(EVENT_DATA_KEY__QUEST_STARS, questStars.ToString());
			i_eventDataMap.Add(EVENT_DATA_KEY__TOTAL_STARS, totalStars.ToString());
			i_eventDataMap.Add(EVENT_DATA_KEY__TIMESTAMP, timestamp.ToString());
			// A null fps string is written as an empty string.
			i_eventDataMap.Add(EVENT_DATA_KEY__FPS, !string.IsNullOrEmpty(framesPerSecond) ? framesPerSecond : string.Empty);
			i_eventDataMap.Add(EVENT_DATA_KEY__CHALICE_AMOUNT, currentChalice.ToString());
			i_eventDataMap.Add(EVENT_DATA_KEY__GEM_AMOUNT, currentGem.ToString());
		}

		/// <summary>
		/// Describes a premium currency pack with four item keys. When the pack is null, the
		/// defaults are item "", level "-1", family "" and instance "-1".
		/// </summary>
		private static void addPackFields(Dictionary<string, string> i_eventDataMap, PremiumCurrencyPackDefinition i_packDef)
		{
			if (i_eventDataMap == null) {
				i_eventDataMap = new Dictionary<string, string>();
			}
			string itemName = string.Empty;
			int itemLevel = -1;
			long itemIID = -1;
			string itemFID = string.Empty;
			if (i_packDef != null) {
				// Spaces are removed from the pack's name, so "Gem Pack" is sent as "GemPack". A
				// null or empty name gives "".
				itemName = !string.IsNullOrEmpty( i_packDef.DebugAnalyticsStoreItemName) ? i_packDef.DebugAnalyticsStoreItemName.Replace(" ", string.Empty) : string.Empty;
				itemLevel = 0;
				// Every pack reports the fixed family "PremiumCurrencyPack" and level 0.
				itemFID = string.Format("PremiumCurrencyPack");
			}

			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM, itemName);
			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_LEVEL, itemLevel.ToString());
			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_FAMILY_ID, itemFID);
			// The instance id is never changed from its starting value, so packs always report
			// "-1".
			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_INSTANCE_ID, itemIID.ToString());
		}

		/// <summary>
		/// Describes a game object with six item keys taken from its definition. The caller's
		/// instance id is written under item_iid.
		/// </summary>
		private static void addItemFields(Dictionary<string, string> i_eventDataMap, MatchObjectDefinition i_objectDef, 
		                                  long i_objectIID = -1)
		{
			if (i_eventDataMap == null) {
				i_eventDataMap = new Dictionary<string, string>();
			}

			string itemName = string.Empty;
			int itemLevel = -1;
			long itemOID = -1;
			string itemFID = string.Empty;
			string itemPOID = string.Empty;
			int itemPOrder = -1;
			
			// When the definition is null, all six keys get their defaults: empty strings, and
			// "-1" for level, instance id and chain order. Any i_objectIID that was passed is then
			// ignored.
			if (i_objectDef != null) {
				//game objects are not using local id now, but will use same data on server
				itemName = !string.IsNullOrEmpty(i_objectDef.EnglishName) ? i_objectDef.EnglishName.Replace( " ", string.Empty ) : string.Empty;
				itemLevel = i_objectDef.ItemLevel;
				
				itemOID = i_objectIID;
				itemFID = !string.IsNullOrEmpty(i_objectDef.EnglishChainName) ? i_objectDef.EnglishChainName.Replace( " ", string.Empty ) : string.Empty;
				// The prefab name is sent unchanged, or as an empty string when missing.
				itemPOID = !string.IsNullOrEmpty(i_objectDef.PrefabName)? i_objectDef.PrefabName : string.Empty;
				itemPOrder = i_objectDef.ChainPosition;
			}

			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM, itemName);
			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_LEVEL, itemLevel.ToString());
			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_FAMILY_ID, itemFID);
			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_INSTANCE_ID, itemOID.ToString());
			i_eventDataMap.Add(EVENT_DATA_KEY__ITEM_ID, itemPOID);
			i_eventDataMap.Add(EVENT_DATA_KEY__CHAIN_ORDER, itemPOrder.ToString());
		}

		/// <summary>
		/// Maps a currency to its event string: Emblems to "coin", Energy to "energy", Premium to
		/// "gem", Stone to "stone" and Life to "hearts". Any other currency gives an empty string.
		/// </summary>
		private static string getCurrencyStrValue(CurrencyID i_currency)
		{
			string currencyStrValue = string.Empty;

			switch (i_currency)
			{
				case CurrencyID.Emblems:
					currencyStrValue = EVENT_DATA_VALUE__COIN;
					break;
				case CurrencyID.Energy:
					currencyStrValue = EVENT_DATA_VALUE__ENERGY;
					break;
				case CurrencyID.Premium:
					currencyStrValue = EVENT_DATA_VALUE__GEM;
					break;
				case CurrencyID.Stone:
					currencyStrValue = EVENT_DATA_VALUE__STONE;
					break;
				case CurrencyID.Life:
					currencyStrValue = "hearts";
					break;
			}
			return currencyStrValue;
		}
        #endregion
	}
}
