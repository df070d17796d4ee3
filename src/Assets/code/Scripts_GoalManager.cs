/*
 * Loads goal definitions from a spreadsheet into the global AllGoals list and routes gameplay
 * events to the current level's star goals and fog goals. Most event methods first check
 * ProgressAllowed, which needs both the counter lock and a loaded level. They then either add one
 * satisfaction to matching goals, matched by goal type, prefab name or category, or set a goal's
 * count from a total recomputed on the spot, such as living cells, live objects, dragon power or
 * points. The class also fills in the in-level goal buttons and the goal info panel held by
 * InLevel_UIEventHandler. It can end the level when enough death-free objects exist, and it can
 * reset goals or restore their saved progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoalManager : Singleton<GoalManager>
{

    #region PUBLIC DATA

    /// <summary>
    /// Gets the star goals that are currently in effect.
    /// </summary>
    /// <remarks>
    /// Currently, this is mostly relevant for level goals, since level goals
    /// consist of only a single set of goals. Later, when we have
    /// different star goals available at different times, this will
    /// only give back those that are currently in effect.
    /// </remarks>
    public static IEnumerable<Goal> StarGoals
    {
        // Returns null when no level is loaded. Callers that loop over the result need a current
        // level, or must first check ProgressAllowed, which is false in that case.
        get
        {
            if (Game.Instance.CurrentLevel != null)
            {
                return Game.Instance.CurrentLevel.Data.ActiveStarGoals;
            }

            return null;
        }
    }

    /// <summary>
    /// Gets the goals that unlock new fog patches.
    /// </summary>
    public static IEnumerable<Goal> FogGoals
    {
        get
        {
            if (Game.Instance.CurrentLevel != null)
            {
                return Game.Instance.CurrentLevel.FogGoals.Values;
            }

            return null;
        }
    }

    /// <summary>
    /// All goals.
    /// </summary>
    public static readonly List<Goal> AllGoals = new List<Goal>();

    #endregion

    #region DATA LOADING
    /// <summary>
    /// The resource file and the sheet inside it that ExcelTextDatabase reads goal rows from.
    /// </summary>
    private const string k_DataResourceFileName = "_Data_Goals";

    private const string k_GoalsDataTabName = "Goals";
    private const int k_NONE = -1;

    /// <summary>
    /// Load all goal data from the file.
    /// </summary>
    public static void LoadGoals()
    {
        // Goals are appended to AllGoals, and the list is not cleared here, so each call adds
        // every goal again.
        LoadSheet(k_GoalsDataTabName);
    }

    /// <summary>
    /// Loads the sheet with the specified name.
    /// </summary>
    /// <param name="sheetName">Sheet name.</param>
    private static void LoadSheet(string sheetName)
    {
        ExcelTextDatabase excel = new ExcelTextDatabase(k_DataResourceFileName, sheetName);

        foreach (var row in excel.Rows)
        {
            // Rows with an empty Level ID are skipped before any other column is read.
            if (row["Level ID"].String() == string.Empty)
            {
                continue;
            }

            LoadRowData(row);
        }
    }

    /// <summary>
    /// Loads the goal row data.
    /// </summary>
    /// <param name="row">Excel row containing goal data</param>
    protected static void LoadRowData(ExcelRow row)
    {
        string levelID = row["Level ID"];
        string goalID = row["Goal ID"];

        string text = row["Key - Text"];
        string helpText = row["Key - Help"];
        string targetPrefabName = row["Object Target Prefab Name"];
        string iconPrefabName = row["Icon Prefab"];
        int timesToCompleteSpreadsheetVal = row["Count"];
        int skipCost = row["Skip Cost"];
        GoalTypeID goalType = Globals.GetEnumValue<GoalTypeID>(row["Objective Type"]);

        // The Chain, Fog Group and Object Target Category columns are optional; an empty cell
        // leaves the value at NONE.
        GoalChainID chainID = GoalChainID.NONE;
        if (row["Chain"].HasValue)
        {
            chainID = Globals.GetEnumValue<GoalChainID>(row["Chain"]);
        }

        FogGroupID fogGroupID = FogGroupID.NONE;
        if (row["Fog Group"].HasValue)
        {
            fogGroupID = Globals.GetEnumValue<FogGroupID>(row["Fog Group"]);
        }

        CategoryID categoryID = CategoryID.NONE;
        if (row["Object Target Category"].HasValue)
        {
            categoryID = Globals.GetEnumValue<CategoryID>(row["Object Target Category"]);
        }

        // The level is checked only after the columns are parsed. A row naming an unknown level is
        // reported and dropped, and no Goal is created for it.
        if (!Level.Exists(levelID))
        {
            GuiManager.ErrorMessage("Trying to load goal for level that doesn't exist: " + levelID);
            return;
        }

        // The sheet gives the star index counting from 1 and is converted to count from 0, so a
        // value of 2 becomes index 1. The value -1 stands for no override.
        int starIndexOverrideVal = -1;
        if (row["Override Star Index"].HasValue)
        {
            starIndexOverrideVal = (int)row["Override Star Index"] - 1;
        }

        var goal = new Goal(
            levelID,
            goalID,
            goalType,
            chainID,
            fogGroupID,
            text,
            helpText,
            targetPrefabName,
            categoryID,
            iconPrefabName,
            timesToCompleteSpreadsheetVal,
            starIndexOverrideVal,
            skipCost
        );

        AllGoals.Add(goal);
    }

    #endregion

    #region METHODS

    /// <summary>
    /// A nesting counter: DisableGoalProgression subtracts one and EnableGoalProgression adds one,
    /// and progress is allowed while the counter is 0 or more. Starting at 0, two disables give -2,
    /// one enable gives -1, which is still blocked, and a second enable gives 0, which is allowed.
    /// Calls must therefore be paired.
    /// </summary>
    private static int s_progressAllowedLock = 0;
    public static bool ProgressAllowed
    {
        get
        {
            return s_progressAllowedLock >= 0 && StarGoals != null;
        }
    }
    public static void DisableGoalProgression()
    {
        s_progressAllowedLock--;
    }
    public static void EnableGoalProgression()
    {
        s_progressAllowedLock++;
        // After re-enabling, Score goals are set to the current points, so points earned while
        // progress was blocked are picked up if the lock is now open.
        ScoreUpdated();
    }

    #region MONSTER INDEPENDENT METHODS

    /// <summary>
    /// Searches AllGoals, which holds the goals of every level, not only the current one, and
    /// returns the first PremiumLand goal, or null if there is none.
    /// </summary>
    public static Goal GetPremiumLandGoal()
    {
        foreach (Goal goal in AllGoals)
        {
            if (goal.GoalType == GoalTypeID.PremiumLand)
            {
                return goal;
            }
        }
        return null;
    }


    /// <summary>
    /// Same search as GetPremiumLandGoal, but for the PremiumLand2 type.
    /// </summary>
    public static Goal GetPremiumLandGoal2()
    {
        foreach (Goal goal in AllGoals)
        {
            if (goal.GoalType == GoalTypeID.PremiumLand2)
            {
                return goal;
            }
        }
        return null;
    }

    #endregion

    #region MONSTER SPECIFIC METHODS

    /// <summary>
    /// Sets each HaveHealedLand goal to the current living-cell count once goals are active. There
    /// is no ProgressAllowed check here, so a current level is required.
    /// </summary>
    public static void LevelLoadedAndGoalsTurnedOn()
    {
        HaveHealedLandTotal(StarGoals);
    }

    /// <summary>
    /// List position decides the UI slot, so goals[0] drives the first goal button.
    /// </summary>
    public static void SetLevelGoalsTextAndState(List<Goal> goals, string levelIDRequestedBy)
    {
        if (goals == null)
        {
            Globals.LogUnityMessage("Entering a level with no goals defined: " + levelIDRequestedBy);
            return;
        }

        for (int goalIndex = 0; goalIndex < goals.Count; goalIndex++)
        {
            SetGoalButtonState(goalIndex, goals[goalIndex]);
        }
    }

    /// <summary>
    /// A complete goal shows the full button, and an incomplete one shows the empty button. The
    /// "new" label is only switched on here; SetGoalInfoPanelTextAndState switches it off when the
    /// goal is viewed.
    /// </summary>
    private static void SetGoalButtonState(int goalIndex, Goal goal)
    {
        if (!VerifyGoalIndex(goalIndex))
        {
            return;
        }

        if (goal.Complete)
        {
            Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty[goalIndex].SetActive(false);
            Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Full[goalIndex].SetActive(true);
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty[goalIndex].SetActive(true);
            Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Full[goalIndex].SetActive(false);

            // In a home area a never-viewed goal counts as new. In an away level it also needs the
            // level never to have been completed, so a replayed level shows no new labels.
            if ((Game.InAHomeArea && !goal.EverViewed) ||
                (Game.InAwayLevel && !goal.EverViewed && !Game.Instance.CurrentLevel.Data.EverCompleted))
            {
                Singleton<InLevel_UIEventHandler>.Instance.GoalStarNewLabels[goalIndex].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns false only when the UI arrays have no slot at goalIndex. An index outside
    /// ActiveStarGoals is reported through an error message, and the method still returns true.
    /// </summary>
    public static bool VerifyGoalIndex(int goalIndex)
    {
        if (Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty.Length <= goalIndex)
        {
            GuiManager.ErrorMessage(
                "Trying to set data for goals in the UI, but the UI arrays in InLevel_UIEventHandler do not contain objects for this many goals. Trying to acess element index: " +
                goalIndex + ", but highest valid index is: " +
                (Singleton<InLevel_UIEventHandler>.Instance.GoalButtons_Empty.Length - 1)
            );
            return false;
        }

        if (goalIndex < 0 || goalIndex >= Game.Instance.CurrentLevel.Data.ActiveStarGoals.Count)
        {
            GuiManager.ErrorMessage("Trying to set data for goals in the UI, but the index is out of bounds for the number of star goals that are active. Index: " + goalIndex);
        }

        return true;
    }

    /// <summary>
    /// Fills in the info panel for one active star goal. Opening it marks the goal as viewed and
    /// hides its "new" label, and it also turns off the QuestStar help arrow before the index is
    /// checked.
    /// </summary>
    public static void SetGoalInfoPanelTextAndState(int goalIndex)
    {
        BouncingArrow.Disable(HelpArrowTypeID.QuestStar);

        if (!VerifyGoalIndex(goalIndex))
        {
            return;
        }

        var goal = Game.Instance.CurrentLevel.Data.ActiveStarGoals[goalIndex];
        goal.EverViewed = true;

        if (Singleton<InLevel_UIEventHandler>.Instance.GoalStarNewLabels[goalIndex].activeSelf)
        {
            Singleton<InLevel_UIEventHandler>.Instance.GoalStarNewLabels[goalIndex].SetActive(false);
        }

        string title = string.Empty;
        // In a home area the title follows the goal's chain: NONE uses the creation title, B uses
        // the action title and any other chain uses the flourish title, each followed by
        // ChainQuestNumber. Elsewhere the title counts from 1, so goalIndex 0 reads "<quest title>
        // 1".
        if (Game.InAHomeArea)
        {
            if (goal.ChainID == GoalChainID.NONE)
            {
                title = I2.Loc.ScriptLocalization.Script.Goal_CreationTitle + " " + goal.ChainQuestNumber;
            }
            else if (goal.ChainID == GoalChainID.B)
            {
                title = I2.Loc.ScriptLocalization.Script.Goal_ActionTitle + " " + goal.ChainQuestNumber;
            }
            else
            {
                title = I2.Loc.ScriptLocalization.Script.Goal_FlourishTitle + " " + goal.ChainQuestNumber;
            }
        }
        else
        {
            title = I2.Loc.ScriptLocalization.Script.Goal_QuestTitle + " " + (goalIndex + 1);
        }

        Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalTitle.text = title;
        Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_HelpText.text = goal.HelpText;

        Singleton<InLevel_UIEventHandler>.Instance.SkipQuestCostLabel.text = goal.SkipCostGems.ToString();

        // The info panel is deactivated, and its bottom anchor is set to one of two offsets
        // depending on whether the skip-cost panel is shown. The skip panel only appears for goals
        // that can be skipped and are not yet complete.
        Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_InfoPanel.SetActive(false);
        bool showSkip = goal.CanPayToSkip && !goal.Complete;
        Singleton<InLevel_UIEventHandler>.Instance.SkipQuestPanel.gameObject.SetActive(showSkip);
        Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_InfoPanel.GetComponent<UISprite>().bottomAnchor.absolute = (showSkip) ? -993 : -877;

        // The wide text is used only for an incomplete goal that needs one completion, because no
        // counter is shown then. For example, TimesToComplete 1 gives wide text and no count, 5
        // gives narrow text plus the count label, and a completed goal gives narrow text and no
        // count.
        bool wide = (goal.TimesToComplete == 1) && !goal.Complete;
        Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalText.gameObject.SetActive(!wide);
        Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalTextWide.gameObject.SetActive(wide);

        if (wide)
        {
            Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalTextWide.text = goal.Text;
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_GoalText.text = goal.Text;
        }

        bool hasReward = false;
        // Rewards are shown only in home areas. The item name falls back to "-" when there is no
        // reward prefab, no current level or no matching definition.
        if (Game.InAHomeArea)
        {
            Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardContainerObj.SetActive(true);
            var rewardPrefab = goal.GetNormalRewardPrefab();
            if (Game.Instance.CurrentLevel != null && rewardPrefab != null)
            {
                var prefabName = rewardPrefab.name;
                var rewardDef = MatchObjectDefinition.Definitions.ContainsKey(prefabName) ? MatchObjectDefinition.Definitions[prefabName] : null;
                if (rewardDef != null)
                {
                    var name = rewardDef.Name + " " + rewardDef.GetVisibleLevelTextShortParenthetical();
                    Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardItemName.text = name;
                    var rewardIcon = Singleton<InLevel_UIEventHandler>.Instance.UniversalGoals_RewardIcon_DrawnObject;
                    // The icon is rebuilt only when none is drawn or the drawn prefab name
                    // differs, so reopening the panel for the same reward keeps the existing icon.
                    if (!rewardIcon.HasDrawnObject || rewardIcon.PrefabNameOfDrawnObject != prefabName)
                    {
                        DrawnObject.CreateIcon_ForNGUI(
                            Game.Instance.CurrentLevel.Data.GoalRewardPrefab,
                            rewardIcon,
                            true,
                            true,
                            RenderQueueModifierID.FRONT
                        );
                    }
                    hasReward = true;
                }
            }

            if (!hasReward)
            {
                Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardItemName.text = "-";
            }
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_RewardContainerObj.SetActive(false);
        }

        if (goal.TimesToComplete > 1 && !goal.Complete)
        {
            Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_ObjectiveCount.text = goal.CountLabelText;
            Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_ObjectiveCount.gameObject.SetActive(true);
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_ObjectiveCount.gameObject.SetActive(false);
        }

        Singleton<InLevel_UIEventHandler>.Instance.Universal_Goals_CompleteStamp.SetActive(goal.Complete);

        if (goal.HasIcon)
        {
            Singleton<InLevel_UIEventHandler>.Instance.GoalIcon_Container.SetActive(true);
            var goalIcon = Singleton<InLevel_UIEventHandler>.Instance.GoalIcon_DrawnObject;
            // The same caching applies to the goal icon: it is recreated only if it is missing or
            // shows a different prefab.
            if (!goalIcon.HasDrawnObject || goalIcon.PrefabNameOfDrawnObject != goal.IconPrefabName)
            {
                DrawnObject.CreateIcon_ForNGUI(
                    PrefabDB.GetPrefab(goal.IconPrefabName),
                    goalIcon,
                    false,
                    true,
                    RenderQueueModifierID.FRONT
                );
            }
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.GoalIcon_Container.SetActive(false);
        }
    }

    #region CHECKERS for different cases

    /// <summary>
    /// Each event below is offered to both the prefab-matched and the category-matched goals of its
    /// type. Each of those paths checks ProgressAllowed on its own.
    /// </summary>
    static public void ObjectDiedFromTimeout(DrawnObject objectThatTimedOut)
    {
        PrefabBasedGoalAction(GoalTypeID.DieFromTimeout, objectThatTimedOut);
        CategoryBasedGoalAction(GoalTypeID.DieFromTimeout, objectThatTimedOut);
    }

    static public void DropDragonOnObject(DrawnObject objDragonWasDroppedOn)
    {
        PrefabBasedGoalAction(GoalTypeID.DropDragonOn, objDragonWasDroppedOn);
        CategoryBasedGoalAction(GoalTypeID.DropDragonOn, objDragonWasDroppedOn);
    }

    static public void ObjectHarvestedFrom(DrawnObject objHarvestedFrom)
    {
        PrefabBasedGoalAction(GoalTypeID.HarvestFrom, objHarvestedFrom);
        CategoryBasedGoalAction(GoalTypeID.HarvestFrom, objHarvestedFrom);
    }

    static public void ObjectsMatched(DrawnObject objOfMatch, int numExtraInputsBeyondBaseThree)
    {
        PrefabBasedGoalAction(GoalTypeID.Match, objOfMatch);
        CategoryBasedGoalAction(GoalTypeID.Match, objOfMatch);

        // The base match is three objects, so two or more extra inputs means five or more. A
        // five-object match (2 extra) counts for both Match and Match5Plus, while a four-object
        // match (1 extra) counts only for Match.
        if (numExtraInputsBeyondBaseThree >= 2)
        {
            PrefabBasedGoalAction(GoalTypeID.Match5Plus, objOfMatch);
            CategoryBasedGoalAction(GoalTypeID.Match5Plus, objOfMatch);
        }
    }

    static public void ObjectCreated(DrawnObject objCreated)
    {
        PrefabBasedGoalAction(GoalTypeID.Create, objCreated);
        CategoryBasedGoalAction(GoalTypeID.Create, objCreated);
    }

    static public void ObjectActivated(DrawnObject objActivated)
    {
        PrefabBasedGoalAction(GoalTypeID.Activate, objActivated);
        CategoryBasedGoalAction(GoalTypeID.Activate, objActivated);
    }

    static public void DestroyedByNoHP(DrawnObject objDestroyed)
    {
        PrefabBasedGoalAction(GoalTypeID.DestroyFromNoHP, objDestroyed);
        CategoryBasedGoalAction(GoalTypeID.DestroyFromNoHP, objDestroyed);
    }

    /// <summary>
    /// Returns early when progress is blocked, so StarGoals is never looped over while it is null.
    /// </summary>
    static private void PrefabBasedGoalAction(GoalTypeID goalType, DrawnObject targetObject)
    {
        if (!ProgressAllowed)
        {
            return;
        }

        PrefabBasedGoalAction(goalType, targetObject.Definition.PrefabName, StarGoals);
    }

    /// <summary>
    /// Adds one satisfaction to each incomplete goal of the given type whose PrefabName equals the
    /// object's prefab name.
    /// </summary>
    static private void PrefabBasedGoalAction(GoalTypeID goalType, string prefabNameOfObject, IEnumerable<Goal> goalsToCheck)
    {
        foreach (Goal goal in goalsToCheck)
        {
            if (goal.Complete || goal.GoalType != goalType)
            {
                continue;
            }

            if (goal.PrefabName == prefabNameOfObject)
            {
                goal.SatisfyOnce();
            }
        }
    }

    static private void CategoryBasedGoalAction(GoalTypeID goalType, DrawnObject targetObject)
    {
        if (!ProgressAllowed)
        {
            return;
        }

        CategoryBasedGoalAction(goalType, targetObject, StarGoals);
    }

    /// <summary>
    /// Goals without a target category are left to the prefab path. A goal with category ANY counts
    /// any object, and other categories count only objects that have that category.
    /// </summary>
    static private void CategoryBasedGoalAction(GoalTypeID goalType, DrawnObject targetObject, IEnumerable<Goal> goalsToCheck)
    {
        foreach (Goal goal in goalsToCheck)
        {
            if (goal.Complete || goal.GoalType != goalType || goal.TargetCategory == CategoryID.NONE)
            {
                continue;
            }


            if (goal.TargetCategory == CategoryID.ANY || targetObject.HasCategory(goal.TargetCategory))
            {
                goal.SatisfyOnce();
            }
        }
    }


    /// <summary>
    /// Adds one satisfaction to every incomplete goal of the type, without looking at any object.
    /// It does not check ProgressAllowed itself, so callers must do that.
    /// </summary>
    public static void GenericSatisfyOnce_GoalChecker(IEnumerable<Goal> goalsToCheck, GoalTypeID goalType)
    {
        foreach (Goal goal in goalsToCheck)
        {
            if (goal.Complete || goal.GoalType != goalType)
            {
                continue;
            }

            goal.SatisfyOnce();
        }
    }

    public static void HealLandCell()
    {
        if (!ProgressAllowed)
        {
            return;
        }

        // Healing one cell adds one satisfaction to HealLandCell goals and also resets
        // HaveHealedLand goals to the new living-cell total.
        GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.HealLandCell);
        HaveHealedLandTotal(StarGoals);
    }

    public static void AllLandHealed()
    {
        if (!ProgressAllowed)
        {
            return;
        }

        if (Game.Instance.CurrentLevel.State != LevelStateID.Playing)
        {
            // Don't allow this call to complete currently active goals when the level is not in a playing state.
            return;
        }

        GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.HealAllLand);
    }

    public static void MatchOnDeadLand(DrawnObject obj)
    {
        if (!ProgressAllowed)
        {
            return;
        }

        // One dead-land match feeds three goal kinds: HealDeadLandWithMatch goals with no target,
        // plus MatchOnDeadLand goals matched by the object's prefab or category.
        GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.HealDeadLandWithMatch);
        PrefabBasedGoalAction(GoalTypeID.MatchOnDeadLand, obj);
        CategoryBasedGoalAction(GoalTypeID.MatchOnDeadLand, obj);
    }

    public static void ZomblinKilled()
    {
        if (!ProgressAllowed)
        {
            return;
        }

        GenericSatisfyOnce_GoalChecker(StarGoals, GoalTypeID.KillZomblins);
    }

    /// <summary>
    /// Sets the count to the board's current number of living cells instead of adding to it, so
    /// calling it again does not double-count.
    /// </summary>
    private static void HaveHealedLandTotal(IEnumerable<Goal> goalsToCheck)
    {
        foreach (Goal goal in goalsToCheck)
        {
            if (goal.Complete || goal.GoalType != GoalTypeID.HaveHealedLand)
            {
                continue;
            }

            int numLivingCells = Board.Instance.LivingCells.Count;
            goal.SetSatisfactionCount(numLivingCells);
        }
    }

    /// <summary>
    /// Recounts every incomplete Have goal from the live object lists when a home area loads. A
    /// goal with no category counts by prefab definition, and any other goal counts by category.
    /// Dead objects are excluded, and a goal whose list does not exist keeps its previous count.
    /// There is no ProgressAllowed check here.
    /// </summary>
    public static void HomeLoaded_RefreshHaveObjectGoals()
    {
        foreach (Goal goal in StarGoals)
        {
            if (goal.Complete || goal.GoalType != GoalTypeID.Have)
            {
                continue;
            }

            int count = 0;
            if (goal.TargetCategory == CategoryID.NONE)
            {
                if (!DrawnObject.DrawnObjectLists.ContainsKey(MatchObjectDefinition.Definitions[goal.PrefabName]))
                {
                    continue;
                }

                List<DrawnObject> allofThisType = DrawnObject.DrawnObjectLists[MatchObjectDefinition.Definitions[goal.PrefabName]];
                foreach (DrawnObject dObj in allofThisType)
                {
                    if (!dObj.Dead)
                    {
                        count++;
                    }
                }
            }
            else
            {
                if (!DrawnObject.CategoryObjects.ContainsKey(goal.TargetCategory))
                {
                    continue;
                }

                List<DrawnObject> allofThisType = DrawnObject.CategoryObjects[goal.TargetCategory];
                foreach (DrawnObject dObj in allofThisType)
                {
                    if (!dObj.Dead)
                    {
                        count++;
                    }
                }
            }

            goal.SetSatisfactionCount(count);
        }
    }

    public static void HaveObjects(DrawnObject newObj)
    {
        if (!ProgressAllowed)
        {
            return;
        }

        // The count is recomputed over all live objects of the new object's definition, so
        // removals since the last call are reflected too. This needs DrawnObjectLists to already
        // contain the new object's definition.
        HaveObjects(newObj.Definition.PrefabName, DrawnObject.DrawnObjectLists[newObj.Definition], StarGoals);
        HaveObjects_CategoryBased(newObj, StarGoals);
    }

    private static void HaveObjects(string prefabNameOfObject, List<DrawnObject> allOfThisType, IEnumerable<Goal> goalsToCheck)
    {
        foreach (Goal goal in goalsToCheck)
        {
            if (goal.Complete || goal.GoalType != GoalTypeID.Have)
            {
                continue;
            }

            if (goal.PrefabName != prefabNameOfObject)
            {
                continue;
            }

            int count = 0;
            foreach (DrawnObject dObj in allOfThisType)
            {
                if (!dObj.Dead)
                {
                    count++;
                }
            }

            goal.SetSatisfactionCount(count);
        }
    }

    /// <summary>
    /// Recounts category-based Have goals, but only the categories the new object belongs to. A
    /// category with no list in CategoryObjects is reported and skipped.
    /// </summary>
    private static void HaveObjects_CategoryBased(DrawnObject newObj, IEnumerable<Goal> goalsToCheck)
    {
        foreach (Goal goal in goalsToCheck)
        {
            if (goal.Complete || goal.GoalType != GoalTypeID.Have || goal.TargetCategory == CategoryID.NONE)
            {
                continue;
            }

            if (!newObj.HasCategory(goal.TargetCategory))
            {
                continue;
            }


            if (!DrawnObject.CategoryObjects.ContainsKey(goal.TargetCategory))
            {
                GuiManager.ErrorMessage(
                    String.Format(
                        "Checking goal {0} for targetCategory {1} which the new object {2} has, but DrawnObject.CateogryObjects doesn't have a list of those category objects!", goal, goal.TargetCategory, newObj
                    )
                );
                continue;
            }

            List<DrawnObject> allOfThisType = DrawnObject.CategoryObjects[goal.TargetCategory];

            int count = 0;
            foreach (DrawnObject dObj in allOfThisType)
            {
                if (!dObj.Dead)
                {
                    count++;
                }
            }

            goal.SetSatisfactionCount(count);
        }
    }

    public static void DragonPowerChanged()
    {
        if (!ProgressAllowed)
        {
            return;
        }

        // This checks the fog goals rather than the star goals.
        DragonPowerChanged(FogGoals);
    }

    private static void DragonPowerChanged(IEnumerable<Goal> goalsToCheck)
    {
        foreach (Goal goal in goalsToCheck)
        {
            // DragonPower, PremiumLand and PremiumLand2 goals are all set to the same
            // Monster.TotalDragonPower total.
            if (goal.Complete || (goal.GoalType != GoalTypeID.DragonPower &&
                                        goal.GoalType != GoalTypeID.PremiumLand &&
                                        goal.GoalType != GoalTypeID.PremiumLand2))
            {
                continue;
            }

            goal.SetSatisfactionCount(Monster.TotalDragonPower);
        }
    }

    public static void ScoreUpdated()
    {
        if (!ProgressAllowed)
        {
            return;
        }

        ScoreUpdated(StarGoals);
    }

    public static void ScoreUpdated(IEnumerable<Goal> goalsToCheck)
    {
        foreach (Goal goal in goalsToCheck)
        {
            if (goal.Complete || goal.GoalType != GoalTypeID.Score)
            {
                continue;
            }

            // The count is set to the level's total points, so for example a Score goal needing
            // 1000 completes once Points reaches 1000, provided SetSatisfactionCount completes
            // goals at their target.
            goal.SetSatisfactionCount(Game.Instance.CurrentLevel.Points);
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Counts the given objects that have no Component_FilledWithDeath. When that count reaches the
    /// level's LevelCompletion_PrefabAmount, the level is completed and any open TomeTip is hidden.
    /// For example, with an amount of 3 and four objects of which one is filled, 3 is free and the
    /// level completes.
    /// </summary>
    public static void CheckForLevelCompletion(List<DrawnObject> allOfThisType)
    {
        if (!ProgressAllowed)
        {
            return;
        }

        int numPrefabsFreeOfDeath = 0;
        foreach (DrawnObject obj in allOfThisType)
        {
            if (obj.GetComponent<Component_FilledWithDeath>() == null)
            {
                numPrefabsFreeOfDeath++;
            }
        }

        if (numPrefabsFreeOfDeath < Game.Instance.CurrentLevel.Data.LevelCompletion_PrefabAmount)
        {
            return;
        }

        Game.Instance.LevelCompleted();
        HideTomeTip();
    }

    static void HideTomeTip()
    {
        // The dialog is hidden only if it exists and is currently showing.
        if (Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent != null &&
            Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing)
        {
            Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.m_transitioner.Hide();
        }
    }

    /// <summary>
    /// Resets the active star goals, every fog goal and each goal chain the level data reports as
    /// present. Chains it does not have are skipped, so their lists are never read.
    /// </summary>
    public static void ResetCurrentGoals()
    {
        LevelData levelData = Game.Instance.CurrentLevel.Data;

        foreach (Goal goal in levelData.ActiveStarGoals)
        {
            goal.Reset();
        }
        foreach (Goal goal in Game.Instance.CurrentLevel.FogGoals.Values)
        {
            goal.Reset();
        }
        if (levelData.HasGoalChainA)
        {
            foreach (Goal goal in levelData.GoalChainA)
            {
                goal.Reset();
            }
        }
        if (levelData.HasGoalChainB)
        {
            foreach (Goal goal in levelData.GoalChainB)
            {
                goal.Reset();
            }
        }
        if (levelData.HasGoalChainC)
        {
            foreach (Goal goal in levelData.GoalChainC)
            {
                goal.Reset();
            }
        }
    }


    /// <summary>
    /// Loads goal progress data from the save file into level data.
    /// </summary>
    /// <remarks>
    /// Note that the format we use in the (new) save file is
    /// keyed on level ID followed by some arbitrary local ID.
    /// However, goals are only unique within a level. Therefore,
    /// there can be collisions between levels that use the same
    /// ID for unrelated goals.
    /// </remarks>
    /// <param name="levelID">Level ID whose save file should be loaded.</param>
    public static void InitActiveGoalsWithSaveFileData(string levelID)
    {
        // Saved progress is applied only while the level has no active star goals, so goals
        // already in play are not overwritten. Save entries are matched by local ID through
        // AllGoalsIDMap, and entries with no matching goal are ignored. After restoring, the
        // active goal set is updated from the chains, so it reflects the restored progress.
        var levelData = LevelDataManager.LevelData[levelID];

        if (levelData.ActiveStarGoals == null || levelData.ActiveStarGoals.Count == 0)
        {
            var saveFile = Level.LoadSaveFileWithID(levelID);
            if (saveFile != null)
            {
                foreach (var saveData in saveFile.m_goals)
                {
                    if (levelData.AllGoalsIDMap != null && levelData.AllGoalsIDMap.ContainsKey(saveData.m_localID))
                    {
                        levelData.AllGoalsIDMap[saveData.m_localID].InitFromSaveData(saveData);
                    }
                }
            }

            levelData.TryUpdateActiveGoalSetIfChainsExist();
        }
    }

    #endregion
}
