// Saved by name.
public enum EnemyDirectorSpawnStateID
{
    LeadInToSpawnZone,
    InSpawnZone,
    FinishedNormalSpawns
}
