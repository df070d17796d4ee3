// PreferCloser takes the nearest ring of cells that has a choice; None takes all rings.
public enum CellProximitySearchTypeID
{
    None,
    PreferCloser
}
