/*
 * Registers startup defaults in named contexts through one fluent ContextBuilder chain. It sets
 * analytics settings with Adjust tokens and an event-name-to-token map, two settings in the
 * mdsettingsctx context, game backend feature flags, and a social network flag. The mdsettingsctx
 * name and its two keys match MDConsts.SETTINGS__CONTEXT_KEY and its two IAP keys. None of the
 * other settings keys that MergeDragonsAppConfig reads are put here.
 */
using System;

using System.Collections.Generic;

using UnityEngine;


using BrataRen.Framework.Context;

using BrataRen.Framework.GGAnalytics.SDK;

namespace BrataRen.MergeDragons
{

	public static class ContextInitializer
	{

		/**
			Initializes a default context and provides a snapshot of default context initializations. Each new game project can have their own
			defaults via these parameters.
		 */
		public static void Initialize()
		{

			// Starts empty and is stored under PayloadExtras; its values are callbacks that return
			// strings.
			Dictionary<string, Func<string>> producers = new Dictionary<string, Func<string>>();

			// Each BeginContext names a context that the following PutData calls fill until its
			// EndContext; the builder's result is not kept.
			ContextBuilder
				.Create()
				.BeginContext("AnalyticsService")
					.PutData("ApplicationId", "YOUR_APPLICATION_ID", false)
					.PutData("AdjustAppToken", "YOUR_ADJUST_APP_TOKEN", false) // MergeDragonsAppConfig.APPLICATION_TOKEN_ADJUST
					.PutData("BufferType", BufferType.ASYNC, false)
					.PutData("AdjustAttributionEventToken", "...", false)
					.PutData("AdjustRevenueEventToken", "YOUR_ADJUST_REVENUE_EVENT_TOKEN", false)
					.PutData("AdjustCustomEventTokenMap", new Dictionary<string, string>
					{
						{ "event_day_7", "YOUR_ADJUST_EVENT_TOKEN_DAY_7" },
						{ "event_day_30", "YOUR_ADJUST_EVENT_TOKEN_DAY_30" },
						{ "event_first_purchase", "YOUR_ADJUST_EVENT_TOKEN_FIRST_PURCHASE" },
						{ "event_level_10_complete", "YOUR_ADJUST_EVENT_TOKEN_LEVEL_10" },
						{ "event_level_20_complete", "YOUR_ADJUST_EVENT_TOKEN_LEVEL_20" },
						{ "event_level_30_complete", "YOUR_ADJUST_EVENT_TOKEN_LEVEL_30" },
						{ "event_level_100_complete", "YOUR_ADJUST_EVENT_TOKEN_LEVEL_100" }
					}, false)
					.PutData("PayloadExtras", producers, false)
				.EndContext()

				.BeginContext("mdsettingsctx")
					.PutData("sttg/iapvpolicy", 2, true)
					.PutData("sttg/iapitemfilterenabled", false, true)
				.EndContext()

				.BeginContext("Context_GameBackend")
					.PutData("gameBackendAdapter", "Gamesparks")
					.PutData("ctx/data/enableCommonBackendSubService", true)
					.PutData("ENABLE_PERSISTENCY", true)
					.PutData("ENABLE_LEADERBOARD", true)
					.PutData("ctx/data/enableLiveEvents", true)
					.PutData("ctx/data/enablePushNotificationService", true)
				.EndContext()

				.BeginContext("SocialNetworkService")
					.PutData("FacebookDetailedProfileFlag", true)
				.EndContext()

				;
		}


    }






}
