/*
 * Builds a client-side view of one live event from a server record. It converts the record's Unix
 * start and end timestamps to UTC dates, reads the level name from JSON custom data, and turns the
 * server's cumulative reward thresholds into an indexed list of tiers. The constructor also pushes
 * a fixed three-hour unlock period and the gacha data into the static GGGachaManager, so creating
 * an instance changes shared state. Callers then query tiers by index or range, map a currency
 * total to a GGEventProgress, or compare the event window with server-adjusted time to get its
 * state.
 */
#region Using

using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using I2.Loc;
using UnityEngine;

#endregion

namespace BrataRen.MergeDragons
{
    public class GGEventDefinition
    {
        public enum EventState
        {
            Countdown,
            Live,
            Finished
        }

        public static string TEASER_IMAGE_NAME = "EasterEvent_Teaser";

        private readonly DateTime eventStart;
        private readonly DateTime eventEnd;
        /// <summary>
        /// Fixed at three hours and handed to GGGachaManager by the constructor, not read anywhere
        /// else in this class.
        /// </summary>
        private readonly TimeSpan gachaUnlockPeriod = new TimeSpan(3, 0, 0);
        private readonly string levelId;
        private readonly string resourceIconId;
        private readonly string eventId;
        public Dictionary<int, string> currencyToPrefabNameDict;
        private List<GGEventRewardTier> rewardTiers;
        private LiveEventRO liveEventRO;

        public GGEventDefinition(LiveEventRO liveEventRo)
        {
            // Timestamps are seconds since the Unix epoch, so adding them to midnight 1970-01-01
            // UTC gives a UTC date; for example, 86400 becomes 1970-01-02 00:00 UTC.
            eventStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(liveEventRo.StartDateTimestamp);
            eventEnd = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(liveEventRo.EndDateTimestamp);

            // JsonUtility fills only public fields whose names match the JSON keys, which is why
            // GGEventCustomData uses snake_case field names; only level_name is used here.
            var parsedCustomData = JsonUtility.FromJson<GGEventCustomData>(liveEventRo.CustomData);
            levelId = parsedCustomData.level_name;

            eventId = liveEventRo.Name;

            GGGachaManager.SetGachaUnlockPeriod(gachaUnlockPeriod);

            resourceIconId = liveEventRo.ResourceIcon;

            // Rewards are loaded from the game server, no longer hardcoded in the build
            InitRewards(liveEventRo.RewardData);

            GGGachaManager.SetGachaDefinition(liveEventRo.GachaData);

            currencyToPrefabNameDict = liveEventRo.CurrencyToPrefabNameDict;

            // Kept so GetEventEndTimeEpoch can return the raw server timestamp instead of
            // converting eventEnd back.
            liveEventRO = liveEventRo;
        }

        /// <summary>
        /// A fixed localized title that does not depend on the instance; GetEventName returns the
        /// server-supplied name instead.
        /// </summary>
        public static string EventName
        {
            get
            {
                return ScriptLocalization.Script.Easter_Event_Name;
            }
        }

        public string GetLevelId()
        {
            return levelId;
        }

        public string GetResourceId()
        {
            return resourceIconId;
        }

        public string GetEventName()
        {
            return eventId;
        }

        /// <summary>
        /// Levels are tier indices starting at 0, so the count is one past the highest index;
        /// GetEventProgress can also report this value once every tier is filled.
        /// </summary>
        public int GetMaxLevel()
        {
            return rewardTiers.Count;
        }

        public DateTime GetEventEndTime()
        {
            return eventEnd;
        }

        public long GetEventEndTimeEpoch()
        {
            return liveEventRO.EndDateTimestamp;
        }

        /// <summary>
        /// Server tiers hold cumulative thresholds, and each tier's width is derived from the
        /// previous one. For thresholds 100, 250 and 500, the levels are 0, 1 and 2, and
        /// pointsInTier is 100, 150 and 250. Levels follow the order the server sends.
        /// </summary>
        private void InitRewards(LiveEventRewardRO rewardData)
        {
            List<LiveEventRewardTierRO> data = rewardData.Tiers;
            rewardTiers = new List<GGEventRewardTier>();

            int count = 0;
            int lastTierAccumulativeRewardPoints = 0;
            foreach (LiveEventRewardTierRO eventRewardTier in data)
            {
                int segmentPointDifference = eventRewardTier.Tier - lastTierAccumulativeRewardPoints;
                GGEventRewardTier newEventRewardTier = new GGEventRewardTier(count, eventRewardTier.Tier, eventRewardTier.RewardObjectID, segmentPointDifference);
                rewardTiers.Add(newEventRewardTier);

                count++;
                lastTierAccumulativeRewardPoints = eventRewardTier.Tier;
            }
        }

