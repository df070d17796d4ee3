/*
 * Builds enemy tuning records from one spreadsheet tab and registers each with
 * MatchObjectDefinition.AddDefinitionToDictionary. LoadEnemyDefs passes the tab name to LoadSheet,
 * which reads every row with a non-empty Prefab cell, fills the shared being fields first and then
 * the enemy fields. Each evil action (break, kill tile, steal) turns on only when its weight cell
 * has a value, so a blank weight leaves that flag false and its weight zero.
 */
using UnityEngine;

public class EnemyDefinition : BeingDefinition {
    private const string k_DataResourceFileName = "_Data_Enemy Definitions";
    private const string k_DataTabName = "Enemy Definitions";

    public RangeF IdleTimeRange;
    public float Chance_EvilAction;

    public float AttackObjectRange;

    public float Weight_Break = 0;
    public float Weight_KillTile = 0;
    public float Weight_Steal = 0;

    public bool Breaks = false;
    public bool KillsTiles = false;
    public bool Steals = false;

    public int Break_UpToLevel;
    public RangeF SecondsToAttackForRange;

    public int KillTile_UpToLevel;
    public float KillTile_Seconds;

    public int Steal_UpToLevel;
    public float Steal_SecondsPerLevel;

    public string ChannelSpellPrefabEffectName;

    // This method should be called in startup.
    public static void LoadEnemyDefs() {
        LoadSheet(k_DataTabName);
    }

    private static void LoadSheet(string sheetName) {
        ExcelTextDatabase enemyDefs = new ExcelTextDatabase(k_DataResourceFileName, sheetName);
        EnemyDefinition enemyDef = null;
        foreach(ExcelRow row in enemyDefs.Rows) {
            // Rows with an empty Prefab cell are skipped, so blank or spacer rows produce no
            // definition.
            if((string)row["Prefab"] == string.Empty) continue;
            enemyDef = new EnemyDefinition();
            // Base fields are read before enemy fields, so any field both methods set ends up with
            // the enemy value.
            enemyDef.LoadRowBaseData(row);
            enemyDef.LoadRowEnemyData(row);
            // Put our definition into the DB
            MatchObjectDefinition.AddDefinitionToDictionary(enemyDef);
        }
    }

    private void LoadRowEnemyData(ExcelRow row) {
        Type = MatchObjectDefinitionTypeID.Enemy;
        WalkSpeed = (float)row["Move Speed (Normal)"];
        FastSpeed = (float)row["Move Speed (Fast)"];
        IdleTimeRange = (RangeF)row["Idle Time Range Seconds"];
        Chance_EvilAction = (float)row["Evil Action Chance"];
        AttackObjectRange = (float)row["Attack Object Range"];

        ChannelSpellPrefabEffectName = (string)row["Channel Spell Particle Prefab"];

        // Break
        if(row["Break Obj: Weight"].HasValue) {
            Weight_Break = (float)row["Break Obj: Weight"];
            Break_UpToLevel = (int)row["Break Obj: Up to Level"];
            SecondsToAttackForRange = (RangeF)row["Break Obj: Seconds to Attack For"];
            Breaks = true;
        }
        
        // Kill Tile
        if(row["Kill Tile: Weight"].HasValue) {
            Weight_KillTile = (float)row["Kill Tile: Weight"];
            KillTile_UpToLevel = (int)row["Kill Tile: Death Level"];
            // Enemy divides frame time by this value to get progress, so 2 seconds with a 0.016 s
            // frame adds 0.008 per frame.
            KillTile_Seconds = (float)row["Kill Tile: Seconds"];
            KillsTiles = true;
        }

        // Steal
        if(row["Steal: Weight"].HasValue) {
            Weight_Steal = (float)row["Steal: Weight"];
            Steal_UpToLevel = (int)row["Steal: Up To Level"];
            Steal_SecondsPerLevel = (float)row["Steal: Secs per Item Level"];
            Steals = true;
        }

        // These two values are set the same way for every enemy, whatever the row holds.
        RequiresCellPlacement = false;
        ImmuneToDeathComponent = true;
    }
}
