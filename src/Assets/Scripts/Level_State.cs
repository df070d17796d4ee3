/*
 * Runs one loaded level's lifecycle as a set of nested state machines that a per-frame Update call
 * drives. Load reads the level XML and builds a Level. Its constructor pulls any save file into
 * the static SaveData_Level.CurrentLoadedData, builds and if needed migrates the map, hands the
 * map to the Board, restores points, timers and goals from the save, then disposes the loaded
 * save. SetState moves the top-level state between Playing, Complete, Defeat and Resetting, and
 * Update dispatches each frame to a handler that steps that state's substate, with one shared
 * m_stateDelay timer pacing the win ceremony, the defeat sequence and the reset pause. The win
 * path heals dead cells, transforms decayed objects, spawns life, unsummons monsters, tallies
 * stars and score, then waits for a tap and the bring-home menu before saving stats and returning
 * to the world map. The remaining static and instance helpers name, load, version-check and build
 * save data.
 */
using UnityEngine;

public class Level
{
	//-----------------------------
	// Begin Win State
	//------------------------------
	const float k_win_preTimeTallyDelay = 0.25f;
	const float k_win_qualityStampDelay = 0.15f;
	const float k_win_unsummonDelay = 1f;
	const float k_win_newRecordStampDelay = 0.2f;
	const float k_win_pointsPreSpeedBonusDelay = 0.2f;
	const float k_win_preScoreUIShowDelay = 0.25f;
	const float k_win_preScoreTallyDelay = 0.15f;
	const float k_win_pauseBetweenHeals = 0.2f;
	const float k_win_displayLevelBannerFor = 1.5f;
	const float k_win_pauseBeforeHealDeadLand = 2f;
	const float k_win_pauseBeforeLevelCompleteBanner = 2.5f;
	const float k_win_delayBeforeEachStar = 0.6f;
	//-----------------------------
	// End Win State
	//-----------------------------
	const float k_resetDelayAfterUnsummon = 2f;
	//-----------------------------
	// Begin LOSE State
	//-----------------------------
	const float k_defeat_pauseBeforeDefeatBanner = 6f;
	const float k_defeat_pauseBeforeCameraFade = 5f;
	const float k_defeat_cameraFade = 5f;
	//-----------------------------
	// End LOSE State
	//-----------------------------
	const int k_winSpawn_minEmptyTilesToLeave = 5;
	/// <summary>
	/// The score tick-up plays its tick sound once per this many frames; see soundSkipper.
	/// </summary>
	const int k_soundSkipFrameCount = 20;

	/// <summary>
	/// Top-level state plus one substate per branch; Update only reads the substate that belongs to
	/// the current m_state.
	/// </summary>
	private LevelStateID m_state;
	private LevelCompleteStateID m_completedState;
	private LevelDefeatedStateID m_defeatedState;
	private StarTallyStateID m_starTallyState;
	private TimeTallySateID m_timeTallyState;
	private PointsTallyStateID m_pointsTallyState;
	public ResettingStateID m_resettingState;
	public SpecialStateID m_specialStateID;

	/// <summary>
	/// Passed to InstantHeal for every dead cell healed during the win sequence.
	/// </summary>
	public static float s_winDeadTileRestorePointsMult = 0f;
	public static bool UnlockedAnyCamps;
	/// <summary>
	/// Static, so it spans levels; UniversalUpdates advances it every frame once something has
	/// assigned it and skips it while it is null.
	/// </summary>
	public static Timer TimeUntilCanReplayDiscoverySound;

	public string ID;
	private string m_filePath;			// just used in development.. so that we can track leaks
	public LevelData Data;
	/// <summary>
	/// The speed bonus multiplier is taken from this range; its Max applies at or under the epic
	/// time target.
	/// </summary>
	public static RangeF s_speedBonusPointsMutliplierRange;
	public int Points = 0;
	/// <summary>
	/// One timer shared by every timed substate of win, defeat and reset; handlers either replace
	/// it with a new Timer or call Set or Reset on it, so only one pending delay exists at a time.
	/// </summary>
	private Timer m_stateDelay = new Timer();
	/// <summary>
	/// Accumulates only while the level simulates; InitWithSaveFileData replaces it with the saved
	/// timer, and the win flow compares it with Data.BestTime.
	/// </summary>
	private Timer m_playerTime = new Timer(0f);
	private Timer m_sessionDuration = new Timer(0f);
	public Timer PlayerTime{get{return m_playerTime;}}
	public Timer SessionDuration{get{return m_sessionDuration;}}
	public Timer WinPlayerTime{get{return m_winPlayerTime;}}
	private Timer m_winPlayerTime;				// NOTE: This gets its own var here because we round (shave off) the user's time when displaying it on the PlayerTime UI on the Win Screen.  Never in game so this is okay.
	/// <summary>
	/// Drives the 0.5-second tick-up animations on the win screen; its PercentElapsed scales each
	/// displayed value from 0 to its final value.
	/// </summary>
	private Timer m_uiTickUpTime = new Timer(0.5f);
	/// <summary>
	/// Speed bonus state read by the time and points tallies; the multiplier stays 1 unless
	/// CalculateSpeedMultiplierBonusAndStamp changes it.
	/// </summary>
	private bool m_hasSpeedBonus;
	private float m_speedBonusMultiplier = 1f;
	private WinStampTierID m_speedStamp;
	private WinStampTierID m_scoreStamp;
	/// <summary>
	/// Work queues for the win sequence; each timed step takes the first element once its delay has
	/// elapsed.
	/// </summary>
	private System.Collections.Generic.List<Cell> m_deadCells;
	private System.Collections.Generic.List<DrawnObject> m_decayedObjects;
	private System.Collections.Generic.List<Monster> m_monstersToUnSummon;
	private LootTable m_winSpawnTable;
	/// <summary>
	/// Empty cell count at which win spawning stops; int.MaxValue means nothing is spawned.
	/// </summary>
	private int m_winSpawnLifeOnEmptyTilesUntilThisManyRemain;
	/// <summary>
	/// Set by StartMusic so that the track starts at most once per level.
	/// </summary>
	private bool m_startedMusic;
	/// <summary>
	/// Starts at 20, so the very first score tick-up frame already plays the tick sound.
	/// </summary>
	private int soundSkipper = 20;
	/// <summary>
	/// Any entry here pauses simulation through ShouldSimulateLevel.
	/// </summary>
	public System.Collections.Generic.List<Component_NGUI_IsModal> ActivePausers = new System.Collections.Generic.List<Component_NGUI_IsModal>();

	public LevelStateID State{get{return m_state;}}
	public LevelCompleteStateID CompletedState{get{return m_completedState;}}
	public LevelDefeatedStateID DefeatedState{get{return m_defeatedState;}}

	public bool LoadComplete = false;
	/// <summary>
	/// A level can be re-entered from its save only while neither flag is set; a save with
	/// LevelComplete true makes LoadComplete_StartPlaying jump straight to the ReturnToWorldMap
	/// substate.
	/// </summary>
	public bool ReloadIntoLevelAllowed{get{return !RewardsSavedToFile && !LevelComplete;}}
	public bool RewardsSavedToFile = false;
	public bool LevelComplete = false;
	public UberDictionary<FogGroupID, Goal> FogGoals{get{return Data.FogGoals;}}


	/// <summary>
	/// Builds a Level from the resource "Levels/&lt;levelName&gt;"; for the home level with
	/// RETENTION_CHESTS_ENABLED it also merges the plinth-only layer. Any exception while reading
	/// or building is reported through GuiManager.ErrorMessage instead of being thrown.
	/// </summary>
	public static Level Load(string levelName)
	{
		string ID = levelName;

		Game.Instance.DeleteCurrentLevel = false;
		bool isPremiumLandAvailable = IsHomeLevel(levelName) && (( true || BrataRen.MergeDragons.MergeDragonsAppConfig.PREMIUM_LAND_ENABLED || DoesSaveFileHasPremiumLand(ID)));
		string resourceName = GetLevelResourceName(levelName);
		Level level = null;
		try {
			var levelXml = new LoadedXmlData(resourceName);
			level = new Level(levelXml, resourceName, ID);
			if (IsHomeLevel(levelName) && BrataRen.MergeDragons.MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED) {
				string plinthOnlyPath = "Levels/Level_Home_PlinthOnly";
				LoadedXmlData plinthOnlyXml = new LoadedXmlData(plinthOnlyPath);
				level.AdditivelyLoadLand(plinthOnlyXml);
				// Runs after the additive layer is added, so the directional links also cover that
				// layer's cells.
				Singleton<Board>.Instance.SetAllCellDirectionalLinks();
			}

		} catch (System.Exception ex) {
			GuiManager.ErrorMessage(ex, "Error trying to load xml Level file: \n" + resourceName);
		}

		BrataRen.MergeDragons.LevelUtils.StartLevel(level);
		return level;
	}

	/// <summary>
	/// Exact, case-sensitive match on the ID; IsHomeLevel(string) applies the same test to a level
	/// name before any instance exists.
	/// </summary>
	public bool IsHomeLevel() {
		return ID.Equals("Level_Home");
	}

	private static bool IsHomeLevel(string name) {
		return name.Equals("Level_Home");
	}

	/// <summary>
	/// For example "Level_Home" becomes "Levels/Level_Home".
	/// </summary>
	private static string GetLevelResourceName(string levelName) {
		return "Levels/" + levelName;
	}

	public static bool Exists(string levelID)
	{
		// Checks the level data table only; a save file is not needed.
		return LevelDataManager.LevelData.ContainsKey(levelID);
	}