        /// <summary>
        /// Includes endLevel and silently drops indices at or past the tier count, so (1, 10) with
        /// three tiers returns levels 1 and 2.
        /// </summary>
        public List<GGEventRewardTier> GetRewardTiersBetween(int startLevel, int endLevel)
        {
            List<GGEventRewardTier> rewardTierBetween = new List<GGEventRewardTier>();
            for (int i = startLevel; i < endLevel + 1; i++)
            {
                if (i < rewardTiers.Count)
                    rewardTierBetween.Add(rewardTiers[i]);
            }
            return rewardTierBetween;
        }

        /// <summary>
        /// Unlike GetRewardTiersBetween, this excludes endLevel and does not clamp, so an index
        /// outside the list makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public List<string> GetRewardIdsBetween(int startLevel, int endLevel)
        {
            List<string> rewardIdsBetween = new List<string>();
            for (int i = startLevel; i < endLevel; i++)
            {
                rewardIdsBetween.Add(rewardTiers[i].rewardId);
            }
            return rewardIdsBetween;
        }

        /// <summary>
        /// Returns null for an out-of-range index rather than throwing.
        /// </summary>
        public GGEventRewardTier GetRewardTierAtIndex(int index)
        {
            if (index < 0 || index >= rewardTiers.Count)
                return null;

            return rewardTiers[index];
        }

        public string[] GetRewardsIds()
        {
            string[] ids = new string[rewardTiers.Count];
            for (int i = 0; i < rewardTiers.Count; i++)
            {
                ids[i] = rewardTiers[i].rewardId;
            }
            return ids;
        }

        public int[] GetRewardTierSegments()
        {
            int[] segments = new int[rewardTiers.Count];
            for (int i = 0; i < rewardTiers.Count; i++)
            {
                segments[i] = rewardTiers[i].pointsInTier;
            }
            return segments;
        }

        /// <summary>
        /// Stops at the first tier whose threshold the currency has not reached, or at the last
        /// tier. With thresholds 100, 250 and 500, a total of 180 gives level 1 with capacity 150
        /// and progress 80. A total of exactly 100 gives level 1 with progress 0. A total of 600
        /// reaches the last tier, where progress 350 is at least the capacity of 250, so the level
        /// becomes 3 and progress is clamped to 250. With no tiers, the result is null.
        /// </summary>
        public GGEventProgress GetEventProgress(int eventCurrency)
        {
            GGEventProgress progress = null;
            // A sentinel with threshold 0, so the first tier's capacity equals its own threshold.
            GGEventRewardTier lastTierReached = new GGEventRewardTier(-1, 0, string.Empty, 0);
            foreach (GGEventRewardTier rewardTier in rewardTiers)
            {
                if (eventCurrency < rewardTier.scoreThreshold || rewardTier.level == rewardTiers.Count - 1)
                {
                    int reachedLevel = rewardTier.level;
                    int rewardTierCapacity = rewardTier.scoreThreshold - lastTierReached.scoreThreshold;
                    int rewardTierProgress = eventCurrency - lastTierReached.scoreThreshold;
                    if (rewardTierProgress >= rewardTierCapacity)
                    {
                        reachedLevel++;
                        rewardTierProgress = rewardTierCapacity;
                    }
                    string rewardId = rewardTier.rewardId;
                    progress = new GGEventProgress(reachedLevel, rewardTierCapacity, rewardTierProgress, rewardId);
                    break;
                }

                lastTierReached = rewardTier;
            }

            return progress;
        }

        public TimeSpan GetTimeUntilEventStarts()
        {
            DateTime now = DateTime.UtcNow;
            // RemoteLocalTimeDelta is added in seconds to the device's UTC clock, and both
            // countdowns use the same adjustment so they agree with each other.
            now = now.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
            return eventStart - now;
        }

