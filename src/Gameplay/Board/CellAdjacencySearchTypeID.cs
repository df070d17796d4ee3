// Whether a search for free cells prefers the ones beside the cells searched around; PreferAdjacent is another name of PreferNeighboringCells.
public enum CellAdjacencySearchTypeID
{
    AllowAll,
    PreferNeighboringCells,
    PreferAdjacent = PreferNeighboringCells
}
