// Categories of objects, named in the data sheets (object categories, goal targets, merge and cost categories).
public enum CategoryID
{
    NONE,
    ANY,
    Eggs,
    Nests,
    EggChests,
    NestVaults,
    TreasureChests,
    LootOrbs,
    StarterBundle_1,
    MonsterHouse,
    ZomblinSpawner,
    CoinStorage,
    StoneStorage,
    NotInEvents,
    AlreadyHasWinParticles,
    NoCategoryID = NONE // another name of NONE
}
