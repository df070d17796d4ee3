using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tile layers of a Tiled map, stored as [x][y] with y = 0 at the bottom row. Every layer is also
/// registered in Layers under its MapTileLayerID.
/// </summary>
public class MapData
{
	public UberDictionary<MapTileLayerID, TiledTile[][]> Layers = new UberDictionary<MapTileLayerID, TiledTile[][]>("Layers", "MapData.cs");
    public int m_widthInCells;
    public int m_heightInCells;
    private const int k_NO_TILE = 0;

    public TiledTile[][] Fog;

    public TiledTile[][] Entities;

    public TiledTile[][] Death;

    public TiledTile[][] Ground;

	public TiledTile[][] Keyholes;

    private bool m_arraysInitialized = false;

    /// <summary>
    /// The base map is parsed first so its size is fixed before additive maps are merged in. A
    /// merge only fills cells the base leaves empty.
    /// </summary>
    public MapData(LoadedXmlData xmlData, List<string> additiveMapResourceNames = null)
    {
        ParseXmlLevelData(xmlData);
        TryMergeAdditiveMapData(additiveMapResourceNames);
    }

    /// <summary>
    /// All five layers are allocated at the first layer's size, even those absent from the file.
    /// Every array is therefore non-null, and empty cells are null.
    /// </summary>
    private void InitArrays(int tilesWide, int tilesTall)
    {
        m_widthInCells = tilesWide;
        m_heightInCells = tilesTall;

        Fog = new TiledTile[tilesWide][];
        Entities = new TiledTile[tilesWide][];
        Death = new TiledTile[tilesWide][];
        Ground = new TiledTile[tilesWide][];
        Keyholes = new TiledTile[tilesWide][];

        InitArray(Fog, MapTileLayerID.Fog);
        InitArray(Entities, MapTileLayerID.Entities);
        InitArray(Death, MapTileLayerID.Death);
        InitArray(Ground, MapTileLayerID.Ground);
        InitArray(Keyholes, MapTileLayerID.Keys);

        m_arraysInitialized = true;
    }

    /// <summary>
    /// The first layer parsed fixes the map size. Later layers of another size are reported, but
    /// loading carries on with the original arrays.
    /// </summary>
    private void VerifyDimensionsAndArrays(int tilesWide, int tilesTall)
    {
        if (!m_arraysInitialized)
        {
            InitArrays(tilesWide, tilesTall);
        }
        else if (tilesWide != m_widthInCells || tilesTall != m_heightInCells)
        {
            GuiManager.ErrorMessage("Found a layer size mismatch. We expect that all layers cover"
                + " the entire map. Mismatch sizes: (" + tilesWide + ", " + tilesTall + ")"
                + " != (" + m_widthInCells + ", " + m_heightInCells + ")");
        }
    }

    private void InitArray(TiledTile[][] tileArray, MapTileLayerID layerID)
    {
        for (int x = 0; x < m_widthInCells; x++)
        {
            tileArray[x] = new TiledTile[m_heightInCells];
        }

        // m_arraysInitialized guards InitArrays, so each layer ID is added only once.
        Layers.Add(layerID, tileArray);
    }

    private void ParseXmlLevelData(LoadedXmlData xmlData)
    {
        // Only the first map element is read.
        XmlDataItem map = xmlData.Data.DataItems["map"][0];
        List<XmlDataItem> tileSets = map.DataItems["tileset"];
        List<XmlDataItem> layers = map.DataItems["layer"];

        // Create map of firstGIDs to the tilesets.
        UberDictionary<TiledTileset, int> tilesetToFirstGIDMap = new UberDictionary<TiledTileset, int>("tilesetToFirstGIDMap", "ParseXmlLevelData.cs");
        foreach (XmlDataItem tileSet in tileSets)
        {
            int firstGID = tileSet.AttributeInt32("firstgid");
            string source = tileSet.Attributes["source"];
            string tilesetName = Globals.StripPathAndFileExtension(source);

            TiledTileset thisTileset = TilesetManager.Instance.GetTileset(tilesetName);
            tilesetToFirstGIDMap.Add(thisTileset, firstGID);
        }

        // Tell all the tilesets, in case they know their start values, to calibrate the GIDs for the current level.
        TilesetManager.Instance.CalibrateGIDsForCurrentLevel(tilesetToFirstGIDMap);

        // Now with the proper GIDs from the current level,
        // parse the map layers defined in the File.
        foreach (XmlDataItem mapLayer in layers)
        {
            // A layer's name must match a MapTileLayerID name. Layers are parsed only after
            // calibration because XML_LoadCell resolves GIDs through TilesetManager.
            MapTileLayerID layerID = Globals.GetEnumValue<MapTileLayerID>(mapLayer.Attributes["name"]);
            ParseXmlMapLayer(mapLayer, layerID);
        }
    }

    private void ParseXmlMapLayer(XmlDataItem mapLayer, MapTileLayerID layerID)
    {
        // Parse general layer data.
        int tilesWide = System.Convert.ToInt32(mapLayer.Attributes["width"]);
        int tilesTall = System.Convert.ToInt32(mapLayer.Attributes["height"]);
        // The size check runs before the empty-layer test, so even an empty first layer sets the
        // map dimensions.
        VerifyDimensionsAndArrays(tilesWide, tilesTall);

        // Don't bother with layers that don't have any data. 
        if (!mapLayer.DataItems.ContainsKey("data") || !mapLayer.DataItems["data"][0].DataItems.ContainsKey("tile"))
        {
            return;
        }

        // Get tiles from list.
        List<XmlDataItem> tiles = mapLayer.DataItems["data"][0].DataItems["tile"];
        XML_LoadCells(layerID, tilesWide, tilesTall, tiles);
    }

