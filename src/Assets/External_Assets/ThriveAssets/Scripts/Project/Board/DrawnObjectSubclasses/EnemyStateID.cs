public enum EnemyStateID
{
    Idle,
    Spawning,
    DropItem,
    Wander,
    BreakSomething,
    StealSomething,
    KillTile
}
