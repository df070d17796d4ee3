/*
 * Sends level start and end analytics events and keeps the shared per-level counters that the end
 * event reports. StartLevel sends the level's identity, its win and play counts and the current
 * currency amounts. EndLevel works out which star goal chains were completed and sends them with
 * the counters from Stats. Neither method resets Stats, and both do nothing for a null level.
 */
using System.Collections.Generic;
using BrataRen.Framework.Logger;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace BrataRen.MergeDragons
{
    public static class LevelUtils
    {
        /// <summary>
        /// One instance shared by all callers; its counters carry over between levels unless Reset
        /// is called on it.
        /// </summary>
        private static LevelStats levelStats = new LevelStats();
        public static LevelStats Stats
        {
            get
            {
                return levelStats;
            }
        }

        public static void StartLevel(Level i_level)
        {
            if (i_level != null)
            {
                // Total plays is TimesWon plus TimesLost, so 3 wins and 2 losses give 5.
                GGAnalyticsHelper.SendStartLevelEvent(i_level.Data.IsAHomeArea, !i_level.HasSaveFile, i_level.ID, i_level.Data.TimesWon, i_level.Data.TimesWon + i_level.Data.TimesLost, -1,
                                                      Currencies.GetCurrencyAmount(CurrencyID.Emblems),
                                                      Currencies.GetCurrencyAmount(CurrencyID.Premium),
                                                      Currencies.GetCurrencyAmount(CurrencyID.Stone),
                                                      i_level.Data.IsSecret, i_level.Data.IsChallenge);

            }
        }

        public static void EndLevel(Level i_level, EnumLevelEndStatus i_levelEndStatus)
        {
            if (i_level != null)
            {
                bool starGoalA = false;
                bool starGoalB = false;
                bool starGoalC = false;

                // Get the goal completion info
                IEnumerable<Goal> starGoals = GoalManager.StarGoals;
                // A chain flag becomes true if any completed star goal belongs to that chain.
                foreach (Goal starGoal in starGoals)
                {
                    if (starGoal.Complete)
                    {
                        if (starGoal.ChainID == GoalChainID.A)
                        {
                            starGoalA = true;
                        }
                        else if (starGoal.ChainID == GoalChainID.B)
                        {
                            starGoalB = true;
                        }
                        else if (starGoal.ChainID == GoalChainID.C)
                        {
                            starGoalC = true;
                        }
                    }
                }

                // Home areas always report CAMP, whatever status the caller passed.
                if (i_level.Data.IsAHomeArea)
                {
                    i_levelEndStatus = EnumLevelEndStatus.CAMP;
                }

                // Home areas report SessionDuration time, other levels PlayerTime.
                GGAnalyticsHelper.SendEndLevelEvent(i_levelEndStatus, i_level.ID, i_level.Data.TimesWon + i_level.Data.TimesLost, -1, i_level.Data.IsAHomeArea ? i_level.SessionDuration.Time : i_level.PlayerTime.Time,
                                                    i_level.Points, Stats.mergeCount, Stats.movesCount, Stats.orderCount, Stats.comboCount,
                                                    starGoalA, starGoalB, starGoalC,
                                                    Stats.coinsEarned, Stats.gemsEarned, Stats.stonesEarned,
                                                    Stats.noOfTilesHealedByMerge, Stats.noOfTilesHealedByHearts, Stats.noOfTilesHealedByBoosts, Stats.noOfTilesHealedByAutomaticallyAtEnd, Stats.allTilesHealed,
                                                    i_level.Data.IsSecret, i_level.Data.IsAHomeArea, i_level.Data.IsChallenge);
            }
        }

    }
}