	/// <summary>
	/// Order matters here. The save must be in SaveData_Level.CurrentLoadedData before migration
	/// and board load. InitWithSaveFileData reads it after the board exists. DisposeLoadedData runs
	/// only after the goals have been set from it.
	/// </summary>
	public Level(LoadedXmlData xmlData, string path, string id)
	{
		// Registered as the current level first, so that calls made while the board loads see this
		// instance as current.
		Game.Instance.CurrentLevel = this;

		ID = id;
		Data = LevelDataManager.LevelData[ID];

		LoadSaveFileIntoMemoryIfExists();

		System.Collections.Generic.List<string> premiumLandLayerPath = null;
		// For the home level, a nonzero PREMIUM_LAND_2_STATE adds the "Level_Home - Add PL2"
		// resource as an extra layer path for MapData.
		if (id == "Level_Home")
		{
			int plState = BrataRen.MergeDragons.MergeDragonsAppConfig.PREMIUM_LAND_2_STATE;
			if (plState != 0)
				premiumLandLayerPath = new System.Collections.Generic.List<string>() { GetLevelResourceName("Level_Home - Add PL2") };
		}

		var mapData = new MapData(xmlData, premiumLandLayerPath);
		// Migration edits the loaded save data, so it must finish before LoadNewBoard and
		// InitWithSaveFileData consume that data.
		if (NeedsMigrationForPremiumLand(id))
			MigrateCampForPremiumLand(mapData);
		m_filePath = path;
		Singleton<Board>.Instance.LoadNewBoard(this, mapData);
		InitWithSaveFileData();
		GoalManager.SetLevelGoalsTextAndState(Data.ActiveStarGoals, id);
		SaveData_Level.DisposeLoadedData();
		// Runs only after the board exists, because it drops an object onto a meta cell.
		BringHomeItems_CheckForAndDrop();
		AudioBundle.ResetSequentialPlayIndicesForAllBundles();
		// Set only at the end, so LoadComplete stays false if any earlier step throws.
		LoadComplete = true;

		if (Data.IsAHomeArea)
			UnlockedAnyCamps = true;
	}

	/// <summary>
	/// True only for the home level with a loaded save whose first fog row is 25 wide; saves with
	/// any other width are left as they are.
	/// </summary>
	private bool NeedsMigrationForPremiumLand(string levelId) {
		var isHomeLevel = levelId.Equals("Level_Home");
		var hadSaveData = SaveData_Level.CurrentLoadedData != null;
		// hadSaveData is tested first, so a missing save is never dereferenced.
		var correctPlotSize = hadSaveData && SaveData_Level.CurrentLoadedData.m_boardData.m_fogMapData.m_fogGroupIDMap[0].Length == 25;

		return hadSaveData && isHomeLevel && correctPlotSize;
	}

	/// <summary>
	/// Widens every saved fog row to the new map width by placing `offset` new columns, taken from
	/// the map's own fog layer, in front of the old row, then shifts saved cells and drawn objects
	/// by the same number of columns. Example: new width 30 and old width 25 give offset 5, so old
	/// column 0 lands in column 5 and each saved cell's m_yIndex grows by 5.
	/// </summary>
	private void MigrateCampForPremiumLand(MapData mapData) {
		var saveBoardData = SaveData_Level.CurrentLoadedData.m_boardData;
		var fogMapData = saveBoardData.m_fogMapData;
		var newWidth = mapData.Ground[0].Length;

		var oldWidth = saveBoardData.m_fogMapData.m_fogGroupIDMap[0].Length;
		var offset = newWidth - oldWidth;
		// Loops over the saved rows, so mapData.Fog must have at least as many rows as the save.
		for(var rowIdx = 0; rowIdx < fogMapData.m_fogGroupIDMap.Length; rowIdx++) {			
			var oldRow = fogMapData.m_fogGroupIDMap[rowIdx];
			var newRow = new FogGroupID[newWidth];
			// new part
			for (var colIdx = 0; colIdx < offset; colIdx++) {
				var fogTile = mapData.Fog[rowIdx][colIdx];
				// A null fog tile in the map becomes FogGroupID.NONE in the widened row.
				newRow[colIdx] = fogTile != null ? fogTile.FogGroup : FogGroupID.NONE;
			}
			// old part
			System.Array.Copy(oldRow, 0, newRow, offset, oldWidth);

			fogMapData.m_fogGroupIDMap[rowIdx] = newRow;
		}

		var cellsData = saveBoardData.m_cellsData;
		// The column index of a saved cell is held in m_yIndex, so only that index is shifted.
		foreach (var data in cellsData)
			data.m_yIndex += offset;

		var drawnObjectsData = SaveData_Level.CurrentLoadedData.m_drawnObjectsData;
		// The grid is set up first, so that MapGridToWorld converts with the new map's layout.
		Singleton<Board>.Instance.SetUpGridCoordinateSystem();
		var tile0Pos = Board.MapGridToWorld(0, 0);
		var tile1OffsetPos = Board.MapGridToWorld(0, offset);
		// World-space distance of `offset` columns; adding it to every saved drawn object keeps
		// each object over its shifted cell.
		var posDelta = (Vector3) (tile1OffsetPos - tile0Pos);
		foreach (var data in drawnObjectsData)
			data.m_position += posDelta;

		Debug.Log("Migrated old camp data for premium land");
	}

	/// <summary>
	/// Loads the home level's save again and reports whether its first fog row is 35 wide; non-home
	/// levels and missing saves give false.
	/// </summary>
	private static bool DoesSaveFileHasPremiumLand(string levelID) {
		if (!IsHomeLevel(levelID))
			return false;

		SaveData_Level saveLevel = LoadSaveFileWithID(levelID);
		if (saveLevel == null)
			return false;

		var fogMapData = saveLevel.m_boardData.m_fogMapData;

		return fogMapData.m_fogGroupIDMap[0].Length == 35;
	}

	/// <summary>
	/// Adds only the Ground and Entities layers of the given map on top of the existing board; no
	/// save data is read.
	/// </summary>
	public void AdditivelyLoadLand(LoadedXmlData xmlData)
	{
		var mapData = new MapData(xmlData, null);
		Singleton<Board>.Instance.AdditivelyAddBoardLayerFromData(MapTileLayerID.Ground, mapData);
		Singleton<Board>.Instance.AdditivelyAddBoardLayerFromData(MapTileLayerID.Entities, mapData);
	}

	public void SetSpecialState(SpecialStateID newSpecialState)
	{
		m_specialStateID = newSpecialState;
	}

	/// <summary>
	/// Ignores a repeat of the current state and any move to Complete that does not come from
	/// Playing, so a win is processed once and never after a defeat or reset. Entering Complete,
	/// Defeat or Resetting also primes that branch's substate and sends tracking; any other state
	/// is just stored.
	/// </summary>
	public void SetState(LevelStateID newState)
	{
		if(m_state == newState){
			return;
		}

		if (newState == LevelStateID.Complete && m_state != LevelStateID.Playing)
			return;

		m_state = newState;
		if(m_state == LevelStateID.Complete){
			LevelComplete = true;				// triggers level to save complete=true.

			BrataRen.MergeDragons.AdjustEvents.OnLevelComplete(ID);
			Singleton<GGChallengeLevelController>.Instance.Deactivate();

			Singleton<InLevel_UIEventHandler>.Instance.HideNonLevelWinUI();
			Singleton<InLevel_UIEventHandler>.Instance.ToWinGoalStar_GlowRays.SetActive(true);
			MusicManager.AudioPlayer.FadeOut(5f);			// fade out the music.
			// Collects the decayable objects now, so the test below can skip healing and
			// transforming when there is nothing to do.
			SetValidDecayedObjects();
			// Play time is reported in whole minutes; 150 seconds becomes 2.
			Track.LevelWin_Time(Data, (int)(m_playerTime.Time/60f));
			if(!Data.EverCompleted){			// YES, These 2 lines do have to be here because of the fact that the traffic through LockIn() now has the possibility of level failure.
				Track.LevelWin_FirstTime(Data);
			}
			// With no dead cells and no decayed objects, the flow goes straight to unsummoning.
			// Otherwise the list is dropped here and rebuilt by Update_Complete_HealDeadLand once
			// the heal queue is empty.
			if(Singleton<Board>.Instance.DeadCells.Count == 0 && (m_decayedObjects == null || m_decayedObjects.Count == 0))	{
				SetToUnsummonDelayState();
			}
			else
			{
				ClearValidDecayedObjects();
				m_completedState = LevelCompleteStateID.PauseBeforeHealDeadLand;
				m_stateDelay = new Timer(k_win_pauseBeforeHealDeadLand);
			}
		}
		else if(m_state == LevelStateID.Defeat){
			m_defeatedState = LevelDefeatedStateID.SummonOnslaught;
			m_stateDelay = new Timer();		//Reset this, set to sentinal
			Track.LevelLose(Data, (int)(m_playerTime.Time/60f));
		}
		else if(m_state == LevelStateID.Resetting){
			m_resettingState = ResettingStateID.StartReset;
			Track.LevelReset(Data, (int)(m_playerTime.Time/60f));
		}
	}

