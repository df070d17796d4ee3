
/*
 * Lists the booster selection states, with None as the zero default.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
    public enum GGBoosterType
    {
        None = 0,
        ShovelSelected = 1,
        BombSelected = 2,
        SwapperSelected = 3,
    }
}
