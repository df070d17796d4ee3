/*
 * Per-level counters reported in the end-of-level analytics event; the fields are public and Reset
 * zeroes them.
 */
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class LevelStats : IMDStats
    {
        public int mergeCount;
        public int movesCount;
        public int orderCount;
        public int comboCount;
        public int coinsEarned;
        public int gemsEarned;
        public int stonesEarned;
        public int lifeEarned;

        public int noOfTilesHealedByMerge;
        public int noOfTilesHealedByHearts;
        public int noOfTilesHealedByBoosts;
        public int noOfTilesHealedByAutomaticallyAtEnd;

        public bool allTilesHealed;
        
        #region Public Methods
        
        public LevelStats()
        {
            // A new instance starts from the same zeroed state that Reset produces.
            Reset();
        }

        public void Reset()
        {
            // Clears every counter, including lifeEarned, which the end-level event does not send,
            // and sets allTilesHealed to false.
            mergeCount        = 0;
            movesCount        = 0;
            orderCount        = 0;
            comboCount        = 0;
            coinsEarned       = 0;
            gemsEarned        = 0;
            stonesEarned      = 0;
            lifeEarned        = 0;
            noOfTilesHealedByMerge = 0;
            noOfTilesHealedByHearts = 0;
            noOfTilesHealedByBoosts = 0;
            noOfTilesHealedByAutomaticallyAtEnd = 0;
            allTilesHealed    = false;
        }
        #endregion //Public Methods
        
    }
}
