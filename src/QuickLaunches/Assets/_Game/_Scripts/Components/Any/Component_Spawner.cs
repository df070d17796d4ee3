/*
 * Makes an object drop loot nearby at random intervals, following its spawn definition. Init must
 * supply the drawn object before Start, which rolls the first interval and may attach a progress
 * bar fed by Event_UpdateSpawnProgressMeter. Update counts down only while the simulation runs in
 * a level or home, outside score-puzzle events, and while the object can spawn. At zero it spawns
 * a random number of items, stopping at the first failure, spends a charge if something appeared,
 * and re-rolls the interval. With finite charges the component disables itself once none remain.
 */
using UnityEngine;

public class Component_Spawner : MonoBehaviour
{
    // public
    public SpawnBehaviorDefinition m_spawnDef;
    
    // private
    DrawnObject m_drawnObject;
    /// <summary>
    /// Seconds left until the next pulse; it counts down and may go below zero before TrySpawn
    /// resets it.
    /// </summary>
    float m_timeToNextSpawn;
    /// <summary>
    /// The rolled length of the current interval, kept so progress can be shown as a fraction.
    /// </summary>
    float m_initialTimeToNextSpawn;
    
    // ==================================================
    // PUBLIC METHODS
    
    public void Init(DrawnObject drawnObject)
    {
        m_drawnObject = drawnObject;
        // Replaces any inspector-assigned definition with the object's own.
        m_spawnDef = drawnObject.Definition.SpawnDefinition;
    }
    
    // ==================================================
    // PRIVATE METHODS
    
    void Start()
    {
        ResetSpawnTimer();
        TryAddProgressMeter();
    }
    
    void ResetSpawnTimer()
    {
        m_timeToNextSpawn = m_spawnDef.SpawnPulseSecondsRange.Random();
        m_initialTimeToNextSpawn = m_timeToNextSpawn;
    }
    
    void TryAddProgressMeter()
    {
        // Outside a level or home no progress bar is attached.
        if (! Game.InLevelOrHome)
            return;

        if (m_spawnDef.ShowProgressBar)
        {
            // Only one progress meter per object, so a conflict is reported instead of attached.
            if (m_drawnObject.HasProgressMeter)
            {
                GuiManager.ErrorMessage("Trying to attach a Spawner Progress Meter to an object that already has a progress meter.");
            }
            else
            {
                m_drawnObject.AttachProgressBar("NGUI_InWorld_ProgressMeter_Emit", Event_UpdateSpawnProgressMeter);
            }
        }
    }
    
    public void Event_UpdateSpawnProgressMeter(UISlider slider, UILabel label)
    {
        // Fraction of the interval elapsed; example: initial 10, remaining 4 gives 0.6.
        slider.value = (m_initialTimeToNextSpawn - m_timeToNextSpawn) / m_initialTimeToNextSpawn;
    }

    void Update()
    {
        if (Game.IsSimulationPaused() || ! Game.InLevelOrHome)
        {
            return;
        }
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            return;
        }
        // Charges are counted on the drawn object; at zero or below the component disables itself,
        // so Update stops running.
        if (! m_spawnDef.HasInfiniteSpawns && m_drawnObject.m_spawnChargesLeft <= 0)
        {
            enabled = false;
            return;
        }

        // While spawning is blocked the countdown holds rather than resets.
        if (! m_drawnObject.CanSpawnObjectsRightNow())
        {
            return;
        }