	/// <summary>
	/// Returns false, which stops play time and pauses the challenge timer, in any of these cases:
	/// the win flow has reached the bring-home menu or the world-map return, a score puzzle event
	/// is not in its playing state, an ad is playing, a modal pauser is registered, a challenge
	/// shop or shop tutorial is active, or a tome tip is showing. In every other case it returns
	/// true.
	/// </summary>
	public bool ShouldSimulateLevel()	// cf. Game.Update()'s bit shift for those states
	{
		if(m_state == LevelStateID.Complete)
		{
			if(m_completedState == LevelCompleteStateID.BringHomeMenu || m_completedState == LevelCompleteStateID.ReturnToWorldMap)
				return false;
		}

		if(Game.InAnEventArea_Type2_ScorePuzzle && !Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGScorePuzzleLevelController>.Instance.InPlayingState())
			return false;

		if(AdManager.AdIsPlaying)
			return false;

		if(ActivePausers.Count > 0)
			return false;

		if(BrataRen.MergeDragons.MergeDragonsAppConfig.CHALLENGE_LEVELS_ENABLED && (Singleton<GGChallengeLevelController>.Instance.ShopTutorialState != GGChallengeLevelController.TutorialState.Disabled || Singleton<InLevel_UIEventHandler>.Instance.IsAnyShopShowing))
			return false;

		// Stop simulation if we are showing tip
		if(Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent != null && Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent.IsShowing)
			return false;

		return true;
	}

	// Entry point after level has loaded data from file.  Still a good idea to call ChangeLevelState() I think, so keep it encapsulated here, and call this from LevelLoader.
	public void LoadComplete_StartPlaying()
	{
		// Two checks follow the state assignment. A save that is already complete or rewarded
		// jumps to the ReturnToWorldMap substate. A board with no living cells goes straight to
		// Defeat through SetState.
		m_state = LevelStateID.Playing;		// NOTE: Not using SetState() here method here.  Cannot!  Every peon/etc must init first, since this drops board to ready state and creates Cells.  So just drop it straight here.

		if(Data.WindLootData != null)
			Data.WindLootData.InitForNewLevel();

		if(!ReloadIntoLevelAllowed){
			JustLoaded_ButRewardsComplete_ExitToWorld();		// cannot use SetState() here.  (SetState does not reinvoke the thing getting set)
		}
		else if(Singleton<Board>.Instance.LivingCells.Count == 0)	// do they have a loss condition already waiting?
			SetState(LevelStateID.Defeat);

		Currencies.UpdateShopPips();
		Currencies.UpdateShopBanners();
		GoalManager.LevelLoadedAndGoalsTurnedOn();
		Singleton<InLevel_UIEventHandler>.Instance.ScrollLockButton.Init_LevelLoaded();
	}

	/// <summary>
	/// Returns true only when a level-specific tome tip was actually shown, and music then waits
	/// for TomeTipFinishedShowing. Challenge-difficulty tips go through ShowGameTip and leave the
	/// result false, so music starts at once.
	/// </summary>
	public bool ShowLevelStartTipAndStartMusic()
	{
		var showTipToStartLevel = false;
		if(Data.LevelStartTipID != string.Empty)
			showTipToStartLevel = TomeTip.ShowDialog(Data.LevelStartTipID);
		else if(Data.IsChallenge) {
			// Show correct tip based on challenge level difficulty
			if(Data.GetChallengeV2Data().Difficulty == ChallengeLevelDifficultyID.Level1)
				TomeTip.ShowGameTip(GameTipTypeID.Tip_Challenge_Stage1);
			else if(Data.GetChallengeV2Data().Difficulty == ChallengeLevelDifficultyID.Level2)
				TomeTip.ShowGameTip(GameTipTypeID.Tip_Challenge_Stage2);
			else if(Data.GetChallengeV2Data().Difficulty == ChallengeLevelDifficultyID.Level3)
				TomeTip.ShowGameTip(GameTipTypeID.Tip_Challenge_Stage3);
		}

		if(!showTipToStartLevel)
			StartMusic();
		// If we're showing a tip this is taken care of by TomeTipFinishedShowing callback
		return showTipToStartLevel;
	}

	// Handle the music starting after the tip has been shown
	public void TomeTipFinishedShowing() {
		// Because of the m_startedMusic guard, a call here after music already started does
		// nothing.
		StartMusic();
	}

	/// <summary>
	/// The guard makes the track start once even if both the direct call and the tip callback
	/// arrive.
	/// </summary>
	private void StartMusic() {
		if (m_startedMusic)
			return;

		m_startedMusic = true;
		Singleton<MusicManager>.Instance.StartTrack();
	}

	/// <summary>
	/// Called every frame while in a level. It dispatches on m_state, then always runs
	/// UniversalUpdates, including after the error cases.
	/// </summary>
	public void Update()
	{
		if(m_state == LevelStateID.Playing){
			Update_Playing();
		}
		else if(m_state == LevelStateID.Complete){
			Update_Complete();
		}
		else if(m_state == LevelStateID.Defeat){
			Update_Defeat();
		}
		else if(m_state == LevelStateID.Resetting){
			Update_Resetting();
		}
		else if(m_state == LevelStateID.NONE){
			GuiManager.ErrorMessage("Somehow we have GameState == InLevel, but LevelState == NONE");
		}
		else
			GuiManager.ErrorMessage("Unhandled LevelState in Game.cs: " + m_state);

		UniversalUpdates();
	}

	// called from Level::Update() or from the other special state that needs a update() but are disparate...
	public void UniversalUpdates()
	{
		// Null until some other code assigns the timer; until then nothing ticks.
		if(TimeUntilCanReplayDiscoverySound != null)
			TimeUntilCanReplayDiscoverySound.Update(Time.deltaTime);
	}

	/// <summary>
	/// Play time, session time and wind loot advance only on frames where ShouldSimulateLevel is
	/// true; the challenge controller's pause flag is matched to that result every frame.
	/// </summary>
	private void Update_Playing()
	{
		bool levelShouldSimulate = ShouldSimulateLevel();
		Singleton<GGChallengeLevelController>.Instance.SetPaused(!levelShouldSimulate);
		if(!levelShouldSimulate)
			return;				// additionally, it puts the pausing mechanism in place for when we press the Pause button.

		m_playerTime.AddTime(Time.deltaTime);
		m_sessionDuration.AddTime(Time.deltaTime);

		if(Data.WindLootData != null)
			Data.WindLootData.Update();
	}

	/// <summary>
	/// Adds delta and clamps at zero: 10 points with a delta of -15 leaves 0. Every call notifies
	/// GoalManager, bonus or not.
	/// </summary>
	public void UpdatePointsCount(int delta, bool isBonusPoints)
	{
		Points += delta;

		if(Points < 0)
			Points = 0;
		if(isBonusPoints)
			Singleton<GuiManager>.Instance.SwapToBonusPointSoundAndVFX();

		GoalManager.ScoreUpdated();
	}

	public void UpdatePointsCount(int delta) {
		UpdatePointsCount(delta, false);
	}

	public void LevelComplete_LockInAccomplishedGoals()
	{
		if(Data.GoalsCompleteTotal > Data.MaxStarsAchieved)
			Data.MaxStarsAchieved = Data.GoalsCompleteInCurrentStarSet;
	}

	/// <summary>
	/// Runs once, on ReturnToWorldMap after a win: progress rewards first, then win count, high
	/// score and best time. A BestTime of zero or less counts as unset, so a first win at 200
	/// seconds records 200.
	/// </summary>
	public void LevelComplete_LockInLevelStats()
	{
		LevelComplete_LockInAnyProgressRewards();

		Data.TimesWon++;
		if(Points > Data.HighScore)
			Data.HighScore = Points;
		if(m_playerTime.Time < Data.BestTime || Data.BestTime <= 0f)
			Data.BestTime = m_playerTime.Time;
	}

	/// <summary>
	/// Puzzle challenges count wins and losses here and keep the high score, but do not touch best
	/// time or progress rewards.
	/// </summary>
	public void PuzzleChallengeLevelComplete_LockInLevelStats(bool won)
	{
		if(won)
			Data.TimesWon++;
		else
			Data.TimesLost++;
		if(Points > Data.HighScore)
			Data.HighScore = Points;
	}

	/// <summary>
	/// When exactly one more win was needed, this win earns the reward: its prefab name is
	/// recorded, added to the saved bring-home rewards, the counter restarts at 0 and the collected
	/// count grows. Otherwise only the counter grows.
	/// </summary>
	private void LevelComplete_LockInAnyProgressRewards()
	{
		if(!Data.HasProgressRewards)
			return;

		if(Data.GetWinsNeededForNextReward() == 1){
			Data.RewardPrefabNameEarned = Data.GetProgressRewardPrefabName();
			SaveLoad.AddItemToSavedBringHomeRewards(Data.RewardPrefabNameEarned);
			Data.TimesWonSinceLastReward = 0;
			Data.NumProgressRewardsCollected++;
		}
		else
			Data.TimesWonSinceLastReward++;
	}

	/// <summary>
	/// StartReset runs once. It unsummons every owned monster and ends the level as SUCCESS or
	/// RESTART depending on m_specialStateID. It then waits k_resetDelayAfterUnsummon if monsters
	/// were removed, or goes straight to ResetAndExit, which marks the level for deletion and
	/// requests the world map.
	/// </summary>
	private void Update_Resetting()
	{
		if(m_resettingState == ResettingStateID.StartReset)
		{
			bool killedDragons = Update_Instant_UnSummonAll();
			if(killedDragons == true)
			{
				m_resettingState = ResettingStateID.PauseBeforeExit;
				m_stateDelay = new Timer(k_resetDelayAfterUnsummon);
			}
			else
			{
				m_resettingState = ResettingStateID.ResetAndExit;
			}

			if(m_specialStateID == SpecialStateID.ResetIsASuccess)
				BrataRen.MergeDragons.LevelUtils.EndLevel(this, BrataRen.MergeDragons.EnumLevelEndStatus.SUCCESS);
			else
				BrataRen.MergeDragons.LevelUtils.EndLevel(this, BrataRen.MergeDragons.EnumLevelEndStatus.RESTART);
		}
		else if(m_resettingState == ResettingStateID.PauseBeforeExit)
		{
			// This branch ticks m_stateDelay itself, because Update_Resetting has no shared
			// per-frame tick like Update_Complete and Update_Defeat.
			m_stateDelay.Update(Time.deltaTime);
			if(m_stateDelay.Done)
				m_resettingState = ResettingStateID.ResetAndExit;
		}
		else if(m_resettingState == ResettingStateID.ResetAndExit)
		{
			Game.Instance.DeleteCurrentLevel = true;
			Game.Instance.Request_LoadWorldMap();
		}
		else if(m_resettingState == ResettingStateID.NONE)
		{
			// Recovers by restarting the reset from StartReset on the next frame.
			GuiManager.ErrorMessage("Somehow in the Resetting state without the resetting substate set to anything but NONE.");
			m_resettingState = ResettingStateID.StartReset;
		}
	}

