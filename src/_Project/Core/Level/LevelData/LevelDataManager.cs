/*
 * Keeps a static table of per-level data loaded from the levels sheet and derives game-wide
 * figures from it: stars earned, dragon power across camps, the best home and its discount, and
 * how many pick-and-choose rewards are allowed. Loading or reloading fills the table and then
 * retallies stars. A save update retallies with a mastery check that can wake sleeping dragons and
 * either show a level-up popup or defer it. Several queries read live state when a home area or
 * level is open and fall back to saved home stats otherwise.
 */
using BrataRen.MergeDragons;
using System;
using System.Linq;
using UnityEngine;

public class LevelDataManager
{
	const string k_DataResourceFileName = "_Data_Levels";
	const string k_LevelDataTabName = "Levels";
    public const string LevelIDThatRewardsUnlockOn = "Level_Grasslands_3";

    /// <summary>
    /// Keyed by the sheet's Level ID column; rows with an empty ID are skipped while loading, so
    /// every key is non-empty.
    /// </summary>
    public static UberDictionary<string, LevelData> LevelData = new UberDictionary<string, LevelData>("LevelData", "LevelDataManager.cs");

    /// <summary>
    /// The earned totals are rewritten by ReTallyNumStarsEarned; the two Possible counters are not
    /// assigned anywhere in this class.
    /// </summary>
    public static int TotalLevelStarsEarned = 0;
    public static int TotalLevelStarsPossible = 0;
	public static int TotalHomeStarsEarned = 0;
	public static int TotalHomeStarsPossible = 0;
	public static int TotalStarsEarned { get { return TotalLevelStarsEarned + TotalHomeStarsEarned; } }
	public static int TotalStarsPossible { get { return TotalLevelStarsPossible + TotalHomeStarsPossible; } }

    public static void LoadLevelData()
	{
		LoadSheet(k_LevelDataTabName);
		ReTallyNumStarsEarned(checkForMasteryUpgrade:false);
	}

	public static void ReloadFromSave()
	{
		// Clearing first means the sheet rows go into an empty table rather than on top of the
		// previous load.
		LevelDataManager.LevelData.Clear();
		LoadSheet(k_LevelDataTabName);
		ReTallyNumStarsEarned(checkForMasteryUpgrade:false);
	}

	internal static void SaveFileJustUpdated()
	{
		// Only this path asks for the mastery check, so a save update is what can trigger the
		// level-up celebration; the initial load and the reload never do.
		ReTallyNumStarsEarned(checkForMasteryUpgrade:true);
	}

	static void LoadSheet(string sheetName)
	{
		ExcelTextDatabase LevelDataSheet = new ExcelTextDatabase(k_DataResourceFileName, sheetName);
		string LevelID;

		foreach(ExcelRow row in LevelDataSheet.Rows)
		{
			LevelID = row["Level ID"].String();
			if(LevelID == string.Empty) continue;

			LevelDataManager.LevelData.Add(LevelID, new LevelData(row));
		}
	}

	public static int GetNumLevelsWon()
	{
		int NumWon = 0;
		foreach(LevelData level in LevelDataManager.LevelData.Values)
		{
			if(level.EverCompleted)
			{
				NumWon++;
			}
		}

		return NumWon;
	}

	public static void ReTallyNumStarsEarned(bool checkForMasteryUpgrade)
	{
		// The mastery level must be read from the totals before they are overwritten below;
		// reading it afterwards would compare the new level with itself and never detect an
		// upgrade.
		int oldMasteryLevel = 0;
		bool masterySystemActive = MergeDragonsAppConfig.IS_NEW_DRAGON_SLEEPING_ACTIVE;

		if(checkForMasteryUpgrade && masterySystemActive)
		{
			// In the interests of being able to award the new mastery levels with the first build, I have
			// included this check to ensure that the level-up is awarded.
			oldMasteryLevel = SleepingTimeData.GetMasteryLevel(TotalStarsEarned);
		}

		// Sums build up in locals and replace the static totals only after the loop, so
		// TotalStarsEarned keeps its old value until the tally is complete.
		int tempTotalLevelStarsEarned = 0;
		int tempTotalHomeStarsEarned = 0;
		
		foreach(LevelData level in LevelDataManager.LevelData.Values)
		{
			// The open home area is counted from its live goal count rather than its saved
			// HomeStats, so stars earned this session are included before they are saved; other
			// home areas use saved stats, and every other level adds its combined star total.
			if(level.IsAHomeArea && Game.InAHomeArea && Game.Instance.CurrentLevel.ID == level.LevelID)
			{
				tempTotalHomeStarsEarned += Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains;
			}
			else if(level.IsAHomeArea && level.HomeStats != null)
			{
				tempTotalHomeStarsEarned += level.HomeStats.m_starsEarned;
			}
			else
			{
				tempTotalLevelStarsEarned += level.CombinedStarTotal;
			}
		}

		TotalLevelStarsEarned = tempTotalLevelStarsEarned;
		TotalHomeStarsEarned = tempTotalHomeStarsEarned;

		// Now recheck the mastery level, and if the dragon's mastery level has increased, award the celebration screen.
		if(checkForMasteryUpgrade && masterySystemActive)
		{
			// A popup is raised only when the level rose; an unchanged or lower level does
			// nothing.
			int newMasteryLevel = SleepingTimeData.GetMasteryLevel(TotalStarsEarned);
			if(newMasteryLevel > oldMasteryLevel)
			{
				GGDragonSleepingController.AwakeAllDragons();
				// Outside a home area the dragons are still woken at once, but the popup is
				// deferred through AwaitingMasteryUpgradePopup.
				if(Game.InAHomeArea)
				{
					Singleton<InLevel_UIEventHandler>.Instance.ShowMasteryLevelUp();
					(Singleton<AudioManager>.Instance).Play((Singleton<AudioManager>.Instance).SFX_MasteryLevelUp, 1.0f);
				}
				else
				{
					LevelDataManager.AwaitingMasteryUpgradePopup = true;
				}
			}
		}
	}

