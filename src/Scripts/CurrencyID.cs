// Emblems are the coins and Premium the gems. Named in the shop sheets.
public enum CurrencyID
{
    NONE,
    Emblems,
    Stone,
    Premium,
    Energy,
    Life,
    Booster_Shovel,
    Booster_Bomb,
    Booster_Swapper
}
