using UnityEngine;
using System.Xml; // for tilesets

/// <summary>
/// Lazily created singleton that caches tilesets by resource name and maps global tile IDs of the
/// current level to tiles.
/// </summary>
public class TilesetManager
{	
	public UberDictionary<string, TiledTileset> Tilesets = new UberDictionary<string,TiledTileset>("Tilesets", "TilesetManager.cs"); // Key = TLG_Tileset_TodBurning (i.e... these are the animated file names, not the original naming convention).

	private static TilesetManager m_instance = null;
	private UberDictionary<TiledTileset, int> m_tilesetToFirstGIDMap; // Gets updated whenever a new level is loaded.

	private TilesetManager()
	{
	}

	public static TilesetManager Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new TilesetManager();
			
			return m_instance;
		}
	}

	public TiledTileset GetTileset(string resourceName)
	{
		if (Tilesets.ContainsKey(resourceName))
		{
			return Tilesets[resourceName];
		}
		else
		{
			// A failed load is not cached, so every later request retries it and shows the error
			// again.
			TiledTileset tileset = TiledTileset.Load(resourceName);

			if (tileset != null)
				Tilesets.Add(resourceName, tileset);

			return tileset;
		}							
	}

	public TiledTile this[int globalTileID]
	{
		get
		{
			return GetTile(globalTileID);
		}
	}

	/// <summary>
	/// Must be called before any tile lookup, because GetTile reads this map without a null check.
	/// </summary>
	public void CalibrateGIDsForCurrentLevel(UberDictionary<TiledTileset, int> tilesetToFirstGIDMap)
	{
		this.m_tilesetToFirstGIDMap = tilesetToFirstGIDMap;
	}

	/// <summary>
	/// Converts a global ID to a tileset-local one. With firstGID 101 and 64 slots the range is
	/// 101..164, so GID 110 becomes local 9. Tilesets not used by the current level are skipped.
	/// </summary>
	TiledTile GetTile(int tileGID)
	{
		foreach (TiledTileset tileset in this.Tilesets.Values)
		{
			if (!this.m_tilesetToFirstGIDMap.ContainsKey(tileset))
				continue;
			
			int firstGID = this.m_tilesetToFirstGIDMap[tileset];
			int lastGIDForTileset = firstGID + tileset.NumTileSlots - 1;
			if (tileGID < firstGID || tileGID > lastGIDForTileset)
				continue;

			int indexer = tileGID - firstGID;
			// A GID in range but with no tile entry keeps searching the remaining tilesets.
			if (tileset.HasTile(indexer))
				return tileset[indexer];
		}

		// return null if you can't find the tile. This is usually a bug.
		GuiManager.ErrorMessage("TilesetManager.GetTile() could not find a tile with the global ID: " + tileGID + " for the requested level.");
		return null;
	}
}
