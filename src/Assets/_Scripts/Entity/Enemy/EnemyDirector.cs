/*
 * Drives enemy spawning for a level that has an enemy scenario. It runs two separate per-frame
 * state machines: normal spawns, which come in batches separated by a computed gap, and optional
 * onslaught waves. Update keeps retrying setup until the level has loaded and a few frames have
 * passed. After that it ticks both machines unless the simulation is paused, enemies are switched
 * off in debug, or the level is complete. Both machines spawn through TrySpawnAnEnemy, whose
 * chance shrinks as the item-level total of the remaining Zomblin spawners falls against its total
 * at setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnemyDirector : Singleton<EnemyDirector>
{
    #region Definition

    public const string k_NexusBaseName = "Nexus_Zomblin";
    /// <summary>
    /// Full width of the random window around each onslaught spawn gap, so a gap can vary by up to
    /// 1.5 seconds either side of the average.
    /// </summary>
    const float k_intervalVariationDuringOnslaughtWave = 3;     // total spread, in seconds

    /// <summary>
    /// Null until setup succeeds; SetupComplete tests it, so every other path assumes it is set.
    /// </summary>
    EnemyScenarioDefinition Scenario;

    static RangeF k_maxConcurrentEnemiesTimeout = new RangeF(10f, 45f);

    #endregion Definition


    #region Variables

    /// <summary>
    /// Set by InitFromSaveData; makes TrySetup keep the restored counters and timers instead of
    /// recomputing them.
    /// </summary>
    bool m_loadedFromSave = false;

    // Normal Spawns
    EnemyDirectorSpawnStateID m_spawnState = EnemyDirectorSpawnStateID.LeadInToSpawnZone;
        // Caves
        int m_initialSpawnPointItemLevelTotal = 0;
        // Timing
        float m_normalSpawnIntervalSeconds = 0;
        /// <summary>
        /// Number of attempts the current normal batch makes; capped so the batch cannot push the
        /// normal total past TotalEnemiesAllowed.
        /// </summary>
        int m_numToSpawnThisInterval = 0;
        /// <summary>
        /// Counts only successful normal spawns; reaching TotalEnemiesAllowed ends normal spawning.
        /// </summary>
        int m_totalSpawned_Normal = 0;
        int m_numSpawned_thisOnslaught = 0;
        /// <summary>
        /// Counts attempts in the current batch, successful or not, so a batch ends after its
        /// attempt count even when chance rolls fail.
        /// </summary>
        int m_numSpawnedThisInterval = 0;
        /// <summary>
        /// Gap between batches; created in Init_SetUpSpawnInterval or from save data and ticked
        /// every frame while normal spawning runs.
        /// </summary>
        Timer m_spawnTimer;
        /// <summary>
        /// Spacing between single attempts inside a batch. It is not saved, so after a load it
        /// starts again from this initializer.
        /// </summary>
        Timer m_rapidSpawnTimer = new Timer(.3f);

    // Onslaught Spawns
    OnslaughtStateID m_onslaughtState = OnslaughtStateID.None;
        // Timing
        int m_onslaughtWave = 0;
        /// <summary>
        /// Attempts to make in the current wave, grown per wave in SetUpNextOnslaught.
        /// </summary>
        int m_numToSpawnThisOnslaught = 0;
        Timer m_onslaughtTimer;
        /// <summary>
        /// Gap between waves in seconds, already scaled by the level's TimeTarget_Good.
        /// </summary>
        RangeF m_onslaughtTimeRange;
        /// <summary>
        /// Gap between attempts inside a wave, re-randomised from the range set in
        /// SetUpNextOnslaught.
        /// </summary>
        Timer m_onslaughtRapidSpawnTimer;


    #endregion Variables


    #region Setup

    bool SetupComplete
    {
        get { return Scenario != null; }
    }
    /// <summary>
    /// Called from Update each frame until Scenario is set. It returns early until the level has
    /// finished loading and FirstFramesPassed returns true. A level without a scenario destroys
    /// this component so it stops updating.
    /// </summary>
    void TrySetup()
    {
        if (Game.Instance.CurrentLevel == null || !Game.Instance.CurrentLevel.LoadComplete)
            return;
        if (!FirstFramesPassed())                                               // needed by DrawnObject.CategoryObjects.
            return;

        Scenario = Game.Instance.CurrentLevel.Data.EnemyScenario;
        if (Scenario == null)
        {
            Destroy(this);
            return;
        }

        // A restored director already has its counters and timers, so only Scenario is needed
        // here.
        if (m_loadedFromSave)
            return;
        // else:

        m_initialSpawnPointItemLevelTotal = GetSpawnPointItemLevelTotalLeft();
        // Reported as an error only; setup continues, but GetSpawnChanceModulator then returns 0
        // for every attempt.
        if (m_initialSpawnPointItemLevelTotal == 0)
        {
            GuiManager.ErrorMessage("EnemyDirector exists for this level, but there are no Zomblin Caves.");
        }

        if (Scenario.HasOnslaughts)
      {
        m_onslaughtRapidSpawnTimer = new Timer();
        // Scenario times are fractions of the level's good-time target. With TimeTarget_Good 600
        // and a range of 0.1 to 0.2, waves are 60 to 120 seconds apart.
        m_onslaughtTimeRange = new RangeF(  Scenario.Onslaught_BetweenWaveTimeRange.Min * Game.Instance.CurrentLevel.Data.TimeTarget_Good,
                                            Scenario.Onslaught_BetweenWaveTimeRange.Max * Game.Instance.CurrentLevel.Data.TimeTarget_Good);
        m_onslaughtTimer = new Timer(m_onslaughtTimeRange);
        // Moves the onslaught machine out of None into BetweenWaves, with the first wave's count
        // and timers.
        SetUpNextOnslaught();
      }
        else
      {
        m_onslaughtRapidSpawnTimer = new Timer();
        // Zero-length placeholders keep the timers non-null for saving; UpdateOnslaughts is never
        // called for a scenario without onslaughts.
        m_onslaughtTimeRange = new RangeF(0f, 0f);
        m_onslaughtTimer = new Timer(m_onslaughtTimeRange);
      }

        // Normal spawning starts in LeadInToSpawnZone, so the first batch waits at least one full
        // interval from here.
        Init_SetUpSpawnInterval();
    }
    /// <summary>
    /// Counts calls and returns true from the sixth onward, since k_frameModulo is 5. The count is
    /// never reset, so once passed it stays passed.
    /// </summary>
    bool FirstFramesPassed()
    {
        m_firstFrameCount ++;
        return m_firstFrameCount > k_frameModulo;
    }
    /// <summary>
    /// Sums Definition.ItemLevel over every object in the ZomblinSpawner category. It returns 0
    /// when the category is absent or its list is null, and spawners of higher item level weigh
    /// more.
    /// </summary>
    int GetSpawnPointItemLevelTotalLeft()
    {
        if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.ZomblinSpawner))
            return 0;
        // else:

        List<DrawnObject> zomblinSpawners = DrawnObject.CategoryObjects[CategoryID.ZomblinSpawner];
        if (zomblinSpawners == null)
            return 0;
        int result = 0;
        foreach (DrawnObject obj in zomblinSpawners)
        {
            result += obj.Definition.ItemLevel;
        }

        return result;
    }
    /// <summary>
    /// Fraction of the spawner item-level total still present. Example: a total of 12 at setup and
    /// 6 now gives 0.5. Either total being 0 returns 0 rather than dividing by zero.
    /// </summary>
    float GetSpawnChanceModulator()
    {
        if ((m_initialSpawnPointItemLevelTotal == 0) || (GetSpawnPointItemLevelTotalLeft() == 0))
            return 0;
        // else:

        return ((float)GetSpawnPointItemLevelTotalLeft() / (float)m_initialSpawnPointItemLevelTotal);
    }
    bool SpawnChanceSucceeds()
    {
        return Globals.Chance(GetSpawnChanceModulator());
    }
    #endregion Setup

    #region Main

    /// <summary>
    /// Scenario being null is the only setup test, so the frame that completes setup still returns
    /// before spawning.
    /// </summary>
    void Update()
    {
        if (!SetupComplete)
        {
            TrySetup();
            return;
        }
        // else:

        if (Game.IsSimulationPaused() || DEBUG.EnemiesOff || Game.Instance.CurrentLevel.State == LevelStateID.Complete)
            return;
        // else:
        
        UpdateNormalSpawns();
        // Both machines run in the same frame and share no counters; onslaught spawns do not count
        // toward TotalEnemiesAllowed.
        if (Scenario.HasOnslaughts)
            UpdateOnslaughts();
    }

    #region Normal

    void UpdateNormalSpawns()
    {
        // Ticked before the switch so each state sees this frame's time; in LeadInToSpawnZone its
        // first expiry serves as the lead-in delay.
        m_spawnTimer.Update(Time.deltaTime);

        switch (m_spawnState)
        {
              case EnemyDirectorSpawnStateID.LeadInToSpawnZone:
        UpdateNormalSpawns_LeadInToSpawnZone();       break;
        case  EnemyDirectorSpawnStateID.InSpawnZone:
        UpdateNormalSpawns_InSpawnZone();             break;
        case  EnemyDirectorSpawnStateID.FinishedNormalSpawns:
              return;
        default:
            GuiManager.ErrorMessage("Hey dude. You aren't handling a state in the EnemeyDirector Update: " + m_spawnState);
            break;
        }
    }
    /// <summary>
    /// When the lead-in runs out, the first batch is sized and the timer is reset. InSpawnZone
    /// waits while the timer is going, so attempts begin only after another gap.
    /// </summary>
    void UpdateNormalSpawns_LeadInToSpawnZone()
    {
        //inputs
        if (m_spawnTimer.Done)
        {
            //transitions
            SetUpNextSpawnInterval();
            m_spawnState = EnemyDirectorSpawnStateID.InSpawnZone;
        }
    }
    /// <summary>
    /// Waits out the batch gap, then makes one attempt per 0.3 seconds of the rapid timer. Too many
    /// living enemies abandons the batch and starts a fresh gap instead of waiting for room.
    /// </summary>
    void UpdateNormalSpawns_InSpawnZone()
    {
        if (m_spawnTimer.Going)
            return;

        m_rapidSpawnTimer.Update(Time.deltaTime);
        if (m_rapidSpawnTimer.Going)
            return;

        // MaxConcurrentEnemies is a float; with 8.5, nine living enemies block the batch and eight
        // do not.
        if (Enemy.GetNumLivingEnemies() > Scenario.MaxConcurrentEnemies)
        {
          SetUpNextSpawnInterval();
          return;
        }

        bool spawnedEnemy = TrySpawnAnEnemy();
        if (spawnedEnemy)
            m_totalSpawned_Normal ++;
        // Incremented even when the chance roll fails, so a low spawner total shortens batches
        // rather than stretching them.
        m_numSpawnedThisInterval ++;

        m_rapidSpawnTimer.Reset();

        // The total is checked first, so the last batch ends the normal machine instead of
        // starting another gap.
        if (m_totalSpawned_Normal >= Scenario.TotalEnemiesAllowed)
            m_spawnState = EnemyDirectorSpawnStateID.FinishedNormalSpawns;
        else if (m_numSpawnedThisInterval >= m_numToSpawnThisInterval)
        {
            SetUpNextSpawnInterval();
        }
    }
    /// <summary>
    /// Average batch gap is the span of SpawnTimerRange times TimeTarget_Good, divided by the
    /// expected batch count. Example: target 600 and range 0.1 to 0.7 give 360 seconds.
    /// SpawnAtOnceRange 2 to 4 has midpoint 3, so 30 enemies make 10 batches and the gap is 36
    /// seconds.
    /// </summary>
    void Init_SetUpSpawnInterval()
    {
        float fullSpawnTime = Game.Instance.CurrentLevel.Data.TimeTarget_Good;
        float spawnTime = (fullSpawnTime * Scenario.SpawnTimerRange.Max) - (fullSpawnTime * Scenario.SpawnTimerRange.Min);
        float spawnCount = (float)Scenario.SpawnAtOnceRange.Midpoint;
        float averagerIntervalCount = (float)Scenario.TotalEnemiesAllowed / spawnCount;
        m_normalSpawnIntervalSeconds = spawnTime / averagerIntervalCount;
        m_spawnTimer = new Timer(m_normalSpawnIntervalSeconds);
    }
    /// <summary>
    /// Starts a new gap and sizes the next batch. Example: 30 allowed, 28 spawned and a roll of 4
    /// caps the batch at 2.
    /// </summary>
    void SetUpNextSpawnInterval()
    {
        m_spawnTimer.Reset();
        m_numSpawnedThisInterval = 0;

        m_numToSpawnThisInterval = Scenario.SpawnAtOnceRange.Random();
        if (m_numToSpawnThisInterval + m_totalSpawned_Normal > Scenario.TotalEnemiesAllowed)
            m_numToSpawnThisInterval = Scenario.TotalEnemiesAllowed - m_totalSpawned_Normal;
    }

    #endregion Normal


    #region Onslaught

    /// <summary>
    /// Ticks the between-wave timer every frame, during waves as well; SetUpNextOnslaught resets it
    /// when a wave ends.
    /// </summary>
    void UpdateOnslaughts()
    {
        m_onslaughtTimer.Update(Time.deltaTime);

        switch (m_onslaughtState)
        {
            case OnslaughtStateID.None:  // no onslaught needed for this scenario definition
                return;
            case OnslaughtStateID.BetweenWaves:
        UpdateOnslaughts_BetweenWaves();        break;
            case OnslaughtStateID.Wave:
        UpdateOnslaughts_Wave();                break;
            default:
                GuiManager.ErrorMessage("Hey bro. You aren't handling a state in the EnemeyDirector Update: " + m_onslaughtState);
                break;
        }
    }
    /// <summary>
    /// Switches to Wave once the between-wave timer stops going.
    /// </summary>
    void UpdateOnslaughts_BetweenWaves()
    {
        //inputs 
        if (m_onslaughtTimer.Going)
        {
            return;  //let 'er simmer
        }

        //transitions
        m_onslaughtState = OnslaughtStateID.Wave;
    }
    /// <summary>
    /// Makes one attempt each time the rapid timer stops going. Failed chance rolls still count
    /// toward the wave size, and the concurrent-enemy cap is not checked here.
    /// </summary>
    void UpdateOnslaughts_Wave()
    {
        //inputs 
        m_onslaughtRapidSpawnTimer.Update(Time.deltaTime);
        if (m_onslaughtRapidSpawnTimer.Going)
            return;

        TrySpawnAnEnemy();

        //transitions
        m_numSpawned_thisOnslaught ++;
        m_onslaughtRapidSpawnTimer.Reset();

        if (m_numSpawned_thisOnslaught >= m_numToSpawnThisOnslaught)
            SetUpNextOnslaught();
    }
    /// <summary>
    /// Advances the wave number, returns to BetweenWaves and sizes the next wave.
    /// </summary>
    void SetUpNextOnslaught()
    {
        m_onslaughtWave ++;
        m_numSpawned_thisOnslaught = 0;
        m_onslaughtState = OnslaughtStateID.BetweenWaves;
        m_onslaughtTimer.Reset();

        m_numToSpawnThisOnslaught = Scenario.Onslaught_NumEnemiesRange.Random();
        // Each wave adds (wave - 1) times the multiplier times the rolled count, truncated.
        // Example: roll 10, multiplier 0.5 and wave 3 give 10 + 10 = 20.
        m_numToSpawnThisOnslaught += (int)((m_onslaughtWave-1) * Scenario.Onslaught_WaveEnemyAdditiveMutliplier * m_numToSpawnThisOnslaught) ;

        // Spreads the attempts over a rolled wave duration; for example, 20 seconds for 20 enemies
        // averages 1 second.
        float avgSpawnInterval = Scenario.Onslaught_WaveDurationTimeRange.Random() / m_numToSpawnThisOnslaught;
        RangeF spawnIntervalRange = new RangeF(avgSpawnInterval - k_intervalVariationDuringOnslaughtWave * .5f, avgSpawnInterval + k_intervalVariationDuringOnslaughtWave * .5f);
        // For a 1-second average the range is -0.5 to 2.5, so the minimum is raised to 0.
        spawnIntervalRange.ClampMinAt(0);
        m_onslaughtRapidSpawnTimer.Set(spawnIntervalRange);
    }

    #endregion Onslaught

    #region Cheats

    /// <summary>
    /// Ends the current gap at once. From the lead-in it jumps straight into InSpawnZone and skips
    /// SetUpNextSpawnInterval, so the batch size is whatever is already stored.
    /// </summary>
    public void Cheat_SpawnNextEnemy()
    {
        m_spawnTimer.TimeTravelTo(0);

        // If finished all spawns, the forced add an enemy outside the regular spawn zone
        if (m_spawnState == EnemyDirectorSpawnStateID.LeadInToSpawnZone)
            m_spawnState = EnemyDirectorSpawnStateID.InSpawnZone;
        if (m_spawnState == EnemyDirectorSpawnStateID.FinishedNormalSpawns)
        {
            Globals.LogUnityMessage("Finished all " + Scenario.TotalEnemiesAllowed + "enemy spawns. Forcing an enemy.");
            ForceAnEnemy();
        }
    }
    /// <summary>
    /// Ends the between-wave gap; it only has an effect while in BetweenWaves.
    /// </summary>
    public void ForceNextOnslaught()
    {
        m_onslaughtTimer.TimeTravelTo(0);
    }
    /// <summary>
    /// Spawns without the chance roll and without touching any counter.
    /// </summary>
    public void ForceAnEnemy()
    {
        SpawnAnEnemy();
    }

    #endregion Cheats

    /// <summary>
    /// Rolls against GetSpawnChanceModulator and reports whether an enemy was created.
    /// </summary>
    bool TrySpawnAnEnemy()
    {
        if (SpawnChanceSucceeds())
        {
                SpawnAnEnemy();
            return true;
        }
        //else:
        return false;
    }
    /// <summary>
    /// Uses the centre of a random spawner's meta cell. With no spawners left, it uses a random
    /// outer-ring dead cell, falling back to any outer-ring cell.
    /// </summary>
    void SpawnAnEnemy()
    {
        MetaCell caveToSpawnFrom = GetSpawnPosition_Caves();
        Vector2 position;
        if (caveToSpawnFrom == null)
            position = GetCellToSpawnIn_FreeForm().Center;
        else
            position = caveToSpawnFrom.Center;

        // The prefab name embeds a rolled level: level 2 gives Nexus_Zomblin2_Root.
        string enemyPrefabName = k_NexusBaseName + Scenario.EnemyLevelsRange.Random().ToString() + "_Root";
        DrawnObject obj = DrawnObject.Create(enemyPrefabName);
        obj.SetRootPosition(position);
    }
    /// <summary>
    /// Picks uniformly among spawners; item level affects only the chance roll, not the choice of
    /// cave.
    /// </summary>
    MetaCell GetSpawnPosition_Caves()
    {
        if (!DrawnObject.CategoryObjects.ContainsKey(CategoryID.ZomblinSpawner))
            return null;
        // else:

        List<DrawnObject> zomblinSpawners = DrawnObject.CategoryObjects[CategoryID.ZomblinSpawner];
        if (zomblinSpawners == null || zomblinSpawners.Count == 0)
            return null;
        // else:

        return zomblinSpawners.RandomElement().m_metaCell;
    }
    Cell GetCellToSpawnIn_FreeForm()
    {
        Cell cell = Board.Instance.OutterRingDeadCells.Count > 0 ? Board.Instance.OutterRingDeadCells.RandomElement() : Board.Instance.OutterRingCells.RandomElement();

    	return cell;
    }

    #endregion Main

    #region Load/Save

    /// <summary>
    /// Used only by FirstFramesPassed; neither value is saved.
    /// </summary>
    const int k_frameModulo = 5;
    int m_firstFrameCount = 0;

    /// <summary>
    /// Snapshot of every counter, state and timer except the in-batch rapid timer. Scenario is not
    /// stored and is read again from the level on load.
    /// </summary>
    public SaveData_EnemyDirector GetSaveDataObject()
    {
        return new SaveData_EnemyDirector
        {
            m_spawnState = m_spawnState,
            m_onslaughtState = m_onslaughtState,
            m_normalSpawnIntervalSeconds = m_normalSpawnIntervalSeconds,
            m_numToSpawnThisInterval = m_numToSpawnThisInterval,
            m_totalSpawned_Normal = m_totalSpawned_Normal,
            m_numSpawned_thisOnslaught = m_numSpawned_thisOnslaught,
            m_numSpawnedThisInterval = m_numSpawnedThisInterval,
            m_onslaughtWave = m_onslaughtWave,
            m_numToSpawnThisOnslaught = m_numToSpawnThisOnslaught,
            m_onslaughtTimeRange = m_onslaughtTimeRange.GetSaveDataObject(),
            m_spawnTimer = m_spawnTimer.GetSaveDataObject(),
            m_onslaughtTimer = m_onslaughtTimer.GetSaveDataObject(),
            m_onslaughtRapidSpawnTimer = m_onslaughtRapidSpawnTimer.GetSaveDataObject(),
            m_initialSpawnPointItemLevelTotal = m_initialSpawnPointItemLevelTotal
        };
    }
    public void InitFromSaveData(SaveData_EnemyDirector data)
    {
        m_loadedFromSave = true;
        // Setting Scenario here makes SetupComplete true, so Update skips TrySetup after a load
        // and spawning resumes on the next unpaused frame.
        Scenario = Game.Instance.CurrentLevel.Data.EnemyScenario;
        m_spawnState = data.m_spawnState;
        m_onslaughtState = data.m_onslaughtState;
        m_normalSpawnIntervalSeconds = data.m_normalSpawnIntervalSeconds;
        m_numToSpawnThisInterval = data.m_numToSpawnThisInterval;
        m_totalSpawned_Normal = data.m_totalSpawned_Normal;
        m_numSpawned_thisOnslaught = data.m_numSpawned_thisOnslaught;
        m_numSpawnedThisInterval = data.m_numSpawnedThisInterval;
        m_onslaughtWave = data.m_onslaughtWave;
        m_numToSpawnThisOnslaught = data.m_numToSpawnThisOnslaught;
        m_onslaughtTimeRange = new RangeF( data.m_onslaughtTimeRange );
        m_spawnTimer = new Timer (data.m_spawnTimer);
        m_onslaughtTimer = new Timer(data.m_onslaughtTimer);
        m_onslaughtRapidSpawnTimer = new Timer(data.m_onslaughtRapidSpawnTimer);
        m_initialSpawnPointItemLevelTotal = data.m_initialSpawnPointItemLevelTotal;
    }
    #endregion Load/Save
}
