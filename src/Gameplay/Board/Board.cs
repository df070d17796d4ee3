/*
 * Builds and queries a level's cell grid. LoadNewBoard reads the ground, death and entity tile
 * layers of a MapData, together with any saved level data, into Cell objects stored by [x][y]
 * index. It skips positions the FogMap still covers and positions whose state came from the save.
 * While cells are created or die, parallel lists of living, empty, empty-living, dead and all
 * cells are kept, and the random-pick, fullness and land-health queries read them. A fixed linear
 * isometric transform held in static fields converts between grid and world space and underlies
 * the bounds, camera placement and every world-space lookup. Ring searches grow outward from a
 * cell or block of cells to find free cells or multi-cell MetaCells, and GetSaveDataObject writes
 * cell and fog state back out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static members reach the live board through the Instance property inherited from
/// Singleton&lt;Board&gt;, so they always act on the current board rather than a specific object.
/// </summary>
public class Board : Singleton<Board> {
    /// <summary>
    /// Copied from the map data in LoadNewBoard; every index check in this class (InBounds,
    /// GetCell, the MetaCell bounds tests) compares against these two values.
    /// </summary>
    public int m_widthInCells;
    public int m_heightInCells;
    /// <summary>
    /// Starts as width * height and loses one for each null ground tile met at an unfogged
    /// position, including later single-cell loads, so it approximates the number of real cells;
    /// PlayObjectAppearAnimsOnLoad compares it with 150.
    /// </summary>
    private int m_totalCellCount;
    /// <summary>
    /// World-space box around the grid, built by LockInBounds; its z size is 999999 so only x and y
    /// decide containment.
    /// </summary>
    public Bounds m_bounds;
    /// <summary>
    /// Same box widened by three cells on every side, used by InWideBounds_WorldSpace for objects
    /// allowed to sit off the grid.
    /// </summary>
    public Bounds m_boundsWideForOffGridObjects;
    public const float k_zForLevelParticles = -5f;
    /// <summary>
    /// Distinct egg prefab names found in the map's entity layer; CatalogLevelEgg keeps each name
    /// only once.
    /// </summary>
    public List<string> LevelEggPrefabNames = new List<string>();
    private Level m_ownerLevel;
    private const int k_NO_TILE = 0;
    /// <summary>
    /// Indexed [x][y]; an entry stays null where the ground layer has no tile or where fog has not
    /// yet let the cell load, which is why most lookups test for null.
    /// </summary>
    private Cell[][] m_cells;
    /// <summary>
    /// These lists overlap: CreateCell adds each new cell to LivingCells, EmptyCells,
    /// EmptyLivingCells and AllCells, and AddDeathComponentToCell moves it from the two living
    /// lists into DeadCells; this class never removes anything from EmptyCells or AllCells.
    /// </summary>
    public List<Cell> LivingCells = new List<Cell>();
    public List<Cell> EmptyCells = new List<Cell>();
    public List<Cell> EmptyLivingCells = new List<Cell>();
    public List<Cell> DeadCells = new List<Cell>();
    public List<Cell> AllCells = new List<Cell>();
    public FogMap m_fogMap;
    public MapData m_mapData;
    /// <summary>
    /// Both ring lists stay null until FinishBoardCreation runs InitOutterRingDeadCells.
    /// </summary>
    public List<Cell> OutterRingCells;
    public List<Cell> OutterRingDeadCells;
    /// <summary>
    /// Set when a camera-location tile in the death layer centered the camera, so
    /// SetCameraPositionIfNecessary does not then recenter on the board middle.
    /// </summary>
    private bool m_cameraLocationFoundInMapFile;
    /// <summary>
    /// Coefficients of the grid-to-world map world = (A*gx + B*gy, C*gx + D*gy), shared by all
    /// boards; they are 0 until SetUpGridCoordinateSystem runs, and the conversions divide by zero
    /// before that.
    /// </summary>
    private static float A;
    private static float B;
    private static float C;
    private static float D;
    /// <summary>
    /// Determinant of the transform, used as the divisor in MapWorldToGrid.
    /// </summary>
    private static float AD_minus_BC;
    private const float k_spreadFactor = 1f;
    /// <summary>
    /// Static cache filled on first access to InWorldUIRoot.
    /// </summary>
    private static GameObject m_InWorldUIRoot;
    /// <summary>
    /// Isometric coefficients copied into A..D; with them grid (1, 0) maps to world (1.202107,
    /// 0.261094) and grid (0, 1) to (-0.49975, 0.60745).
    /// </summary>
    private const float _A_Iso = 1.202107f;
    private const float _B_Iso = -0.49975f;
    private const float _C_Iso = 0.261094f;
    private const float _D_Iso = 0.60745f;
    /// <summary>
    /// [x][y] flags for positions whose cell data came from the current save;
    /// LoadBoardLayerFromData reads them so map data does not overwrite saved death and entity
    /// state.
    /// </summary>
    private bool[][] CellsThatHadSaveDataWithLastLoad;

    /// <summary>
    /// True whenever SaveData_Level holds loaded data at all; nothing here checks that the data
    /// belongs to this board's level.
    /// </summary>
    public static bool LoadedFromSave {
        get { return SaveData_Level.CurrentLoadedData != null; }
    }

    /// <summary>
    /// Must run before any grid/world conversion; with these constants AD - BC is about 0.73022 +
    /// 0.13048 = 0.86070, which is nonzero, so the map can be inverted.
    /// </summary>
    public void SetUpGridCoordinateSystem() {
        A = _A_Iso;
        B = _B_Iso;
        C = _C_Iso;
        D = _D_Iso;
        AD_minus_BC = A * D - B * C;
    }

    public float CenterX {
        get { return m_bounds.center.x; }
    }

    public float CenterY {
        get { return m_bounds.center.y; }
    }

    /// <summary>
    /// Board center in world x and y at the fixed z k_zForLevelParticles; TryAddLevelDyingVFX
    /// places its looped particles here.
    /// </summary>
    public static Vector3 CentralParticleLocator {
        get { return new Vector3(Instance.CenterX, Instance.CenterY, k_zForLevelParticles); }
    }

    public bool HasDeadCells {
        get { return DeadCells.Count > 0; }
    }

    /// <summary>
    /// True once five or fewer cells are both living and empty.
    /// </summary>
    public bool BoardTooFullForBeingToMakeNewObjects {
        get { return EmptyLivingCells.Count <= 5; }
    }

    /// <summary>
    /// Stricter than the limit above: true at three or fewer empty living cells.
    /// </summary>
    public bool BoardTooFullForBeingToHarvest {
        get { return EmptyLivingCells.Count <= 3;}
    }

    /// <summary>
    /// Compares the cell count left after null ground tiles were subtracted, so small boards of up
    /// to 150 cells play appear animations when loading.
    /// </summary>
    public bool PlayObjectAppearAnimsOnLoad {
        get { return m_totalCellCount <= 150; }
    }

    /// <summary>
    /// Looks up the first UIPanel among the Board's children once and caches its GameObject in a
    /// static field; Unity's null test on a destroyed object triggers a fresh lookup.
    /// </summary>
    public static GameObject InWorldUIRoot {
        get {
            if (m_InWorldUIRoot == null) {
                m_InWorldUIRoot = Instance.GetComponentInChildren<UIPanel>().gameObject;

                if (m_InWorldUIRoot == null) {
                    GuiManager.ErrorMessage("Could not find a game object on the Board instance that has a UI Panel for drawing in-world UI.");
                }
            }

            return m_InWorldUIRoot;
        }
    }

    /// <summary>
    /// Left at -1, LivingCells.Count (never negative) always exceeds it, so both level-dying VFX
    /// methods return early until code assigns a value of 0 or more.
    /// </summary>
    public static int k_tilesLeftAtWhichToAddLevelDyingVFX = -1;


    /// <summary>
    /// The key includes the current living count, e.g. "levelDyingParticles4" with four living
    /// cells, so add and remove only pair up when the count is the same at both calls.
    /// </summary>
    private string LevelDyingParticleKey {
        get { return "levelDyingParticles" + LivingCells.Count; }
    }

    /// <summary>
    /// Allocates width columns of height entries each, all null until CreateCell fills them.
    /// </summary>
    private void InitCellArray() {
        m_cells = new Cell[m_widthInCells][];
        for (int i = 0; i < m_widthInCells; i++) {
            m_cells[i] = new Cell[m_heightInCells];
        }
    }

    /// <summary>
    /// Rebuilds the flags as all false, then, if save data exists, marks every saved cell index
    /// that fits the board; without a save nothing is marked, so no layer load skips any cell.
    /// </summary>
    private void SurveySavedCells() {
        //This may want to be a data structure on the Save_Data() object of level,
        // depending on if it is used more than once (like during fog loads).
        CellsThatHadSaveDataWithLastLoad = new bool[m_widthInCells][];
        for (int i = 0; i < m_widthInCells; i++) {
            CellsThatHadSaveDataWithLastLoad[i] = new bool[m_heightInCells];
        }

        if (SaveData_Level.CurrentLoadedData == null) {
            return;
        }

        //Log all cells that had durable data loaded from save so we don't overwrite with map data!!
        //--------------------------------
        var loadedCells = SaveData_Level.CurrentLoadedData.m_boardData.m_cellsData;
        foreach (var loadedCell in loadedCells) {
            // InBounds is asked without the null check because m_cells is still empty at this
            // point; with the check every saved cell would be rejected.
            if (!InBounds(loadedCell.m_xIndex, loadedCell.m_yIndex, false)) {
                continue;
            }
            CellsThatHadSaveDataWithLastLoad[loadedCell.m_xIndex][loadedCell.m_yIndex] = true;
        }
    }

    /// <summary>
    /// Loading order matters: cells come from the ground layer first, save data is applied before
    /// each map layer so the layer can skip saved cells, and links, outer ring and camera are set
    /// last.
    /// </summary>
    public void LoadNewBoard(Level levelOwner, MapData mapData) {
        m_ownerLevel = levelOwner;
        m_mapData = mapData;
        m_widthInCells = m_mapData.m_widthInCells;
        m_heightInCells = m_mapData.m_heightInCells;
        // Initial count; LoadCellFromMapData subtracts one for each null ground tile it meets.
        m_totalCellCount = m_widthInCells * m_heightInCells;

        InitCellArray();
        SetUpGridCoordinateSystem();
        // SurveySavedCells sizes its flag array from the dimensions and must see them set; the
        // flags are passed to the FogMap on the next line.
        SurveySavedCells(); //must come after Init Cell Array
        m_fogMap = new FogMap(m_mapData.Fog, m_mapData.Ground, levelOwner, CellsThatHadSaveDataWithLastLoad);
            m_fogMap.FinishInitialization(); //Moving this intentionally outside of the constructor so initializing the fog map doesn't rely on any other data having been set up.
                                             //Must be called before loading ground data.

        LoadBoardLayerFromData(MapTileLayerID.Ground, false);
        // LockInBounds needs only the dimensions and the coordinate system set above; ground cells
        // must exist before the save death layer, which requires non-null cells.
        LockInBounds();
        if (LoadedFromSave) {
            // Saved death state is applied to cells before the map death layer, which skips those
            // cells because skipCellsAlreadyLoadedFromSave is true.
            LoadFromSave_DeathLayer();
        }
        LoadBoardLayerFromData(MapTileLayerID.Death, true);
        // Reads the whole entity layer, ignoring fog and save flags, so every egg the map places
        // is catalogued even if it is not created now.
        GatherEggDataFromMapEntitiesLayer();
        if (LoadedFromSave) {
            LoadFromSave_EntitiesLayer();
        }
        // Map entities are created only at unfogged positions with no saved data; saved entities
        // were already created by LoadFromSave_EntitiesLayer.
        LoadBoardLayerFromData(MapTileLayerID.Entities, true);
        m_fogMap.SetVisibilityOfFogUI(); //Must come after loading approriate cells from data
        // Runs links, outer ring and camera only after all cells exist, since each walks the
        // filled m_cells array.
        FinishBoardCreation();
    }

    /// <summary>
    /// Loads all three layers for one newly unfogged position from the map alone, without
    /// consulting save flags, then relinks the cell and its four neighbours so their walls reflect
    /// it before the appear animation plays.
    /// </summary>
    public void LoadCellDuringGameplay_Unfogged(int x, int y) {
        LoadCellFromMapData(x, y, MapTileLayerID.Ground);
        LoadCellFromMapData(x, y, MapTileLayerID.Death);
        LoadCellFromMapData(x, y, MapTileLayerID.Entities);
        SetCellDirectionalLinks_PlusNeighbors(x, y); //set links some inefficient amount of work that I think is ok since it's not called often (once per fog level added, and neighbors only get possibly called multiple times at worst)
        ObjectAnim.PlayCellAppears(x, y);
    }

    /// <summary>
    /// Returns the footprint coordinates of a multi-tile entity anchored at (x, y), minus the
    /// anchor itself. Worked example: a 2x2 object at (4, 6) yields (4,6), (4,7), (5,6), (5,7) in
    /// that order; removing index 0 leaves three. Returns null for an empty tile, an object not
    /// needing cell placement, a one-tile object, or a footprint leaving the board.
    /// </summary>
    public List<IntCoordinate2D> Fog_PreLoadCellEntity_GetDependentCellCoords(int x, int y) {
        TiledTile entityTile = m_mapData.Layers[MapTileLayerID.Entities][x][y];

        if (entityTile == null) {
            return null;
        }

        MatchObjectDefinition def = MatchObjectDefinition.Definitions[entityTile.Prefab.name];

        if (!def.RequiresCellPlacement || def.AreaInTiles <= 1) {
            return null;
        }

        List<IntCoordinate2D> cellCoords = new List<IntCoordinate2D>();

        for (int i = 0; i < def.WidthInTiles; i++) {
            for (int j = 0; j < def.HeightInTiles; j++) {
                if (!InBounds(x + i, y + j, false)) {
                    GuiManager.ErrorMessage("It appears that a multitile object is extending beyond the board. Obj: " + def.PrefabName + ", at (" + x + ", " + y + ")");
                    return null;
                }

                cellCoords.Add(new IntCoordinate2D(x + i, y + j));
            }
        }

        // The loops add (x, y) first, so index 0 is always the anchor.
        cellCoords.RemoveAt(0); //Get rid of the anchor cell indices, since they are already loaded.

        return cellCoords;
    }

    /// <summary>
    /// Each step scans the filled m_cells array, so it must follow all cell creation; LoadNewBoard
    /// calls it last.
    /// </summary>
    public void FinishBoardCreation() {
        SetAllCellDirectionalLinks();
        InitOutterRingDeadCells();
        SetCameraPositionIfNecessary();
    }

    /// <summary>
    /// Does nothing on a save load. Level start camera data wins over any camera tile found in the
    /// map; the board-center fallback runs only when neither exists.
    /// </summary>
    private void SetCameraPositionIfNecessary() {
        if (LoadedFromSave) {
            return;
        }

        if (m_ownerLevel.Data.HasStartCameraVars) {
            CameraManager.Instance.CenterAt(m_ownerLevel.Data.StartCameraVars.x, m_ownerLevel.Data.StartCameraVars.y);
            float zoom = m_ownerLevel.Data.StartCameraVars.z;

            //The default zoom level is far closer on 3x4 screens. Too far. So manually correct it with an output from C# of CameraManager.Instance.Zoom when you swap Unity's Game View to 3x4.
            //Still praying for a better solution.
            if (GuiManager.Aspect4x3) {
                if (m_ownerLevel.Data.StartZoom4x3Override > 0) {
                    zoom = m_ownerLevel.Data.StartZoom4x3Override;
                }
                else {
                    // Widens the default zoom on 4:3 screens when no explicit 4:3 override is set,
                    // e.g. a stored zoom of 5 becomes 6.335.
                    zoom *= 1.267f;
                }
            }

            CameraManager.Instance.Zoom = zoom;
        }
        else if (!m_cameraLocationFoundInMapFile) {
            //only center if it hasn't been set yet by the map file (could be in the middle of the board or near a particular egg!)
            Vector2 centerVector = MapGridToWorld(0, 0);
            // The map is linear, so MapGridToWorld(0, 0) is always (0, 0) and this centers on the
            // middle of m_bounds.
            CameraManager.Instance.CenterAt(CenterX + centerVector.x, CenterY + centerVector.y);
        }
    }

    /// <summary>
    /// Takes the extreme world x and y from the grid corners that produce them. For a 10x10 board:
    /// mostLeft = B*10 = -4.9975, mostRight = A*10 = 12.02107, mostUp = C*10 + D*10 = 8.68544,
    /// mostDown = 0, giving a center near (3.511, 4.343) and a size of about 17.019 by 8.685.
    /// </summary>
    private void LockInBounds() {
        //in world space of course
        //used for preventing the player from scrolling the camera
        //off the edge of the board
        float mostLeft = MapGridToWorld(0, m_heightInCells).x;
        float mostUp = MapGridToWorld(m_widthInCells, m_heightInCells).y;
        float mostRight = MapGridToWorld(m_widthInCells, 0).x;
        float mostDown = MapGridToWorld(0, 0).y;
        float xDif = mostRight - mostLeft;
        float yDif = mostUp - mostDown;

        Vector3 center = new Vector3(mostLeft + xDif / 2f, mostDown + yDif / 2f, 0);
        Vector3 size = new Vector3(xDif, yDif, 999999);
        m_bounds = new Bounds(center, size);

        //Allow some objects to be placed off the board's edge (Bees, Pixies, Butterflies)
        const int widerBoundsInNumCells = 3;

        // Same corner choice with the grid extended three cells on every side, giving the wider
        // box for off-grid objects.
        mostLeft = MapGridToWorld(-widerBoundsInNumCells, m_heightInCells + widerBoundsInNumCells).x;
        mostUp = MapGridToWorld(m_widthInCells + widerBoundsInNumCells, m_heightInCells + widerBoundsInNumCells).y;
        mostRight = MapGridToWorld(m_widthInCells + widerBoundsInNumCells, -widerBoundsInNumCells).x;
        mostDown = MapGridToWorld(-widerBoundsInNumCells, -widerBoundsInNumCells).y;
        xDif = mostRight - mostLeft;
        yDif = mostUp - mostDown;

        center = new Vector3(mostLeft + xDif / 2f, mostDown + yDif / 2f, 0);
        size = new Vector3(xDif, yDif, 999999);
        m_boundsWideForOffGridObjects = new Bounds(center, size);
    }

    /// <summary>
    /// Walks every map position for one layer; a position is skipped if save data covers it (when
    /// requested) or if fog still hides it. Null tiles are passed on too, so the ground pass can
    /// adjust m_totalCellCount.
    /// </summary>
    private void LoadBoardLayerFromData(MapTileLayerID layerID, bool skipCellsAlreadyLoadedFromSave) {
        TiledTile[][] tileArray = m_mapData.Layers[layerID];

        int width = m_mapData.m_widthInCells;
        int height = m_mapData.m_heightInCells;

        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                if (skipCellsAlreadyLoadedFromSave && CellsThatHadSaveDataWithLastLoad[i][j]) {
                    continue;
                }
                else if (Fog_ShouldLoadCell(layerID, i, j)) {
                    LoadCellFromMapData(tileArray[i][j], i, j, layerID);
                }
            }
        }
    }

    /// <summary>
    /// Like LoadBoardLayerFromData but takes its tiles and size from the supplied map data and
    /// ignores save flags; the supplied size is used to index this board's m_cells, so it cannot
    /// exceed the current board.
    /// </summary>
    public void AdditivelyAddBoardLayerFromData(MapTileLayerID layerID, MapData mapData) {
        TiledTile[][] tileArray = mapData.Layers[layerID];

        int width = mapData.m_widthInCells;
        int height = mapData.m_heightInCells;

        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                if (Fog_ShouldLoadCell(layerID, i, j)) {
                    LoadCellFromMapData(tileArray[i][j], i, j, layerID);
                }
            }
        }
    }

    /// <summary>
    /// Logs map data errors (prefabs that are null, misplaced camera tiles, prefabs without a
    /// definition, eggs without categories) and records each valid egg prefab name.
    /// </summary>
    private void GatherEggDataFromMapEntitiesLayer() { // //must do this before additional loads other than the basic Load after a save per level
        TiledTile[][] tileArray = m_mapData.Layers[MapTileLayerID.Entities];

        TiledTile tile = null;

        for (int i = 0; i < m_mapData.m_widthInCells; i++) {
            for (int j = 0; j < m_mapData.m_heightInCells; j++) {
                tile = m_mapData.Layers[MapTileLayerID.Entities][i][j];

                if (tile == null) {
                    continue;
                }
                else if (tile.Prefab == null) {
                    if (tile.IsStartingCameraLocation) {
                        GuiManager.ErrorMessage("Found Starting Camera location on Entities Layer instead of Dead Layer.");
                    }
                    else {
                        GuiManager.ErrorMessage("In GatherEggDataFromMapEntitiesLayer() found Entity Tile with null prefab. ID: " + tile.ID);
                    }
                }
                else if (!MatchObjectDefinition.Definitions.ContainsKey(tile.Prefab.name) ||
                         MatchObjectDefinition.Definitions[tile.Prefab.name] == null) { //Fog edge could be null entry in dictionary because of the fog layer issue.
                    GuiManager.ErrorMessage("Map has prefab ID in a tile which has no exported MatchObjectDefinition from Objects.xlsx: " + tile.Prefab.name);
                }
                else {
                    MatchObjectDefinition def = MatchObjectDefinition.Definitions[tile.Prefab.name];

                    // The null-categories test has to come first, because the next branch calls
                    // Categories.Contains.
                    if (def.Categories == null && def.IsEgg) {
                        GuiManager.ErrorMessage("Map has prefab ID in a tile which has a null categories list, but are marked as IsEgg in data so they are expected to have a category: " + tile.Prefab.name);
                    }
                    else if (def.IsEgg && def.Categories.Contains(CategoryID.Eggs)) {
                        CatalogLevelEgg(tile.Prefab.name);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps LevelEggPrefabNames free of duplicates, so an egg placed several times on the map
    /// appears once.
    /// </summary>
    private void CatalogLevelEgg(string prefabNameOfEgg) {
        if (LevelEggPrefabNames.Contains(prefabNameOfEgg)) {
            return;
        }

        LevelEggPrefabNames.Add(prefabNameOfEgg);
    }

    /// <summary>
    /// The fog layer always loads; every other layer loads only at positions the FogMap reports
    /// clear.
    /// </summary>
    private bool Fog_ShouldLoadCell(MapTileLayerID currentLayerID, int xCellIndex, int yCellIndex) {
        if (currentLayerID == MapTileLayerID.Fog) { //fog must be loaded before any cells
            return true;
        }

        return m_fogMap.IsClearAt(xCellIndex, yCellIndex); //only load cells which are no longer solid fog
    }

    /// <summary>
    /// Public single-cell entry that fetches the tile from this board's own map data.
    /// </summary>
    public void LoadCellFromMapData(int xCellIndex, int yCellIndex, MapTileLayerID layerID) {
        TiledTile tile = m_mapData.Layers[layerID][xCellIndex][yCellIndex];
        LoadCellFromMapData(tile, xCellIndex, yCellIndex, layerID);
    }

    /// <summary>
    /// Sends a tile to its layer's handler. A null ground tile means no cell exists there, so the
    /// cell count drops by one; other null tiles do nothing.
    /// </summary>
    private void LoadCellFromMapData(TiledTile tile, int xCellIndex, int yCellIndex, MapTileLayerID layerID) {
        if (tile == null) {
            if (layerID == MapTileLayerID.Ground) {
                m_totalCellCount--;
            }
            return;
        }

        if (layerID == MapTileLayerID.Ground) {
            LoadCellFromMapData_Ground(tile, xCellIndex, yCellIndex);
        }
        else if (layerID == MapTileLayerID.Death) {
            LoadCellFromMapData_Death(tile, xCellIndex, yCellIndex);
        }
        else if (layerID == MapTileLayerID.Entities) {
            LoadCellFromMapData_Entities(tile, xCellIndex, yCellIndex);
        }
        else {
            GuiManager.ErrorMessage("Trying to load a tile in Board.cs from an unhandled Map Layer: " + layerID);
        }

        // After dispatch, death or entity data placed where no ground cell exists is reported,
        // except for camera-location tiles, which are expected on empty squares.
        if ((layerID != MapTileLayerID.Ground && layerID != MapTileLayerID.Fog) && m_cells[xCellIndex][yCellIndex] == null) {
            if (!tile.IsStartingCameraLocation) {
                //camera location tiles in DeathLayer need to have nulls. They end up being intentionally stripped out of the whole game as well. HAX
                GuiManager.ErrorMessage("Trying to load " + layerID + " cell layer data in a square that has no ground tile (and thus a null cell). Index: (" + xCellIndex + ", " + yCellIndex + ")");
            }
            return;
        }
    }

    private void LoadCellFromMapData_Ground(TiledTile tile, int xCellIndex, int yCellIndex) {
        CreateCell(tile, xCellIndex, yCellIndex);
    }

    /// <summary>
    /// A camera-location tile only centers the camera and sets the flag; any other death tile adds
    /// a death component holding the tile's dead level.
    /// </summary>
    private void LoadCellFromMapData_Death(TiledTile tile, int xCellIndex, int yCellIndex) {
        Cell cell = m_cells[xCellIndex][yCellIndex];

        if (tile.IsStartingCameraLocation) {
            Vector2 worldCoords = MapGridToWorld(xCellIndex, yCellIndex);
            CameraManager.Instance.CenterAt(worldCoords.x, worldCoords.y);
            m_cameraLocationFoundInMapFile = true;
        }
        else {
            Component_FilledWithDeath death = AddDeathComponentToCell(cell);
            death.InitDeadLevel(tile.DeadLevelValue, cell.gameObject, true);
        }
    }

    /// <summary>
    /// Creates the entity for a tile, anchored at this cell, with a MetaCell sized to the
    /// definition. Only UnityException is caught and logged; other exceptions pass to the caller.
    /// </summary>
    private void LoadCellFromMapData_Entities(TiledTile entityTile, int xCellIndex, int yCellIndex) {
        try {
            if (entityTile.Prefab == null) {
                GuiManager.ErrorMessage("Level " + m_ownerLevel.ID + " has entity with null prefab. Tile GID: " + entityTile.ID);
            }
            else {
                string prefabName = entityTile.Prefab.name;
                MatchObjectDefinition def = MatchObjectDefinition.Definitions[prefabName];

                // After the level has ever been completed, a definition with a WinProxyPrefab is
                // replaced by the proxy's definition before creation.
                if (m_ownerLevel.Data.EverCompleted && (def.WinProxyPrefab != null)) { //this feels obscure and could bite you later. If a ProxPrefab is set but if you're not in epilogue, you're using an earlier egg to recreate a later prefab which is not a serious problem
                    def = MatchObjectDefinition.Definitions[def.WinProxyPrefab.name];
                }

                MetaCell metaCell;

                // The timing path creates the object directly and does not check for keyholes.
                if (DEBUG.PrintObjectCreationTimes) { //track the millisecond time it takes to create new objects. Used for tracking performance and optimizing creation algorithms.
                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    metaCell = new MetaCell(xCellIndex, yCellIndex, def.WidthInTiles, def.HeightInTiles);
                    DrawnObject newObject = def.CreateInMetaCell(metaCell);
                    sw.Stop();
                    Globals.LogUnityMessage(sw.ElapsedMilliseconds + " to create [" + def.EnglishName + "]");
                }
                else {
                    metaCell = new MetaCell(xCellIndex, yCellIndex, def.WidthInTiles, def.HeightInTiles);

                    //Finally finally finally TWO DIMENSIONAL KEYHOLES!!!! wait no, they only sort of work. You cannot expand multi-cell entities into locked fog.
                    Cell anchorCell = metaCell.Anchor;
                    // If the anchor position has keyhole data, CloudDungeon.MakeCellKeyhole
                    // handles the MetaCell with the keyhole's fog group instead of a direct
                    // creation.
                    var keyhole = m_mapData.Keyholes[anchorCell.XIndex][anchorCell.YIndex];
                    if (keyhole != null) {
                        BrataRen.MergeDragons.CloudDungeon.MakeCellKeyhole(metaCell, keyhole.FogGroup, def);
                    }
                    else {
                        def.CreateInMetaCell(metaCell);
                    }
                }
            }
        }
        catch (UnityException e) {
            GuiManager.ErrorMessage(e, "Error loading cell Entity (tile GID: " + entityTile.ID + ") from XML in level: " + m_ownerLevel.ID);
        }
    }

    /// <summary>
    /// Marks a cell dead: adds the component, lists the cell in DeadCells (and OutterRingDeadCells
    /// once for outer ring cells), and removes it from both living lists. EmptyCells keeps the
    /// cell, so it can be both empty and dead.
    /// </summary>
    public Component_FilledWithDeath AddDeathComponentToCell(Cell cell) {
        var death = cell.gameObject.AddComponent<Component_FilledWithDeath>() as Component_FilledWithDeath;
        DeadCells.Add(cell);

        if (cell.IsOutterRingCell) {
            if (!OutterRingDeadCells.Contains(cell)) {
                OutterRingDeadCells.Add(cell);
            }
        }

        EmptyLivingCells.Remove(cell);
        LivingCells.Remove(cell);
        death.CacheProgressBar();
        return death;
    }

    /// <summary>
    /// Instantiates the ground tile's prefab, which must carry a Cell component, stores it at
    /// [x][y] and enters it as living and empty in all four lists.
    /// </summary>
    private void CreateCell(TiledTile tile, int xCellIndex, int yCellIndex) {
        GameObject cellObj = null;

        cellObj = Globals.CreateFromPrefab(tile.Prefab);

        Cell cell = cellObj.GetComponent<Cell>();
        cell.Initialize(this, xCellIndex, yCellIndex);

        m_cells[xCellIndex][yCellIndex] = cell;
        EmptyCells.Add(cell);
        EmptyLivingCells.Add(cell);
        LivingCells.Add(cell);
        AllCells.Add(cell);
    }

    /// <summary>
    /// Covers every position; null entries return early in SetCellDirectionalLinks.
    /// </summary>
    public void SetAllCellDirectionalLinks() {
        for (int x = 0; x < m_widthInCells; x++) {
            for (int y = 0; y < m_heightInCells; y++) {
                SetCellDirectionalLinks(x, y);
            }
        }
    }

    /// <summary>
    /// Points the cell at its four grid neighbours; edge tests keep indices in range, and a
    /// neighbour entry may be null. Walls and tufts are computed after the links because they
    /// depend on them.
    /// </summary>
    public void SetCellDirectionalLinks(int x, int y) {
        if (m_cells[x][y] == null) {
            return;
        }

        if (x > 0) {
            m_cells[x][y].m_left = m_cells[x - 1][y];
        }
        if (x < m_widthInCells - 1) {
            m_cells[x][y].m_right = m_cells[x + 1][y];
        }
        if (y > 0) {
            m_cells[x][y].m_down = m_cells[x][y - 1];
        }
        if (y < m_heightInCells - 1) {
            m_cells[x][y].m_up = m_cells[x][y + 1];
        }

        //calculate walls at this position (also needs to be recalced for all neighbors)
        m_cells[x][y].InitWallsAndTufts();
    }

    /// <summary>
    /// Relinks the cell and each existing neighbour, so the neighbours point back at it and rebuild
    /// their walls and tufts to account for it.
    /// </summary>
    public void SetCellDirectionalLinks_PlusNeighbors(int x, int y) {
        SetCellDirectionalLinks(x, y);

        if (InBounds(x + 1, y, true)) {
            SetCellDirectionalLinks(x + 1, y);
            m_cells[x + 1][y].InitWallsAndTufts(); //neighbors can change walls when one is added
        }

        if (InBounds(x - 1, y, true)) {
            SetCellDirectionalLinks(x - 1, y);
            m_cells[x - 1][y].InitWallsAndTufts();
        }

        if (InBounds(x, y + 1, true)) {
            SetCellDirectionalLinks(x, y + 1);
            m_cells[x][y + 1].InitWallsAndTufts();
        }

        if (InBounds(x, y - 1, true)) {
            SetCellDirectionalLinks(x, y - 1);
            m_cells[x][y - 1].InitWallsAndTufts();
        }
    }

    /// <summary>
    /// Flags every outer ring cell and seeds OutterRingDeadCells with those already dead;
    /// AddDeathComponentToCell keeps the list current afterwards.
    /// </summary>
    private void InitOutterRingDeadCells() {
        OutterRingCells = GetOutterCellRing();
        OutterRingDeadCells = new List<Cell>();

        foreach (Cell cell in OutterRingCells) {
            cell.IsOutterRingCell = true;
            if (cell.Dead) {
                OutterRingDeadCells.Add(cell);
            }
        }
    }

    /// <summary>
    /// Out-of-range indices return null, with an optional error; an in-range position with no cell
    /// also returns null, with its own optional error.
    /// </summary>
    public Cell GetCell(int boardX, int boardY, bool errorOnOutofBounds, bool errorOnInternalNull) {
        if (boardX >= m_widthInCells || boardY >= m_heightInCells || boardX < 0 || boardY < 0) {
            if (errorOnOutofBounds) {
                GuiManager.ErrorMessage(
                    "Trying to access Board Cell out of bounds: [" + boardX + ", " + boardY + "]   :(");
            }
            return null;
        }

        if (m_cells[boardX][boardY] == null && errorOnInternalNull) {
            GuiManager.ErrorMessage(
                "Trying to access internal null Board Cell at: [" + boardX + ", " + boardY + "]   :(");
        }

        return m_cells[boardX][boardY];
    }

    /// <summary>
    /// Flooring rather than truncating sends a grid coordinate such as -0.3 to -1, out of bounds,
    /// instead of to cell 0.
    /// </summary>
    public Cell GetCell(float worldX, float worldY, bool errorOnOutofBounds, bool errorOnInternalNull) {
        Vector2 cellSpace = MapWorldToGrid(new Vector2(worldX, worldY));
        return GetCell(Mathf.FloorToInt(cellSpace.x), Mathf.FloorToInt(cellSpace.y), errorOnOutofBounds, errorOnInternalNull);
    }

    public Cell GetCell(float worldX, float worldY) {
        return GetCell(worldX, worldY, false, false);
    }

    /// <summary>
    /// Returns the containing cell if there is one; otherwise scans all cells and returns the one
    /// whose Center is nearest in world space, which gives null only when the board has no cells.
    /// </summary>
    public Cell GetCellNear(float nearWorldX, float nearWorldY) {
        Vector2 cellSpace = MapWorldToGrid(new Vector2(nearWorldX, nearWorldY));
        Cell contained = GetCell(Mathf.FloorToInt(cellSpace.x), Mathf.FloorToInt(cellSpace.y), false, false );

        if (contained) {
            return contained;
        }

        Vector2 worldSpace = new Vector2(nearWorldX, nearWorldY);
        //check every cell... the slowest way, but a big chance of happening if you're dealing
        // with irregular edges. really, could happen for long vertical entities placed at (-0.1f, 0.5f)
        Cell testCell = null;
        float closestDist = float.MaxValue;

        for (int i = 0; i < m_cells.Length; i++) {
            for (int j = 0; j < m_cells[i].Length; j++) {
                testCell = m_cells[i][j];
                if (testCell == null) {
                    continue;
                }

                float calcDist = Vector2.Distance(worldSpace, testCell.Center);
                if (calcDist < closestDist) {
                    closestDist = calcDist;
                    contained = testCell;
                }
            }
        }

        if (contained == null) {
            GuiManager.ErrorMessage("Ended with a null cell in GetCellNear(), which should be impossible.");
        }

        return contained;
    }

    /// <summary>
    /// Returns null on an empty list instead of asking Globals.RandomElement to pick from nothing.
    /// </summary>
    public Cell GetRandomEmptyCell() {
        if (EmptyCells.Count == 0) {
            return null;
        }

        return Globals.RandomElement(EmptyCells);
    }

    /// <summary>
    /// Falls back to any living cell when empty living cells are not preferred or none exist.
    /// </summary>
    public Cell GetRandomLivingCell(bool preferEmpty) {
        if (preferEmpty && EmptyLivingCells.Count > 0) {
            return Globals.RandomElement(EmptyLivingCells);
        }

        return Globals.RandomElement(LivingCells);
    }

    public Vector2 GetRandomPointOnInternalGridJoint() {
        // Draws indices between 1 and the last index so the point is a joint between cells, not on
        // the outer edge.
        int xIndex = Globals.RandomInt(1, m_widthInCells - 1); //we don't use the edges as internal grid joints
        int yIndex = Globals.RandomInt(1, m_heightInCells - 1);
        return MapGridToWorld(xIndex, yIndex);
    }

    public Cell GetRandomEmptyLivingCell() {
        if (EmptyLivingCells.Count == 0) {
            return null;
        }

        return Globals.RandomElement(EmptyLivingCells);
    }

    /// <summary>
    /// Returns nearPosition unchanged if no empty cell was found; otherwise a random point inside
    /// the chosen cell's renderer bounds.
    /// </summary>
    public Vector2 GetEmptyWorldPointNear(Vector2 nearPosition, int searchCellRadius,
        CellProximitySearchTypeID searchType, bool allowDeadCells = false) {
        Cell cell = GetEmptyCellNear(nearPosition, searchCellRadius, searchType, allowDeadCells);

        if (cell == null) {
            return nearPosition;
        }

        float x = Globals.Random(cell.Renderer.bounds.min.x, cell.Renderer.bounds.max.x);
        float y = Globals.Random(cell.Renderer.bounds.min.y, cell.Renderer.bounds.max.y);

        return new Vector2(x, y);
    }

    /// <summary>
    /// Searches rings of growing radius around the cell nearest nearPosition, keeping only
    /// unoccupied (and, unless allowed, not dead) cells. PreferCloser picks from the first ring
    /// with any candidate; None pools every ring up to the radius; the result is a random candidate
    /// or null.
    /// </summary>
    public Cell GetEmptyCellNear(Vector2 nearPosition, int searchCellRadius, CellProximitySearchTypeID searchType, bool allowDeadCells) {
        List<Cell> choices = new List<Cell>();
        Cell startingPoint = GetCellNear(nearPosition.x, nearPosition.y);

        if (searchCellRadius < 0) {
            // A negative radius means search far enough to reach every edge from the start cell.
            searchCellRadius = MaxCellCountToEdgeOfBoardFrom(startingPoint);
        }

        for (int i = 0; i <= searchCellRadius; i++) {
            List<Cell> currentRing = GetCellRing(startingPoint, i);

            RemoveOccupiedCells(ref currentRing);

            if (!allowDeadCells) {
                RemoveDeadCells(ref currentRing);
            }

            // -------------
            if (currentRing.Count == 0) {
                continue;
            }
            else if (searchType == CellProximitySearchTypeID.PreferCloser) {
                choices = currentRing;
                break;
            }
            else if (searchType == CellProximitySearchTypeID.None) {
                choices.AddRange(currentRing);
            }
            else {
                GuiManager.ErrorMessage("In Board::GetEmptyCell(), encountered an unhandled search type: " + searchType);
            }
        }

        if (choices.Count == 0) {
            return null;
        }

        return Globals.RandomElement(choices);
    }

    /// <summary>
    /// Largest index distance to a board edge. Worked example: cell (2, 7) on a 10x12 board gives
    /// max(2, 8) = 8 and max(7, 5) = 7, so 8.
    /// </summary>
    private int MaxCellCountToEdgeOfBoardFrom(Cell start) {
        int xCountMax = Mathf.Max(start.XIndex, m_widthInCells - start.XIndex);
        int yCountMax = Mathf.Max(start.YIndex, m_heightInCells - start.YIndex);

        return Mathf.Max(xCountMax, yCountMax);
    }

    /// <summary>
    /// Iterates backwards so RemoveAt does not shift elements that have not been checked yet.
    /// </summary>
    public void RemoveOccupiedCells(ref List<Cell> cells) {
        if (cells == null || cells.Count == 0) {
            return;
        }

        for (int i = cells.Count - 1; i >= 0; i--) {
            if (cells[i].Occupied) {
                cells.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A cell counts as dead here when it has a DeathComponent.
    /// </summary>
    public void RemoveDeadCells(ref List<Cell> cells) {
        if (cells == null || cells.Count == 0) {
            return;
        }

        for (int i = cells.Count - 1; i >= 0; i--) {
            if (cells[i].DeathComponent != null) {
                cells.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns in-bounds, non-null cells on the square ring at Chebyshev distance radius, starting
    /// at the top-left corner and going clockwise; radius 0 or below returns just the center.
    /// Worked example: radius 1 at (5, 5) yields (4,6), (5,6), (6,6), (6,5), (6,4), (5,4), (4,4),
    /// (4,5), which is 8 cells, each corner once.
    /// </summary>
    public List<Cell> GetCellRing(Cell center, int radius) {
        List<Cell> cells = new List<Cell>();

        if (radius <= 0) {
            cells.Add(center);
            return cells;
        }

        int edgeLength = radius * 2;
        int xIndex = center.XIndex;
        int yIndex = center.YIndex;

        xIndex -= radius;
        yIndex += radius;

        int xEnd = xIndex + edgeLength;
        int yEnd = yIndex;

        for (; xIndex < xEnd; xIndex++) {
            if (InBounds(xIndex, yIndex, true)) {
                cells.Add(m_cells[xIndex][yIndex]);
            }
        }

        yEnd -= edgeLength;

        for (; yIndex > yEnd; yIndex--) {
            if (InBounds(xIndex, yIndex, true)) {
                cells.Add(m_cells[xIndex][yIndex]);
            }
        }

        xEnd -= edgeLength;

        for (; xIndex > xEnd; xIndex--) {
            if (InBounds(xIndex, yIndex, true)) {
                cells.Add(m_cells[xIndex][yIndex]);
            }
        }

        yEnd += edgeLength;

        for (; yIndex < yEnd; yIndex++) {
            if (InBounds(xIndex, yIndex, true)) {
                cells.Add(m_cells[xIndex][yIndex]);
            }
        }

        return cells;
    }

    /// <summary>
    /// From each border position it scans inward to the first existing cell: top row downward,
    /// right column leftward, bottom row upward, left column rightward. A cell found at its own
    /// start position is added directly; one found deeper is added only if it is not yet listed.
    /// </summary>
    private List<Cell> GetOutterCellRing() {
        List<Cell> cells = new List<Cell>();
        int xIndex = 0; //bottom left corner fo the board
        int yIndex = m_heightInCells - 1; //top left corner of the board

        Cell cellFound = null;

        for (; xIndex < m_widthInCells - 1; xIndex++) {
            cellFound = GetFirstCellInLine(xIndex, yIndex, 0, -1);

            if (cellFound != null) {
                cells.Add(cellFound);
            }
        }

        for (; yIndex > 0; yIndex--) {
            cellFound = GetFirstCellInLine(xIndex, yIndex, -1, 0);

            if (cellFound != null) {
                if (cellFound.XIndex == xIndex && cellFound.YIndex == yIndex) {
                    cells.Add(cellFound);
                }
                else if (!cells.Contains(cellFound)) {
                    cells.Add(cellFound);
                }
            }
        }

        for (; xIndex > 0; xIndex--) {
            cellFound = GetFirstCellInLine(xIndex, yIndex, 0, 1);

            if (cellFound != null) {
                if (cellFound.XIndex == xIndex && cellFound.YIndex == yIndex) {
                    cells.Add(cellFound);
                }
                else if (!cells.Contains(cellFound)) {
                    cells.Add(cellFound);
                }
            }
        }

        for (; yIndex < m_heightInCells - 1; yIndex++) {
            cellFound = GetFirstCellInLine(xIndex, yIndex, 1, 0);

            if (cellFound != null) {
                if (cellFound.XIndex == xIndex && cellFound.YIndex == yIndex) {
                    cells.Add(cellFound);
                }
                else if (!cells.Contains(cellFound)) {
                    cells.Add(cellFound);
                }
            }
        }

        return cells;
    }

    /// <summary>
    /// Walks from the start one step at a time by (xDelta, yDelta) and returns the first non-null
    /// cell, or null once the walk leaves the board. An out-of-bounds start, both deltas zero, or a
    /// delta sum above 1 in size logs an error and returns null.
    /// </summary>
    public Cell GetFirstCellInLine(int startXIndex, int startYIndex, int xDelta, int yDelta) {
        if (xDelta == 0 && yDelta == 0) {
            GuiManager.ErrorMessage("GetFirstCellInLine() does not want xDelta and yDelta to both be 0. That makes no sense!");
            return null;
        }
        else if (Mathf.Abs(xDelta + yDelta) > 1) {
            GuiManager.ErrorMessage("GetFirstCellInLine() only allows xDelta or yDelta to be non-zero. Not both.");
            return null;
        }

        Cell foundCell = null;
        int xIndex = startXIndex;
        int yIndex = startYIndex;

        if (!InBounds(xIndex, yIndex, false)) {
            GuiManager.ErrorMessage("The starting cell index given to GetFirstCellInLine() was out of bounds. This should never happen.");
            return null;
        }

        while (foundCell == null) {
            if (!InBounds(xIndex, yIndex, false)) {
                break;
            }

            foundCell = m_cells[xIndex][yIndex];

            if (foundCell != null) {
                return foundCell;
            }

            xIndex += xDelta;
            yIndex += yDelta;
        }

        return null;
    }

    /// <summary>
    /// Repeatedly picks the remaining dead cell nearest searchStart by squared distance, until
    /// numToFind are chosen or no candidate is left. With NeedsHealing, cells whose death component
    /// needs no more healing are never chosen. Returns null if the board has no dead cells, but an
    /// empty list if none qualify.
    /// </summary>
    public List<Cell> GetDeadCellsClosestTo(Vector2 searchStart, int numToFind, DeadCellSearchID deadSearchType) {
        if (DeadCells.Count == 0) {
            return null;
        }

        List<Cell> cells = new List<Cell>(DeadCells);
        List<Cell> closestCells = new List<Cell>();
        bool ranOutOfDeadCells = false;
        Component_FilledWithDeath deathComponent = null;

        while (closestCells.Count < numToFind) {
            if (cells.Count == 0 || ranOutOfDeadCells) {
                break;
            }

            float closestDist = float.MaxValue;
            Cell closest = null;

            foreach (Cell current in cells) {
                deathComponent = current.GetComponent<Component_FilledWithDeath>();

                if (deadSearchType == DeadCellSearchID.NeedsHealing && !deathComponent.NeedsMoreHealing) {
                    continue; //skip over any cells that don't need healing
                }

                float currentDist = (current.Center - searchStart).sqrMagnitude;

                if (currentDist < closestDist) {
                    closestDist = currentDist;
                    closest = current;
                }
            }

            if (closest != null) {
                closestCells.Add(closest);
                cells.Remove(closest);
            }
            else {
                ranOutOfDeadCells = true;
            }
        }

        return closestCells;
    }

    /// <summary>
    /// Checks the anchor first, then the far edges, then the cells under the footprint; errorType
    /// decides which of these cases logs. Worked example: anchor (8, 3), width 3, board width 10
    /// gives 8 + 3 - 1 = 10 &gt;= 10, so it is reported as extending past the edge.
    /// </summary>
    public bool WouldMetaCellBeOutOfBounds_OrOverNullCell(int boardX, int boardY, int metaCellWidth, int metaCellHeight, OOBErrorTypeID errorType) {
        if (boardX >= m_widthInCells || boardY >= m_heightInCells || boardX < 0 || boardY < 0) {
            if (errorType == OOBErrorTypeID.ShowIfLowerLeftAnchorIsOOB || errorType == OOBErrorTypeID.ShowIfAnyOOB) {
                GuiManager.ErrorMessage("MetaCell would be out of bounds: [" + boardX + ", " + boardY + "]   :(");
            }
            return true;
        }
        else if ((boardX + metaCellWidth - 1 >= m_widthInCells) || (boardY + metaCellHeight - 1 >= m_heightInCells)) { //-1 for inclusive range of MetaCell
            if (errorType == OOBErrorTypeID.ShowIfAnyOOB) {
                GuiManager.ErrorMessage("MetaCell would extend over the edge of the board. Lower left of MetaCell cell: [" + boardX + ", " + boardY + "] with dimensions " + metaCellWidth + " x " + metaCellHeight);
            }
            return true;
        }

        bool showErrorMessage = (errorType == OOBErrorTypeID.ShowIfOverNullCell || errorType == OOBErrorTypeID.ShowIfAnyOOB);

        bool wouldMetaCellExtendOverNullCell = WouldMetaCellBeOverNullCell(boardX, boardY, metaCellWidth, metaCellHeight, showErrorMessage);

        if (wouldMetaCellExtendOverNullCell) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does no bounds checks itself, so the footprint must already be known to lie on the board.
    /// </summary>
    public bool WouldMetaCellBeOverNullCell(int boardX, int boardY, int metaCellWidth, int metaCellHeight, bool errorIfNull) {
        for (int i = boardX; i < boardX + metaCellWidth; i++) {
            for (int j = boardY; j < boardY + metaCellHeight; j++) {
                if (m_cells[i][j] == null) {
                    if (errorIfNull) {
                        GuiManager.ErrorMessage("MetaCell would be over a null cell inside the board at: [" + i + ", " + j + "]   :(");
                    }
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null for any placement that is out of bounds or touches a missing cell; otherwise a
    /// new MetaCell with that lower-left anchor.
    /// </summary>
    public MetaCell GetMetaCell(int boardX, int boardY, int metaCellWidth, int metaCellHeight, OOBErrorTypeID errorType) {
        bool wouldExtendOutOfBoundsOrBeOverNullCell = WouldMetaCellBeOutOfBounds_OrOverNullCell(boardX, boardY, metaCellWidth, metaCellHeight, errorType);

        if (wouldExtendOutOfBoundsOrBeOverNullCell) {
            return null;
        }

        return new MetaCell(boardX, boardY, metaCellWidth, metaCellHeight);
    }

    /// <summary>
    /// WARNING: Due to centering, this could get very confused about which cell it is really in
    /// if on the edge boundaries! Use sparingly!
    /// </summary>
    /// <returns>The meta cell center.</returns>
    /// <param name="worldX">World x.</param>
    /// <param name="worldY">World y.</param>
    /// <param name="metaWidth">Meta width.</param>
    /// <param name="metaHeight">Meta height.</param>
    public MetaCell GetMetaCell_CenteredOn(float worldX, float worldY, int metaWidth, int metaHeight, bool errorIfOverNullCell) {
        Vector2 anchorGridCoords = MapWorldToGrid(new Vector2(worldX, worldY));

        int lowerLeftMetaX = GetLowerLeftMetaCellCornerIndex(anchorGridCoords.x, metaWidth);
        int lowerLeftMetaY = GetLowerLeftMetaCellCornerIndex(anchorGridCoords.y, metaHeight);

        if (lowerLeftMetaX < 0) {
            lowerLeftMetaX = 0;
        }
        else if (lowerLeftMetaX + metaWidth > m_widthInCells) {
            lowerLeftMetaX = m_widthInCells - metaWidth;
        }

        if (lowerLeftMetaY < 0) {
            lowerLeftMetaY = 0;
        }
        else if (lowerLeftMetaY + metaHeight > m_heightInCells) {
            lowerLeftMetaY = m_heightInCells - metaHeight;
        }

        if (WouldMetaCellBeOverNullCell(lowerLeftMetaX, lowerLeftMetaY, metaWidth, metaHeight, false)) {
            if (errorIfOverNullCell) {
                GuiManager.ErrorMessage("Tried to get a centered MetaCell centered at (" + worldX + ", " + worldY + ") but it was over a null cell.");
            }

            //KLUDGE: DO A SEARCH TO FIND SOME SOLID RESULT because if you're over a null cell everything messes up
            Vector2 newSearchPosition = MapGridToWorld(lowerLeftMetaX + 0.5f, lowerLeftMetaY + 0.5f);
            // Fallback search: 1x1 inner area, overlap allowed, radius -1 (whole board), nearest
            // ring first, with dead, occupied and sticky cells all allowed.
            return GetMetaCellNear(newSearchPosition, 1, 1, true, -1, metaWidth, metaHeight, CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll, true, true, true);
        }

        return new MetaCell(lowerLeftMetaX, lowerLeftMetaY, metaWidth, metaHeight);
    }

    public MetaCell GetMetaCell_CenteredOn(float worldX, float worldY, DrawnObject forObject, bool errorIfOverNullCell = false) {
        return GetMetaCell_CenteredOn(worldX, worldY, forObject.Definition.WidthInTiles, forObject.Definition.HeightInTiles, errorIfOverNullCell);
    }

    public MetaCell GetMetaCell_WithLowerLeftIndex(int lowerLeftXIndex, int lowerLeftYIndex, int metaWidth, int metaHeight, OOBErrorTypeID errorType) {
        bool outOfBoundsOrExtendsOverNull = WouldMetaCellBeOutOfBounds_OrOverNullCell(lowerLeftXIndex, lowerLeftYIndex, metaWidth, metaHeight, errorType);

        if (outOfBoundsOrExtendsOverNull) {
            return null;
        }

        return new MetaCell(lowerLeftXIndex, lowerLeftYIndex, metaWidth, metaHeight);
    }

    /// <summary>
    /// Even sizes center on the grid line nearest the coordinate, odd sizes on the cell containing
    /// it. Worked example: size 3 at 5.7 subtracts 1 and truncates 4.7 to 4, covering cells 4 to 6.
    /// Size 2 at 5.x returns 5 (cells 5 and 6) when the remainder exceeds 0.5, else 4 (cells 4 and
    /// 5).
    /// </summary>
    private int GetLowerLeftMetaCellCornerIndex(float metaCellCenterCoordinate, int dimensionSizeInCells) {
        if (dimensionSizeInCells % 2 == 0) { //even, start at the closest integer to the decimal portion of the grid coordinate
            metaCellCenterCoordinate -= (dimensionSizeInCells - 2) / 2;
            float remainder = Globals.GetRemainder(metaCellCenterCoordinate);

            if (remainder > 0.5f) {
                return (int)metaCellCenterCoordinate;
            }
            else {
                return (int)metaCellCenterCoordinate - 1;
            }
        }
        else { //odd, start with the integer portion
            metaCellCenterCoordinate -= (dimensionSizeInCells - 1) / 2;
            return (int)metaCellCenterCoordinate;
        }
    }

    /// <summary>
    /// Convenience overload that searches around an existing MetaCell, using its anchor center and
    /// size as the inner area.
    /// </summary>
    public MetaCell GetEmptyMetaCellNear(MetaCell searchAround, bool allowOverlapOfCenter, int searchCellRadius, int metaWidth, int metaHeight, CellProximitySearchTypeID searchType, CellAdjacencySearchTypeID adjacencyPreference, bool allowDeadCells, bool allowStickyCells = true) {
        return GetEmptyMetaCellNear(searchAround.Anchor.Center, searchAround.m_widthInCells, searchAround.m_heightInCells, allowOverlapOfCenter, searchCellRadius, metaWidth, metaHeight, searchType, adjacencyPreference, allowDeadCells, allowStickyCells);
    }

    /// <summary>
    /// Same search with occupied cells excluded.
    /// </summary>
    public MetaCell GetEmptyMetaCellNear(Vector2 lowerLeftCellSearchAnchorWorld, int innerCellWidth, int innerCellHeight, bool allowOverlapOfCenter, int maxSearchCellRadius, int metaWidth, int metaHeight, CellProximitySearchTypeID searchType, CellAdjacencySearchTypeID adjacencyPreference, bool allowDeadCells, bool allowStickyCells) {
        return GetMetaCellNear(lowerLeftCellSearchAnchorWorld, innerCellWidth, innerCellHeight, allowOverlapOfCenter, maxSearchCellRadius, metaWidth, metaHeight, searchType, adjacencyPreference, allowDeadCells, false, allowStickyCells);
    }

    /// <summary>
    /// Gathers candidate MetaCells ring by ring around the inner area anchored at the cell nearest
    /// the given point, with the same PreferCloser and None rules as GetEmptyCellNear. An adjacency
    /// preference can narrow the result, and a random candidate or null is returned.
    /// </summary>
    public MetaCell GetMetaCellNear(Vector2 lowerLeftCellSearchAnchorWorld, int innerCellWidth, int innerCellHeight, bool allowOverlapOfCenter, int maxSearchCellRadius, int metaWidth, int metaHeight, CellProximitySearchTypeID searchType, CellAdjacencySearchTypeID adjacencyPreference, bool allowDeadCells, bool allowOccupiedCells, bool allowStickyCells) {
        if (innerCellWidth < 1) {
            innerCellWidth = 1;
            GuiManager.ErrorMessage("innerCellWidth passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0.");
        }

        if (innerCellHeight < 1) {
            innerCellHeight = 1;
            GuiManager.ErrorMessage("innerCellHeight passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0.");
        }

        List<MetaCell> choices = new List<MetaCell>();
        Cell lowerLeftAnchorStart = GetCellNear(lowerLeftCellSearchAnchorWorld.x, lowerLeftCellSearchAnchorWorld.y);

        if (maxSearchCellRadius < 0) {
            maxSearchCellRadius = MaxCellCountToEdgeOfBoardFrom(lowerLeftAnchorStart);
        }

        for (int searchRadius = 0; searchRadius <= maxSearchCellRadius; searchRadius++) {
            List<MetaCell> currentRing = GetMetaCellRing(lowerLeftAnchorStart, innerCellWidth, innerCellHeight, allowOverlapOfCenter, searchRadius, metaWidth, metaHeight, allowOccupiedCells, allowDeadCells, allowStickyCells);

            if (currentRing.Count == 0) {
                continue;
            }
            else if (searchType == CellProximitySearchTypeID.PreferCloser) {
                choices = currentRing;
                break;
            }
            else if (searchType == CellProximitySearchTypeID.None) {
                choices.AddRange(currentRing);
            }
            else {
                GuiManager.ErrorMessage("In Board::GetEmptyMetaCellNear(), encountered an unhandled search type: " + searchType);
            }
        }

        //remove non-adjacent cells if the list isn't too bad otherwise
        if (adjacencyPreference == CellAdjacencySearchTypeID.PreferNeighboringCells) {
            // With PreferNeighboringCells, candidates sharing an x or y range with the inner area
            // are kept, but only if at least one does; otherwise the full list stands.
            MetaCell cellToCompareAdjacencyWith = new MetaCell(lowerLeftAnchorStart.XIndex, lowerLeftAnchorStart.YIndex, innerCellWidth, innerCellHeight);
            List<MetaCell> choicesWithNeighborsPreferred = GetListWithRemovedNonAdjacentCells(choices, cellToCompareAdjacencyWith);

            if (choicesWithNeighborsPreferred.Count > 0) {
                choices = choicesWithNeighborsPreferred;
            }
        }

        if (choices.Count == 0) {
            return null;
        }

        return Globals.RandomElement(choices);
    }

    /// <summary>
    /// Keeps candidates for which SharesXorYOverlap against compareTo is true, preserving their
    /// order.
    /// </summary>
    private List<MetaCell> GetListWithRemovedNonAdjacentCells(List<MetaCell> metaCells, MetaCell compareTo) {
        List<MetaCell> filteredListToReturn = new List<MetaCell>();

        for (int i = 0; i < metaCells.Count; i++) {
            MetaCell current = metaCells[i];
            if (current.SharesXorYOverlap(compareTo)) {
                filteredListToReturn.Add(current);
            }
        }

        return filteredListToReturn;
    }

    public List<MetaCell> GetMetaCellRing(MetaCell around, bool allowOverlapOfCenter, int radius, int metaWidth, int metaHeight, bool allowOccupiedCells, bool allowDeadCells, bool allowStickyCells) {
        return GetMetaCellRing(around.Anchor, around.m_widthInCells, around.m_heightInCells, allowOverlapOfCenter, radius, metaWidth, metaHeight, allowOccupiedCells, allowDeadCells, allowStickyCells);
    }

    /// <summary>
    /// Lists valid placements whose lower-left anchors lie on a square ring around the anchor
    /// block. Without overlap, the ring's left and bottom sides are moved out by the MetaCell size
    /// minus one so no candidate covers the block. Worked example: 1x1 anchor (5, 5), radius 1, 2x2
    /// MetaCells, no overlap: x and y run 3 to 6, so (3,3) covers cells 3 to 4 and stays clear of
    /// (5, 5).
    /// </summary>
    public List<MetaCell> GetMetaCellRing(Cell lowerLeftAnchor, int anchorWidth, int anchorHeight, bool allowOverlapOfCenter, int radius, int metaWidth, int metaHeight, bool allowOccupiedCells, bool allowDeadCells, bool allowStickyCells) {
        if (anchorWidth < 1) {
            anchorWidth = 1;
            GuiManager.ErrorMessage("anchorWidth passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0.");
        }

        if (anchorHeight < 1) {
            anchorHeight = 1;
            GuiManager.ErrorMessage("anchorHeight passed in as less than 1. 1 is minimum allowed. If you want to search from the middle, just set radius to 0.");
        }

        List<MetaCell> metaCells = new List<MetaCell>();

        if (radius <= 0) {
            MetaCell radius_0_cell = GetMetaCell_WithLowerLeftIndex(lowerLeftAnchor.XIndex, lowerLeftAnchor.YIndex, metaWidth, metaHeight, OOBErrorTypeID.ShowIfLowerLeftAnchorIsOOB);

            if (radius_0_cell != null && radius_0_cell.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells)) {
                metaCells.Add(radius_0_cell);
            }

            return metaCells;
        }

        // With overlap allowed the footprint is treated as 1x1 for ring placement, so candidates
        // can cover the anchor block.
        int width = allowOverlapOfCenter ? 1 : metaWidth;
        int height = allowOverlapOfCenter ? 1 : metaHeight;
        int xBorder_CCW = lowerLeftAnchor.XIndex - radius - (width - 1);
        int xBorder_CW = lowerLeftAnchor.XIndex + (anchorWidth - 1) + radius;
        int yBorder_CCW = lowerLeftAnchor.YIndex - radius - (height - 1);
        int yBorder_CW = lowerLeftAnchor.YIndex + (anchorHeight - 1) + radius;

        int xIndex = xBorder_CCW;
        int yIndex = yBorder_CW;

        MetaCell checkThisMetaCell = null;

        //SEARCH UP FIRST
        for (; xIndex < xBorder_CW; xIndex++) {
            //ADD METAS
            checkThisMetaCell = GetMetaCell_WithLowerLeftIndex(xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors);

            if (checkThisMetaCell != null && checkThisMetaCell.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells)) {
                metaCells.Add(checkThisMetaCell);
            }
        }

        //SEARCH RIGHT
        for (; yIndex > yBorder_CCW; yIndex--) {
            //ADD METAS
            checkThisMetaCell = GetMetaCell_WithLowerLeftIndex(xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors);

            if (checkThisMetaCell != null && checkThisMetaCell.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells)) {
                metaCells.Add(checkThisMetaCell);
            }
        }

        //SEARCH DOWN
        for (; xIndex > xBorder_CCW; xIndex--) {
            //ADD METAS
            checkThisMetaCell = GetMetaCell_WithLowerLeftIndex(xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors);

            if (checkThisMetaCell != null && checkThisMetaCell.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells)) {
                metaCells.Add(checkThisMetaCell);
            }
        }

        //SEARCH LEFT
        for (; yIndex < yBorder_CW; yIndex++) {
            //ADD METAS
            checkThisMetaCell = GetMetaCell_WithLowerLeftIndex(xIndex, yIndex, metaWidth, metaHeight, OOBErrorTypeID.SuppressErrors);

            if (checkThisMetaCell != null && checkThisMetaCell.MeetsRequirements(allowOccupiedCells, allowDeadCells, allowStickyCells)) {
                metaCells.Add(checkThisMetaCell);
            }
        }

        return metaCells;
    }

    /// <summary>
    /// Returns a 1x1 MetaCell under the screen center, clamped onto the board and moved to the
    /// nearest valid cell when needed.
    /// </summary>
    public MetaCell GetClosestMetaCellToScreenCenter() {
        Vector3 screenCenter = GuiManager.GetScreenCenterInWorldSpace();
        return Instance.GetMetaCell_CenteredOn(screenCenter.x, screenCenter.y, 1, 1, false);
    }

    /// <summary>
    /// Only the anchor cell of each matching occupant is counted, so a multi-cell object is listed
    /// once; dead cells are searched only when asked.
    /// </summary>
    public List<MetaCell> GetMetaCellsWithOccupantOfType(MatchObjectDefinition defToMatch, bool allowDeadCells = false) {
        List<MetaCell> allCellsWithOccupants = new List<MetaCell>();

        foreach (Cell cell in LivingCells) {
            if (cell.Occupied && cell.Occupant.Definition == defToMatch && cell.Occupant.m_metaCell.Anchor == cell) {
                allCellsWithOccupants.Add(cell.Occupant.m_metaCell);
            }
        }

        if (allowDeadCells) {
            foreach (Cell cell in DeadCells) {
                if (cell.Occupied && cell.Occupant.Definition == defToMatch &&
                    cell.Occupant.m_metaCell.Anchor == cell) {
                    allCellsWithOccupants.Add(cell.Occupant.m_metaCell);
                }
            }
        }

        return allCellsWithOccupants;
    }

    /// <summary>
    /// Collects anchor MetaCells of occupants in the named chain; with a non-negative bias, narrows
    /// them to those whose chain position is nearest the bias.
    /// </summary>
    public List<MetaCell> GetMetaCellsWithOccupantOfSameChainAs(string chain, int chainIndexToBiasToward, bool allowDeadCells = false) {
        List<MetaCell> allCellsWithChainOccupants = new List<MetaCell>();

        foreach (Cell cell in LivingCells) {
            if (cell.Occupied && cell.Occupant.Definition.HasChain &&
                cell.Occupant.m_metaCell.Anchor == cell && cell.Occupant.Definition.EnglishChainName == chain) {
                allCellsWithChainOccupants.Add(cell.Occupant.m_metaCell);
            }
        }

        if (allowDeadCells) {
            foreach (Cell cell in DeadCells) {
                if (cell.Occupied && cell.Occupant.Definition.HasChain &&
                    cell.Occupant.m_metaCell.Anchor == cell && cell.Occupant.Definition.EnglishChainName == chain) {
                    allCellsWithChainOccupants.Add(cell.Occupant.m_metaCell);
                }
            }
        }

        // Two passes: find the smallest distance from the bias, then keep every MetaCell at that
        // distance. Worked example: bias 3 with positions 1, 4, 5, 2 gives distances 2, 1, 2, 1,
        // so the ones at 4 and 2 remain.
        if (chainIndexToBiasToward >= 0 && allCellsWithChainOccupants.Count > 0) {
            int indexToBiasToward = int.MaxValue;
            int difference;
            foreach (MetaCell cell in allCellsWithChainOccupants) {
                difference = cell.Anchor.Occupant.Definition.ChainPosition - chainIndexToBiasToward;
                difference = Mathf.Abs(difference);

                if (difference < indexToBiasToward) {
                    indexToBiasToward = difference;
                }
            }

            List<MetaCell> closestMetaCellsToBias = new List<MetaCell>();
            foreach (MetaCell cell in allCellsWithChainOccupants) {
                difference = cell.Anchor.Occupant.Definition.ChainPosition - chainIndexToBiasToward;
                difference = Mathf.Abs(difference);

                if (difference <= indexToBiasToward) {
                    closestMetaCellsToBias.Add(cell);
                }
            }

            if (closestMetaCellsToBias.Count == 0) {
                GuiManager.ErrorMessage("Ended up with 0 meta cells in list:closestMetaCellsToBias.");
            }
            else {
                allCellsWithChainOccupants = closestMetaCellsToBias;
            }
        }

        return allCellsWithChainOccupants;
    }

    /// <summary>
    /// Adds looped particles at the board center only when the living count is at or below the
    /// threshold.
    /// </summary>
    public void TryAddLevelDyingVFX() {
        if (LivingCells.Count > k_tilesLeftAtWhichToAddLevelDyingVFX) {
            return;
        }

        ParticleManager.AddLoopedParticlesAt("ParticleRoot_LevelIsDying", CentralParticleLocator, LevelDyingParticleKey);
    }

    /// <summary>
    /// Uses the same threshold and count-based key as TryAddLevelDyingVFX.
    /// </summary>
    public void TryRemoveLevelDyingVFX() {
        if (LivingCells.Count > k_tilesLeftAtWhichToAddLevelDyingVFX) {
            return;
        }

        ParticleManager.RemoveLoopedParticlesFrom("ParticleRoot_LevelIsDying", LevelDyingParticleKey, false);
    }

    /// <summary>
    /// Each fogged position adds to the fogged count, and also to the unhealed count when a ground
    /// tile waits beneath it. Each unfogged existing cell counts as unhealed if dead, else healed;
    /// positions without a cell are ignored.
    /// </summary>
    public void SetLandHealthStats(out int unhealedCellCount, out int healedCellCount, out int foggedCellCount) {
        unhealedCellCount = 0;
        foggedCellCount = 0;
        healedCellCount = 0;
        Cell cell = null;
        TiledTile tile = null;

        for (int i = 0; i < m_cells.Length; i++) {
            for (int j = 0; j < m_cells[i].Length; j++) {
                if (m_fogMap.FoggedAt(i, j)) {
                    foggedCellCount++;

                    //If there's a cell waiting under this fog cell
                    tile = m_mapData.Layers[MapTileLayerID.Ground][i][j];
                    if (tile != null) {
                        unhealedCellCount++;
                    }
                    continue;
                }

                cell = m_cells[i][j];

                if (cell == null) {
                    continue;
                }

                if (cell.Dead) {
                    unhealedCellCount++;
                }
                else {
                    healedCellCount++;
                }
            }
        }
    }

    /// <summary>
    /// Out parameters run (unhealed, healed, fogged), so the second one, a, holds the healed count.
    /// </summary>
    public int GetHealedCellCount() {
        int a, b, c;
        SetLandHealthStats(out b, out a, out c); //a is the only value we care about here
        return a;
    }

    public bool BoardTooFullFor(GameObject prefab) {
        return BoardTooFullFor(MatchObjectDefinition.Definitions[prefab.name]);
    }

    public bool BoardTooFullFor(string prefabName) {
        return BoardTooFullFor(PrefabDB.GetPrefab(prefabName));
    }

    /// <summary>
    /// Objects without cell placement never count as too full. A 1x1 needs more than two empty
    /// living cells. Larger objects need area + 2 of them and at least one empty living cell whose
    /// footprint, taken as the lower-left anchor, is entirely empty living cells.
    /// </summary>
    public bool BoardTooFullFor(MatchObjectDefinition def) {
        if (!def.RequiresCellPlacement) {
            return false;
        }

        if (def.WidthInTiles == 1 && def.HeightInTiles == 1) {
            return EmptyLivingCells.Count <= 2;
        }

        // Worked example: a 2x2 object needs at least 4 + 2 = 6 empty living cells before any
        // footprint is tested.
        int cellCountNecessaryToFit = def.WidthInTiles * def.HeightInTiles + 2;
        if (EmptyLivingCells.Count < cellCountNecessaryToFit) {
            return true;
        }

        Cell cell;
        bool someSpotWasOccupied = false;
        for (int i = 0; i < EmptyLivingCells.Count; i++) {
            cell = EmptyLivingCells[i];

            // Anchors whose footprint would pass the right or top edge are skipped before indexing
            // m_cells.
            if (cell.XIndex + def.WidthInTiles > m_widthInCells || cell.YIndex + def.HeightInTiles > m_heightInCells) {
                continue; //skip testing this cell since it might be off of the board. #SaveYourself?
            }

            for (int xIndexInCell = cell.XIndex; xIndexInCell < cell.XIndex + def.WidthInTiles; xIndexInCell++) {
                for (int yIndexInCell = cell.YIndex; yIndexInCell < cell.YIndex + def.HeightInTiles; yIndexInCell++) {
                    if (m_cells[xIndexInCell][yIndexInCell] == null || !m_cells[xIndexInCell][yIndexInCell].EmptyAndAlive) {
                        someSpotWasOccupied = true;
                        break;
                    }
                }

                if (someSpotWasOccupied) {
                    break;
                }
            }

            if (!someSpotWasOccupied) {
                return false;
            }

            someSpotWasOccupied = false;
        }

        return true;
    }

    /// <summary>
    /// Takes no bounds check; indices must already be in range.
    /// </summary>
    public bool OverNullCell(int xIndex, int yIndex) {
        return m_cells[xIndex][yIndex] == null;
    }

    /// <summary>
    /// With the null check, a position inside the board but with no cell counts as out of bounds.
    /// </summary>
    public bool InBounds(int xIndex, int yIndex, bool alsoCheckForNullInternalCells) {
        if (xIndex < 0 || xIndex >= m_widthInCells) {
            return false;
        }

        if (yIndex < 0 || yIndex >= m_heightInCells) {
            return false;
        }

        if (alsoCheckForNullInternalCells && m_cells[xIndex][yIndex] == null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Negatives are rejected first because the int cast truncates toward zero and would map -0.3
    /// to index 0.
    /// </summary>
    public bool InBounds(float xCellSpace, float yCellSpace, bool alsoCheckForNullInternalCells) {
        if (xCellSpace < 0 || yCellSpace < 0) {
            return false;
        }

        return InBounds((int)xCellSpace, (int)yCellSpace, alsoCheckForNullInternalCells);
    }

    public bool InBounds_WorldSpace(float xWorld, float yWorld, bool alsoCheckForNullInternalCells = false) {
        Vector2 cellSpace = MapWorldToGrid(new Vector2(xWorld, yWorld));
        return InBounds(cellSpace.x, cellSpace.y, alsoCheckForNullInternalCells);
    }

    public bool InBounds_WorldSpace(Vector2 pos, bool alsoCheckForNullInternalCells) {
        Vector2 cellSpace = MapWorldToGrid(pos);
        return InBounds(cellSpace.x, cellSpace.y, alsoCheckForNullInternalCells);
    }

    /// <summary>
    /// Uses the Bounds test on the widened box; z never excludes because the box is 999999 deep.
    /// </summary>
    public bool InWideBounds_WorldSpace(Vector3 pos) {
        return m_boundsWideForOffGridObjects.Contains(pos);
    }

    /// <summary>
    /// Rebuilds each touched cell's off-grid match list: a cell is cleared the first time one of
    /// the objects falls in it during this call, then each object is added. Cells no object falls
    /// in keep their previous lists.
    /// </summary>
    public void UpdateOffGridMatchLocations(List<DrawnObject> objectsOfType) {
        List<Cell> cellsChecked = new List<Cell>();
        Cell cell = null;

        foreach (DrawnObject ofType in objectsOfType) {
            cell = GetCell(ofType.X, ofType.Y);

            if (cell == null) {
                continue;
            }

            if (!cellsChecked.Contains(cell)) {
                cell.ClearOffGridMatchObjects();
                cellsChecked.Add(cell);
            }

            cell.AddOffGridMatchObject(ofType);
        }
    }

    /// <summary>
    /// Applies the inverse of the 2x2 transform. Worked example: world (1.202107, 0.261094) gives x
    /// = (0.73022 + 0.13048) / 0.86070 = 1 and y = (0.31386 - 0.31386) / 0.86070 = 0, that is grid
    /// (1, 0).
    /// </summary>
    public static Vector2 MapWorldToGrid(Vector2 worldCoords) {
        float x = (D * worldCoords.x - B * worldCoords.y) / AD_minus_BC;
        float y = (A * worldCoords.y - C * worldCoords.x) / AD_minus_BC;

        return new Vector2(x, y);
    }

    public static Vector2 MapGridToWorld(Vector2 gridCoords) {
        return MapGridToWorld(gridCoords.x, gridCoords.y);
    }

    /// <summary>
    /// Grid corners map to world points this way; fractional grid values such as 0.5 give positions
    /// inside a cell.
    /// </summary>
    public static Vector2 MapGridToWorld(float xInGridCoords, float yInGridCoords) {
        float x = A * xInGridCoords + B * yInGridCoords;
        float y = C * xInGridCoords + D * yInGridCoords;

        return new Vector2(x, y);
    }

    /// <summary>
    /// Saves one entry per existing cell, scanning column by column, then adds the fog map's own
    /// save data.
    /// </summary>
    public SaveData_Board GetSaveDataObject() {
        SaveData_Board winningBoard = new SaveData_Board();
        winningBoard.m_cellsData = new List<SaveData_Cell>();

        for (int x = 0; x < m_widthInCells; x++) {
            for (int y = 0; y < m_heightInCells; y++) {
                if (m_cells[x][y] == null) {
                    continue;
                }

                winningBoard.m_cellsData.Add(m_cells[x][y].GetSaveDataObject());
            }
        }

        winningBoard.m_fogMapData = m_fogMap.GetSaveDataObject();
        
        return winningBoard;
    }

    /// <summary>
    /// Applies saved cell state to cells that already exist. Entries outside the board or over a
    /// missing cell are skipped. For a cell that is dead after loading, the original dead level is
    /// reset from the map's death tile.
    /// </summary>
    private void LoadFromSave_DeathLayer() {
        int xIndex, yIndex;
        SaveData_Board loadedData = SaveData_Level.CurrentLoadedData.m_boardData;
        foreach (var value in loadedData.m_cellsData) {
            xIndex = value.m_xIndex;
            yIndex = value.m_yIndex;

            if (!InBounds(xIndex, yIndex, true)) {
                // For the level with ID "Level_Home", skipped entries are not reported.
                if (m_ownerLevel.ID != "Level_Home") {
                    GuiManager.ErrorMessage("Loaded cell data has index out of bounds for the current board. Did the board size change? Or did fog get added after the board was saved? If so, this message can be ignored. Index: [" + xIndex + ", " + yIndex + "]");
                }

                continue;
            }

            Cell cell = m_cells[xIndex][yIndex];
            cell.InitFromLoadedData(value);

            //Due to loading process, we have to overwrite values at this point.
            TiledTile tile = m_mapData.Layers[MapTileLayerID.Death][xIndex][yIndex];

            // The saved data sets the current death state, but the original dead level is taken
            // from the map tile so it follows the map.
            if (tile != null && cell.Dead) {
                cell.DeathComponent.SetOriginalDeadLevelValue(tile.DeadLevelValue);
            }
        }

        if (DEBUG.PrintSaveLoadMessages) {
            Globals.LogUnityMessage("Death Cell Data Loaded from: " + m_ownerLevel.SaveFileName);
        }
    }

    /// <summary>
    /// Recreates saved entities one by one, so one failure is logged without stopping the rest,
    /// then recreates valid monster eggs tied to this level and moves any off-grid ones back in
    /// bounds.
    /// </summary>
    private void LoadFromSave_EntitiesLayer() {
        //Log all objects that had their data loaded from save so we can avoid overwriting incorrectly on the Entities Layer load
        //--------------------------------
        var loadedBoardDrawnObjectsData = SaveData_Level.CurrentLoadedData.m_drawnObjectsData;

        int numFailed = 0;

        foreach (SaveData_DrawnObject loadedDrawnObjectData in loadedBoardDrawnObjectsData) {
            try {
                LoadFromSave_EntitiesLayer_SingleEntity(loadedDrawnObjectData);
            }
            catch {
                numFailed++;
                GuiManager.ErrorMessage("ERROR Initializing object from save data. The data loaded fine from the save file, but creating the object failed: " + loadedDrawnObjectData.Definition.PrefabName);
            }
        }

        //loading monster manager eggs which are associated with this level.
        var monstersInLevel = OwnedMonsterManager.GetMonstersWithCurrentLevel(m_ownerLevel.ID);

        // Eggs are placed from their saved data with no MetaCell lookup, and null results are
        // skipped.
        foreach (var monsterData in monstersInLevel) {
            if (!monsterData.IsValid()) {
                continue;
            }

            //can't do a meta cell center call here because some eggs are elusive and not actually in the map's entity layer anymore, which we use for these calls. 
            DrawnObject newEgg = DrawnObject.LoadFromSave_Entity(monsterData);

            if (newEgg == null) {
                continue;
            }

            newEgg.MoveOffGridObjInBoundsIfNeeded();
        }

        if (DEBUG.PrintSaveLoadMessages) { //using this one extra here to reduce total console spam
            Globals.LogUnityMessage("Entities Data Loaded from: " + m_ownerLevel.SaveFileName);
        }
    }

    /// <summary>
    /// Invalid entries are ignored. The position is clamped by WideLevelBoundsCheck and written
    /// back into the save data before a MetaCell centered on it is requested.
    /// </summary>
    private void LoadFromSave_EntitiesLayer_SingleEntity(SaveData_DrawnObject loadedDrawnObjectData) {
        if (!loadedDrawnObjectData.IsValid()) {
            return;
        }

        loadedDrawnObjectData.m_position = Globals.WideLevelBoundsCheck(loadedDrawnObjectData.Definition, loadedDrawnObjectData.m_position);

        Vector3 pos = loadedDrawnObjectData.m_position;
        int width = loadedDrawnObjectData.Definition.WidthInTiles;
        int height = loadedDrawnObjectData.Definition.HeightInTiles;
        // Asked without error output; GetMetaCell_CenteredOn clamps the placement and falls back
        // to a nearby one if needed.
        MetaCell requestedMeta = Board.Instance.GetMetaCell_CenteredOn(pos.x, pos.y, width, height, false);

        if (requestedMeta != null && requestedMeta.HasCell) { //Cell may be int bounds

            //Keyhole code appears here because 1x1 paintings overwrite fog entities after the Meta Cell Load call,
            //but 2x2 paintings requested this call if they were revealed in an earlier round.
            //Ultimate cause, pretty sure it's due to how this order of load operations for fog entities intended to be 1x1
            //and doesn't account for them wanting to be written to after the fog is cleared.

            //Was told a two dimensional version is too much work, so whatever :(( 
            Cell anchorCell = requestedMeta.Anchor; //by this logic the anchor should also match the metaCell's x and y index?
            var keyhole = m_mapData.Keyholes[anchorCell.XIndex][anchorCell.YIndex];
            // A saved entity whose anchor sits on a keyhole that is still locked goes through
            // MakeCellKeyhole with the cell's keyed fog group instead of being loaded directly.
            if (keyhole != null && !anchorCell.IsUnlocked) { //temporary swindle from the nasty intermixed map data load code
                BrataRen.MergeDragons.CloudDungeon.MakeCellKeyhole(requestedMeta, anchorCell.KeyedFogGroupId, loadedDrawnObjectData.Definition);
            }
            else { 
                DrawnObject newEntity = DrawnObject.LoadFromSave_Entity(loadedDrawnObjectData);
            }
        }
        else { //positioned in some negative-y location. Could be flowers with fence
            // Entities with no usable MetaCell are still loaded from their saved data at their own
            // position.
            DrawnObject newEntity = DrawnObject.LoadFromSave_Entity(loadedDrawnObjectData);
        }
        
    }
}
