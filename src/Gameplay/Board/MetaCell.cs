using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rectangle of board cells that one object stands on, given by its lower left cell (the anchor) and its size.
/// Two meta cells over the same cells are equal.
/// </summary>
public class MetaCell {
    private const string k_redHighlightPrefabName = "Highlight_Red1x1";

    public int m_widthInCells;
    public int m_heightInCells;

    private int m_xIndex;
    private int m_yIndex;
    private List<Cell> m_cells = new List<Cell>();
    private List<GameObject> m_redHighlights = new List<GameObject>();

    public MetaCell(int lowerLeftXIndex, int lowerLeftYIndex, int widthInCells, int heightInCells) {
        m_xIndex = lowerLeftXIndex;
        m_yIndex = lowerLeftYIndex;
        m_widthInCells = widthInCells;
        m_heightInCells = heightInCells;

        for (int i = 0; i < widthInCells; i++) {
            for (int j = 0; j < heightInCells; j++) {
                m_cells.Add(Board.Instance.GetCell(lowerLeftXIndex + i, lowerLeftYIndex + j, false, false));
            }
        }
    }

    public MetaCell(Cell cell) : this(cell.XIndex, cell.YIndex, 1, 1) {
    }

    /// <summary>The lower left cell.</summary>
    public Cell Anchor {
        get { return m_cells.Count > 0 ? m_cells[0] : null; }
    }

    public bool HasCell {
        get { return Anchor != null; }
    }

    public int Area {
        get { return m_widthInCells * m_heightInCells; }
    }

    public Vector2 Center {
        get { return Board.MapGridToWorld(m_xIndex + m_widthInCells / 2f, m_yIndex + m_heightInCells / 2f); }
    }

    public float X {
        get { return Center.x; }
    }

    public float Y {
        get { return Center.y; }
    }

    public bool Occupied {
        get {
            foreach (Cell cell in m_cells) {
                if (cell != null && cell.Occupied) {
                    return true;
                }
            }
            return false;
        }
    }

    private bool HasAllCells {
        get { return !m_cells.Contains(null); }
    }

