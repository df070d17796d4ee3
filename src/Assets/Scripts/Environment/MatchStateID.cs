// State of an object on the board. Idle is the resting state in which beings run their own state machine;
// Basic and Normal are other names of it.
public enum MatchStateID
{
    Idle,
    Basic = Idle,
    Normal = Idle,
    Icon,
    DrawOnly,
    Keyhole,
    SwoopingToCell,
    SwoopingToOffGridLocation,
    PostSwoopStillSelected,
    ReservedForMatch,
    ReservedForMatchRecheck,
    Matching,
    ReservedByEnemy,
    BeingCarried,
    FlyingToUI,
    Dying,
    Death
}