	//-----------------------------
	// Begin Win State
	//------------------------------

	private void Update_Complete()
	{
		// Ticks the shared delay once per frame for all win substates, so the handlers below only
		// test Going.
		m_stateDelay.Update(Time.deltaTime);

		if(m_completedState == LevelCompleteStateID.NONE){
			GuiManager.ErrorMessage("Should not be in Level::Update_Complete() when m_completedState is set to NONE.");
		}
		else if(m_completedState == LevelCompleteStateID.PauseBeforeHealDeadLand){
			Update_Complete_PauseBeforeHealDeadLand();
		}
		else if(m_completedState == LevelCompleteStateID.HealDeadLand){
			Update_Complete_HealDeadLand();
		}
		else if(m_completedState == LevelCompleteStateID.BringDeadThingsToLife){
			Update_Complete_BringDeadThingsToLife();
		}
		else if(m_completedState == LevelCompleteStateID.CreateLifeOnEmptyTiles){
			Update_Complete_CreateLifeOnEmptyTiles();
		}
		else if(m_completedState == LevelCompleteStateID.UnSummon){
			Update_Complete_UnSummon();
		}
		else if(m_completedState == LevelCompleteStateID.LevelWinBanner){
			Update_Complete_LevelWinBanner();
		}
		else if(m_completedState == LevelCompleteStateID.PauseBeforeLevelStatsScreen){
			Update_Complete_PauseAfterLevelCompleteText();
		}
		else if(m_completedState == LevelCompleteStateID.StarTally){
			Update_Complete_StarTally();
		}
		else if(m_completedState == LevelCompleteStateID.TimeTally){
			Update_Complete_Time();
		}
		else if(m_completedState == LevelCompleteStateID.PointsTally){
			Update_Complete_Points();
		}
		else if(m_completedState == LevelCompleteStateID.BringHomeMenu){
			// do nothing;
		}
		else if(m_completedState == LevelCompleteStateID.ReturnToWorldMap){
			// Goals and stats are locked in only here, after the tallies, so the tally screens
			// compare against the previous best time and high score.
			LevelComplete_LockInAccomplishedGoals();
			LevelComplete_LockInLevelStats();
			Data.TimesExitedWithoutEnd = 0;
			// Stats are saved before the level is marked for deletion and the world map is
			// requested.
			BrataRen.MergeDragons.GGSaveLoad.SaveLevelStats(Data.GetSaveDataObject(), ID);
			Game.Instance.DeleteCurrentLevel = true;
			AndroidBackPathItem.LevelJustWonOrLost(Data.LevelID);
			Game.Instance.Request_LoadWorldMap();
		}
		else
			GuiManager.ErrorMessage("Unhandled Level Complete State: " + m_completedState);
	}

	/// <summary>
	/// Once the startle pause ends, this snapshots the dead cells in random order and records their
	/// count in the level stats; the list is left unset when no cells are dead.
	/// </summary>
	private void Update_Complete_PauseBeforeHealDeadLand()		// this is here so the player can see the board and the dragons startle a bit.
	{
		if(m_stateDelay.Going)
			return;

		if(Singleton<Board>.Instance.DeadCells.Count > 0){
			m_deadCells = Globals.RandomizedListCopy(Singleton<Board>.Instance.DeadCells);
			BrataRen.MergeDragons.LevelUtils.Stats.noOfTilesHealedByAutomaticallyAtEnd = Singleton<Board>.Instance.DeadCells.Count;
		}

		m_completedState = LevelCompleteStateID.HealDeadLand;
		m_stateDelay.Set(k_win_pauseBetweenHeals);
	}

	/// <summary>
	/// Heals one cell from the shuffled list each time the pause between heals runs out. When the
	/// list is empty, it moves to BringDeadThingsToLife and collects the decayed objects for that
	/// step.
	/// </summary>
	private void Update_Complete_HealDeadLand()
	{
		if(m_deadCells == null || m_deadCells.Count == 0)
		{
			m_stateDelay.Reset();
			m_completedState = LevelCompleteStateID.BringDeadThingsToLife;
			SetValidDecayedObjects();
		}
		if(m_stateDelay.Going)
			return;
		m_stateDelay.Reset();

		Cell cellToHeal = m_deadCells[0];
		m_deadCells.RemoveAt(0);

		// A null cell or a cell without a DeathComponent is dropped from the queue without
		// healing.
		if (cellToHeal != null && cellToHeal.DeathComponent != null){
			cellToHeal.DeathComponent.InstantHeal(s_winDeadTileRestorePointsMult);
		}
	}

	/// <summary>
	/// Keeps only objects that are in a killable state and whose definition marks them as decay
	/// objects. When no drawn objects exist at all, m_decayedObjects is left as it was rather than
	/// emptied.
	/// </summary>
	private void SetValidDecayedObjects()
	{
		System.Collections.Generic.List<DrawnObject> possibleObjs = DrawnObject.GetAllDrawnObjects();
		if(possibleObjs.Count == 0)
			return;
		m_decayedObjects = new System.Collections.Generic.List<DrawnObject>();
		foreach(DrawnObject obj in possibleObjs)
			if(obj.IsInAKillableState() && obj.Definition.IsDecayObject)
				m_decayedObjects.Add(obj);
	}

	private void ClearValidDecayedObjects()
	{
		if(m_decayedObjects != null)
			m_decayedObjects.Clear();
		m_decayedObjects = null;
	}

	/// <summary>
	/// Shared entry into UnSummon, used when the level is won with nothing to heal and when life
	/// spawning ends; it waits k_win_unsummonDelay first.
	/// </summary>
	private void SetToUnsummonDelayState()		// called when we don't have any dead tiles
	{
		m_stateDelay.Set(k_win_unsummonDelay);
		SetUnSummonMonsterList();
		m_completedState = LevelCompleteStateID.UnSummon;
	}

	/// <summary>
	/// Transforms one queued decayed object per delay into whatever its
	/// TransformOnLevelWinLootTable drops, looked up by prefab name in
	/// MatchObjectDefinition.Definitions. Objects that are gone, no longer killable or currently
	/// selected are skipped. An empty queue moves on to spawning life.
	/// </summary>
	private void Update_Complete_BringDeadThingsToLife()
	{
		if(m_decayedObjects == null || m_decayedObjects.Count == 0)
		{
			SetToSpawnLifeOnEmptyTilesState();
			return;
		}

		if(m_stateDelay.Going)
			return;
		m_stateDelay.Reset();

		DrawnObject obj = m_decayedObjects[0];
		m_decayedObjects.RemoveAt(0);
		if(obj != null && obj.gameObject != null && obj.IsInAKillableState() && !obj.Selected)
		{
			string transformDefName = obj.Definition.TransformOnLevelWinLootTable.DropPrefab().name;
			obj.DestroyAndReplaceWith(MatchObjectDefinition.Definitions[transformDefName], false);
		}
	}

	/// <summary>
	/// Picks a random stopping count between k_winSpawn_minEmptyTilesToLeave and the current empty
	/// count, and a random death-to-life loot table. With 20 empty cells and a stopping count of 9,
	/// spawning fills 11 cells. With 5 or fewer empty cells the stop count is int.MaxValue, so the
	/// next update moves straight on.
	/// </summary>
	private void SetToSpawnLifeOnEmptyTilesState()
	{
		m_stateDelay.Reset();
		m_completedState = LevelCompleteStateID.CreateLifeOnEmptyTiles;

		if(Singleton<Board>.Instance.EmptyCells.Count <= k_winSpawn_minEmptyTilesToLeave)
			m_winSpawnLifeOnEmptyTilesUntilThisManyRemain = int.MaxValue;
		else{
			m_winSpawnLifeOnEmptyTilesUntilThisManyRemain = Globals.RandomInt(k_winSpawn_minEmptyTilesToLeave, Singleton<Board>.Instance.EmptyCells.Count);
			m_winSpawnTable = LootTable.LootTables[Globals.RandomElement(PrefabDB.kPrefabNames_DeathToLife)];
		}
	}

	/// <summary>
	/// Stops once the empty cell count falls to the target or no spawn table was chosen. Otherwise
	/// it spawns one object per delay in a free cell with the spawn-life particles, and plays its
	/// sound only when a free cell was found.
	/// </summary>
	private void Update_Complete_CreateLifeOnEmptyTiles()
	{
		if(m_winSpawnTable == null || Singleton<Board>.Instance.EmptyCells.Count <= m_winSpawnLifeOnEmptyTilesUntilThisManyRemain){
			SetToUnsummonDelayState();
			return;
		}

		if(m_stateDelay.Going)
			return;
		m_stateDelay.Reset();

		var drawnObject = DrawnObject.CreateInFreeCell(
			m_winSpawnTable.DropPrefab(), PrefabDB.GetPrefab("ParticleRoot_SpawnLife"), false, false, false, default(Vector3), -0.5f);
		if(drawnObject == null) {
			return;
		}

		drawnObject.PlayMatchCreatedSound();
	}
	
