/*
 * Runs a score-puzzle event level. The board's non-sticky cells, minus the generator, form the
 * play area, which the file's own comments call the queue. Sticky cells form the main board. Init
 * builds that play area and must run before Update, which uses it. Each frame in the Playing
 * state, Update checks whether the board has settled, recounts items and asks AnyMovesPossible. It
 * switches to NoMoves, showing a banner and booster arrows, when nothing can move, and back again
 * when a move appears. The finish button moves to GameOver: the score goes to the leaderboard, the
 * end banner shows and analytics are sent. CompleteLevel or SaveStatsBeforeAbort then saves stats
 * and closes the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
public class GGScorePuzzleLevelController : Singleton<GGScorePuzzleLevelController>
{
    public const string EventLevelID = "Level_Event_ScorePuzzle_1";
    public const string GeneratorPrefabID = "ScorePuzzle_Generator";
    public const string BackgroundPrefabID = "GreekStadiumBackground";
    static public int LifeCostPerPlay = 1;
    /// <summary>
    /// An unassigned enum field holds 0, which is Playing, so the controller starts in Playing even
    /// before Init.
    /// </summary>
    PuzzleStateID PuzzleState;
    /// <summary>
    /// Stays false until the first Playing frame computes it. While it is false, AnyMovesPossible
    /// reports moves, so the no-moves banner cannot show mid-animation.
    /// </summary>
    bool isBoardSettled = false;
    /// <summary>
    /// Null until Init runs. Update_ItemCounts and the play-area checks enumerate it, so Init must
    /// precede the first Playing frame.
    /// </summary>
    List<Cell> playAreaCells;
    DrawnObject Generator;

    //Updated when settled.
    Dictionary<MatchObjectDefinition, int> itemCounts_mainBoard = new Dictionary<MatchObjectDefinition, int>();
    //Updated when settled.
    Dictionary<MatchObjectDefinition, int> itemCounts_queue = new Dictionary<MatchObjectDefinition, int>();

    public bool FinishedTheLevel { get { return PuzzleState == PuzzleStateID.GameOver; } }


    /// <summary>
    /// Collects every non-sticky cell that is empty or holds something other than the generator.
    /// The generator's own cell is thereby excluded, so clearing the play area never destroys the
    /// generator.
    /// </summary>
    public void Init()
    {
        int numValidPlayCells = 0;
        playAreaCells = new List<Cell>();

        CacheGenerator();

        foreach (Cell cell in Board.Instance.AllCells)
        {
            if (cell.IsSticky) continue;

            if (!cell.Occupied || (cell.Occupied && cell.Occupant.Definition.PrefabName != GeneratorPrefabID))
            {
                numValidPlayCells++;
                playAreaCells.Add(cell);
            }
        }

        CreateBackground();

        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_StartPuzzleLevel);

        PuzzleState = PuzzleStateID.Playing;
        // The funnel event is named after the current competition definition's event and marks the
        // level start as a success.
        GGAnalyticsHelper.SendEventFunnelEvent(GGEventManager.Instance.GetCompetitionDefinition().GetEventName(), "success");
    }

    private void CacheGenerator()
    {
        // Without the magic button, Generator stays null and CreateBackground then does nothing.
        if (!PuzzleEventMagicButton.Exists)
        {
            GuiManager.ErrorMessage("Could not find a Generator Button in this Puzzle Event Level.");
            return;
        }

        Generator = PuzzleEventMagicButton.Instance.m_drawnObject;
    }

    void CreateBackground()
    {
        if (Generator == null) return;

        Globals.CreateFromPrefabAt(BackgroundPrefabID, Generator.gameObject.transform.position);
    }

    /// <summary>
    /// Only play-area cells are cleared. Sticky cells keep their items, and each removed item gets
    /// an impact effect half a unit in front of it.
    /// </summary>
    public void DestroyItemsInPlayArea()
    {
        foreach (Cell cell in playAreaCells)
        {
            if (cell.Occupant != null)
            {
                Globals.CreateFromPrefabAt("ParticleRoot_EarthImpact", new Vector3(cell.Occupant.transform.position.x, cell.Occupant.transform.position.y, cell.Occupant.GetProperZDepth()-0.5f));
                cell.Occupant.DestroyDrawnObject();
            }
        }
    }

    public bool IsPlayAreaFree()
    {
        // An empty play area list also gives true.
        return playAreaCells.All(cell => cell.Occupied == false);
    }

    /// <summary>
    /// Also true when the board has no sticky cells at all.
    /// </summary>
    public bool IsStickyAreaFull()
    {
        foreach (Cell cell in Board.Instance.AllCells)
        {
            if (cell.IsSticky && !cell.Occupied) return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true as soon as 3 empty sticky cells are found. Otherwise it compares the 0 to 2
    /// empty sticky cells against the number of occupied play cells. For example, 2 empty sticky
    /// cells and 1 occupied play cell gives true, but 2 and 3 gives false.
    /// </summary>
    public bool DoesStickyAreaHaveMoreThanEnoughSpace()
    {
        int totalCellsInPlayableArea = 0;
        foreach (Cell cell in Board.Instance.AllCells)
        {
            if (cell.IsSticky && !cell.Occupied)
            {
                totalCellsInPlayableArea += 1;
                if (totalCellsInPlayableArea >= 3) return true;
            }
        }

        int numCellsTakenInPlayArea = 0;
        foreach (Cell cell in playAreaCells)
        {
            if (cell.Occupied) numCellsTakenInPlayArea += 1;
        }
        return totalCellsInPlayableArea >= numCellsTakenInPlayArea;
    }

    /// <summary>
    /// Checks run cheapest first and return on the first true. An unsettled board or a selected
    /// booster counts as a possible move, so a player mid-action is never told there are none.
    /// </summary>
    public bool AnyMovesPossible()
    {
        if (!isBoardSettled) return true;

        if (Singleton<GGBoostersController>.instance.IsAnyBoosterSelected()) return true;

        if (IsPlayAreaFree()) return true; //There's new space avaiable to fill in the queue.
        if (!IsStickyAreaFull()) return true; //Can anything from the queue fit on the main board?

        if (CanMatchPlayQueueItems()) return true;

        if (CanMatch2ItemsFromQueueWithPlayArea()) return true;

        if (CanMatchInPlayArea()) return true; //Matching stuff in the play area can bring in more stuff, open up more space, etc.

        return CanMatchInPlayArea();
    }

    /// <summary>
    /// For each occupied play cell, tries every sticky cell that is empty or holds the same
    /// definition. It asks the occupant which partners it would match if placed there. Two partners
    /// plus the item itself make a match of three.
    /// </summary>
    private bool CanMatchInPlayArea()
    {
        //Check each item in play area, can combo on the main board?
        foreach (Cell cellInPlayArea in this.playAreaCells)
        {
            if (!cellInPlayArea.Occupied) continue;

            foreach (Cell matchCandidateCell in Board.Instance.AllCells)
            {
                if (matchCandidateCell == null || !matchCandidateCell.IsSticky) continue;
                if (matchCandidateCell.Occupied && matchCandidateCell.Occupant.Definition != cellInPlayArea.Occupant.Definition) continue;

                List<DrawnObject> matchPartners = new List<DrawnObject>();
                // The partner list is rebuilt for every candidate cell, so partners from one
                // candidate never count toward another.
                cellInPlayArea.Occupant.CheckForMatchPartnersInCell(new MetaCell(matchCandidateCell), matchPartners);
                if (matchPartners.Count >= 2) return true;
            }
        }
        Globals.LogUnityMessage("NO MATCHES AVAILABLE");
        return false;
    }

    private void Update_ItemCounts()
    {
        // The queue counts cover occupied play cells only, and the main-board counts cover
        // occupied sticky cells only. Both dictionaries are cleared first, so an item that left
        // the board drops out.
        itemCounts_queue.Clear();
        foreach (Cell cellInPlayArea in this.playAreaCells)
        {
            if (!cellInPlayArea.Occupied) continue;

            if (itemCounts_queue.ContainsKey(cellInPlayArea.Occupant.Definition))
            {
                itemCounts_queue[cellInPlayArea.Occupant.Definition]++;
            }
            else
            {
                itemCounts_queue.Add(cellInPlayArea.Occupant.Definition, 1);
            }
        }

        itemCounts_mainBoard.Clear();
        foreach (Cell cell in Singleton<Board>.Instance.AllCells)
        {
            if (!cell.Occupied) continue;
            if (!cell.IsSticky) continue;

            if (itemCounts_mainBoard.ContainsKey(cell.Occupant.Definition))
            {
                itemCounts_mainBoard[cell.Occupant.Definition]++;
            }
            else
            {
                itemCounts_mainBoard.Add(cell.Occupant.Definition, 1);
            }
        }
    }

    private bool CanMatchPlayQueueItems() //Check if we have 3 of the same item in the play queue, if so, matchable!
    {
        // Counting stops at the first definition that reaches 3. Items A, B, A, A return true at
        // the fourth cell.
        Dictionary<MatchObjectDefinition, int> itemCounts_NoDuplicates_InPlayArea = new Dictionary<MatchObjectDefinition, int>();

        foreach (Cell cell in this.playAreaCells)
        {
            if (!cell.Occupied) continue;

            if (itemCounts_NoDuplicates_InPlayArea.ContainsKey(cell.Occupant.Definition))
            {
                itemCounts_NoDuplicates_InPlayArea[cell.Occupant.Definition]++;
                if (itemCounts_NoDuplicates_InPlayArea[cell.Occupant.Definition] == 3)
                {
                    return true;
                }
            }
            else
            {
                itemCounts_NoDuplicates_InPlayArea.Add(cell.Occupant.Definition, 1);
            }
        }
        return false;
    }

    // ex. A-A in queue, A in board => destination for one of the A's, we're matchable!
    private bool CanMatch2ItemsFromQueueWithPlayArea() //area 1 items that appear at least 2x's + already exist on the board as match (area 1, i.e, tiny dragons)
    {
        // Reads the counts cached by Update_ItemCounts, so it reflects the play area as of the
        // last Playing frame.
        foreach (MatchObjectDefinition definition in itemCounts_queue.Keys)
        {
            if (definition.AreaInTiles > 1) continue; //Only a dude's artTiles size of 1x1 can fit in the play area...

            if (itemCounts_queue[definition] >= 2)
            {
                // Only board copies sitting in sticky cells count. A copy there with an empty
                // adjacent living cell leaves room for a three-item match.
                foreach (DrawnObject drawnObject in DrawnObject.DrawnObjectLists[definition])
                {
                    if (!drawnObject.m_metaCell.Anchor.IsSticky) continue;

                    if (drawnObject.m_metaCell.Anchor.HasAnyEmptyAdjacentLivingCells())
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    void Update()
    {
        // When the current level is missing or is not a score-puzzle event level, the controller
        // deactivates its own GameObject. This stops the per-frame checks.
        if (global::Game.Instance.CurrentLevel == null || global::Game.Instance.CurrentLevel.Data == null || !global::Game.Instance.CurrentLevel.Data.IsEventLevel_Type2_ScorePuzzle)
        {
            //If level is reset, this controller is not called correctly, so eventually we cleanup everything when this thing is waiting around doing nothing.
            gameObject.SetActive(false);
            return;
        }

        if (PuzzleState == PuzzleStateID.Playing)
        {
            // Settledness is computed before the counts and the move check so that all three read
            // the same frame's board.
            isBoardSettled = Update_GetBoardSettledState();
            Update_ItemCounts();

            if (!AnyMovesPossible())
            {
                PuzzleState = PuzzleStateID.NoMoves;
                ShowNoMoves();
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PuzzleLevelNoMovesLeft);
            }
        }
        else if (PuzzleState == PuzzleStateID.NoMoves)
        {
            // NoMoves is entered only while isBoardSettled is true, and it is not refreshed in
            // this state. So only a selected booster or a changed board can return the level to
            // Playing.
            if (AnyMovesPossible())
            {
                PuzzleState = PuzzleStateID.Playing;
                HideNoMoves();
            }
        }
        else if (PuzzleState == PuzzleStateID.GameOver)
        {
            //Do nothing. Wait for the user to hit out.
        }
    }

    void ShowNoMoves()
    {
        Singleton<InLevel_UIEventHandler>.Instance.HUD_NoMovesBannerAndButton_Transitioner.Show();

        foreach(var go in Singleton<InLevel_UIEventHandler>.Instance.BoostArrows)
        {
            go.SetActive(true);
        }
    }

    void HideNoMoves()
    {
        Singleton<InLevel_UIEventHandler>.Instance.HUD_NoMovesBannerAndButton_Transitioner.Hide();

        foreach (var go in Singleton<InLevel_UIEventHandler>.Instance.BoostArrows)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// The state is set first so that Update stops rechecking moves. The score is then submitted
    /// before the banner reads the high score. The play count sent with each top item is TimesWon +
    /// TimesLost.
    /// </summary>
    void SetToGameOverState()
    {
        PuzzleState = PuzzleStateID.GameOver;
        HideNoMoves();
        SetScore();
        ShowEndBanner();
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_PuzzleLevelComplete);

        Level currentLevel = global::Game.Instance.CurrentLevel;
        SendScoreAttackEndGameEvent();

        List<MatchObjectDefinition> topItemsOnBoard = GetTopItemsOnBoard();
        foreach (MatchObjectDefinition itemDef in topItemsOnBoard)
        {
            Debug.LogFormat("item id: {0}, item level: {1} ", itemDef.Name, itemDef.ItemLevel);
            GGAnalyticsHelper.SendScoreAttackObjects(EventLevelID, currentLevel.Data.TimesWon + currentLevel.Data.TimesLost, itemDef);
        }
    }

    public void SendScoreAttackEndGameEvent()
    {
        Level currentLevel = global::Game.Instance.CurrentLevel;
        GGAnalyticsHelper.SendScoreAttackEndgameEvent(EventLevelID, currentLevel.Data.TimesWon + currentLevel.Data.TimesLost, currentLevel.Points, (int)currentLevel.SessionDuration.Time, Singleton<GGBoostersController>.Instance.GetShovelsUsed(), Singleton<GGBoostersController>.Instance.GetBombsUsed(), Singleton<GGBoostersController>.Instance.GetSwappersUsed());
    }

    /// <summary>
    /// Groups occupied cells across the whole board, sticky and not, by chain name, and skips items
    /// without one. Each group is sorted by ItemLevel, highest first, and up to 3 are taken. Levels
    /// 2, 5, 5, 1 in one chain give 5, 5, 2, with duplicates kept.
    /// </summary>
    List<MatchObjectDefinition> GetTopItemsOnBoard()
    {
        //Key is the ChainDefinitionName
        Dictionary<string, List<MatchObjectDefinition>> matchDefHighestLevelToCheck = new Dictionary<string, List<MatchObjectDefinition>>();

        List<MatchObjectDefinition> result = new List<MatchObjectDefinition>();
        foreach (Cell cell in Board.Instance.AllCells)
        {
            if (!cell.Occupied) continue;

            MatchObjectDefinition matchDef = cell.Occupant.Definition;
            if (string.IsNullOrEmpty(matchDef.ChainName)) continue;

            if (!matchDefHighestLevelToCheck.ContainsKey(matchDef.ChainName)) matchDefHighestLevelToCheck.Add(matchDef.ChainName, new List<MatchObjectDefinition>());
            matchDefHighestLevelToCheck[matchDef.ChainName].Add(matchDef);
        }

        foreach (KeyValuePair<string, List<MatchObjectDefinition>> kvp in matchDefHighestLevelToCheck)
        {
            string key = kvp.Key;
            List<MatchObjectDefinition> listToSort = kvp.Value;

            listToSort.Sort((a, b) => b.ItemLevel - a.ItemLevel);

            for (var i = 0; i < Mathf.Min(3, listToSort.Count); i++)
            {
                result.Add(listToSort[i]);
            }
        }

        return result;
    }

    bool Update_GetBoardSettledState()
    {
        // The board is unsettled while the main action input is held down, and also while any
        // non-icon object is dying, matching, swooping or reserved for a match.
        if (InputManager.MainActionDown) return false;

        foreach (List<DrawnObject> list in DrawnObject.DrawnObjectLists.Values)
        {
            foreach (DrawnObject drawnObject in list)
            {
                if (drawnObject.IsIcon) continue;
                if (drawnObject.IsDying()) return false;

                if (
                    drawnObject.State == MatchStateID.Matching ||
                    drawnObject.State == MatchStateID.SwoopingToCell ||
                    drawnObject.State == MatchStateID.PostSwoopStillSelected ||
                    drawnObject.State == MatchStateID.ReservedForMatch ||
                    drawnObject.State == MatchStateID.ReservedForMatchRecheck) return false;
            }
        }
        return true;
    }

    //-------------------------------------------
    //Event handling.
    //-------------------------------------------
    public void Event_NoMoves_FinishButtonPressed()
    {
        SetToGameOverState();
    }

    public bool InPlayingState()
    {
        return PuzzleState == PuzzleStateID.Playing;
    }

    void ShowEndBanner()
    {
        Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner.SetActive(true);
        Singleton<InLevel_UIEventHandler>.Instance.ScorePuzzleOverBanner.SetActive(true);

        //Show UI
        Singleton<InLevel_UIEventHandler>.Instance.Win_AllScoreContainer.GetComponent<Component_NGUI_UITransition>().Show();
        // Labels show the stored high score and this run's points. The new-high-score stamp is
        // made invisible by setting its alpha to 0.
        Singleton<InLevel_UIEventHandler>.Instance.Win_Label_HighScore.text = global::Game.Instance.CurrentLevel.Data.HighScore.ToString();
        Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore.text = global::Game.Instance.CurrentLevel.Points.ToString();
        Singleton<InLevel_UIEventHandler>.Instance.Win_NewHighScoreStamp.alpha = 0f;

        Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore_Points_Icon.SetActive(false);
        Singleton<InLevel_UIEventHandler>.Instance.Win_Label_HighScore_Points_Icon.SetActive(false);

        MusicManager.AudioPlayer.FadeOut(1f, 0f, false);
    }

    void SetScore()
    {
        int score = global::Game.Instance.CurrentLevel.Points;

        // The leaderboard key and live event id both come from the current competition's event
        // data, and the current level's points are submitted with them.
        string gameSparksId = GGEventManager.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key;
        string liveEventId = GGEventManager.Instance.GetCompetitionDefinition().GetEventData().live_event_id;
        GGLeaderboardController.Instance.SetScore(gameSparksId, liveEventId, global::Game.Instance.CurrentLevel.Points, false);
    }

    /// <summary>
    /// Stats are locked in as complete and saved before the level state changes. The success flag
    /// is set before Resetting, so the reset is treated as a success.
    /// </summary>
    public void CompleteLevel()
    {
        global::Game.Instance.CurrentLevel.PuzzleChallengeLevelComplete_LockInLevelStats(true);
        GGSaveLoad.SaveLevelStats(global::Game.Instance.CurrentLevel.Data.GetSaveDataObject(), global::Game.Instance.CurrentLevel.ID);

        global::Game.Instance.CurrentLevel.SetSpecialState(SpecialStateID.ResetIsASuccess);
        global::Game.Instance.CurrentLevel.SetState(LevelStateID.Resetting);
    }

    /// <summary>
    /// Stats are locked in as not complete and saved, then the end-game analytics are sent. Only
    /// after that does ending with RESTART start the level's closing.
    /// </summary>
    public void SaveStatsBeforeAbort()
    {
        global::Game.Instance.CurrentLevel.PuzzleChallengeLevelComplete_LockInLevelStats(false);
        GGSaveLoad.SaveLevelStats(global::Game.Instance.CurrentLevel.Data.GetSaveDataObject(), global::Game.Instance.CurrentLevel.ID);

        SendScoreAttackEndGameEvent();

        LevelUtils.EndLevel(global::Game.Instance.CurrentLevel, EnumLevelEndStatus.RESTART); //Just end it directly here since it's mid level, that'll trigger all the needed events to close the level when exiting.
    }

    //--------------------------------------------------------------
    private enum PuzzleStateID
    {
        Playing,
        NoMoves,
        GameOver,
    }
}
}