    /// <summary>
    /// Generates a set of tiles from a list of GIDs.
    /// </summary>
    public void XML_LoadCells(MapTileLayerID layerID, int tilesWide, int tilesTall, List<XmlDataItem> gridData)
    {
        int gridID;
        int xCellIndex = 0;
        // Tiled lists cells row by row from the top, so y starts at the top row and counts down.
        // With a width of 4, the fifth tile lands at (0, tilesTall - 2).
        int yCellIndex = tilesTall - 1;
        int buildIndex = 0;

        foreach (XmlDataItem data in gridData)
        {
            // Get the GID for this current cell in the map.
            gridID = System.Convert.ToInt32(data.Attributes["gid"]);
            XML_LoadCell(gridID, xCellIndex, yCellIndex, layerID);

            xCellIndex++;
            buildIndex++;

            // If we've gone past the edge of the map, start again on the next row.
            if(buildIndex % tilesWide == 0)
            {
                xCellIndex = 0;
                yCellIndex--;
            }
        }
    }

    private void XML_LoadCell(int tileGID, int xCellIndex, int yCellIndex, MapTileLayerID layerID)
    {
        // If GID is 0, there's no tile in this cell.
        if (tileGID == k_NO_TILE)
            return;

        TiledTile tiledTile = TilesetManager.Instance[tileGID];

        // An unknown GID is reported and the cell is left empty, and loading continues.
        if(tiledTile == null)
        {
            GuiManager.ErrorMessage("Trying to access tile ID [" + tileGID + "] that doesn't exist. For map layer: " + layerID + " at cell [" + xCellIndex + ", " + yCellIndex + "]\nIs there a multi-tile object that doesn't have its additional cells set to IsFiller? They need an IsFiller property (mark 'x' in value).\nOr maybe you deleted a tile from a tileset that this map is still trying to use.");
            return;
        }
        // Skip multi-tile filler.
        if (tiledTile.IsFiller == true)
            return;

        // Assign the tile to the appropriate grid cell.
        switch (layerID)
        {
            case MapTileLayerID.Ground:
                Ground[xCellIndex][yCellIndex] = tiledTile;
                break;
            case MapTileLayerID.Death:
                Death[xCellIndex][yCellIndex] = tiledTile;
                break;
            case MapTileLayerID.Entities:
                Entities[xCellIndex][yCellIndex] = tiledTile;
                break;
            case MapTileLayerID.Fog:
                Fog[xCellIndex][yCellIndex] = tiledTile;
                break;
			case MapTileLayerID.Keys:
				Keyholes[xCellIndex][yCellIndex] = tiledTile;
				break;
            default:
                GuiManager.ErrorMessage("Trying to load a Map Layer in MapData.cs that has no code to handle it: " + layerID);
                break;
        }
    }

    public void TryMergeAdditiveMapData(List<string> additiveMapResourceNames)
    {
        if (additiveMapResourceNames == null)
        {
            return;
        }

        foreach (string resourceName in additiveMapResourceNames)
        {
            TryMergeAdditiveMapData(resourceName);
        }
    }

    public void TryMergeAdditiveMapData(string additiveMapResourceName)
    {
        // Don't attempt to load nothing... but this shouldn't be a major error.
        if (additiveMapResourceName == string.Empty)
        {
            return;
        }

        // Empty names and files that fail to load are skipped without an error.
        LoadedXmlData xmlData = new LoadedXmlData(additiveMapResourceName);
        if (xmlData.HadLoadError)
        {
            return;
        }

        // Passing null stops an additive map from merging further maps of its own.
        MapData mapData = new MapData(xmlData, null);
        // Now only take data from mapData that don't conflict with current data.
        AdditiveMergeFrom(mapData, additiveMapResourceName);
    }

    private void AdditiveMergeFrom(MapData add, string additiveFileResource)
    {
        // A size mismatch is reported, but the merge still runs over the base map's dimensions.
        if (m_widthInCells != add.m_widthInCells || m_heightInCells != add.m_heightInCells)
        {
            GuiManager.ErrorMessage("Error loading additive map file " + additiveFileResource +
                ". Dimensions of + (" + add.m_widthInCells + ", " + add.m_heightInCells + ")" + 
                " do not match base map file dimensions of + (" + m_widthInCells + ", " + m_heightInCells + ")");
        }

        foreach (MapTileLayerID layerID in add.Layers.Keys)
        {
            // Both maps hold all five layers, because InitArrays registers every one of them.
            TiledTile[][] destinationLayer = Layers[layerID];
            TiledTile[][] addLayer = add.Layers[layerID];

            TiledTile destinationTile = null;
            TiledTile addTile = null;
            for (int x = 0; x < m_widthInCells; x++)
            {
                for (int y = 0; y < m_heightInCells; y++)
                {
                    destinationTile = destinationLayer[x][y];
                    addTile = addLayer[x][y];
                    
                    // No additive tile here, no need to merge. Also, if both additive and destination tiles are empty, we don't merge.
                    if (addTile == null)
                    {
                        continue;
                    }
                    
                    // If we've got a tile in the same location, it conflicts, so we'll error and continue.
                    if (destinationTile != null)
                    {
                        // The existing tile is kept. Additive maps merge in list order, so an
                        // earlier one wins over a later one.
                        GuiManager.ErrorMessage("Additive map " + additiveFileResource +
                            " has a tile that conflicts with a tile in the destination " +
                            "on the " + layerID + " layer at location (" + x + ", " + y + ")");
                        continue;
                    }

                    // Otherwise, we're all set to copy the tile.
                    destinationLayer[x][y] = addTile;
                }
            }
        }
    }
}
