using UnityEngine;
using I2.Loc;

/// <summary>
/// One goal (quest) of a level, as a row of the goals sheet describes it: an objective of some type, done a number of
/// times, that earns a star (or, for a fog goal, clears a fog area). Goals register themselves with their level's data
/// when loaded, and keep their progress in the level's save file.
/// </summary>
public class Goal
{
    #region DATA

    private const float k_completeFeedbackDelay = 0.5f;

    public string LocalID;
    public GoalTypeID GoalType;
    public GoalChainID ChainID;
    public int ChainQuestNumber;
    public string PrefabName;
    public CategoryID TargetCategory;
    public string IconPrefabName;
    public int TimesToComplete;
    public int SkipCostGems;
    public bool EverViewed;

    private string m_levelID;
    private FogGroupID m_fogGroup;
    private int m_starIndexOverride;
    private string m_locKey_text = string.Empty;
    private string m_locKey_help = string.Empty;
    private int m_timesDoneSoFar;
    private bool m_completed;

    #endregion

    #region Construction

    public Goal(string levelID, string localID, GoalTypeID goalType, GoalChainID chainID, FogGroupID fogGroup, string locKeyText, string locKeyHelp,
                string targetPrefabName, CategoryID targetCategory, string iconPrefabName, int timesToComplete, int starIndexOverride, int skipCostGems)
    {
        m_levelID = levelID;
        LocalID = localID;
        GoalType = goalType;
        ChainID = chainID;
        m_fogGroup = fogGroup;
        m_locKey_text = locKeyText;
        m_locKey_help = locKeyHelp;
        PrefabName = targetPrefabName;
        TargetCategory = targetCategory;
        IconPrefabName = iconPrefabName;
        TimesToComplete = timesToComplete;
        m_starIndexOverride = starIndexOverride;
        SkipCostGems = skipCostGems;

        AddToLevelData();
    }

    /// <summary>
    /// Files the goal with its level: as a fog goal, a goal of a chain (home areas), or a star goal of the level.
    /// </summary>
    private void AddToLevelData()
    {
        LevelData levelData = LevelDataManager.LevelData[m_levelID];

        levelData.TryVerifyUniqueLocalID_AndAddToGoalIDMap(this);

        if (m_fogGroup != FogGroupID.NONE)
        {
            if (levelData.FogGoals.ContainsKey(m_fogGroup))
            {
                GuiManager.ErrorMessage("HUMAN ERROR: 2+ goals in level " + m_levelID + " are set for fog group " + m_fogGroup);
                return;
            }
            levelData.FogGoals.Add(m_fogGroup, this);
        }
        else if (ChainID != GoalChainID.NONE)
        {
            levelData.AddChainGoal(this);
        }
        else if (m_starIndexOverride >= 0 && m_starIndexOverride < levelData.ActiveStarGoals.Count)
        {
            levelData.ActiveStarGoals.Insert(m_starIndexOverride, this);
        }
        else
        {
            levelData.ActiveStarGoals.Add(this);
        }
    }

    #endregion

    #region Properties

    public bool Complete
    {
        get { return m_completed; }
    }

    public string Text
    {
        get { return m_locKey_text == string.Empty ? string.Empty : ScriptLocalization.Get(m_locKey_text); }
    }

    public string HelpText
    {
        get { return m_locKey_help == string.Empty ? string.Empty : ScriptLocalization.Get(m_locKey_help); }
    }

    public string CountLabelText
    {
        get { return string.Format("{0}/{1}", m_timesDoneSoFar, TimesToComplete); }
    }

    public bool HasIcon
    {
        get { return !string.IsNullOrEmpty(IconPrefabName); }
    }

    public bool CanPayToSkip
    {
        get { return SkipCostGems > 0; }
    }

    /// <summary>
    /// Index of this goal among the star goals shown in the level's UI, or -1 if it is not shown there now.
    /// </summary>
    private int UIIndex
    {
        get
        {
            if (Game.Instance.CurrentLevel == null || Game.Instance.CurrentLevel.ID != m_levelID || !Singleton<InLevel_UIEventHandler>.Exists)
            {
                return -1;
            }
            return Game.Instance.CurrentLevel.Data.ActiveStarGoals.IndexOf(this);
        }
    }

    #endregion

    #region Progress

    public void SatisfyOnce()
    {
        SetSatisfactionCount(m_timesDoneSoFar + 1);
    }

    /// <summary>
    /// Sets how many times the objective is done so far (counts of objects had may also go down); completes the goal
    /// once the count reaches the times needed.
    /// </summary>
    public void SetSatisfactionCount(int count)
    {
        if (m_completed || count == m_timesDoneSoFar)
        {
            return;
        }

        bool progressed = count > m_timesDoneSoFar;
        m_timesDoneSoFar = Mathf.Max(0, count);

        if (m_timesDoneSoFar >= TimesToComplete)
        {
            ForceComplete();
            return;
        }

        int uiIndex = UIIndex;
        if (uiIndex >= 0)
        {
            Singleton<InLevel_UIEventHandler>.Instance.GoalProgressedButNotComplete(uiIndex, progressed, this);
        }
    }

    /// <summary>
    /// Completes the goal whatever its progress (a purchase, or a skip paid for).
    /// </summary>
    public void ForceComplete()
    {
        if (m_completed)
        {
            return;
        }

        m_completed = true;
        m_timesDoneSoFar = TimesToComplete;

        int uiIndex = UIIndex;
        if (uiIndex >= 0)
        {
            Singleton<InLevel_UIEventHandler>.Instance.CompleteGoal(uiIndex, this, k_completeFeedbackDelay);
        }

        // A camp goal is a camp star: the timed bundles and the alarm bonuses wait on the count.
        if (ChainID != GoalChainID.NONE && Game.InAHomeArea)
        {
            BrataRen.MergeDragons.GGServices.GetStatsManager().Update(BrataRen.MergeDragons.StatsKeys.HOME_TOTAL_STAR, LevelDataManager.LevelData[m_levelID].GoalsCompleteInAllChains);
            BrataRen.MergeDragons.GGAlarmClockManager.OnStarCountUpdated();
        }
    }

    /// <summary>
    /// Completes the goal for the gems the player paid.
    /// </summary>
    public void Skip()
    {
        ForceComplete();
    }

    public void Reset()
    {
        m_timesDoneSoFar = 0;
        m_completed = false;
    }

    #endregion

    #region Reward

    public GameObject GetNormalRewardPrefab()
    {
        return LevelDataManager.LevelData[m_levelID].GoalRewardPrefab;
    }

    public void DropReward()
    {
        GameObject rewardPrefab = GetNormalRewardPrefab();
        if (rewardPrefab == null)
        {
            return;
        }

        DrawnObject.CreateInFreeCell(rewardPrefab, PrefabDB.GetPrefab("ParticleRoot_EarthImpact"), true);
    }

    #endregion

    #region Save Data

    public SaveData_Goal GetSaveDataObject()
    {
        return new SaveData_Goal()
        {
            m_localID = LocalID,
            m_timesDoneSoFar = m_timesDoneSoFar,
            m_completed = m_completed,
            m_everViewed = EverViewed
        };
    }

    public void InitFromSaveData(SaveData_Goal data)
    {
        m_timesDoneSoFar = data.m_timesDoneSoFar;
        m_completed = data.m_completed;
        EverViewed = data.m_everViewed;
    }

    #endregion

    public override string ToString()
    {
        return "Goal " + m_levelID + "/" + LocalID + " (" + GoalType + ")";
    }
}
