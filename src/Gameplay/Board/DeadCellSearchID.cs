public enum DeadCellSearchID
{
    NeedsHealing
}