        public TimeSpan GetTimeUntilEventEnds()
        {
            DateTime now = DateTime.UtcNow;
            now = now.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
            return eventEnd - now;
        }

        /// <summary>
        /// Start is checked before end. At the exact start instant the span is zero, so the state
        /// is Live; at the exact end instant it is Finished.
        /// </summary>
        public EventState GetEventState()
        {
            if (GetTimeUntilEventStarts() > TimeSpan.Zero)
                return EventState.Countdown;

            if (GetTimeUntilEventEnds() > TimeSpan.Zero)
                return EventState.Live;

            return EventState.Finished;
        }

        /// <summary>
        /// Negative spans show as zero seconds. Otherwise only the two largest units are shown, so
        /// 1 day 5 hours 30 minutes prints the day and hour strings joined by a comma, and the
        /// minutes are dropped.
        /// </summary>
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            if (timeSpan.Ticks < 0)
                return string.Format(ScriptLocalization.Script.Time_Second_Plural, 0);

            if (timeSpan.Days > 0)
                return string.Format("{0}, {1}",
                                     string.Format(ScriptLocalization.Script.Time_Day_Plural, timeSpan.Days),
                                     string.Format(ScriptLocalization.Script.Time_Hour_Plural, timeSpan.Hours));
            if (timeSpan.Hours > 0)
                return string.Format("{0}, {1}",
                                     string.Format(ScriptLocalization.Script.Time_Hour_Plural, timeSpan.Hours),
                                     string.Format(ScriptLocalization.Script.Time_Minute_Plural, timeSpan.Minutes));
            if (timeSpan.Minutes > 0)
                return string.Format("{0}, {1}",
                                     string.Format(ScriptLocalization.Script.Time_Minute_Plural, timeSpan.Minutes),
                                     string.Format(ScriptLocalization.Script.Time_Second_Plural, timeSpan.Seconds));
            return string.Format(ScriptLocalization.Script.Time_Second_Plural, timeSpan.Seconds);
        }

        /// <summary>
        /// Days are folded into hours, so 1 day 5 hours 30 minutes prints 29 hours and 30 minutes
        /// joined by a space.
        /// </summary>
        public static string FormatTimeSpanWithUnits(TimeSpan timeSpan)
        {
            if (timeSpan.Ticks < 0)
                return string.Format(ScriptLocalization.Script.Time_Second_Unit, 0);

            if (timeSpan.Days > 0 || timeSpan.Hours > 0)
                return string.Format("{0} {1}",
                                     string.Format(ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + timeSpan.Days * 24),
                                     string.Format(ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes));

            if (timeSpan.Minutes > 0)
                return string.Format("{0} {1}",
                                     string.Format(ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
                                     string.Format(ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            return string.Format(ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
        }
    }

    /// <summary>
    /// Needed so JsonUtility can deserialize the event's custom data into this class.
    /// </summary>
    [Serializable]
    public class GGEventCustomData
    {
        public string level_name;
        public string event_type;
    }

    /// <summary>
    /// scoreThreshold is the cumulative total needed to finish the tier, and pointsInTier is the
    /// gap from the previous threshold.
    /// </summary>
    public class GGEventRewardTier
    {
        public int    level;
        public int    scoreThreshold;
        public string rewardId;
        public int pointsInTier;

        public GGEventRewardTier(int level, int scoreThreshold, string rewardId, int pointsInTier)
        {
            this.level = level;
            this.scoreThreshold = scoreThreshold;
            this.rewardId = rewardId;
            this.pointsInTier = pointsInTier;
        }
    }

    /// <summary>
    /// level can equal the tier count when the last tier is full, so it is not always a valid index
    /// for GetRewardTierAtIndex.
    /// </summary>
    public class GGEventProgress
    {
        public int    level;
        public int    pointsInCurrentTier;
        public int    progressInCurrentTier;
        public string rewardId;

        public GGEventProgress(int level, int pointsInCurrentTier, int progressInCurrentTier, string rewardId)
        {
            this.level = level;
            this.pointsInCurrentTier = pointsInCurrentTier;
            this.progressInCurrentTier = progressInCurrentTier;
            this.rewardId = rewardId;
        }
    }
}