	/// <summary>
	/// Queues only monsters with a non-empty m_homeLevelID.
	/// </summary>
	private void SetUnSummonMonsterList()
	{
		m_monstersToUnSummon = new System.Collections.Generic.List<Monster>();
		foreach(Monster monster in Monster.Monsters){
			if(monster.m_homeLevelID != string.Empty)			// Monster.m_homeLevelID is how we mark if the Monster is relevant
				m_monstersToUnSummon.Add(monster);
		}
		if(m_monstersToUnSummon.Count == 0)			// Bounce it back to null if empty
			m_monstersToUnSummon = null;			// Why?  Because it's possible "UnSummon all" will create no Unsummoning Dragons
	}

	/// <summary>
	/// An empty or null queue arms the banner pause and switches to LevelWinBanner. Otherwise one
	/// queued monster that still exists is unsummoned through OwnedMonsterManager per elapsed
	/// delay.
	/// </summary>
	private void Update_Complete_UnSummon()
	{
		if(m_monstersToUnSummon == null || m_monstersToUnSummon.Count == 0){	// Means we had nothing to unsummon.
			m_stateDelay.Set(k_win_pauseBeforeLevelCompleteBanner);
			m_completedState = LevelCompleteStateID.LevelWinBanner;
		}

		if(m_stateDelay.Going)
			return;
		m_stateDelay.Reset();

		Monster mon = m_monstersToUnSummon[0];
		m_monstersToUnSummon.RemoveAt(0);
		if(mon != null && mon.gameObject != null)
			OwnedMonsterManager.UnSummon(mon);
	}

	/// <summary>
	/// Shows the completion headline once the pause ends. The first-completion ID is recorded while
	/// EverCompleted still reflects earlier sessions.
	/// </summary>
	private void Update_Complete_LevelWinBanner()
	{
		if(m_stateDelay.Going)
			return;

		Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner.SetActive(true);
		Data.PlayLevelCompleteSound();
		Globals.CreateUIParticles("ParticleRoot_LevelCompleteHeadline", Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner);
		if(!Data.EverCompleted)		// YES, this has to go here, because otherwise on first run the "completed for first time dialog" won't show.
			Game.Instance.m_levelIDJustCompletedForFirstTime = Data.LevelID;

		Game.Instance.m_levelJustWon = Data.LevelID;

		m_stateDelay.Set(k_win_displayLevelBannerFor);
		m_completedState = LevelCompleteStateID.PauseBeforeLevelStatsScreen;
	}

	/// <summary>
	/// Hides every empty and full star so that StarSlam reveals exactly one per slot. The star
	/// container is visible only if the level has active star goals, and the to-win goal UI is
	/// hidden.
	/// </summary>
	private void Update_Complete_PauseAfterLevelCompleteText()
	{
		if(m_stateDelay.Going)
			return;

		m_completedState = LevelCompleteStateID.StarTally;
		m_starTallyState = StarTallyStateID.Star1;
		m_stateDelay = new Timer(k_win_delayBeforeEachStar);

		Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Empty.SetActive(false);
		Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Empty.SetActive(false);
		Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Empty.SetActive(false);
		Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Full.SetActive(false);
		Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Full.SetActive(false);
		Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Full.SetActive(false);
		Singleton<InLevel_UIEventHandler>.Instance.Win_Star_Container.SetActive(Data.ActiveStarGoals.Count > 0);
		
		Singleton<InLevel_UIEventHandler>.Instance.ToWinGoalStar.SetActive(false);
		Singleton<InLevel_UIEventHandler>.Instance.ToWinPanel.Hide();
	}

	/// <summary>
	/// Reveals one star per k_win_delayBeforeEachStar and skips slots beyond Data.MaxStars. With
	/// MaxStars 2 and one goal complete, star 1 shows full, star 2 empty and star 3 not at all. The
	/// flow then moves straight into the points tally at the player score tick-up.
	/// </summary>
	private void Update_Complete_StarTally()
	{
		if(m_stateDelay.Going)
			return;

		if(m_starTallyState == StarTallyStateID.Star1){
			if(Data.MaxStars > 0){
				bool earnedStar1 = Data.GetNumStarGoalsComplete() > 0;
				StarSlam(Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Empty, Singleton<InLevel_UIEventHandler>.Instance.Win_Star1_Full, earnedStar1, Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_Star1, 1);
			}
			m_starTallyState = StarTallyStateID.Star2;
			m_stateDelay.Reset();
		}
		else if(m_starTallyState == StarTallyStateID.Star2){
			if(Data.MaxStars > 1){
				bool earnedStar2 = Data.GetNumStarGoalsComplete() > 1;
				StarSlam(Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Empty, Singleton<InLevel_UIEventHandler>.Instance.Win_Star2_Full, earnedStar2, Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_Star2, 2);
			}
			m_starTallyState = StarTallyStateID.Star3;
			m_stateDelay.Reset();
		}
		else{
			if(m_starTallyState == StarTallyStateID.Star3 && Data.MaxStars > 2){
				bool earnedStar3 = Data.GetNumStarGoalsComplete() > 2;
				StarSlam(Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Empty, Singleton<InLevel_UIEventHandler>.Instance.Win_Star3_Full, earnedStar3, Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_Star3, 3);
			}
			m_completedState = LevelCompleteStateID.PointsTally;
			m_pointsTallyState = PointsTallyStateID.PlayerScoreTickUp;
			m_stateDelay = new Timer(k_win_pointsPreSpeedBonusDelay);
			m_uiTickUpTime.Reset();
			// Resets the score panel before the tick-up begins.
			Win_ShowScoreUIChunk();
		}
	}

