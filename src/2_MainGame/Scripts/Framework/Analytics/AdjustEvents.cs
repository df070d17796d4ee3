/*
 * Sends milestone events to the analytics service for install age, first purchase and completion
 * of four specific levels. Each public method is a hook for one game moment (launch, purchase,
 * level completion). Each checks a per-milestone flag in InnerMetrics and sets it right after
 * TrackEvent, so each event is tracked at most once.
 */
using System;

namespace BrataRen.MergeDragons {
	public static class AdjustEvents {
		public const string							EVENT__DAY_30					= "event_day_30";
		public const string							EVENT__DAY_7					= "event_day_7";
		public const string							EVENT__FIRST_PURCHASE			= "event_first_purchase";
		public const string							EVENT__LEVEL_10_COMPLETE		= "event_level_10_complete";
		public const string							EVENT__LEVEL_20_COMPLETE		= "event_level_20_complete";
		public const string							EVENT__LEVEL_30_COMPLETE		= "event_level_30_complete";
		public const string							EVENT__LEVEL_100_COMPLETE		= "event_level_100_complete";

		// PRIVATE CONSTANTS ----------------------------------------------------------------------------------------
		const string								ID_LEVEL_10						= "Level_Grasslands_6";
		const string								ID_LEVEL_20						= "Level_Outskirts_6";
		const string								ID_LEVEL_30						= "Level_Grove_7";
		const string								ID_LEVEL_100					= "Level_Isles_2";

		// PUBLIC FUNCTIONS -----------------------------------------------------------------------------------------
		public static void OnLaunch () {
			// The seconds since the first session become a fractional day count; a difference of
			// 648000 seconds gives 7.5 days.
			double sessionLength				= new TimeSpan (0, 0, (int)(TimeStamp.Current - InnerMetrics.FirstSession)).TotalDays;

			// The event fires only if a launch happens while the install is between 7 and 8 days
			// old, so a player who doesn't launch during that day never sends it. Day 30 uses the
			// same one-day window.
			if (!InnerMetrics.eventSentDay7 && sessionLength >= 7 && sessionLength < 8) {
				GGServices.GetAnalytics().TrackEvent(EVENT__DAY_7, null);

				InnerMetrics.eventSentDay7		= true;
			}
			if (!InnerMetrics.eventSentDay30 && sessionLength >= 30 && sessionLength < 31) {
				GGServices.GetAnalytics().TrackEvent(EVENT__DAY_30, null);

				InnerMetrics.eventSentDay30		= true;
			}
		}

		/// <summary>
		/// The count must equal exactly 1, so a call that first sees a higher count never sends the
		/// event, even though the flag was never set.
		/// </summary>
		public static void OnPurchase () {
			// NOTE: NumPurchasesMade is incremented *before* this function is called.
			if (!InnerMetrics.eventSentFirstPurchase && InnerMetrics.NumPurchasesMade == 1) {
				GGServices.GetAnalytics().TrackEvent(EVENT__FIRST_PURCHASE, null);

				InnerMetrics.eventSentFirstPurchase	= true;
			}
		}

		public static void OnLevelComplete (string levelId) {
			// IDs are compared exactly and case-sensitively. One ID can match at most one
			// milestone, and levelId must not be null because Equals is called on it.
			if (!InnerMetrics.eventSentLevel10Complete && levelId.Equals(ID_LEVEL_10)) {
				GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_10_COMPLETE, null);

				InnerMetrics.eventSentLevel10Complete	= true;
			}
			if (!InnerMetrics.eventSentLevel20Complete && levelId.Equals(ID_LEVEL_20)) {
				GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_20_COMPLETE, null);

				InnerMetrics.eventSentLevel20Complete	= true;
			}
			if (!InnerMetrics.eventSentLevel30Complete && levelId.Equals(ID_LEVEL_30)) {
				GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_30_COMPLETE, null);

				InnerMetrics.eventSentLevel30Complete	= true;
			}
			if (!InnerMetrics.eventSentLevel100Complete && levelId.Equals(ID_LEVEL_100)) {
				GGServices.GetAnalytics().TrackEvent(EVENT__LEVEL_100_COMPLETE, null);

				InnerMetrics.eventSentLevel100Complete	= true;
			}
		}
	}
}
