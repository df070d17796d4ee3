using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One square of land on the board grid. It knows its neighbours, the object occupying it (and one overlapping it for
/// a merge), whether it is filled with death, and whether it is a Cloud Dungeon keyhole.
/// </summary>
public class Cell : MonoBehaviour {
    public static float k_pointMultiplierForHealingDeadTileByPullingObjectFromIt = 1f;

    private const string k_tileDeadeningParticlesPrefabName = "ParticleRoot_TileDeadeningInProgress";
    private const string k_tileDeadenedParticlesPrefabName = "ParticleRoot_TileDeadened";
    private const string k_keyholePendingParticlesPrefabName = "ParticleRoot_KeyholePendingMatch";

    public Cell m_left;
    public Cell m_right;
    public Cell m_up;
    public Cell m_down;

    // Cliff sides show on the front edges (left and down) that have no land next to them, tufts of grass on the back edges.
    public GameObject m_leftWall;
    public GameObject m_downWall;
    public GameObject m_upTuft;
    public GameObject m_rightTuft;

    /// <summary>Sticky cover (score puzzle events): objects on it cannot be dragged away.</summary>
    public bool IsSticky;

    public bool IsKeyhole;
    public bool IsUnlocked;
    public FogGroupID KeyedFogGroupId;
    public MatchObjectDefinition KeyObjectDefinition;

    private Board m_board;
    private Renderer m_renderer;
    private DrawnObject m_occupant;
    private DrawnObject m_overlapOccupant;
    private List<DrawnObject> m_offGridMatchObjects = new List<DrawnObject>();
    private Component_KeyObject m_keyObjectSilhoutte;
    private GameObject m_pendingKeyholeParticles;
    private GameObject m_deadeningParticles;
    private float m_deadeningProgress;

    public int XIndex { get; private set; }
    public int YIndex { get; private set; }
    public bool IsOutterRingCell { get; set; }

    /// <summary>The death filling this land, or null while it is alive.</summary>
    public Component_FilledWithDeath DeathComponent { get; internal set; }

    public bool Dead {
        get { return DeathComponent != null; }
    }

    public bool Occupied {
        get { return m_occupant != null; }
    }

    public bool EmptyAndAlive {
        get { return !Occupied && !Dead; }
    }

    public Vector2 Center {
        get { return Board.MapGridToWorld(XIndex + 0.5f, YIndex + 0.5f); }
    }

    public float X {
        get { return Center.x; }
    }

    public float Y {
        get { return Center.y; }
    }

    public Renderer Renderer {
        get {
            if (m_renderer == null) {
                m_renderer = GetComponent<Renderer>();
            }
            if (m_renderer == null) {
                m_renderer = GetComponentInChildren<Renderer>();
            }
            return m_renderer;
        }
    }

    /// <summary>
    /// The object standing on this cell. The board's lists of empty cells follow it.
    /// </summary>
    public DrawnObject Occupant {
        get { return m_occupant; }
        set {
            m_occupant = value;

            if (m_board == null) {
                return;
            }

            if (m_occupant != null) {
                m_board.EmptyCells.Remove(this);
                m_board.EmptyLivingCells.Remove(this);
                return;
            }

            if (!m_board.EmptyCells.Contains(this)) {
                m_board.EmptyCells.Add(this);
            }
            if (!Dead && !m_board.EmptyLivingCells.Contains(this)) {
                m_board.EmptyLivingCells.Add(this);
            }
        }
    }

    /// <summary>
    /// An object dropped on top of the occupant, waiting to merge with it.
    /// </summary>
    public DrawnObject OverlapOccupant {
        get { return m_overlapOccupant; }
        set { m_overlapOccupant = value; }
    }

    /// <summary>
    /// The drawn silhouette of the key this keyhole waits for. While it waits, the keyhole sparkles.
    /// </summary>
    public Component_KeyObject KeyObjectSilhoutte {
        get { return m_keyObjectSilhoutte; }
        set {
            m_keyObjectSilhoutte = value;

            if (m_keyObjectSilhoutte != null && !IsUnlocked && m_pendingKeyholeParticles == null) {
                m_pendingKeyholeParticles = CreateParticles(k_keyholePendingParticlesPrefabName);
            }
        }
    }

    public void Initialize(Board board, int xIndex, int yIndex) {
        m_board = board;
        XIndex = xIndex;
        YIndex = yIndex;

        transform.parent = board.transform;
        Vector2 center = Center;
        transform.position = new Vector3(center.x, center.y, transform.position.z);
    }

    public void InitWallsAndTufts() {
        SetShown(m_leftWall, m_left == null);
        SetShown(m_downWall, m_down == null);
        SetShown(m_upTuft, m_up == null);
        SetShown(m_rightTuft, m_right == null);
    }

    private static void SetShown(GameObject part, bool shown) {
        if (part != null) {
            part.SetActive(shown);
        }
    }

    public bool HasAnyEmptyAdjacentLivingCells() {
        foreach (Cell neighbor in OrthogonalNeighbors()) {
            if (neighbor.EmptyAndAlive) {
                return true;
            }
        }
        return false;
    }

    private List<Cell> OrthogonalNeighbors() {
        List<Cell> neighbors = new List<Cell>();
        foreach (Cell neighbor in new Cell[] { m_left, m_right, m_up, m_down }) {
            if (neighbor != null) {
                neighbors.Add(neighbor);
            }
        }
        return neighbors;
    }

    #region Death
    /// <summary>
    /// An enemy's dark magic works on this living land; once the progress reaches 1 the land dies at the given level.
    /// </summary>
    public void AddDeadeningProgress(float progress, int upToDeadLevel) {
        if (Dead) {
            return;
        }

        if (m_deadeningParticles == null) {
            m_deadeningParticles = CreateParticles(k_tileDeadeningParticlesPrefabName);
        }

        m_deadeningProgress += progress;

        if (m_deadeningProgress < 1f) {
            return;
        }

        m_deadeningProgress = 0f;
        RemoveParticles(ref m_deadeningParticles);
        Globals.CreateFromPrefabAt(PrefabDB.GetPrefab(k_tileDeadenedParticlesPrefabName), transform.position);

        Component_FilledWithDeath death = m_board.AddDeathComponentToCell(this);
        death.InitDeadLevel(upToDeadLevel, gameObject, true);

        if (m_occupant != null) {
            m_occupant.TryAddDeathComponents();
        }
        if (m_overlapOccupant != null) {
            m_overlapOccupant.TryAddDeathComponents();
        }

        m_board.TryAddLevelDyingVFX();

        if (m_board.LivingCells.Count == 0) {
            Game.Instance.Defeated();
        }
    }

    public bool TryInstantHeal() {
        if (!Dead || DeathComponent.IsImmune()) {
            return false;
        }

        DeathComponent.InstantHeal(1f);
        return true;
    }

    /// <summary>
    /// Heals every dead cell around this one, however much death it holds.
    /// </summary>
    public bool TryInfiniteHealNeighbors() {
        bool healedSomething = false;

        foreach (Cell neighbor in m_board.GetCellRing(this, 1)) {
            if (neighbor != null && neighbor.Dead) {
                neighbor.DeathComponent.InstantHeal(1f);
                healedSomething = true;
            }
        }

        return healedSomething;
    }

    /// <summary>
    /// Called by the death component once it has left this land.
    /// </summary>
    internal void Revived() {
        m_board.DeadCells.Remove(this);
        if (m_board.OutterRingDeadCells != null) {
            m_board.OutterRingDeadCells.Remove(this);
        }

        m_board.TryRemoveLevelDyingVFX(); // before the count grows, so it finds the particles added at this count
        if (!m_board.LivingCells.Contains(this)) {
            m_board.LivingCells.Add(this);
        }
        if (!Occupied && !m_board.EmptyLivingCells.Contains(this)) {
            m_board.EmptyLivingCells.Add(this);
        }

        if (m_occupant != null) {
            m_occupant.TryRemoveDeathComponents();
        }
        if (m_overlapOccupant != null) {
            m_overlapOccupant.TryRemoveDeathComponents();
        }
        if (m_keyObjectSilhoutte != null && m_keyObjectSilhoutte.drawnObject != null) {
            m_keyObjectSilhoutte.drawnObject.TryRemoveDeathComponents();
        }

        foreach (Cell neighbor in OrthogonalNeighbors()) {
            if (neighbor.Occupant != null) {
                neighbor.Occupant.NeighborCellJustRevived(this);
            }
        }

        GoalManager.HealLandCell();

        if (m_board.DeadCells.Count == 0 && !BrataRen.MergeDragons.CloudDungeon.IsThereAnyCellWithFogAndDead()) {
            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_AllLandHealed, gameObject);
            GoalManager.AllLandHealed();
        }
    }
    #endregion

    #region Keyhole
    public void TryRemovePendingKeyholeParticles() {
        RemoveParticles(ref m_pendingKeyholeParticles);
    }
    #endregion

    #region Off Grid Matching
    public void ClearOffGridMatchObjects() {
        m_offGridMatchObjects.Clear();
    }

    public void AddOffGridMatchObject(DrawnObject offGridObject) {
        if (!m_offGridMatchObjects.Contains(offGridObject)) {
            m_offGridMatchObjects.Add(offGridObject);
        }
    }

    /// <summary>
    /// Gathers and reserves the off-grid objects like forObject that lie in this cell and in the cells joined to it
    /// through cells holding such objects.
    /// </summary>
    public void FindAvailableMatchesFor_OffGrid(DrawnObject forObject, ref List<DrawnObject> matchPartners, DrawnObject master) {
        HashSet<Cell> checkedCells = new HashSet<Cell>();
        Queue<Cell> cellsToCheck = new Queue<Cell>();
        cellsToCheck.Enqueue(this);

        while (cellsToCheck.Count > 0) {
            Cell cell = cellsToCheck.Dequeue();

            if (!checkedCells.Add(cell)) {
                continue;
            }

            bool joined = (cell == this);

            foreach (DrawnObject candidate in cell.m_offGridMatchObjects) {
                if (candidate == forObject || candidate == master || (matchPartners != null && matchPartners.Contains(candidate))) {
                    joined = true;
                    continue;
                }

                if (candidate.Definition != forObject.Definition || candidate.Dead || m_board.GetCell(candidate.X, candidate.Y) != cell) {
                    continue; // Not alike, dead, or moved on since the board last sorted the off-grid objects.
                }
                if (!candidate.TryClaimForMatch(master)) {
                    continue;
                }

                if (matchPartners == null) {
                    matchPartners = new List<DrawnObject>();
                }
                matchPartners.Add(candidate);
                joined = true;
            }

            if (joined) {
                foreach (Cell neighbor in cell.OrthogonalNeighbors()) {
                    cellsToCheck.Enqueue(neighbor);
                }
            }
        }
    }
    #endregion

    #region Save
    public SaveData_Cell GetSaveDataObject() {
        SaveData_Cell saveData = new SaveData_Cell();
        saveData.m_xIndex = XIndex;
        saveData.m_yIndex = YIndex;
        saveData.m_exists_deathComponent = Dead;

        if (Dead) {
            saveData.m_deathSaveData = DeathComponent.GetSaveDataObject();
        }

        saveData.m_isKeyhole = IsKeyhole;

        if (IsKeyhole) {
            saveData.m_isUnlocked = IsUnlocked;
            saveData.m_keyedFogGroupIdName = KeyedFogGroupId.ToString();
            saveData.m_keyObjectPrefabName = (KeyObjectDefinition != null) ? KeyObjectDefinition.PrefabName : string.Empty;
        }

        return saveData;
    }

    public void InitFromLoadedData(SaveData_Cell loadedData) {
        if (loadedData.m_exists_deathComponent && loadedData.m_deathSaveData != null) {
            Component_FilledWithDeath death = m_board.AddDeathComponentToCell(this);
            death.InitFromSaveData(loadedData.m_deathSaveData);
        }

        if (loadedData.m_isKeyhole) {
            IsKeyhole = true;
            IsUnlocked = loadedData.m_isUnlocked;
            KeyedFogGroupId = Globals.GetEnumValue<FogGroupID>(loadedData.m_keyedFogGroupIdName);

            if (MatchObjectDefinition.Definitions.ContainsKey(loadedData.m_keyObjectPrefabName)) {
                KeyObjectDefinition = MatchObjectDefinition.Definitions[loadedData.m_keyObjectPrefabName];
            }
        }
    }
    #endregion

    // Looped particles kept on this cell until taken away.
    private GameObject CreateParticles(string particlePrefabName) {
        GameObject particles = Globals.CreateFromPrefabAt(PrefabDB.GetPrefab(particlePrefabName), transform.position);
        if (particles != null) {
            particles.transform.parent = transform;
        }
        return particles;
    }

    private static void RemoveParticles(ref GameObject particles) {
        if (particles != null) {
            Destroy(particles);
            particles = null;
        }
    }
}