    #region Occupation
    public bool CanBeOccupiedBy(DrawnObject obj) {
        if (!HasAllCells) {
            return false;
        }

        foreach (Cell cell in m_cells) {
            if (IsObstructedFor(cell, obj)) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Whether obj can be dropped on top of the single object filling these cells, to merge with it.
    /// </summary>
    public bool CanBeOverlapOccupiedBy(DrawnObject obj) {
        if (!HasAllCells) {
            return false;
        }

        DrawnObject underneath = null;

        foreach (Cell cell in m_cells) {
            if (cell.OverlapOccupant != null && cell.OverlapOccupant != obj) {
                return false;
            }
            if (!KeyholeTakes(cell, obj)) {
                return false;
            }
            if (cell.Occupant == null || cell.Occupant == obj) {
                return false;
            }
            if (underneath == null) {
                underneath = cell.Occupant;
            }
            else if (underneath != cell.Occupant) {
                return false;
            }
        }

        return underneath != null && underneath.m_metaCell != null && underneath.m_metaCell.Equals(this);
    }

    /// <summary>
    /// Whether the objects on these cells can all be pushed aside for obj.
    /// </summary>
    public bool OccupantsCanBePushedOutAndOccupiedBy(DrawnObject obj) {
        if (!HasAllCells) {
            return false;
        }

        foreach (Cell cell in m_cells) {
            if (!KeyholeTakes(cell, obj)) {
                return false;
            }
        }

        List<DrawnObject> occupants = GetOccupants();
        if (occupants == null) {
            return true;
        }

        foreach (DrawnObject occupant in occupants) {
            if (occupant != obj && !occupant.IsInADraggableState()) {
                return false;
            }
        }

        return true;
    }

    public bool IsFullyOccupiedBy(DrawnObject obj, bool countOverlappingSlot) {
        if (!HasAllCells) {
            return false;
        }

        foreach (Cell cell in m_cells) {
            if (cell.Occupant != obj && !(countOverlappingSlot && cell.OverlapOccupant == obj)) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Whether obj sits in these cells only as the object dropped on top of another.
    /// </summary>
    public bool IsOverlapObject(DrawnObject obj) {
        foreach (Cell cell in m_cells) {
            if (cell != null && cell.OverlapOccupant == obj) {
                return true;
            }
        }
        return false;
    }

    public void SetOccupant(DrawnObject obj) {
        foreach (Cell cell in m_cells) {
            if (cell != null) {
                cell.Occupant = obj;
            }
        }
    }

    public void SetOverlapOccupant(DrawnObject obj) {
        foreach (Cell cell in m_cells) {
            if (cell != null) {
                cell.OverlapOccupant = obj;
            }
        }
    }

    /// <summary>
    /// Takes obj off these cells. An object left overlapping becomes the occupant.
    /// </summary>
    public void Vacate(DrawnObject obj) {
        foreach (Cell cell in m_cells) {
            if (cell == null) {
                continue;
            }
            if (cell.OverlapOccupant == obj) {
                cell.OverlapOccupant = null;
            }
            if (cell.Occupant == obj) {
                DrawnObject overlapping = cell.OverlapOccupant;
                cell.OverlapOccupant = null;
                cell.Occupant = overlapping;
            }
        }
    }

    /// <summary>
    /// Every object on these cells, occupying or overlapping; null when there is none.
    /// </summary>
    public List<DrawnObject> GetOccupants() {
        List<DrawnObject> occupants = new List<DrawnObject>();

        foreach (Cell cell in m_cells) {
            if (cell == null) {
                continue;
            }
            if (cell.Occupant != null && !occupants.Contains(cell.Occupant)) {
                occupants.Add(cell.Occupant);
            }
            if (cell.OverlapOccupant != null && !occupants.Contains(cell.OverlapOccupant)) {
                occupants.Add(cell.OverlapOccupant);
            }
        }

        return occupants.Count > 0 ? occupants : null;
    }

    private static bool IsObstructedFor(Cell cell, DrawnObject obj) {
        if (cell.Occupant != null && cell.Occupant != obj) {
            return true;
        }
        if (cell.OverlapOccupant != null && cell.OverlapOccupant != obj) {
            return true;
        }
        return !KeyholeTakes(cell, obj);
    }

    // A locked keyhole only takes the key it waits for.
    private static bool KeyholeTakes(Cell cell, DrawnObject obj) {
        return !cell.IsKeyhole || cell.IsUnlocked || BrataRen.MergeDragons.CloudDungeon.FitsKeyhole(obj, cell);
    }

    public void HighlightRed_AnyObstructingCells(DrawnObject obj) {
        UnhighlightAnyRedCells();
        GameObject prefab = null;

        foreach (Cell cell in m_cells) {
            if (cell == null || !IsObstructedFor(cell, obj)) {
                continue;
            }

            if (prefab == null) {
                prefab = PrefabDB.GetPrefab(k_redHighlightPrefabName);
            }

            GameObject highlight = Globals.CreateFromPrefabAt(prefab, cell.transform.position);
            if (highlight != null) {
                m_redHighlights.Add(highlight);
            }
        }
    }

    public void UnhighlightAnyRedCells() {
        foreach (GameObject highlight in m_redHighlights) {
            Object.Destroy(highlight);
        }
        m_redHighlights.Clear();
    }
    #endregion

    #region Searches
    /// <summary>
    /// Whether the cells meet a search's terms: free of objects, alive, not under sticky cover, as allowed, and no
    /// locked keyhole among them.
    /// </summary>
    public bool MeetsRequirements(bool allowOccupiedCells, bool allowDeadCells, bool allowStickyCells) {
        foreach (Cell cell in m_cells) {
            if (cell == null) {
                return false;
            }
            if (!allowOccupiedCells && cell.Occupied) {
                return false;
            }
            if (!allowDeadCells && cell.Dead) {
                return false;
            }
            if (!allowStickyCells && cell.IsSticky) {
                return false;
            }
            if (cell.IsKeyhole && !cell.IsUnlocked) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Whether the two share a column or a row of cells.
    /// </summary>
    public bool SharesXorYOverlap(MetaCell other) {
        bool xOverlap = m_xIndex < other.m_xIndex + other.m_widthInCells && other.m_xIndex < m_xIndex + m_widthInCells;
        bool yOverlap = m_yIndex < other.m_yIndex + other.m_heightInCells && other.m_yIndex < m_yIndex + m_heightInCells;
        return xOverlap || yOverlap;
    }

    /// <summary>
    /// Whether this lies fewer rings of cells from target than from does.
    /// </summary>
    public bool IsCloserToInCellRingCount(MetaCell from, MetaCell target) {
        if (from == null) {
            return true;
        }

        return CellRingCount(this, target) < CellRingCount(from, target);
    }

    private static int CellRingCount(MetaCell a, MetaCell b) {
        return Mathf.Max(Mathf.Abs(a.m_xIndex - b.m_xIndex), Mathf.Abs(a.m_yIndex - b.m_yIndex));
    }

    public bool HasAnyDeadCells() {
        foreach (Cell cell in m_cells) {
            if (cell != null && cell.Dead) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The dead level of these cells on average, living cells counting as level 0.
    /// </summary>
    public int GetAverageDeathLevel() {
        int total = 0;
        int count = 0;

        foreach (Cell cell in m_cells) {
            if (cell == null) {
                continue;
            }
            count++;
            if (cell.Dead) {
                total += cell.DeathComponent.DeadLevel.Level;
            }
        }

        return count == 0 ? 0 : Mathf.RoundToInt((float)total / count);
    }

    /// <summary>
    /// Gathers and reserves the objects that would merge with master placed here: those like it in these cells and in
    /// the cells joined to them through cells holding such objects.
    /// </summary>
    public void FindAvailableMatchesFor_Recursive(MatchObjectDefinition definition, ref List<DrawnObject> matchPartners, DrawnObject master) {
        FindAvailableMatches(definition, ref matchPartners, master, new HashSet<Cell>(), true);
    }

    /// <summary>
    /// As FindAvailableMatchesFor_Recursive, without reserving the objects found.
    /// </summary>
    public void FindAvailableMatchesFor_Recursive_NoReservation(MatchObjectDefinition definition, ref List<DrawnObject> matchPartners, DrawnObject master, HashSet<Cell> checkedCells) {
        FindAvailableMatches(definition, ref matchPartners, master, checkedCells, false);
    }

    private void FindAvailableMatches(MatchObjectDefinition definition, ref List<DrawnObject> matchPartners, DrawnObject master, HashSet<Cell> checkedCells, bool reserve) {
        Queue<Cell> cellsToCheck = new Queue<Cell>();

        foreach (Cell cell in m_cells) {
            if (cell != null) {
                cellsToCheck.Enqueue(cell);
            }
        }

        while (cellsToCheck.Count > 0) {
            Cell cell = cellsToCheck.Dequeue();

            if (!checkedCells.Add(cell)) {
                continue;
            }

            bool joined = m_cells.Contains(cell);
            joined |= TryAddMatchPartner(cell.Occupant, definition, ref matchPartners, master, reserve);
            joined |= TryAddMatchPartner(cell.OverlapOccupant, definition, ref matchPartners, master, reserve);

            if (!joined) {
                continue;
            }

            foreach (Cell neighbor in new Cell[] { cell.m_left, cell.m_right, cell.m_up, cell.m_down }) {
                if (neighbor != null) {
                    cellsToCheck.Enqueue(neighbor);
                }
            }
        }
    }

    private static bool TryAddMatchPartner(DrawnObject candidate, MatchObjectDefinition definition, ref List<DrawnObject> matchPartners, DrawnObject master, bool reserve) {
        if (candidate == null) {
            return false;
        }
        if (candidate == master || (matchPartners != null && matchPartners.Contains(candidate))) {
            return true;
        }
        if (candidate.Dead || candidate.IsDying()) {
            return false;
        }
        if (candidate.Definition != definition && (master == null || !master.IsValidInputCategoryMatch(candidate))) {
            return false;
        }
        if (reserve && !candidate.TryClaimForMatch(master)) {
            return false;
        }

        if (matchPartners == null) {
            matchPartners = new List<DrawnObject>();
        }
        matchPartners.Add(candidate);
        return true;
    }
    #endregion

    public override bool Equals(object obj) {
        MetaCell other = obj as MetaCell;
        return other != null && other.m_xIndex == m_xIndex && other.m_yIndex == m_yIndex &&
               other.m_widthInCells == m_widthInCells && other.m_heightInCells == m_heightInCells;
    }

    public override int GetHashCode() {
        return ((m_xIndex * 397 + m_yIndex) * 397 + m_widthInCells) * 397 + m_heightInCells;
    }

    public override string ToString() {
        return "[" + m_xIndex + ", " + m_yIndex + "] (" + m_widthInCells + " x " + m_heightInCells + ")";
    }
}
