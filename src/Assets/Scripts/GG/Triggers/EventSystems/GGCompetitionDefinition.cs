/*
 * Wraps a backend live event: converts its start and end Unix timestamps to UTC DateTimes and
 * parses its CustomData JSON into GGEventCustomData2. Timing queries compare these dates against
 * UtcNow shifted by the timer manager's RemoteLocalTimeDelta, and GetCompetitionState uses the two
 * remaining spans to pick Countdown, Live or Finished. The serializable classes below define the
 * JSON fields that the custom data is read into.
 */
using System;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.MergeDragons;
using UnityEngine;
using BrataRen.Framework.Services.GameBackend.LiveEvent;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
	public class GGCompetitionDefinition
	{
		public enum CompetitionState { Countdown = 0, Live = 1, Finished = 2 }

		public const int NUMBER_OF_SPINNER_ITEMS = 10;

		private DateTime dateStart;
		private DateTime dateEnd;
		private GGEventCustomData2 eventData;
		private string competitionName;		
		private string rewards;
		public string levelId;
		private LiveEventRO liveEventRO;

		public GGCompetitionDefinition(LiveEventRO liveEventRo)
		{
			
			// Timestamps are seconds from the Unix epoch, so 86400 gives 2 January 1970 at
			// midnight UTC.
			dateStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(liveEventRo.StartDateTimestamp);
			dateEnd = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(liveEventRo.EndDateTimestamp);
			// JsonUtility fills fields whose names match the JSON keys; level_name comes from the
			// base class.
			eventData = JsonUtility.FromJson<GGEventCustomData2>(liveEventRo.CustomData);
			// levelId and the competition name both come from level_name.
			levelId = eventData.level_name;
			competitionName = eventData.level_name;
			liveEventRO = liveEventRo;
		}

		public GGEventCustomData2 GetEventData()
		{
			return eventData;
		}

		public string GetEventName()
		{
			return competitionName;
		}

		public DateTime GetEventEndTime()
		{
			return dateEnd;
		}

		public long GetEventEndTimeEpoch()
		{
			return liveEventRO.EndDateTimestamp;
		}

		public GGCompetitionProgress GetCompetitionProgress(int eventCurrency)
		{
			GGCompetitionProgress result = null;

			return result;
		}

		public TimeSpan GetTimeUntilEventStarts()
		{
			DateTime now = DateTime.UtcNow;
			// Shifts local UTC by RemoteLocalTimeDelta seconds; a positive result means the start
			// is still ahead.
			now = now.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
			return dateStart.Subtract(now);
		}

		public TimeSpan GetTimeUntilEventEnds()
		{
			DateTime now = DateTime.UtcNow;
			now = now.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
			return dateEnd.Subtract(now);
		}

		public CompetitionState GetCompetitionState()
		{
			CompetitionState state = CompetitionState.Countdown;

			// A span of exactly zero falls through, so at the start instant the state is Live, and
			// at the end instant it is Finished.
			if(GetTimeUntilEventStarts() > TimeSpan.Zero)
			{
				state = CompetitionState.Countdown;
			}
			else if(GetTimeUntilEventEnds() > TimeSpan.Zero)
			{
				state = CompetitionState.Live;
			}
			else 
			{
				state = CompetitionState.Finished;
			}
			return state;
		}
	}

	[Serializable]
	public class GGEventCustomData2 : GGEventCustomData
	{
		public string leaderboard_key;
		public string live_event_id;
		/// <summary>
		/// Spinner entries are picked per slot; a level of -1 makes an entry match any level.
		/// </summary>
		public SpinnerItem[] standard_spinner_items;
		public SpinnerItem[] premium_spinner_items;
		/// <summary>
		/// Read by GetLevelFromScore, where the index of the first threshold above the score gives
		/// the level.
		/// </summary>
		public int[] level_thresholds;
		public LeaderboardReward[] leaderboard_rewards;
		public GeneratorItem[] generator_items;
	}

	[Serializable]
	public class SpinnerItem
	{
		public string object_id;
		public float weight;
		public int level;
		public int slot;
	}

	[Serializable]
	public class LeaderboardReward
	{
		public string object_id;
		public int quantity;
		public int tier;
		public int ranking_required;
	}

	[Serializable]
	public class GeneratorItem
	{
		public string object_id;
		public float weight;
	}
}
