// Why an object died or was removed.
public enum DeathReasonID
{
    NoHPLeft,
    LifeTimedOut,
    Tapped,
    HarvestedAway,
    MasterMatched,
    SlaveMatched,
    Sold,
    SoldOrTrashed,
    Replaced,
    ReachedTarget,
    PurposeFulfilled,
    UnSummoned,
    Error
}