	/// <summary>
	/// An earned star shows full with a camera shake, particles and two sounds, plus the all-stars
	/// sound when starNum equals MaxStars. An unearned star shows empty with its own sound.
	/// </summary>
	private void StarSlam(GameObject emptyStar, GameObject fullStar, bool earnedTheStar, AudioClip soundIfFullStar, int starNum)
	{
		if(earnedTheStar){
			fullStar.SetActive(true);
			Tween.ShakeCamera(2f);
			Globals.CreateParticlesOverUI("ParticleRoot_StarSlam", fullStar.GetComponent<UIWidget>(), fullStar);
			Singleton<AudioManager>.Instance.Play(soundIfFullStar, 1f);
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_StarAppearsOnWinScreen_SupplementImpact, 1f);
			if(starNum == Data.MaxStars)
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_GotAllStarsOnWinScreen, 1f);
		}
		else{
			emptyStar.SetActive(true);
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_EmptyStarAppearsOnWinScreen, 1f);
		}
	}

	/// <summary>
	/// Sets the fields directly rather than through SetState, so SetState's win handling (tracking,
	/// music fade, healing) does not run for a level reloaded after completion.
	/// </summary>
	private void JustLoaded_ButRewardsComplete_ExitToWorld()
	{
		m_state = LevelStateID.Complete;
		m_completedState = LevelCompleteStateID.ReturnToWorldMap;
	}

	/// <summary>
	/// Runs PlayerTimeTickUp, then the optional TimeQualityStamp, then the optional NewTimeRecord,
	/// then DelayBeforeTransToPoints, and finally hands over to the points tally.
	/// </summary>
	private void Update_Complete_Time()
	{
		if(m_timeTallyState == TimeTallySateID.PlayerTimeTickUp){
			Update_Complete_Time_TimeTally();
		}
		else if(m_timeTallyState == TimeTallySateID.TimeQualityStamp){
			Update_Complete_Time_QualityStamp();
		}
		else if(m_timeTallyState == TimeTallySateID.NewTimeRecord){
			Update_Complete_Time_RecordStamp();
		}
		else if(m_timeTallyState == TimeTallySateID.DelayBeforeTransToPoints){
			Update_Complete_Time_DelayBeforeTransToPoints();
		}
		else if(m_timeTallyState == TimeTallySateID.NONE){
			GuiManager.ErrorMessage("In Level::Update_Complete_Time() when m_timeTallyState is NONE. This should not happen.");
		}
		else
			GuiManager.ErrorMessage("In Level::Update_Complete_Time() -- unhandled state: " + m_timeTallyState);
	}

	/// <summary>
	/// Called when the bring-home menu closes; the next Update_Complete saves stats and leaves the
	/// level.
	/// </summary>
	public void BringHomeMenuDone()
	{
		m_completedState = LevelCompleteStateID.ReturnToWorldMap;
	}

	/// <summary>
	/// Ticks the displayed time up over m_uiTickUpTime. When it finishes, it shows the speed stamp
	/// if one was earned, and otherwise checks for a new record.
	/// </summary>
	private void Update_Complete_Time_TimeTally()
	{
		if(m_stateDelay.Going)
			return;
		if(m_uiTickUpTime.Going){
			m_uiTickUpTime.Update(Time.deltaTime);
			m_winPlayerTime.ResetToPercent(m_uiTickUpTime.PercentElapsed);
			Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourTime.text = m_winPlayerTime.GetDisplayString();
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WinScreenTickUps, 1f);
		}
		else if(m_speedStamp != WinStampTierID.NONE){
			m_timeTallyState = TimeTallySateID.TimeQualityStamp;
			m_stateDelay = new Timer(k_win_qualityStampDelay);
		}
		else
			Update_Complete_Time_CheckForRecordState();
	}

	private void Update_Complete_Time_QualityStamp()
	{
		if(m_stateDelay.Going)
			return;
		AttachQualityStampTo(m_speedStamp, Singleton<InLevel_UIEventHandler>.Instance.Win_PlayerTimeQualityStampLocator);
		Update_Complete_Time_CheckForRecordState();
	}

	/// <summary>
	/// Adds the Good, Great or Epic stamp prefab under attachTo; any other tier adds nothing and
	/// plays no sound.
	/// </summary>
	private void AttachQualityStampTo(WinStampTierID stampQuality, UIWidget attachTo)
	{
		GameObject newItem = null;

		if(stampQuality == WinStampTierID.Good)
			newItem = NGUITools.AddChild(attachTo.gameObject, PrefabDB.GetPrefab("NGUI Container - Quality Stamp - Good"));
		else if(stampQuality == WinStampTierID.Great)
			newItem = NGUITools.AddChild(attachTo.gameObject, PrefabDB.GetPrefab("NGUI Container - Quality Stamp - Great"));
		else if(stampQuality == WinStampTierID.Epic)
			newItem = NGUITools.AddChild(attachTo.gameObject, PrefabDB.GetPrefab("NGUI Container - Quality Stamp - Epic"));

		if(newItem == null)
			return;

		// Plays the next clip of the stamp bundle in sequence, so repeated stamps can sound
		// different.
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_WinQualityStamps, BundlePlayTypeID.Sequential);
	}

	/// <summary>
	/// Compares with the BestTime held from earlier wins, because LevelComplete_LockInLevelStats
	/// runs later.
	/// </summary>
	private void Update_Complete_Time_CheckForRecordState()
	{
		if(m_playerTime.Time < Data.BestTime){
			m_timeTallyState = TimeTallySateID.NewTimeRecord;
			m_stateDelay = new Timer(k_win_newRecordStampDelay);
		}
		else
			Update_Complete_Time_TransitionToScores();
	}

	private void Update_Complete_Time_RecordStamp()
	{
		if(m_stateDelay.Going)
			return;
		Singleton<InLevel_UIEventHandler>.Instance.Win_NewTimeRecordStamp.alpha = 1f;
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WinNewFastTime, 1f);
		Update_Complete_Time_TransitionToScores();
	}

	private void Update_Complete_Time_TransitionToScores()
	{
		m_timeTallyState = TimeTallySateID.DelayBeforeTransToPoints;
		m_stateDelay = new Timer(k_win_preScoreUIShowDelay);
	}

	/// <summary>
	/// With a speed bonus, the points tally starts by ticking the multiplier. Without one, the
	/// multiplier label shows "-" and the score tick-up starts directly.
	/// </summary>
	private void Update_Complete_Time_DelayBeforeTransToPoints()
	{
		if(m_stateDelay.Going)
			return;

		m_completedState = LevelCompleteStateID.PointsTally;
		m_timeTallyState = TimeTallySateID.NONE;

		if(m_hasSpeedBonus){
			m_pointsTallyState = PointsTallyStateID.SpeedBonusTickUp;
		}
		else
		{
			Singleton<InLevel_UIEventHandler>.Instance.Win_Label_SpeedBonusMultiplier.text = "-";
			m_pointsTallyState = PointsTallyStateID.PlayerScoreTickUp;
		}

		m_stateDelay = new Timer(k_win_pointsPreSpeedBonusDelay);	// yes, using this variable, it's just knitting them together.  cf. k_win_pointsPreSpeedBonusDelay.
		m_uiTickUpTime.Reset();
		Win_ShowScoreUIChunk();
	}

	/// <summary>
	/// Puts the score panel in its starting look: saved high score, "-" multiplier, score 0 and the
	/// record stamp hidden, then shows the panel.
	/// </summary>
	private void Win_ShowScoreUIChunk()
	{
		Singleton<InLevel_UIEventHandler>.Instance.Win_Label_HighScore.text = Data.HighScore.ToString();
		Singleton<InLevel_UIEventHandler>.Instance.Win_Label_SpeedBonusMultiplier.text = "-";
		Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore.text = "0";
		Singleton<InLevel_UIEventHandler>.Instance.Win_NewHighScoreStamp.alpha = 0f;
		Singleton<InLevel_UIEventHandler>.Instance.Win_AllScoreContainer.GetComponent<Component_NGUI_UITransition>().Show();
	}

	/// <summary>
	/// The multiplier is 1 with no bonus at or above the Good target and the range Max at or below
	/// Epic. In between it is interpolated so that faster times score higher: Epic 60, Good 180 and
	/// a time of 90 give (90-60)/120 = 0.25, flipped to 0.75 of the range.
	/// </summary>
	private void CalculateSpeedMultiplierBonusAndStamp()
	{
		m_hasSpeedBonus = true;

		// Calc Score Multiplier
		if(m_playerTime.Time >= Data.TimeTarget_Good){
			m_speedBonusMultiplier = 1f;
			m_hasSpeedBonus = false;
		}
		else if(m_playerTime.Time <= Data.TimeTarget_Epic){
			m_speedBonusMultiplier = s_speedBonusPointsMutliplierRange.Max;
		}
		else{
			float gradingRange = (m_playerTime.Time - Data.TimeTarget_Epic) / (Data.TimeTarget_Good - Data.TimeTarget_Epic);		// [0, 1]
			gradingRange = 1f - gradingRange;
			m_speedBonusMultiplier = s_speedBonusPointsMutliplierRange.GetValueAtPercentOfRange(gradingRange);
		}
		
		// Calc TimeTallyStamp
		if(m_playerTime.Time <= Data.TimeTarget_Epic)
			m_speedStamp = WinStampTierID.Epic;
		else if(m_playerTime.Time <= Data.TimeTarget_Great)
			m_speedStamp = WinStampTierID.Great;
		else if(m_playerTime.Time <= Data.TimeTarget_Good)
			m_speedStamp = WinStampTierID.Good;
	}

	/// <summary>
	/// Runs SpeedBonusTickUp, then SpeedBonusQualityStamp, PlayerScoreTickUp, the optional
	/// PlayerScoreQualityStamp, the optional NewHighScoreRecord, and WaitForContinueTap.
	/// </summary>
	private void Update_Complete_Points()
	{
		if(m_pointsTallyState == PointsTallyStateID.SpeedBonusTickUp){
			Update_Complete_Points_SpeedBonusTickUp();
		}
		else if(m_pointsTallyState == PointsTallyStateID.SpeedBonusQualityStamp){
			Update_Complete_Points_SpeedBonusQualityStamp();
		}
		else if(m_pointsTallyState == PointsTallyStateID.PlayerScoreTickUp){
			Update_Complete_Points_PlayerScoreTickUp();
		}
		else if(m_pointsTallyState == PointsTallyStateID.PlayerScoreQualityStamp){
			Update_Complete_Points_PlayerScoreQualityStamp();
		}
		else if(m_pointsTallyState == PointsTallyStateID.NewHighScoreRecord){
			Update_Complete_Points_NewHighScoreRecord();
		}
		else if(m_pointsTallyState == PointsTallyStateID.WaitForContinueTap){
			Update_Complete_Points_WaitForContinueTap();
		}
		else if(m_pointsTallyState == PointsTallyStateID.NONE){
			GuiManager.ErrorMessage("In Level::Update_Complete_Points() when m_pointsTallyState is NONE. This should not happen.");
		}
		else
			GuiManager.ErrorMessage("In Level::Update_Complete_Points() -- unhandled state: " + m_pointsTallyState);
	}

	/// <summary>
	/// Ticks the multiplier label from 0 up to its final value as a percentage. Multiplier 2 at
	/// full progress gives 200, shown as "200%" plus (200/50 - 1) = 3 exclamation marks; 120 gives
	/// one mark, and 100 or less gives none.
	/// </summary>
	private void Update_Complete_Points_SpeedBonusTickUp()
	{
		if(m_stateDelay.Going)
			return;
		if(m_uiTickUpTime.Going){
			m_uiTickUpTime.Update(Time.deltaTime, true);
			float winPointsMultiplier = m_speedBonusMultiplier * m_uiTickUpTime.PercentElapsed;	// in the range [0, ~2]
			winPointsMultiplier *= 100f;					// percent dammit!!! we have to cast after this
			string speedBonus = ((int)winPointsMultiplier).ToString();
			speedBonus += "%";
			if(winPointsMultiplier > 100f){
				int excl = (int)(winPointsMultiplier / 50f - 1f);
				speedBonus += Globals.GetRepeatedCharacterString('!', excl);;
			}
			Singleton<InLevel_UIEventHandler>.Instance.Win_Label_SpeedBonusMultiplier.text = speedBonus;
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WinScreenTickUps, 1f);
		}
		else{
			m_stateDelay = new Timer(k_win_qualityStampDelay);
			m_pointsTallyState = PointsTallyStateID.SpeedBonusQualityStamp;
		}
	}

	private void Update_Complete_Points_SpeedBonusQualityStamp()
	{
		if(m_stateDelay.Going)
			return;
		AttachQualityStampTo(m_speedStamp, Singleton<InLevel_UIEventHandler>.Instance.Win_SpeedBonusQualityStampLocator);
		// The multiplier is applied to Points only after the stamp, so the score tick-up that
		// follows counts up to the boosted total.
		UpdateScoreBasedOnSpeedBonusMutliplier();
		m_stateDelay = new Timer(k_win_preScoreTallyDelay);
		m_pointsTallyState = PointsTallyStateID.PlayerScoreTickUp;
		m_uiTickUpTime.Reset();
	}

	/// <summary>
	/// 1000 points with multiplier 1.5 give 1500. The gain is added as a delta of 500, so the clamp
	/// and goal notification in UpdatePointsCount still run.
	/// </summary>
	private void UpdateScoreBasedOnSpeedBonusMutliplier()
	{
		int newPointsTotal = (int)(((float)Points) * m_speedBonusMultiplier);
		int deltaPoints = newPointsTotal - Points;
		UpdatePointsCount(deltaPoints);
	}

	/// <summary>
	/// Counts the displayed score from 0 up to Points over m_uiTickUpTime.
	/// </summary>
	private void Update_Complete_Points_PlayerScoreTickUp()
	{
		if(m_stateDelay.Going)
			return;
		if(m_uiTickUpTime.Going){
			m_uiTickUpTime.Update(Time.deltaTime, true);
			int scoreDisp = (int)(((float)Points) * m_uiTickUpTime.PercentElapsed);
			Singleton<InLevel_UIEventHandler>.Instance.Win_Label_YourScore.text = scoreDisp.ToString();
			// soundSkipper starts at 20, so the first frame plays the tick and drops the counter
			// to 1; after that the tick sounds every 20 frames.
			soundSkipper++;
			if(soundSkipper > k_soundSkipFrameCount){
				soundSkipper -= k_soundSkipFrameCount;
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WinScreenTickUps, 1f);
			}
		}
		else{
			// Stamp lock-in also ends the level as SUCCESS, before the stamp and high-score
			// displays.
			Update_Complete_Points_LockInScoreStamp();
			if(m_scoreStamp != WinStampTierID.NONE){
				m_stateDelay = new Timer(k_win_qualityStampDelay);
				m_pointsTallyState = PointsTallyStateID.PlayerScoreQualityStamp;
			}
			else
				Update_Complete_Score_CheckForHighScoreState();
		}
	}

	/// <summary>
	/// Assigns the score tier from inclusive targets; below Good the stamp keeps its previous
	/// value. It then ends the level as SUCCESS through LevelUtils.
	/// </summary>
	private void Update_Complete_Points_LockInScoreStamp()
	{
		if(Points >= Data.ScoreTarget_Epic)
			m_scoreStamp = WinStampTierID.Epic;
		else if(Points >= Data.ScoreTarget_Great)
			m_scoreStamp = WinStampTierID.Great;
		else if(Points >= Data.ScoreTarget_Good)
			m_scoreStamp = WinStampTierID.Good;
	
		BrataRen.MergeDragons.LevelUtils.EndLevel(this, BrataRen.MergeDragons.EnumLevelEndStatus.SUCCESS);
	}

	/// <summary>
	/// Compares with the previous HighScore, which LevelComplete_LockInLevelStats updates only
	/// later.
	/// </summary>
	private void Update_Complete_Score_CheckForHighScoreState()
	{
		if(Points > Data.HighScore){
			m_stateDelay = new Timer(k_win_newRecordStampDelay);
			m_pointsTallyState = PointsTallyStateID.NewHighScoreRecord;
		}
		else
			m_pointsTallyState = PointsTallyStateID.WaitForContinueTap;
	}

	private void Update_Complete_Points_PlayerScoreQualityStamp()
	{
		if(m_stateDelay.Going)
			return;
		AttachQualityStampTo(m_scoreStamp, Singleton<InLevel_UIEventHandler>.Instance.Win_PlayerScoreQualityStampLocator);
		// Points are tracked only on this path, when a score stamp was earned.
		Track.LevelWin_Points(Data, Points);
		Update_Complete_Score_CheckForHighScoreState();
	}

	private void Update_Complete_Points_NewHighScoreRecord()
	{
		if(m_stateDelay.Going)
			return;
		Singleton<InLevel_UIEventHandler>.Instance.Win_NewHighScoreStamp.alpha = 1f;
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_WinNewHighScore, 1f);
		m_pointsTallyState = PointsTallyStateID.WaitForContinueTap;
	}

	/// <summary>
	/// Any main-action press hides the time, score and star panels and hands over to the bring-home
	/// menu; BringHomeMenuDone resumes the flow after that.
	/// </summary>
	private void Update_Complete_Points_WaitForContinueTap()
	{
		if(InputManager.MainActionDown)
		{
			m_pointsTallyState = PointsTallyStateID.NONE;
			Singleton<InLevel_UIEventHandler>.Instance.Win_AllTimeContainer.GetComponent<Component_NGUI_UITransition>().Hide();
			Singleton<InLevel_UIEventHandler>.Instance.Win_AllScoreContainer.GetComponent<Component_NGUI_UITransition>().Hide();
			Singleton<InLevel_UIEventHandler>.Instance.Win_Star_Container.SetActive(false);

			m_completedState = LevelCompleteStateID.BringHomeMenu;
			InLevel_UIEventHandler.SetUpBringHomeMenuState();
		}
	}

	/// <summary>
	/// Runs during construction for home areas. It clears the level loot count, and if saved
	/// bring-home data exists, deletes that data before dropping its objects inside one loot orb,
	/// so a later load does not find the same items again.
	/// </summary>
	private void BringHomeItems_CheckForAndDrop()
	{
		if(!Data.IsAHomeArea)
			return;
		Component_NGUI_LevelLootWorldButton.ClearLevelLootCount();
		SaveData_BringHome saveData = BrataRen.MergeDragons.GGSaveLoad.LoadBringHomeData();
		if(saveData == null)
			return;
		BrataRen.MergeDragons.GGSaveLoad.DeleteBringHomeData();
		BringHomeItems_Drop(saveData.m_drawnObjectsData);
	}

	private void BringHomeItems_Drop(System.Collections.Generic.List<SaveData_DrawnObject> loadedObjs)
	{
		// Every saved object goes into a single LootOrb, made immune to death on creation and
		// labelled with the localized reward text.
		DrawnObject loot = LootOrb.Create(loadedObjs);
		loot.ScaleRestingScale(k_win_displayLevelBannerFor);
		loot.RestoreLocalScale();
		loot.MakeImmuneToDeathOnCreation = true;
		loot.SetLabel(I2.Loc.ScriptLocalization.Script.Level_OrbRewardsLable);

		GameObject particles = Globals.CreateFromPrefab("ParticleRoot_LevelLootOrb");
		particles.transform.parent = loot.transform;
		particles.transform.localPosition = new Vector3(0f, 0.3f, 0.2f);

		// Drops onto the meta cell closest to the screen center when there is one, and otherwise
		// onto any free meta cell.
		MetaCell mc = Singleton<Board>.Instance.GetClosestMetaCellToScreenCenter();
		if(mc != null)
			Globals.SwoopDropToMetaCell(loot, mc, loot.Position2D);			// SwoopDropTo instead of SwoopDropToFree for the LootOrb
		else
			Globals.SwoopDropToFreeMetaCell(loot);
	}

	//-----------------------------
	// End Win State
	//-----------------------------
	//-----------------------------
	// Begin LOSE State
	//------------------------------

	private void Update_Defeat()
	{
		// Ticks the shared delay once per frame for all defeat substates, so the handlers below
		// only test Going.
		m_stateDelay.Update(Time.deltaTime);
		if(m_defeatedState == LevelDefeatedStateID.NONE){
			GuiManager.ErrorMessage("Should not be in Level::Update_Defeat() when m_defeatedState is set to NONE.");
		}
		else if(m_defeatedState == LevelDefeatedStateID.SummonOnslaught){
			Update_Defeat_SummonOnslaught();
		}
		else if(m_defeatedState == LevelDefeatedStateID.ShowDefeatHeadline){
			Update_Defeat_ShowDefeatHeadline();
		}
		else if(m_defeatedState == LevelDefeatedStateID.CameraFade){
			Update_Defeat_CameraFade();
		}
		else if(m_defeatedState == LevelDefeatedStateID.ReturnToWorldMap){
			Update_Defeat_ReturnToWorldMap();
		}
		else
			GuiManager.ErrorMessage("Unhandled Level Defeat State: " + m_defeatedState);
	}

	/// <summary>
	/// Runs on the first Defeat frame. It arms the wait before the headline and fades the music
	/// over 1 second. For enemy scenarios it forces enemies equal to half the gap between
	/// outer-ring cells and existing enemies, between 2 and 12: 30 cells and 4 enemies give 13,
	/// capped to 12, while 5 cells and 2 enemies give 1, raised to 2.
	/// </summary>
	private void Update_Defeat_SummonOnslaught()
	{
		m_stateDelay.Set(k_defeat_pauseBeforeDefeatBanner);
		m_defeatedState = LevelDefeatedStateID.ShowDefeatHeadline;
		MusicManager.AudioPlayer.FadeOut(1f);

		if(!Data.HasEnemyScenario)
			return;

		// unleash the wrath
		int numEnemiesToSummon = Singleton<Board>.Instance.OutterRingCells.Count - Enemy.Enemies.Count;
		numEnemiesToSummon /= 2;
		if(numEnemiesToSummon > 12)
			numEnemiesToSummon = 12;
		else if(numEnemiesToSummon <= 1)
			numEnemiesToSummon = 2;

		for(int i = 0; i < numEnemiesToSummon; i++)
			Singleton<EnemyDirector>.Instance.ForceAnEnemy();

		Tween.ShakeCamera_Defeated();
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Defeated_CameraRumble, 1f);
	}

	private void Update_Defeat_ShowDefeatHeadline()
	{
		if(m_stateDelay.Going)
			return;

		Singleton<InLevel_UIEventHandler>.Instance.Headline_Defeat.SetActive(true);
		UIWidget headline = Singleton<InLevel_UIEventHandler>.Instance.Headline_Defeat.GetComponent<UIWidget>();
		headline.GetComponent<Component_NGUI_UITransition>().Show();
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Defeated_BannerAppears, 1f);
		m_stateDelay.Set(k_defeat_pauseBeforeCameraFade);
		m_defeatedState = LevelDefeatedStateID.CameraFade;
		// Owned monsters are removed as the banner appears; the return value is not needed here.
		Update_Instant_UnSummonAll();
	}

	// returns boolean for of if there were any dragons to unsummon
	private bool Update_Instant_UnSummonAll()
	{
		// Unsummons every verified monster with a non-empty m_homeLevelID in one call and reports
		// whether there was any; Update_Resetting uses the result to decide whether to pause
		// before exiting.
		bool foundMonsters = false;
		foreach(Monster monster in Monster.Monsters){
			if(monster != null && monster.Verify() && monster.m_homeLevelID != string.Empty){
				OwnedMonsterManager.UnSummon(monster);
				foundMonsters = true;
			}
		}
		return foundMonsters;
	}

	/// <summary>
	/// Starts the camera fade and waits its full length before leaving.
	/// </summary>
	private void Update_Defeat_CameraFade()
	{
		if(m_stateDelay.Going)
			return;

		Tween.FadeCameraOut(k_defeat_cameraFade);
		m_stateDelay.Set(k_defeat_cameraFade);
		m_defeatedState = LevelDefeatedStateID.ReturnToWorldMap;
	}

	/// <summary>
	/// Counts the loss, ends the level as LOSE, saves stats and returns to the world map, following
	/// the same exit steps as the win path in Update_Complete.
	/// </summary>
	private void Update_Defeat_ReturnToWorldMap()
	{
		if(m_stateDelay.Going)
			return;

		Data.TimesLost++;
		BrataRen.MergeDragons.LevelUtils.EndLevel(this, BrataRen.MergeDragons.EnumLevelEndStatus.LOSE);
		Data.TimesExitedWithoutEnd = 0;
		BrataRen.MergeDragons.GGSaveLoad.SaveLevelStats(Data.GetSaveDataObject(), ID);
		Game.Instance.DeleteCurrentLevel = true;
		AndroidBackPathItem.LevelJustWonOrLost(Data.LevelID);
		Game.Instance.Request_LoadWorldMap();
	}

	//-----------------------------
	// End LOSE State
	//-----------------------------



	public static bool LevelSaveFileExists(string levelID)
	{
		return BrataRen.MergeDragons.GGSaveLoad.HasLevelData(levelID);
	}

	public static string GetSaveFileName(string levelID)
	{
		// For example "Level_Home" gives "Level_Home.txt".
		return levelID + ".txt";
	}

	public static string GetBackupSaveFileName(string levelID)
	{
		return levelID + "_BACKUP.txt";
	}

	public static void DeleteSaveFileAndBackup(string levelID)
	{
		// A single call to GGSaveLoad.DeleteLevelData; the backup file name is not passed.
		BrataRen.MergeDragons.GGSaveLoad.DeleteLevelData(levelID);
	}

	public string SaveFileName{ get{ return GetSaveFileName(ID); } }
	public bool HasSaveFile{ get{ return LevelSaveFileExists(ID); } }
	public string TempSaveFileName{ get{ return ID + "_TEMP.txt"; } }
	public string BackupSaveFileName{ get{ return ID + "_BACKUP.txt"; } }
	public string BackupID{ get{ return ID + "_BACKUP"; } }

	public static bool IsSaveFileMapVersionCurrent(string levelID)
	{
		// A missing save reads as version -1, so it counts as not current unless the level's
		// MapVersion is itself -1.
		var currentVersion = GetSaveFileMapVersion_IfSaveExists(levelID);
		if (currentVersion != LevelDataManager.LevelData[levelID].MapVersion) {
			return false;
		}
		return true;
	}

	public static int GetMostCurrentMapVersionNumber(string levelID){
		return LevelDataManager.LevelData[levelID].MapVersion;
	}

	/// <summary>
	/// Refreshes Data.HomeStats in place, creating it on first use, from dragon power, board land
	/// counts, points, the best dragons and total stars, and returns that same object; non-home
	/// levels get null.
	/// </summary>
	public SaveData_HomeStats GetHomeStatsSaveDataObject()
	{
		if(!Data.IsAHomeArea)
		{
			GuiManager.ErrorMessage("Trying to save Home Stats, but this isn't a home level.");
			return null;
		}

		if(Data.HomeStats == null)
			Data.HomeStats = new SaveData_HomeStats();

		Data.HomeStats.m_dragonPower = Monster.TotalDragonPower;
		Singleton<Board>.Instance.SetLandHealthStats(out Data.HomeStats.m_unhealedLand, out Data.HomeStats.m_healedLand, out Data.HomeStats.m_fogTilesLeft);
		Data.HomeStats.m_runningScore = Points;
		Monster.SetBestDragons(out Data.HomeStats.m_bestDragon1, out Data.HomeStats.m_bestDragon2, out Data.HomeStats.m_bestDragon3);
		Data.HomeStats.m_starsEarned = Data.GoalsCompleteInAllChains;
		return Data.HomeStats;
	}

	/// <summary>
	/// Snapshot of the whole level for saving; a level that does not save only logs an error and
	/// still gets the full object.
	/// </summary>
	public SaveData_Level GetSaveDataObject()
	{
		if(!Data.Saves){
			GuiManager.ErrorMessage("Requesting Save Data Object for level that does not save: " + Data.LevelID);
		}

		SaveData_Level newSaveData = new SaveData_Level();
		newSaveData.m_mapVersion = Data.MapVersion;			// quickly verify if saved data is up to date [LevelData]
		newSaveData.m_currentPoints = Points;
		
		// Board, drawn objects and camera each build their own save objects.
		newSaveData.m_boardData = Singleton<Board>.Instance.GetSaveDataObject();
		newSaveData.m_drawnObjectsData = DrawnObject.GetSaveDataForAllDrawnObjects();
		newSaveData.m_cameraData = CameraManager.Instance.GetSaveDataObject();

		newSaveData.m_goals = new System.Collections.Generic.List<SaveData_Goal>();
		foreach(Goal goal in Data.AllStarGoals){
			newSaveData.m_goals.Add(goal.GetSaveDataObject());
		}

		// Saves the play timer itself, which InitWithSaveFileData later restores with new
		// Timer(saved data).
		newSaveData.m_playTimeData = m_playerTime.GetSaveDataObject();
		newSaveData.m_enemyDirector_exists = Data.HasEnemyScenario;
		if(newSaveData.m_enemyDirector_exists){
			newSaveData.m_enemyDirector = Singleton<EnemyDirector>.Instance.GetSaveDataObject();
		}

		newSaveData.m_rewardsSavedToFile = RewardsSavedToFile;
		newSaveData.m_levelComplete = LevelComplete;

		// Challenge timer values are stored for every level, not only challenge levels.
		newSaveData.m_timeRemaining = Singleton<GGChallengeLevelController>.Instance.TimeLeftInSeconds;
		newSaveData.m_numTimePurchases = Singleton<GGChallengeLevelController>.Instance.NumPurchasesMade;

		return newSaveData;
	}

	private void LoadSaveFileIntoMemoryIfExists()
	{
		// Fills the static slot that the constructor, NeedsMigrationForPremiumLand and
		// InitWithSaveFileData read; it is null when there is no save.
		SaveData_Level.CurrentLoadedData = LoadSaveFileWithID(ID);
	}

	public static SaveData_Level LoadSaveFileWithID(string id)
	{
		return BrataRen.MergeDragons.GGSaveLoad.LoadLevelData(id);
	}
	
	public static int GetSaveFileMapVersion_IfSaveExists(string levelID)
	{
		SaveData_LevelVersion saveVersion = BrataRen.MergeDragons.GGSaveLoad.LoadLevelVersion(levelID);
		// -1 stands for "no save" here; IsSaveFileMapVersionCurrent relies on it.
		if(saveVersion == null)
			return -1;
		return saveVersion.version;
	}

	/// <summary>
	/// Restores state from the loaded save after the board exists: challenge timer, points, camera,
	/// goals, active goal set, play timer, enemy director and both completion flags. Without a save
	/// nothing changes.
	/// </summary>
	private void InitWithSaveFileData()			// called on when we just loaded a save file.
	{
		if(SaveData_Level.CurrentLoadedData == null)
			return;
		
		Singleton<GGChallengeLevelController>.Instance.SetSavedData(SaveData_Level.CurrentLoadedData.m_timeRemaining, SaveData_Level.CurrentLoadedData.m_numTimePurchases);
		Points = SaveData_Level.CurrentLoadedData.m_currentPoints;

		if(SaveData_Level.CurrentLoadedData.m_cameraData != null)			// otherwise, scroll to where we started
			CameraManager.Instance.InitFromSaveData(SaveData_Level.CurrentLoadedData.m_cameraData);
		foreach(SaveData_Goal goalSaveData in SaveData_Level.CurrentLoadedData.m_goals){
			TryInitLevelGoal(goalSaveData);
		}
		Data.TryUpdateActiveGoalSetIfChainsExist();		// will update the active goals state to get the proper set of goals required to beat this level.
		// Replaces the fresh play timer, so PlayerTime continues from the saved total.
		m_playerTime = new Timer(SaveData_Level.CurrentLoadedData.m_playTimeData);
		if(SaveData_Level.CurrentLoadedData.m_enemyDirector_exists){
			Singleton<EnemyDirector>.Instance.InitFromSaveData(SaveData_Level.CurrentLoadedData.m_enemyDirector);
		}

		RewardsSavedToFile = SaveData_Level.CurrentLoadedData.m_rewardsSavedToFile;
		LevelComplete = SaveData_Level.CurrentLoadedData.m_levelComplete;
	}

	private void TryInitLevelGoal(SaveData_Goal goalData)
	{
		// Saved goals whose local ID no longer exists in the level data are skipped.
		if (Data.AllGoalsIDMap != null && Data.AllGoalsIDMap.ContainsKey(goalData.m_localID))
			Data.AllGoalsIDMap[goalData.m_localID].InitFromSaveData(goalData);
	}
}
