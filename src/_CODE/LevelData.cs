/*
 * Builds the configuration of one level or home area from a spreadsheet row, loads its saved play
 * statistics, and answers questions about stars, goals, challenges, loot, map state and progress
 * rewards. The constructor reads the columns in a fixed order, resolves names through lookup
 * tables such as MatchObjectDefinition.Definitions and PrefabDB, and loads save data only at the
 * end, so defaults can use the time targets read before. Goals are fed in from outside through
 * TryVerifyUniqueLocalID_AndAddToGoalIDMap and AddChainGoal. For home areas,
 * TryUpdateActiveGoalSetIfChainsExist then fills ActiveStarGoals with the next open goal of each
 * chain, and the star and goal counts read from that. The static k_ values are shared by all
 * instances and drive the default best time and the three-card progress reward cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using I2.Loc;

public class LevelData {

    /// <summary>
    /// Multiplies TimeTarget_Good to give BestTime when no save file exists; see
    /// NoSaveFile_SetDefaults.
    /// </summary>
    public static float k_goodTimeMultForDefaultBestTime;
    /// <summary>
    /// Prefab names for the second and third progress reward cards, shared by every level; the
    /// first card comes per level from LevelProgressReward1.
    /// </summary>
    public static string k_levelProgressReward2 = string.Empty;
    public static string k_levelProgressReward3 = string.Empty;
    /// <summary>
    /// Base wins needed for each of the three progress cards; every full cycle of three collected
    /// cards adds k_winRequirementIncrement once more to each base.
    /// </summary>
    public static int k_baseWinsToReward1;
    public static int k_baseWinsToReward2;
    public static int k_baseWinsToReward3;
    public static int k_winRequirementIncrement;

    public int MaxStarsAchieved; // includes challenge stars
    public int HighScore;
    public int TimesWon;
    /// <summary>
    /// Wins counted toward the current progress card; it is compared against
    /// GetTotalWinsNeededForThisProgressReward.
    /// </summary>
    public int TimesWonSinceLastReward;
    public int NumProgressRewardsCollected;
    public int TimesLost;
    /// <summary>
    /// Starts at -1 but the constructor always replaces it, either with the saved value or with the
    /// default from NoSaveFile_SetDefaults.
    /// </summary>
    public float BestTime = -1;
    public bool IsSecret;
    public bool IsTest;
    public SaveData_HomeStats HomeStats;
    public int TimesExitedWithoutEnd;
    /// <summary>
    /// For normal levels this is the star goal list itself; for home areas it is cleared and
    /// refilled by TryUpdateActiveGoalSetIfChainsExist with at most one goal per chain.
    /// </summary>
    public List<Goal> ActiveStarGoals = new List<Goal>();
    /// <summary>
    /// Created on first use and keyed by each goal's LocalID; a duplicate ID is reported and the
    /// first goal is kept.
    /// </summary>
    public UberDictionary<string, Goal> AllGoalsIDMap;
    /// <summary>
    /// Created on first use by AddChainGoal; each list keeps insertion order, which sets every
    /// goal's ChainQuestNumber.
    /// </summary>
    public UberDictionary<GoalChainID, List<Goal>> ChainGoals;
    public UberDictionary<FogGroupID, Goal> FogGoals = new UberDictionary<FogGroupID, Goal>("FogGoals", "LevelData.cs");

    public static RangeI k_countRangePerNormalFreeItem;
    public static float k_chanceOfFreeEggChest;
    public static float k_chanceOfFreeEggVaultInsteadOfChest;

    /// <summary>
    /// Overwritten from the "Ver" column in the constructor.
    /// </summary>
    public int MapVersion = -1;
    public string LevelID;
    /// <summary>
    /// Stays empty when the "Chain #" column is blank, and then DoLevelNameAndBannerSubstitutions
    /// leaves text unchanged.
    /// </summary>
    private string LevelChainNumber = string.Empty;
    /// <summary>
    /// Localization keys, not display text; an empty key makes the matching name property return an
    /// empty string without any lookup.
    /// </summary>
    private string m_locKey_levelBanner = string.Empty;
    private string m_locKey_nameOnMapOverride = string.Empty;
    public string LevelCompletion_PrefabName;
    public int LevelCompletion_PrefabAmount;
    public EnemyScenarioDefinition EnemyScenario;
    public WindLoot WindLootData;
    public GameObject GoalRewardPrefab;
    public string[] TimedChests_BasicSize;
    public string[] TimedChests_BigSize;
    public string LevelLootPrefix;

    public bool IsAHomeArea;
    public int LevelCompleteSoundIndex = 3;
    public string TomeTipID = string.Empty;
    public string LevelStartTipID = string.Empty;
    public string LevelProgressReward1 = string.Empty;
    public EventTypeID EventType;
    public bool Saves;
    public bool StartsVisible;
    public int MusicTrackIndex = -1;

    public float TimeTarget_Good;
    public float TimeTarget_Great;
    public float TimeTarget_Epic;
    public int ScoreTarget_Good;
    public int ScoreTarget_Great;
    public int ScoreTarget_Epic;
    public int EnergyCost;

    public MatchObjectDefinition FreeRewardEgg;
    public MatchObjectDefinition RareRewardEgg;
    public MatchObjectDefinition FreeReward_Chance1;
    public MatchObjectDefinition FreeReward_Chance2;
    public MatchObjectDefinition PremiumReward;
    public float PremiumRewardChance;
    public MatchObjectDefinition FreeCoin1;
    public RangeI FreeCoin_CountRange;
    public bool CreationLootDisabled;
    public MatchObjectDefinition EliteReward_Nest;
    public MatchObjectDefinition ExaltedReward_Nest;
    public int MaxFreeLoot;

    public bool ShowArrowOnTomeTip;
    public Vector3 StartCameraVars;
    public float StartZoom4x3Override;
    public const float StartZoomMultiplierIf4x3 = 1.267f;
    public bool HasStartCameraVars;
    public bool IsChallenge;
    /// <summary>
    /// Only set for challenge levels; GetChallengeV2Data falls back to this single entry when
    /// challenge version 2 is inactive.
    /// </summary>
    public ChallengeLevelData ChallengeData_Version1;
    /// <summary>
    /// Three entries for challenge levels, one per difficulty, indexed 0 to 2; null for every other
    /// level.
    /// </summary>
    public ChallengeLevelData[] ChallengeData;
    public List<string> ShopTags;

    /// <summary>
    /// Placeholder in localized names that is replaced with LevelChainNumber.
    /// </summary>
    private const string k_NUMBER_SIGN = "{#}";
    /// <summary>
    /// Suffixes for save file names, for example a LevelID of "L1" gives "L1_stats.txt" and
    /// "L1_homeStats.txt".
    /// </summary>
    private const string k_levelDataTagSuffix = "_stats";
    private const string k_homeStatsFileSuffix = "_homeStats";

    #region Construction

    /// <summary>
    /// Columns read without a HasValue check are treated as always present. The order matters: the
    /// banner key and chain number are set before the sound index check, which may print
    /// LevelBanner; the time targets come before the challenge data that uses them; and save data
    /// loads last so the default best time can use TimeTarget_Good.
    /// </summary>
    public LevelData(ExcelRow row)
    {
        LevelID = (string)row["Level ID"];
        MapVersion = (int)row["Ver"];

        // The chain number is optional; without it the {#} placeholder is not replaced in names.
        if (row["Chain #"].HasValue)
        {
            LevelChainNumber = (string)row["Chain #"];
        }

        LevelCompletion_PrefabName = (string)row["Level Completion: Prefab Needed"];
        LevelCompletion_PrefabAmount = (int)row["Level Completion: Prefab Count"];
        MusicTrackIndex = (int)row["Music"];

        // Keys - I2 localization
        m_locKey_levelBanner = (string)row["Key - Banner"];
        m_locKey_nameOnMapOverride = (string)row["Key - Map Name Override"];

        // Flags
        IsAHomeArea = (bool)row["Is a Home Area"];
        IsChallenge = (bool)row["Challenge?"];
        IsSecret = (bool)row["Secret?"];
        IsTest = (bool)row["Test?"];
        // The sheet stores the opposite flag, so a row marked "Don't Save?" gives Saves = false.
        Saves = !(bool)row["Don't Save?"];
        StartsVisible = (bool)row["Starts Visible"];

        LevelLootPrefix = (string)row["Level Loot Prefix"];
        EnergyCost = (int)row["Energy Cost"];
        EnergyCost = ChaliceTestManager.GetChaliceCostForLevel(LevelID, EnergyCost); // overrides the energy cost based on the AB test assignment for chalice tests

        TomeTipID = (string)row["Tome Tip"];
        ShowArrowOnTomeTip = (bool)row["Show Arrow on Tome Tip"];
        LevelStartTipID = (string)row["Level Start Tip"];

        if(row["Event Type"].HasValue) {
            int value = (int)row["Event Type"];
            EventType = (EventTypeID)value;
        }

        LevelCompleteSoundIndex = (int)row["Level Complete Sound Index"];
        // Only indices 1 to 5 are allowed; anything else, such as 0 or 7, becomes 1. Only real
        // levels report the bad value, and home areas are corrected without a message.
        if (LevelCompleteSoundIndex < 1 || LevelCompleteSoundIndex > 5) {
            if (IsALevel) {
                GuiManager.ErrorMessage("Unsupported Level Complete Music Index: " + LevelCompleteSoundIndex + ", in level titled: " + LevelBanner);
            }
            LevelCompleteSoundIndex = 1;
        }

        if (row["Goal Reward Prefab"].HasValue) {
            GoalRewardPrefab = PrefabDB.GetPrefab((string)row["Goal Reward Prefab"]);
        }

        // ShopTags stays null when the column is empty or its array is null, so readers must
        // handle null rather than an empty list.
        if(row["Shop Tags"].HasValue) {
            string[] readArray = (string[])row["Shop Tags"];
            if (readArray != null) {
                ShopTags = new List<string>();
                ShopTags.AddRange(readArray);
            }
        }

        // Time Targets below - only for levels

        if (IsAHomeArea == false)
        {
            // Home areas skip this block and keep zero time and score targets, so their default
            // BestTime also becomes zero.
            TimeTarget_Good = Timer.GetSeconds(0, (float)row["Good Mins"], (float)row["Good Secs"]);
            TimeTarget_Great = Timer.GetSeconds(0, (float)row["Great Mins"], (float)row["Great Secs"]);
            TimeTarget_Epic = Timer.GetSeconds(0, (float)row["Epic Mins"], (float)row["Epic Secs"]);

            ScoreTarget_Good = (int)row["Good Score"];
            ScoreTarget_Great = (int)row["Great Score"];
            ScoreTarget_Epic = (int)row["Epic Score"];
        }

        // Challenge Data
        if (IsChallenge) {
            // The maximum time comes from the v1 columns and is shared by all three difficulties,
            // which are paired in order with the good, great and epic time targets; index 0 to 2
            // later matches TimesWon in GetChallengeV2Data.
            float maxChallengeTime = Timer.GetSeconds(0, (float)row["v1 Mins"], (float)row["v1 Secs"]);
            ChallengeData = new ChallengeLevelData[3];
            ChallengeData[0] = new ChallengeLevelData(row, "1", TimeTarget_Good, ChallengeLevelDifficultyID.Level1, maxChallengeTime);
            ChallengeData[1] = new ChallengeLevelData(row, "2", TimeTarget_Great, ChallengeLevelDifficultyID.Level2, maxChallengeTime);
            ChallengeData[2] = new ChallengeLevelData(row, "3", TimeTarget_Epic, ChallengeLevelDifficultyID.Level3, maxChallengeTime);

            // v1 challenge is needed until all of the pre-release levels that did not get "reset" are done with their v1 challenges to "finish" their levels.
            ChallengeData_Version1 = new ChallengeLevelData();
            ChallengeData_Version1.Init(
                maxChallengeTime,
                (string)row["v1 Reward"],
                (int)row["v1 Dupe Cost"],
                ChallengeLevelDifficultyID.Level1,
                maxChallengeTime
            );
        }
        // The field initializer has already set 60 seconds before this body runs, so the column
        // only overrides it when filled.
        if (row["Challenge Secs Inc"].HasValue) {
            ChallengeTimeLimitSecondsPurchase = (float)row["Challenge Secs Inc"];
        }

        // Camera Vars

        if (row["Start X"].HasValue && row["Start Y"].HasValue && row["Zoom 16x9"].HasValue)
        {

            // Built only when all three of X, Y and the 16:9 zoom are filled; the 4:3 zoom is then
            // read without its own check.
            StartCameraVars = new Vector3((float)row["Start X"], (float)row["Start Y"], (float)row["Zoom 16x9"]);
            StartZoom4x3Override = (float)row["Zoom 4x3"];
            HasStartCameraVars = true;
        }

        // Enemy Data
        if (row["Enemy Scenario ID"].HasValue) {
            // The scenario ID is resolved straight away through EnemyScenarioDefinition.Scenarios,
            // so HasEnemyScenario depends on this lookup.
            string scenarioID = (string)row["Enemy Scenario ID"];
            EnemyScenario = EnemyScenarioDefinition.Scenarios[scenarioID];
        }

        // Wind Scenario
        if (row["Wind Loot"].HasValue) {
            WindLootData = new WindLoot(row);
        }

        // Timed Chest prefix
        if (row["Timed Chest Prefix"].HasValue) {
            // Builds six chest names from one prefix, for example "Forest_" gives "Forest_T1" to
            // "Forest_T3" and "Forest_T1_Big" to "Forest_T3_Big"; HasTimedChests needs both
            // arrays.
            string prefix = (string)row["Timed Chest Prefix"];
            TimedChests_BasicSize = new string[]{
                prefix + "T1",
                prefix + "T2",
                prefix + "T3"
            };
            TimedChests_BigSize = new string[]{
                prefix + "T1_Big",
                prefix + "T2_Big",
                prefix + "T3_Big"
            };
        }

        // Free Rewards
        if (row["Basic Reward Egg"].HasValue)
        {
            FreeRewardEgg = MatchObjectDefinition.Definitions[(string)row["Basic Reward Egg"]];
        }
        if (row["Rare Reward Egg"].HasValue)
        {
            RareRewardEgg = MatchObjectDefinition.Definitions[(string)row["Rare Reward Egg"]];
        }

        // Creation Loot
        if (row["Free Coin 1"].HasValue)
        {
            FreeCoin1 = MatchObjectDefinition.Definitions[(string)row["Free Coin 1"]];
        }
        if (row["Free Coin Count Range"].HasValue)
        {
            FreeCoin_CountRange = (RangeI)row["Free Coin Count Range"];
        }

        // Pick & Choose (see HasPickAndChooseRewards )
        if (row["Free Reward Chance 1"].HasValue)
        {
            FreeReward_Chance1 = MatchObjectDefinition.Definitions[(string)row["Free Reward Chance 1"]];
        }
        if (row["Free Reward Chance 2"].HasValue)
        {
            FreeReward_Chance2 = MatchObjectDefinition.Definitions[(string)row["Free Reward Chance 2"]];
        }

        // Premium Loot
        if (row["Premium Loot"].HasValue)
        {
            PremiumReward = MatchObjectDefinition.Definitions[(string)row["Premium Loot"]];
            // The chance is read only when premium loot is set; otherwise it stays 0.
            PremiumRewardChance = (float)row["Premium Loot Chance"];
        }

        if (row["Disable Creation Loot?"].HasValue)
        {
            CreationLootDisabled = (bool)row["Disable Creation Loot?"];
        }

        // Reward on the Reward Quest
        if(row["Elite Reward: Egg Nest"].HasValue) {
            EliteReward_Nest = MatchObjectDefinition.Definitions[(string)row["Elite Reward: Egg Nest"]];
        }
        if (row["Exalted Reward: Egg Nest"].HasValue) {
            ExaltedReward_Nest = MatchObjectDefinition.Definitions[(string)row["Exalted Reward: Egg Nest"]];
        }

        // Total Rewards
        MaxFreeLoot = (int)row["Max Free Loot"];

        // HasFreeRewards depends on FreeRewardEgg being set above, so this check must come after
        // the free reward block.
        if (HasFreeRewards)
        {
            if (EliteReward_Nest == null || ExaltedReward_Nest == null) {
                GuiManager.ErrorMessage("Level " + LevelID + " Has rewards, but not all the Elite / Exalted Egg Nest Rewards are set.");
            }
        }

        LevelProgressReward1 = (string)row["Progress Reward 1"];

        // Must run after every field above is set: the default path needs TimeTarget_Good, and
        // home stats are loaded only for home areas.
        LoadSaveFileData();
        TryLoadHomeStats();
    }

    #endregion
    #region Difficulty calculations

    /// <summary>
    /// For challenge levels the capped win count is added, for example 2 stars and 5 wins with
    /// version 2 active gives 2 + 3 = 5.
    /// </summary>
    public int CombinedStarTotal
    {
        get {
            return IsChallenge ? MaxStarsAchieved + ChallengeStars : MaxStarsAchieved;
        }
    }

    /// <summary>
    /// With challenge version 2 active, a challenge level shows its challenge stars until the third
    /// win, for example 2 after two wins, and then its normal MaxStarsAchieved.
    /// </summary>
    public int DisplayStars {
        get {
            if (IsChallenge && MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE) {
                if (ChallengeStars > 2) {
                    return MaxStarsAchieved; // you have won challenge level 3 times
                }
                else {
                    return ChallengeStars;
                }
            }
            else {
                return MaxStarsAchieved;
            }
        }
    }
    /// <summary>
    /// Wins capped at 3, or 0 when challenge version 2 is off; it does not check IsChallenge, so
    /// callers decide when it applies.
    /// </summary>
    public int ChallengeStars {
        get {
            return (!MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE) ? 0 : Mathf.Min(TimesWon, 3);
        }
    }

    public bool EverCompleted
    {
        get {
            return TimesWon > 0;
        }
    }

    public int TimesPlayed
    {
        get {
            return TimesWon + TimesLost;
        }
    }

    /// <summary>
    /// Home areas count every goal in all chains, while levels count only the loaded star goals.
    /// </summary>
    public int MaxStars
    {
        get
        {
            return IsAHomeArea ? GoalChainTotalCount : ActiveStarGoals.Count;
        }
    }

    /// <summary>
    /// For home areas a new list is built on each call from chains A, B and C in that order; for
    /// levels the live ActiveStarGoals list itself is returned.
    /// </summary>
    public List<Goal> AllStarGoals
    {
        get
        {
            if (IsAHomeArea) {

                List<Goal> aggregatedList = new List<Goal>();
                if (HasGoalChainA) {
                    aggregatedList.AddRange(GoalChainA);
                }
                if (HasGoalChainB) {
                    aggregatedList.AddRange(GoalChainB);
                }
                if (HasGoalChainC) {
                    aggregatedList.AddRange(GoalChainC);
                }
                return aggregatedList;
            }

            return ActiveStarGoals;
        }
    }

    // CAREFUL: There are 2 categories that counting goals could be broken into for home screens:
    // 1: get a count of goals complete for a specific chain with the HAS and GET functions
    // 2: get a count of TOTAL goals completed with the below functions, pertaining to goals NOT yet completed after placing the next goal in each chain in the active goals slots.

    /// <summary>
    /// USE TOTAL method. This does not account for all goals in chains, as this is only tallying the 3 currently loaded!
    /// </summary>
    public int GoalsCompleteInCurrentStarSet
    {
        get {
            return CountCompleteGoalsInList(ActiveStarGoals);
        }
    }

    /// <summary>
    /// Ensure this number is only being displayed on goal structures! DO NOT use this for any count based calculations, only for displaying status to player!
    /// </summary>
    public int GoalsCompleteTotal
    {
        get {
            return IsAHomeArea ? GoalsCompleteInAllChains : GoalsCompleteInCurrentStarSet;
        }
    }

    #endregion

    /// <summary>
    /// Returns the live chain list, or null when no chain goals exist or chain A has none; the B
    /// and C properties below work the same way.
    /// </summary>
    public List<Goal> GoalChainA
    {
        get
        {
            if (ChainGoals == null || ChainGoals.ContainsKey(GoalChainID.A) == false) {
                return null;
            }
            return ChainGoals[GoalChainID.A];
        }
    }

    public List<Goal> GoalChainB
    {
        get
        {
            if (ChainGoals == null || ChainGoals.ContainsKey(GoalChainID.B) == false) {
                return null;
            }
            return ChainGoals[GoalChainID.B];
        }
    }

    public List<Goal> GoalChainC
    {
        get
        {
            if (ChainGoals == null || ChainGoals.ContainsKey(GoalChainID.C) == false) {
                return null;
            }
            return ChainGoals[GoalChainID.C];
        }
    }

    public bool HasGoalChainA
    {
        get
        {
            return GoalChainA != null && GoalChainA.Count > 0;
        }
    }

    public bool HasGoalChainB
    {
        get
        {
            return GoalChainB != null && GoalChainB.Count > 0;
        }
    }

    public bool HasGoalChainC
    {
        get
        {
            return GoalChainC != null && GoalChainC.Count > 0;
        }
    }

    public bool HasAnyGoalChains
    {
        get
        {
            return ((HasGoalChainA == true) || (HasGoalChainB == true) || (HasGoalChainC == true));
        }
    }

    public int GoalChainCountA
    {
        get {
            return GoalChainA == null ? 0 : GoalChainA.Count;
        }
    }

    public int GoalChainCountB
    {
        get
        {
            return GoalChainB == null ? 0 : GoalChainB.Count;
        }
    }

    public int GoalChainCountC
    {
        get
        {
            return GoalChainC == null ? 0 : GoalChainC.Count;
        }
    }

    public int GoalChainTotalCount
    {
        get
        {
            return GoalChainCountA + GoalChainCountB + GoalChainCountC;
        }
    }

    public int GoalsCompleteInChainA
    {
        get {
            return CountCompleteGoalsInList(GoalChainA);
        }
    }

    public int GoalsCompleteInChainB
    {
        get
        {
            return CountCompleteGoalsInList(GoalChainB);
        }
    }

    public int GoalsCompleteInChainC
    {
        get
        {
            return CountCompleteGoalsInList(GoalChainC);
        }
    }

    public int GoalsCompleteInAllChains
    {
        get
        {
            return GoalsCompleteInChainA + GoalsCompleteInChainB + GoalsCompleteInChainC;
        }
    }

    public string LevelChainNumberString
    {
        get {
            return LevelChainNumber;
        }
    }

    /// <summary>
    /// Looks up the localized text on every call and then applies the {#} substitution; an empty
    /// key returns an empty string without a lookup.
    /// </summary>
    public string LevelBanner {
        get {
            return m_locKey_levelBanner == string.Empty ? string.Empty : DoLevelNameAndBannerSubstitutions(ScriptLocalization.Get(m_locKey_levelBanner));
        }
    }

    private string NameOnMapOverride {
        get {
            return m_locKey_nameOnMapOverride == string.Empty ? string.Empty : DoLevelNameAndBannerSubstitutions(ScriptLocalization.Get(m_locKey_nameOnMapOverride));
        }
    }

    /// <summary>
    /// Returns a key rather than text: the override key when it is set, otherwise the banner key.
    /// </summary>
    public string M_LocKey_OnMap {
        get {
            return m_locKey_nameOnMapOverride == string.Empty ? m_locKey_levelBanner : m_locKey_nameOnMapOverride;
        }
    }

    /// <summary>
    /// Falls back to the banner whenever the override yields an empty string, which includes an
    /// unset override key.
    /// </summary>
    public string NameOnMap
    {
        get
        {
            return NameOnMapOverride == string.Empty ? LevelBanner : NameOnMapOverride;
        }
    }

    public bool HasWinCondition
    {
        get
        {
            return LevelCompletion_PrefabName != string.Empty;
        }
    }

    public bool HasEnemyScenario
    {
        get
        {
            return !(EnemyScenario == null);
        }
    }

    public bool HasTimedChests
    {
        get
        {
            return (TimedChests_BasicSize != null && TimedChests_BigSize != null);
        }
    }

    public bool IsALevel
    {
        get
        {
            return !IsAHomeArea; 
        }
    }

    public bool IsEventLevel
    {
        get {
            return EventType != EventTypeID.NONE;
        }
    }

    public bool IsEventLevel_Type1_ResourceCollection
    {
        get {
            return EventType == EventTypeID.Type1_ResourceCollection;
        }
    }
    public bool IsEventLevel_Type2_ScorePuzzle
    {
        get {
            return EventType == EventTypeID.Type2_ScorePuzzle;
        }
    }


    /// <summary>
    /// Only the basic reward egg decides this; a rare egg alone does not count as free rewards.
    /// </summary>
    public bool HasFreeRewards
    {
        get
        {
            return FreeRewardEgg != null;    
        }
    }

    /// <summary>
    /// Needs both the first chance reward and the basic egg; the second chance reward is not
    /// checked.
    /// </summary>
    public bool HasPickAndChooseRewards
    {
        get
        {
            return ((FreeReward_Chance1 != null) && HasFreeRewards);
        }
    }

    public bool HasTomeTip
    {
        get
        {
            return TomeTipID != string.Empty;
        }
    }

    public bool HasProgressRewards
    {
        get {
            // Home areas never have progress rewards, which makes the progress methods below
            // return empty names or int.MaxValue for them.
            return IsALevel && LevelProgressReward1 != string.Empty;
        }
    }
    #region Challenge Level

        /// <summary>
        /// Defaults to 60 seconds and is replaced by the "Challenge Secs Inc" column when that is
        /// filled.
        /// </summary>
        public float ChallengeTimeLimitSecondsPurchase = 60;
        public string RewardPrefabNameEarned = string.Empty;

        /// <summary>
        /// Under version 2 the entry is picked by TimesWon: 0 wins gives the first difficulty, 2
        /// wins the third, and 3 or more wins give null. Under version 1 the single v1 entry is
        /// returned.
        /// </summary>
        public ChallengeLevelData GetChallengeV2Data () {
            if (MergeDragonsAppConfig.CHALLENGE_LEVEL_VERSION_2_ACTIVE) {
                if (TimesWon < 3) {
                    return ChallengeData[TimesWon];
                }
                return null;
            }
            return ChallengeData_Version1;
        }

        /// <summary>
        /// Falls back to 600 seconds when the index is rejected; the validity check has already
        /// reported why.
        /// </summary>
        public float GetChallengeTimeLimit(int challengeIndex) {
            if (IsValidChallengeIndex(challengeIndex)) {
                return ChallengeData[challengeIndex].TimeLimit;
            }
            return 600f;
        }

        public MatchObjectDefinition GetChallengeReward(int challengeIndex) {
            if (IsValidChallengeIndex(challengeIndex)) {
                return ChallengeData[challengeIndex].Reward;
            }
            return null;
        }

        public int GetChallengeRewardDupeCost(int challengeIndex) {
            if (IsValidChallengeIndex(challengeIndex)) {
                return ChallengeData[challengeIndex].RewardDupeCostGems;
            }
            return 0;
        }

        /// <summary>
        /// Reports the reason and returns false either when there is no challenge data or when the
        /// index is outside 0 to Length - 1.
        /// </summary>
        private bool IsValidChallengeIndex(int challengeIndex) {
            if (ChallengeData == null) {
                GuiManager.ErrorMessage("Requesting data about a challenge, but ChallengeData is null.");
            }
            else if (challengeIndex < 0 || challengeIndex >= ChallengeData.Length) {
                GuiManager.ErrorMessage("Challenge Index " + challengeIndex + " is out of bounds. Indices of 0, 1, or 2 should be valid, where 0 is the first challenge, 1 is second, 2 is the 3rd and last.");
            }
            else {
                return true;
            }
            return false;
        }

    #endregion
    #region Map Location State

    /// <summary>
    /// Maps star progress to an index into the dead levels, where more progress gives a lower
    /// index. A level without stars returns 0 once won and the highest count before that.
    /// </summary>
    public int GetMapLocationDeadLevel()
    {
        // MaxStarsAchieved includes the Challenge Levels

        int numHighLevelDeads = Component_FilledWithDeath.LowToHighDeadLevels.Count;

        if (MaxStars <= 0) {
            return EverCompleted ? 0 : numHighLevelDeads;
        }

        float victoryBonus = EverCompleted ? 1f : 0f;
        // One extra slot stands for having won at all, for example 2 of 3 stars plus a win gives
        // (2 + 1) / (3 + 1) = 0.75.
        float percentOfStarsComplete = (MaxStarsAchieved + victoryBonus) / (MaxStars + 1);

        percentOfStarsComplete = 1 - percentOfStarsComplete; // swapping the semantic meanings

        // Continuing the example with 4 dead levels: 1 - 0.75 = 0.25, and 0.25 * 4 = 1; full
        // completion gives 0 and a level never won with no stars gives 4.
        int levelToApply = (int)(percentOfStarsComplete * numHighLevelDeads);

        return levelToApply;
    }

    #endregion

    /// <summary>
    /// Indices 1 to 4 each play their own sound and every other value plays the fifth; the
    /// constructor has already limited the index to 1 to 5.
    /// </summary>
    public void PlayLevelCompleteSound()
    {
        float vol = 1;

        if (LevelCompleteSoundIndex == 1) {
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_1, vol);
        }
        else if (LevelCompleteSoundIndex == 2)
        {
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_2, vol);
        }
        else if (LevelCompleteSoundIndex == 3)
        {
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_3, vol);
        }
        else if (LevelCompleteSoundIndex == 4)
        {
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_4, vol);
        }
        else
        {
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_5, vol);
        }
    }

    public GameObject GetRandomEggReward()
    {
        MatchObjectDefinition objDef = GetRandomEggRewardDef();
        if (objDef != null)
        {
            return objDef.Prefab;
        }
        return null;
    }

    /// <summary>
    /// When both eggs are set, Globals.CoinFlip picks between them; when only one is set it is
    /// always returned, and with neither the result is null.
    /// </summary>
    public MatchObjectDefinition GetRandomEggRewardDef()
    {
        if (FreeRewardEgg != null && RareRewardEgg != null)
        {
            return Globals.CoinFlip() ? FreeRewardEgg : RareRewardEgg;
        }
        else if (FreeRewardEgg != null)
        {
            return FreeRewardEgg;
        }
        else if (RareRewardEgg != null)
        {
            return RareRewardEgg;
        }
        return null;
    }

    /// <summary>
    /// The map is created on first use. A goal whose LocalID is already present is reported and not
    /// added, so the first goal with that ID stays.
    /// </summary>
    public void TryVerifyUniqueLocalID_AndAddToGoalIDMap(Goal goal) {

        if (AllGoalsIDMap == null) {
            AllGoalsIDMap = new UberDictionary<string, Goal>("ChainGoalIDMap", "LevelData.cs");
        }

        if (AllGoalsIDMap.ContainsKey(goal.LocalID)) {
            GuiManager.ErrorMessage("HUMAN ERROR: 2+ goals in level " + LevelID + " have the same local ID of " + goal.LocalID);
        }
        else {
            AllGoalsIDMap.Add(goal.LocalID, goal);
        }
    }

    /// <summary>
    /// Only goals with a chain ID, and only home areas, are accepted; anything else is reported and
    /// ignored.
    /// </summary>
    public void AddChainGoal(Goal goal) {
        if (goal.ChainID == GoalChainID.NONE) {
            GuiManager.ErrorMessage("Trying to add a Chain Goal, but the goal does not have a chain set: " + goal.ToString());
            return;
        }

        if (!IsAHomeArea) {
            GuiManager.ErrorMessage("Trying to add a Chain Goal to a non-home level: " + goal.ToString());
            return;
        }

        if (ChainGoals == null) {
            ChainGoals = new UberDictionary<GoalChainID, List<Goal>>("ChainGoals", "LevelData.cs");
        }

        if (ChainGoals.ContainsKey(goal.ChainID) == false)
        {
            ChainGoals.Add(goal.ChainID, new List<Goal>());
        }

        ChainGoals[goal.ChainID].Add(goal);

        // The number is the goal's 1-based position in its chain by insertion order, for example
        // the third goal added to chain B gets 3.
        goal.ChainQuestNumber = ChainGoals[goal.ChainID].Count;
    }

    /// <summary>
    /// Home areas count completed goals across all chains, while levels count only those in the
    /// loaded star set.
    /// </summary>
    public int GetNumStarGoalsComplete()
    {
        // this is only used when the actual amount of goals in the list matter.

        if (IsAHomeArea) {
            return GoalsCompleteInChainA + GoalsCompleteInChainB + GoalsCompleteInChainC;
        }

        // CAREFUL: Use Data inspector properties for other values
        return GoalsCompleteInCurrentStarSet;
    }

    /// <summary>
    /// A null list counts as 0 completed goals, so the chain counts work even when a chain is
    /// missing.
    /// </summary>
    private int CountCompleteGoalsInList(List<Goal> goalList)
    {
        int num = 0;
        if (goalList == null) {
            return 0;
        }
        foreach (var goal in goalList)
        {
            if (goal.Complete)
            {
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// Rebuilds the home area star set: at most one goal per chain, always the first open one in
    /// chain order, so the set can hold 0 to 3 goals. A fully completed chain adds nothing. Normal
    /// levels are left untouched.
    /// </summary>
    public void TryUpdateActiveGoalSetIfChainsExist()
    {
        if (IsAHomeArea == false) { return; }

        ActiveStarGoals.Clear();

        if (HasGoalChainA) {
            PutNextChainGoalIntoStarSlot(GoalChainA);
        }
        if (HasGoalChainB) {
            PutNextChainGoalIntoStarSlot(GoalChainB);
        }
        if (HasGoalChainC) {
            PutNextChainGoalIntoStarSlot(GoalChainC);
        }
    }

    /// <summary>
    /// The list order is the chain order, so the first open goal is the next quest; the loop stops
    /// after adding one.
    /// </summary>
    private void PutNextChainGoalIntoStarSlot(List<Goal> orderedChainGoals) {
        foreach (var goal in orderedChainGoals) {
            if (goal.Complete) {
                continue;
            }
            ActiveStarGoals.Add(goal);
            break;
        }
    }
    
    /// <summary>
    /// Without a chain number the text is returned as it is, and debug builds report a leftover {#}
    /// or a stray brace.
    /// </summary>
    private string DoLevelNameAndBannerSubstitutions(string targetString)
    {

        if (LevelChainNumber == string.Empty) {
            if (Debug.isDebugBuild) {
                if (targetString.Contains(k_NUMBER_SIGN)) {
                    GuiManager.ErrorMessage("Level contains replacement string, but has no Level Chain Number set: " + targetString + " in level ID " + LevelID);
                }
                else if (targetString.Contains("{") || targetString.Contains("}")) {
                    GuiManager.ErrorMessage("Level contains malformed string, with odd brace: " + targetString + " in level ID " + LevelID);
                }
            }

            return targetString;
        }
        
        // Every {#} is replaced, for example "Cave {#}" with chain number "5" becomes "Cave 5";
        // any brace still left is reported in debug builds.
        targetString = targetString.Replace(k_NUMBER_SIGN, LevelChainNumber);

        if (Debug.isDebugBuild) {
            if (targetString.Contains("{") || targetString.Contains("}")) {
                GuiManager.ErrorMessage("Level contains malformed string, with odd brace: " + targetString + " in level ID " + LevelID);
            }
        }
        
        return targetString;
    }

    #region Save file info

    /// <summary>
    /// The main, temporary and backup file names share the LevelID plus suffix, differing only in
    /// the ending.
    /// </summary>
    public string SaveFileName
    {
        get
        {
            return LevelID + k_levelDataTagSuffix + ".txt";
        }
    }

    public string TempSaveFileName
    {
        get
        {
            return LevelID + k_levelDataTagSuffix + "_TEMP.txt";
        }
    }

    public string BackupSaveFileName
    {
        get
        {
            return LevelID + k_levelDataTagSuffix + "_BACKUP.txt";
        }
    }

    public string HomeStatsSaveFileName
    {
        get
        {
            return LevelID + k_homeStatsFileSuffix + ".txt";
        }
    }

    public string TempHomeStatsSaveFileName
    {
        get
        {
            return LevelID + k_homeStatsFileSuffix + "_TEMP.txt";
        }
    }

    public string BackupHomeStatsSaveFileName
    {
        get
        {
            return LevelID + k_homeStatsFileSuffix + "_BACKUP.txt";
        }
    }

    /// <summary>
    /// Copies the eight persisted counters into a new save object; HomeStats and the goal data are
    /// not part of it.
    /// </summary>
    public SaveData_LevelStats GetSaveDataObject()
    {
        return new SaveData_LevelStats() {
            m_timesWon = TimesWon,
            m_timesLost = TimesLost,
            m_maxStarsAchieved = MaxStarsAchieved,
            m_highScore = HighScore,
            m_bestTime = BestTime,
            m_timesWonSinceLastReward = TimesWonSinceLastReward,
            m_numProgressRewardsCollected = NumProgressRewardsCollected,
            m_timesExitedWithoutEnd = TimesExitedWithoutEnd
        };
    }

    /// <summary>
    /// Starts from defaults when no saved stats come back for this LevelID; otherwise it copies
    /// every saved counter.
    /// </summary>
    public void LoadSaveFileData()
    {
        SaveData_LevelStats data = GGSaveLoad.LoadLevelStats(LevelID);
        if (data == null)
        {
            NoSaveFile_SetDefaults();
        }
        else
        {
            InitWithSaveFileData(data);
        }
    }

    /// <summary>
    /// Only home areas load stats; when nothing is loaded, HomeStats keeps its earlier value.
    /// </summary>
    public void TryLoadHomeStats()
    {
        if (IsAHomeArea == false) { return; }

        SaveData_HomeStats stats = GGSaveLoad.LoadHomeStats(LevelID);

        if (stats != null) {
            HomeStats = stats;
        }
    }

    private void InitWithSaveFileData(SaveData_LevelStats data)
    {
        TimesWon = data.m_timesWon;
        TimesLost = data.m_timesLost;
        MaxStarsAchieved = data.m_maxStarsAchieved;
        HighScore = data.m_highScore;
        BestTime = data.m_bestTime;
        TimesWonSinceLastReward = data.m_timesWonSinceLastReward;
        NumProgressRewardsCollected = data.m_numProgressRewardsCollected;
        TimesExitedWithoutEnd = data.m_timesExitedWithoutEnd;
    }

    /// <summary>
    /// Takes whatever values a fresh SaveData_LevelStats holds, then replaces the best time with a
    /// default.
    /// </summary>
    private void NoSaveFile_SetDefaults()
    {
        InitWithSaveFileData(new SaveData_LevelStats());
        // For example a multiplier of 1.5 and a good target of 120 seconds give a default best
        // time of 180 seconds.
        BestTime = k_goodTimeMultForDefaultBestTime * TimeTarget_Good;
    }

    #endregion
    #region Progress Rewards

    /// <summary>
    /// The card number 1 to 3 selects the name: 1 uses this level's own reward, while 2 and 3 use
    /// the shared static names.
    /// </summary>
    public string GetProgressRewardPrefabName()
    {
        if (!HasProgressRewards)
        {
            return string.Empty;
        }
        
        int currentCount = GetCurrentProgressRewardNumber();

        if (currentCount == 3)
        {
            return k_levelProgressReward3;
        }
        if (currentCount == 2)
        {
            return k_levelProgressReward2;
        }
        // else it is reward 1
        return LevelProgressReward1;
    }

    public GameObject GetProgressRewardPrefab()
    {
        string key = GetProgressRewardPrefabName();
        if (key == string.Empty)
        {
            return null;
        }
        return PrefabDB.GetPrefab(key);
    }

    /// <summary>
    /// Cycles 1, 2, 3 by collected count, for example 0 collected gives 1, 4 gives 2, 5 gives 3 and
    /// 6 gives 1 again.
    /// </summary>
    public int GetCurrentProgressRewardNumber()
    {
        int nextRewardNumber = ((NumProgressRewardsCollected % 3)  + 1);
        return nextRewardNumber;
    }

    public int GetProgressToProgressReward()
    {
        return TimesWonSinceLastReward;
    }

    /// <summary>
    /// Gives the fraction of the current card's wins already earned; without progress rewards the
    /// divisor is int.MaxValue, so the result is near 0.
    /// </summary>
    public float GetProgressPercentToProgressReward()
    {
        return (float)TimesWonSinceLastReward / (float)GetTotalWinsNeededForThisProgressReward();
    }

    public int GetWinsNeededForNextReward()
    {
        return GetTotalWinsNeededForThisProgressReward() - TimesWonSinceLastReward;
    }

    /// <summary>
    /// For example with a second base of 5, an increment of 2 and 4 cards collected: card 2, one
    /// full set done, so 5 + 1 * 2 = 7 wins are needed.
    /// </summary>
    public int GetTotalWinsNeededForThisProgressReward()
    {
        if (!HasProgressRewards)
        {
            return int.MaxValue;
        }

        int cardRewardNumber = GetCurrentProgressRewardNumber();
        // Integer division counts finished three-card cycles, for example 7 collected gives 2.
        int timesCompletedCardSet = NumProgressRewardsCollected / 3; // the 3 reflects the 3 cards that are available

        int incrementalAdjustment = timesCompletedCardSet * k_winRequirementIncrement;

        if (cardRewardNumber == 1)
        {
            return k_baseWinsToReward1 + incrementalAdjustment;
        }
        else if (cardRewardNumber == 2)
        {
            return k_baseWinsToReward2 + incrementalAdjustment;
        }
        // else assuming 3
        return k_baseWinsToReward3 + incrementalAdjustment;
    }

    #endregion

}
