using System.Collections.Generic;
using BrataRen.MergeDragons;

/// <summary>
/// Tracks the player's levels, purchases, spending, rating answers and settings as analytics events.
/// Nothing is sent while the player has turned metrics off.
/// </summary>
public static class Track
{
	#region Fields
	private const string EVENT_NAME__LEVEL_LOAD 				= "level_load";
	private const string EVENT_NAME__LEVEL_WIN_TIME 			= "level_win_time";
	private const string EVENT_NAME__LEVEL_WIN_FIRST_TIME 		= "level_win_first_time";
	private const string EVENT_NAME__LEVEL_WIN_POINTS 			= "level_win_points";
	private const string EVENT_NAME__LEVEL_LOSE 				= "level_lose";
	private const string EVENT_NAME__LEVEL_RESET 				= "level_reset";
	private const string EVENT_NAME__OBJECT_CREATED 			= "object_created";
	private const string EVENT_NAME__DRAGON_POWER_INCREASED 	= "dragon_power_increased";
	private const string EVENT_NAME__CURRENCIES 				= "currencies";
	private const string EVENT_NAME__PURCHASE_GEMS 				= "purchase_gems";
	private const string EVENT_NAME__PURCHASE_GEMS_FAILED 		= "purchase_gems_failed";
	private const string EVENT_NAME__PURCHASE_ITEM 				= "purchase_item";
	private const string EVENT_NAME__SPEND_GEMS 				= "spend_gems";
	private const string EVENT_NAME__SPEND_GEMS_UNLOCK_CHEST 	= "spend_gems_unlock_chest";
	private const string EVENT_NAME__SPEND_GEMS_SPEED_UP_SLEEP 	= "spend_gems_speed_up_sleep";
	private const string EVENT_NAME__PRE_RATING_POPUP 			= "pre_rating_popup";
	private const string EVENT_NAME__RATING_POPUP 				= "rating_popup";
	private const string EVENT_NAME__UNIRATE_ERROR 				= "unirate_error";
	private const string EVENT_NAME__SETTING_CHANGED 			= "setting_changed";
	private const string EVENT_NAME__TUTORIAL_STEP_COMPLETE 	= "tutorial_step_complete";
	private const string EVENT_NAME__TUTORIAL_RESET 			= "tutorial_reset";

	private const string EVENT_DATA_KEY__AMOUNT 				= "amount";
	private const string EVENT_DATA_KEY__COUNT 					= "count";
	private const string EVENT_DATA_KEY__CURRENCY 				= "currency";
	private const string EVENT_DATA_KEY__DRAGON_POWER 			= "d_power";
	private const string EVENT_DATA_KEY__ERROR 					= "error";
	private const string EVENT_DATA_KEY__ITEM 					= "item";
	private const string EVENT_DATA_KEY__LEVEL 					= "level";
	private const string EVENT_DATA_KEY__MINUTES 				= "minutes";
	private const string EVENT_DATA_KEY__PRICE 					= "price";
	private const string EVENT_DATA_KEY__PURCHASE_INDEX 		= "purchase_index";
	private const string EVENT_DATA_KEY__REASON 				= "reason";
	private const string EVENT_DATA_KEY__RESPONSE 				= "response";
	private const string EVENT_DATA_KEY__SCORE 					= "score";
	private const string EVENT_DATA_KEY__SETTING 				= "setting";
	private const string EVENT_DATA_KEY__STEP 					= "step";
	private const string EVENT_DATA_KEY__SUCCESS 				= "success";
	private const string EVENT_DATA_KEY__TIMES_LOST 			= "times_lost";
	private const string EVENT_DATA_KEY__TIMES_WON 				= "times_won";
	private const string EVENT_DATA_KEY__VALUE 					= "value";

	private const string EVENT_DATA_VALUE__SETTING_TUTORIAL 	= "Tutorial";
	private const string EVENT_DATA_VALUE__LOVE_IT 				= "love_it";
	private const string EVENT_DATA_VALUE__MEH 					= "meh";
	private const string EVENT_DATA_VALUE__NEVER 				= "never";
	private const string EVENT_DATA_VALUE__OKAY 				= "okay";
	private const string EVENT_DATA_VALUE__REMIND_ME 			= "remind_me";

	private static bool s_enabled = true;
	#endregion

