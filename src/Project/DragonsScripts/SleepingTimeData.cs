using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data of the dragon sleeping system: the mastery levels reached by total stars earned, and for each level how long
/// the dragons sleep and how much work they do before they fall asleep (by the variants of the A/B test); and the gem
/// cost to wake them at once, by the dragon power of all camps.
/// </summary>
public static class SleepingTimeData {

    public enum SleepingTimeVariant {
        Low,
        Mid,
        High
    }

    public enum WorkCapacityVariant {
        VeryLow,
        Low,
        Mid,
        High
    }

    private const string k_DataResourceFileName = "_Data_Sleeping Time";
    private const string k_TabName = "Mastery";
    private const string k_SkipCostDataResourceFileName = "_Data_Sleeping Skip Cost";
    private const string k_SkipCostTabName = "Skip Cost";

    private static readonly string[] k_sleepColumns = { "Sleep Mins Low", "Sleep Mins Mid", "Sleep Mins High" };
    private static readonly string[] k_workColumns = { "Work Very Low", "Work Low", "Work Mid", "Work High" };
    private static readonly string[] k_gemColumns = { "Gems Very Low", "Gems Low", "Gems Mid", "Gems High" };

    // One entry a mastery level, from level 0 up.
    private static List<int> s_starsToReachLevel = new List<int>();
    private static List<int[]> s_sleepSecondsAtLevel = new List<int[]>();
    private static List<int[]> s_workCapacityAtLevel = new List<int[]>();

    // One entry a step of dragon power, from the lowest up.
    private static List<int> s_dragonPowerOfSkipCost = new List<int>();
    private static List<int[]> s_skipCostGems = new List<int[]>();

    public static void LoadData() {
        s_starsToReachLevel.Clear();
        s_sleepSecondsAtLevel.Clear();
        s_workCapacityAtLevel.Clear();
        s_dragonPowerOfSkipCost.Clear();
        s_skipCostGems.Clear();

        ExcelTextDatabase masterySheet = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
        foreach( ExcelRow row in masterySheet.Rows ) {
            if( !row["Stars"].HasValue ) {
                continue;
            }

            s_starsToReachLevel.Add( (int)row["Stars"] );

            int[] sleepSeconds = new int[k_sleepColumns.Length];
            for( int i = 0; i < k_sleepColumns.Length; i++ ) {
                sleepSeconds[i] = Mathf.RoundToInt( (float)row[k_sleepColumns[i]] * 60f );
            }
            s_sleepSecondsAtLevel.Add( sleepSeconds );

            s_workCapacityAtLevel.Add( ReadColumns( row, k_workColumns ) );
        }

        ExcelTextDatabase skipCostSheet = new ExcelTextDatabase( k_SkipCostDataResourceFileName, k_SkipCostTabName );
        foreach( ExcelRow row in skipCostSheet.Rows ) {
            if( !row["Dragon Power"].HasValue ) {
                continue;
            }

            s_dragonPowerOfSkipCost.Add( (int)row["Dragon Power"] );
            s_skipCostGems.Add( ReadColumns( row, k_gemColumns ) );
        }
    }

    private static int[] ReadColumns( ExcelRow row, string[] columns ) {
        int[] values = new int[columns.Length];
        for( int i = 0; i < columns.Length; i++ ) {
            values[i] = (int)row[columns[i]];
        }
        return values;
    }

    #region Mastery

    public static int GetMasteryLevel( int starCount ) {
        int masteryLevel = 0;
        for( int level = 1; level < s_starsToReachLevel.Count; level++ ) {
            if( starCount < s_starsToReachLevel[level] ) {
                break;
            }
            masteryLevel = level;
        }
        return masteryLevel;
    }

    /// <summary>
    /// The mastery level of the star count, the stars earned since that level was reached, and the stars the level
    /// spans up to the next (at the top level, the stars earned in it).
    /// </summary>
    public static void GetMasteryLevelDataFromStarCount( int starCount, out int masteryLevel, out int starsIntoLevel, out int starsInLevel ) {
        masteryLevel = GetMasteryLevel( starCount );

        int levelStart = ( masteryLevel < s_starsToReachLevel.Count ) ? s_starsToReachLevel[masteryLevel] : 0;
        starsIntoLevel = starCount - levelStart;

        if( masteryLevel + 1 < s_starsToReachLevel.Count ) {
            starsInLevel = s_starsToReachLevel[masteryLevel + 1] - levelStart;
        }
        else {
            starsInLevel = Mathf.Max( starsIntoLevel, 1 );
        }
    }

    #endregion

    #region Work and Sleep

    public static int GetBaseWorkCapacityAtMasteryLevel( int masteryLevel, WorkCapacityVariant variant ) {
        if( s_workCapacityAtLevel.Count == 0 ) {
            GuiManager.ErrorMessage( "Asking for the work capacity of mastery level " + masteryLevel + ", but no sleeping time data is loaded." );
            return 0;
        }

        masteryLevel = Mathf.Clamp( masteryLevel, 0, s_workCapacityAtLevel.Count - 1 );
        return s_workCapacityAtLevel[masteryLevel][(int)variant];
    }

    public static int GetBaseWorkCapacityAtStarCount( int starCount, WorkCapacityVariant variant ) {
        return GetBaseWorkCapacityAtMasteryLevel( GetMasteryLevel( starCount ), variant );
    }

    public static int GetSleepingTimeAtStarCount( int starCount, SleepingTimeVariant variant ) {
        if( s_sleepSecondsAtLevel.Count == 0 ) {
            GuiManager.ErrorMessage( "Asking for the sleeping time at " + starCount + " stars, but no sleeping time data is loaded." );
            return 0;
        }

        int masteryLevel = Mathf.Clamp( GetMasteryLevel( starCount ), 0, s_sleepSecondsAtLevel.Count - 1 );
        return s_sleepSecondsAtLevel[masteryLevel][(int)variant];
    }

    /// <summary>
    /// Gems to wake the dragons at once: the cost of the highest step of dragon power the camps have reached.
    /// </summary>
    public static int GetGemSkipCost( int totalDragonPower, WorkCapacityVariant variant ) {
        if( s_skipCostGems.Count == 0 ) {
            GuiManager.ErrorMessage( "Asking for the gem cost to wake the dragons, but no skip cost data is loaded." );
            return 0;
        }

        int step = 0;
        for( int i = 1; i < s_dragonPowerOfSkipCost.Count; i++ ) {
            if( totalDragonPower < s_dragonPowerOfSkipCost[i] ) {
                break;
            }
            step = i;
        }
        return s_skipCostGems[step][(int)variant];
    }

    #endregion
}
