/*
 * Holds one enemy scenario's tuning, read from a spreadsheet resource, plus a static table of all
 * scenarios keyed by ID. LoadEnemyScenarioDefs reads the Enemy Scenarios tab, builds a definition
 * for each row with a non-empty Scenario ID and adds it to Scenarios. It has to run before
 * anything looks a scenario up.
 */
using UnityEngine;
using System;

public class EnemyScenarioDefinition  {
    #region Definition

	public string ID;
    const string k_DataResourceFileName = "_Data_Enemy Scenarios";
    const string k_DataTabName = "Enemy Scenarios";

	public int TotalEnemiesAllowed;
	public float MaxConcurrentEnemies;
    public RangeI EnemyLevelsRange;
    public RangeI SpawnAtOnceRange;
    /// <summary>
    /// A pair of fractions of the level's good-time target; EnemyDirector uses only the span
    /// between them to space normal batches.
    /// </summary>
    public RangeF SpawnTimerRange;

    /// <summary>
    /// The onslaught fields below keep their defaults unless the row has an onslaught time range;
    /// this flag records which case applies.
    /// </summary>
    public bool	HasOnslaughts;
	public RangeF Onslaught_BetweenWaveTimeRange;
	public RangeF Onslaught_WaveDurationTimeRange;
	public RangeI Onslaught_NumEnemiesRange;
    /// <summary>
    /// Fraction of a wave's rolled count that is added once for each earlier wave.
    /// </summary>
    public float Onslaught_WaveEnemyAdditiveMutliplier;

	public EnemyScenarioDefinition(ExcelRow row )
	{
		ID = (string) row["Scenario ID"];
		TotalEnemiesAllowed = (int) row["Total Enemies"];
		MaxConcurrentEnemies = (float) row["Max Concurrent Enemies"];
		EnemyLevelsRange = (RangeI) row["Enemy Level Range"];
		SpawnTimerRange = (RangeF) row["Spawn Timer Range"];
		SpawnAtOnceRange = (RangeI) row["Spawn At Once Range"];
		// Whether the between-wave range is present decides on its own whether the other onslaught
		// columns are read.
		if (row["Onslaught: Every Time Range"].HasValue)
		{
			HasOnslaughts = true;
	        Onslaught_BetweenWaveTimeRange = (RangeF) row["Onslaught: Every Time Range"];
	        Onslaught_WaveDurationTimeRange = (RangeF) row["Onslaught: Lasts For Seconds"];
	        Onslaught_NumEnemiesRange = (RangeI) row["Onslaught: Num Enemies Range"];
            Onslaught_WaveEnemyAdditiveMutliplier = (float) row["Onslaught: Enemy Count Additional Multiplier Per Wave"];
		}
	}

    #endregion Definition

    #region Data

    public static void LoadEnemyScenarioDefs()
    {
        LoadSheet(k_DataTabName);
    }
    static void LoadSheet(string sheetName)
    {
        ExcelTextDatabase sheet = new ExcelTextDatabase( k_DataResourceFileName, sheetName );

        EnemyScenarioDefinition currentDefinition = null;

        foreach(ExcelRow row in sheet.Rows)
        {
            // Rows with an empty ID are skipped.
            if ((string) row["Scenario ID"] == string.Empty)
                continue;
            else
            {
                currentDefinition = new EnemyScenarioDefinition(row);
                Scenarios.Add(currentDefinition.ID, currentDefinition);
            }
        }
    }

    public static UberDictionary<string, EnemyScenarioDefinition> Scenarios = new UberDictionary<string, EnemyScenarioDefinition>("Enemy Scenarios", "EnemyScenarioDefinition");

    #endregion Data
}
