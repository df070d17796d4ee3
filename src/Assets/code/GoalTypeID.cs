// Named in the goals sheet's "Objective Type" column.
public enum GoalTypeID
{
    Have,
    Create,
    Match,
    Match5Plus,
    MatchOnDeadLand,
    HarvestFrom,
    DropDragonOn,
    Activate,
    DieFromTimeout,
    DestroyFromNoHP,
    KillZomblins,
    HealLandCell,
    HealDeadLandWithMatch,
    HealAllLand,
    HaveHealedLand,
    Score,
    DragonPower,
    PremiumLand,
    PremiumLand2,
    CloudDungeon
}