        m_timeToNextSpawn -= Time.deltaTime;
        if (m_timeToNextSpawn <= 0.0f)
        {
            TrySpawn();
        }
    }
    
    void TrySpawn()
    {
        int spawnCount = m_spawnDef.SpawnCountPerPulse.Random();
        bool spawnedSomething = false;
        
        // Stops at the first spawn that fails, so a pulse may yield fewer items than rolled.
        for (int i=0; i<spawnCount; i++)
        {
            spawnedSomething = SpawnSomething();
            if ( ! spawnedSomething)
            {
                break; // if nothing could be spawned, don't spawn any more
            }
        }

        if (spawnedSomething)
        {
            ObjectAnim.PlaySpawnedSomething(m_drawnObject);
            
            // One charge is spent per pulse, not per item.
            if (! m_spawnDef.HasInfiniteSpawns)
            {
                m_drawnObject.m_spawnChargesLeft--;
            }
        }

        // Resets even when nothing spawned, so the next try waits a full new interval.
        ResetSpawnTimer();
    }

    bool SpawnSomething()
    {
        // The swoop animation is on unless the definition suppresses it.
        DrawnObject candidate = m_spawnDef.SpawnNearby_LootTable.TryDropWithinRadius(m_drawnObject, m_spawnDef.SpawnRadius, ! m_spawnDef.SuppressSpawnSwoop);
        
        if (candidate != null)
        {
            if (m_spawnDef.SFX_SpawnItem != null)
            {
                AudioManager.Instance.PlayAt(m_spawnDef.SFX_SpawnItem, candidate.gameObject);
            }
            else
            {
                // Falls back to the generic appear sound when the definition has no clip.
                AudioManager.Instance.PlayAt(AudioManager.Instance.SFX_ObjectGrowsOrMiscAppears, candidate.gameObject);
            }
        }

        return candidate != null;
    }
}


/**
 * A SpawnBehaviorDefinition tells an in-level object that it should toss out other 
 * things randomly at regular intervals.
 */
public class SpawnBehaviorDefinition
{
    public LootTable SpawnNearby_LootTable;
    public RangeI SpawnCountPerPulse;
    public RangeF SpawnPulseSecondsRange;
    
    public bool SuppressSpawnSwoop;
    public bool ShowProgressBar;
    
    public int SpawnRadius;
    public int SpawnCycleCharges = -1; // this is how many times it will cycle before it stops spawning. If < 0, it won't ever stop spawning.
    
    public AudioClip SFX_SpawnItem; // if null, use default
    
    /// <summary>
    /// Built from one spreadsheet row; the loot, pulse time and radius columns are read
    /// unconditionally, and the rest have defaults.
    /// </summary>
    public SpawnBehaviorDefinition(ExcelRow row)
    {
        
        SpawnNearby_LootTable = Globals.TryGetLoot((string)row["Loot Spawn Nearby"]);
        SpawnPulseSecondsRange = (RangeF)row["Loot Spawn Pulse Time Range"];
        SpawnRadius = (int)row["Loot Spawn Radius"];
        
        // optional columns
        SuppressSpawnSwoop = (bool)row["Loot Spawn Suppress Swoop"];

        // The SFX column may be absent or empty, and then the clip stays null.
        if (row.HasColumn("Loot Spawn SFX") && row["Loot Spawn SFX"].HasValue)
        {
            SFX_SpawnItem = AudioManager.Instance.GetClipByVariableName((string)row["Loot Spawn SFX"]);
        }
        
        // An empty count range means exactly one item per pulse.
        if (row["Loot Spawn Count Range"].HasValue)
            SpawnCountPerPulse = (RangeI)row["Loot Spawn Count Range"];
        else
            SpawnCountPerPulse = new RangeI(1, 1);

        // Left at -1, meaning unlimited, when the cell is empty.
        if (row["Loot Spawn Cycle Charges"].HasValue)
            SpawnCycleCharges = (int)row["Loot Spawn Cycle Charges"];

        // Stays false when the column is absent.
        if (row.HasColumn("Loot Spawn Show Progress Bar"))
            ShowProgressBar = (bool)row["Loot Spawn Show Progress Bar"];
    }
    
    public bool HasInfiniteSpawns
    {
        // Only negative values mean unlimited; 0 counts as a finite charge count.
        get { return SpawnCycleCharges < 0; }
    }
}