	#region Properties
	/// <summary>
	/// Whether the player lets metrics be sent.
	/// </summary>
	public static bool Enabled { get { return s_enabled; } }

	public static bool Disabled { get { return !s_enabled; } }
	#endregion

	#region Enable / Disable
	public static void Enable()
	{
		s_enabled = true;
	}

	public static void Disable()
	{
		s_enabled = false;
	}
	#endregion

	#region Levels
	public static void LevelLoadSuccessful(string i_levelID)
	{
		send(EVENT_NAME__LEVEL_LOAD, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__LEVEL, i_levelID },
			{ EVENT_DATA_KEY__SUCCESS, true.ToString() }
		});
	}

	public static void ErrorLoadingLevel(string i_levelID)
	{
		send(EVENT_NAME__LEVEL_LOAD, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__LEVEL, i_levelID },
			{ EVENT_DATA_KEY__SUCCESS, false.ToString() }
		});
	}

	public static void LevelWin_Time(LevelData i_level, int i_minutes)
	{
		sendLevelEvent(EVENT_NAME__LEVEL_WIN_TIME, i_level, EVENT_DATA_KEY__MINUTES, i_minutes);
	}

	public static void LevelWin_FirstTime(LevelData i_level)
	{
		sendLevelEvent(EVENT_NAME__LEVEL_WIN_FIRST_TIME, i_level, EVENT_DATA_KEY__TIMES_LOST, i_level.TimesLost);
	}

	public static void LevelWin_Points(LevelData i_level, int i_points)
	{
		sendLevelEvent(EVENT_NAME__LEVEL_WIN_POINTS, i_level, EVENT_DATA_KEY__SCORE, i_points);
	}

	public static void LevelLose(LevelData i_level, int i_minutes)
	{
		sendLevelEvent(EVENT_NAME__LEVEL_LOSE, i_level, EVENT_DATA_KEY__MINUTES, i_minutes);
	}

	public static void LevelReset(LevelData i_level, int i_minutes)
	{
		sendLevelEvent(EVENT_NAME__LEVEL_RESET, i_level, EVENT_DATA_KEY__MINUTES, i_minutes);
	}

	public static void ObjectCreated(string i_levelID, DrawnObject i_object, int i_previousCount)
	{
		send(EVENT_NAME__OBJECT_CREATED, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__LEVEL, i_levelID },
			{ EVENT_DATA_KEY__ITEM, GetDrawnObjDisplayName(i_object.Definition) },
			{ EVENT_DATA_KEY__COUNT, (i_previousCount + 1).ToString() }
		});
	}

	public static void DragonPowerIncreased(string i_levelID, Monster i_monster, int i_totalDragonPower)
	{
		send(EVENT_NAME__DRAGON_POWER_INCREASED, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__LEVEL, i_levelID },
			{ EVENT_DATA_KEY__ITEM, GetDrawnObjDisplayName(i_monster.Definition) },
			{ EVENT_DATA_KEY__DRAGON_POWER, i_totalDragonPower.ToString() }
		});
	}

	public static void TutorialStepComplete(string i_tipID)
	{
		send(EVENT_NAME__TUTORIAL_STEP_COMPLETE, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__STEP, i_tipID }
		});
	}
	#endregion

	#region Currencies and Purchases
	/// <summary>
	/// Sends how much of each currency the player holds.
	/// </summary>
	public static void TrackCurrencies()
	{
		send(EVENT_NAME__CURRENCIES, new Dictionary<string, string>() {
			{ CurrencyID.Emblems.ToString(), Currencies.Emblems.ToString() },
			{ CurrencyID.Stone.ToString(), Currencies.Stone.ToString() },
			{ CurrencyID.Premium.ToString(), Currencies.Premium.ToString() },
			{ CurrencyID.Energy.ToString(), Currencies.Energy.ToString() },
			{ CurrencyID.Life.ToString(), Currencies.Life.ToString() }
		});
	}

	public static void PurchaseGems(PremiumCurrencyPackDefinition i_pack, int i_purchaseIndex, int i_gemAmount)
	{
		send(EVENT_NAME__PURCHASE_GEMS, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__ITEM, i_pack.DebugAnalyticsStoreItemName },
			{ EVENT_DATA_KEY__PRICE, i_pack.Cost.ToString() },
			{ EVENT_DATA_KEY__AMOUNT, i_gemAmount.ToString() },
			{ EVENT_DATA_KEY__PURCHASE_INDEX, i_purchaseIndex.ToString() }
		});
	}

	public static void PurchaseGems_Failed(string i_failureReason)
	{
		send(EVENT_NAME__PURCHASE_GEMS_FAILED, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__REASON, i_failureReason }
		});
	}

	public static void PurchasedStoreOrBuildItem(string i_prefabName, int i_cost, CurrencyID i_currency)
	{
		send(EVENT_NAME__PURCHASE_ITEM, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__ITEM, i_prefabName },
			{ EVENT_DATA_KEY__PRICE, i_cost.ToString() },
			{ EVENT_DATA_KEY__CURRENCY, i_currency.ToString() }
		});
	}

	public static void SpendGems(string i_levelID, int i_amount, string i_reason)
	{
		send(EVENT_NAME__SPEND_GEMS, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__LEVEL, i_levelID },
			{ EVENT_DATA_KEY__AMOUNT, i_amount.ToString() },
			{ EVENT_DATA_KEY__REASON, i_reason }
		});
	}

	public static void SpendGems_UnlockChest(int i_amount)
	{
		send(EVENT_NAME__SPEND_GEMS_UNLOCK_CHEST, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__AMOUNT, i_amount.ToString() }
		});
	}

	public static void SpendGems_SpeedUpSleep(int i_amount)
	{
		send(EVENT_NAME__SPEND_GEMS_SPEED_UP_SLEEP, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__AMOUNT, i_amount.ToString() }
		});
	}
	#endregion

	#region Rating
	public static void PreRatingPopup_LoveIt()
	{
		sendResponse(EVENT_NAME__PRE_RATING_POPUP, EVENT_DATA_VALUE__LOVE_IT);
	}

	public static void PreRatingPopup_Meh()
	{
		sendResponse(EVENT_NAME__PRE_RATING_POPUP, EVENT_DATA_VALUE__MEH);
	}

	public static void RatingPopUp_Okay()
	{
		sendResponse(EVENT_NAME__RATING_POPUP, EVENT_DATA_VALUE__OKAY);
	}

	public static void RatingPopUp_RemindMe()
	{
		sendResponse(EVENT_NAME__RATING_POPUP, EVENT_DATA_VALUE__REMIND_ME);
	}

	public static void RatingPopUp_Never()
	{
		sendResponse(EVENT_NAME__RATING_POPUP, EVENT_DATA_VALUE__NEVER);
	}

	public static void UnirateError(string i_error)
	{
		send(EVENT_NAME__UNIRATE_ERROR, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__ERROR, i_error }
		});
	}
	#endregion

	#region Settings
	public static void SettingChanged(string i_setting, bool i_on)
	{
		send(EVENT_NAME__SETTING_CHANGED, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__SETTING, i_setting },
			{ EVENT_DATA_KEY__VALUE, i_on.ToString() }
		});
	}

	public static void TutorialSettingChanged(bool i_on)
	{
		SettingChanged(EVENT_DATA_VALUE__SETTING_TUTORIAL, i_on);
	}

	public static void ResetTutorial()
	{
		send(EVENT_NAME__TUTORIAL_RESET, new Dictionary<string, string>());
	}
	#endregion

	#region Misc Helpers
	/// <summary>
	/// The name an object is tracked under: its English name, the same in every language.
	/// </summary>
	public static string GetDrawnObjDisplayName(MatchObjectDefinition i_definition)
	{
		return i_definition.EnglishName;
	}

	private static void sendLevelEvent(string i_eventName, LevelData i_level, string i_key, int i_value)
	{
		send(i_eventName, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__LEVEL, i_level.LevelID },
			{ EVENT_DATA_KEY__TIMES_WON, i_level.TimesWon.ToString() },
			{ i_key, i_value.ToString() }
		});
	}

	private static void sendResponse(string i_eventName, string i_response)
	{
		send(i_eventName, new Dictionary<string, string>() {
			{ EVENT_DATA_KEY__RESPONSE, i_response }
		});
	}

	private static void send(string i_eventName, Dictionary<string, string> i_eventDataMap)
	{
		if (Disabled)
		{
			return;
		}
		GGServices.GetAnalytics().TrackEvent(i_eventName, i_eventDataMap);
	}
	#endregion
}