	public static int GetTotalDragonPowerInAllCamps()
	{
		int totalDragonPowerInAllCamps = 0;
	
		// Only saved HomeStats are summed; homes without stats add nothing, and an empty table
		// gives 0.
		foreach( LevelData level in LevelDataManager.LevelData.Values )
		{
			if( level.IsAHomeArea && level.HomeStats != null )
			{
				totalDragonPowerInAllCamps += level.HomeStats.m_dragonPower;
			}
		}

		return totalDragonPowerInAllCamps;
	}

	public static string GetIdOfBestHome()
	{
		// Returned when no home area has saved stats and no level or home is open.
		string idOfBestHome = "MonsterHouse_1";

		// This needs to be calculated on the fly, to ensure it is always correct, whether we're in camp or not.
		if(Game.InAHomeArea || Game.GameState == GameStateID.InLevel)
		{
			idOfBestHome = GGDragonSleepingController.CalculateIdOfBestHome();
		}
		else
		{
			// The first home area with HomeStats in the table's iteration order supplies the ID,
			// and the loop stops there.
			foreach(LevelData level in LevelDataManager.LevelData.Values)
			{	if(level.IsAHomeArea && level.HomeStats != null )
				{
					idOfBestHome = level.HomeStats.m_bestHomeId;
					break;
				}
			}
		}

		return idOfBestHome;
	}

	public static int GetBestHomeDiscount()
	{
		// Default to no discount.
		int homeDiscount = 0;
		
		// This needs to be calculated on the fly, to ensure it is always correct, whether we're in camp or not.
		// Recall that we get the best home discount from the EnvironmentDefinition, so we'll need the match def id
		// first.
		if(Game.InAHomeArea || Game.GameState == GameStateID.InLevel)
		{
			string idOfBestHome = GetIdOfBestHome();
			// The discount is the best home's FloatRegister3; the int cast truncates, so 12.7
			// becomes 12.
			homeDiscount = (int)MatchObjectDefinition.Definitions[idOfBestHome].FloatRegister3;
		}
		else
		{
			foreach(LevelData level in LevelDataManager.LevelData.Values)
			{	
				if( level.IsAHomeArea && level.HomeStats != null )
				{
					homeDiscount = level.HomeStats.m_homeSleepDiscount;
					break;
				}
			}
		}

		return homeDiscount;
	}

    public static bool UnlockedRewardsYet()
    {
        // A missing key is reported and then treated as unlocked, so a missing row never locks
        // rewards.
        if (!LevelDataManager.LevelData.ContainsKey(LevelDataManager.LevelIDThatRewardsUnlockOn))
        {
            GuiManager.ErrorMessage("Could not find Level ID " + LevelIDThatRewardsUnlockOn + " in the LevelData dictionary.");
            return true;
        }

        // Being inside that level or home counts as unlocked even before it has ever been
        // completed.
        if (Game.InLevelOrHome && Game.Instance.CurrentLevel.ID == LevelIDThatRewardsUnlockOn)
        {
            return true;
        }

        return LevelDataManager.LevelData[LevelDataManager.LevelIDThatRewardsUnlockOn].EverCompleted;
    }

    public const int k_minPickAndChooseRewardsAllowed = 2;
    public const int k_maxPickAndChooseRewardsAllowed = 10;

    /// <summary>
    /// Steps by total stars: 0 gives 2, 30 falls in the under-50 band and gives 4, 150 gives 8, and
    /// 300 or more gives the maximum of 10.
    /// </summary>
    public static int GetNumPickAndChooseRewardsAllowed()
    {
        if (TotalStarsEarned < 1)
        {
            return k_minPickAndChooseRewardsAllowed;
        }
        else if (TotalStarsEarned < 25)
        {
            return 3;
        }
        else if (TotalStarsEarned < 50)
        {
            return 4;
        }
        else if (TotalStarsEarned < 75)
        {
            return 5;
        }
        else if (TotalStarsEarned < 100)
        {
            return 6;
        }
        else if (TotalStarsEarned < 150)
        {
            return 7;
        }
        else if (TotalStarsEarned < 200)
        {
            return 8;
        }
        else if (TotalStarsEarned < 300)
        {
            return 9;
        }

        return k_maxPickAndChooseRewardsAllowed;
    }

	/// <summary>
	/// Set when a mastery level-up happens outside a home area; nothing in this class clears it.
	/// </summary>
	public static bool AwaitingMasteryUpgradePopup = false;

    public LevelData this[string indexer]
    {
        get
        {
			// Unknown IDs report an error and return null instead of throwing, so callers must
			// handle null.
			if(LevelDataManager.LevelData.ContainsKey(indexer))
			{
				return LevelDataManager.LevelData[indexer];
			}
			else
            {
				GuiManager.ErrorMessage("Trying to access data for a level [" + indexer + "] that doesn't have data.");
				return null;
			}
        }
    }
}
