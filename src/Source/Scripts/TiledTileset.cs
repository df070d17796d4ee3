using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one Tiled tileset. Tiles parsed from the XML are merged with rows from a spreadsheet, all
/// keyed by the tile's local ID within this tileset.
/// </summary>
public class TiledTileset
{
	private const string k_DataResourceFileName = "_Data_Tiles_";




	public string ID; // i.e... "tiles_day". Should be the name of original tileset xml file without any extension.
	public UberDictionary<int, TiledTile> Tiles = new UberDictionary<int, TiledTile>("Tiles", "TiledTileset.cs");
	private string m_filePath;
	public int NumTileSlots; // How many tiles can fit into this class. This is derived from the image width x height.



	/// <summary>
	/// XML is parsed before the spreadsheet so spreadsheet rows can extend tiles the XML already
	/// created, or add tiles the XML lacks.
	/// </summary>
	public TiledTileset(LoadedXmlData xmlData, string resourcePath, string id)
	{
		this.ID = id;
		this.m_filePath = resourcePath;
		this.ParseXmlTilesetData(xmlData);
		this.CheckForAdditionalDataInSpreadsheets();
	}



	/// <summary>
	/// Returns null if loading or parsing throws. The error is shown, not rethrown, so callers must
	/// check for null.
	/// </summary>
	public static TiledTileset Load(string tilesetResourceName)
	{
		string id = tilesetResourceName;

		string resourcePath = "Levels/" + tilesetResourceName;
		TiledTileset newTileset = null;
		try
		{			
			LoadedXmlData xmlData = new LoadedXmlData(resourcePath);
			newTileset = new TiledTileset(xmlData, resourcePath, id);
		}
		catch (Exception e)
		{
			GuiManager.ErrorMessage(e, "Error trying to load TiledTileset file: \n" + resourcePath);
		}
		return newTileset;
	}



	public bool HasTile(int tileIndexer)
	{
		return Tiles.ContainsKey(tileIndexer);
	}

	private void ParseXmlTilesetData(LoadedXmlData xmlData)
	{
		// Caculate how many tiles we are going to deal with by defining the area.
		XmlDataItem tilesetNode = xmlData.Data.DataItems["tileset"][0];
		int tileWidth = tilesetNode.AttributeInt32("tilewidth");
		int tileHeight = tilesetNode.AttributeInt32("tileheight");
		int tileImageWidth = tilesetNode.DataItems["image"][0].AttributeInt32("width");
		int tileImageHeight = tilesetNode.DataItems["image"][0].AttributeInt32("height");
		
		// Integer division drops partial cells at the right and bottom edges. For example, a
		// 100x64 image with 32x32 tiles gives 3 columns by 2 rows, so 6 slots. A zero tile size
		// throws, which Load catches.
		int numCols = tileImageWidth / tileWidth;
		int numRows = tileImageHeight / tileHeight;
	
		// Store the total number of cells or tile slots in the image.
		this.NumTileSlots = numCols * numRows;
		
		// A tileset with no per-tile properties has no "tile" nodes. NumTileSlots is still set so
		// global ID ranges resolve, and the spreadsheet may still add tiles.
		if (tilesetNode.DataItems.ContainsKey("tile") == false)
			return;

		List<XmlDataItem> tileNodes = tilesetNode.DataItems["tile"];
		foreach (var tileNode in tileNodes)
		{
			TiledTile tile = new TiledTile(tileNode);
			this.Tiles.Add(tile.ID, tile);
		}
	}
		
	private void CheckForAdditionalDataInSpreadsheets()
	{
		// With ID "tiles_day" this reads resource "_Data_Tiles_tiles_day", sheet
		// "Tiles_tiles_day".
		ExcelTextDatabase db = new ExcelTextDatabase(TiledTileset.k_DataResourceFileName + this.ID, "Tiles_" + this.ID);
		int tileID;
		foreach (var row in db.Rows)
		{
			// Rows with a blank Tile ID are skipped rather than parsed as a number.
			if (row["Tile ID"].String() == string.Empty)
				continue;

			tileID = row["Tile ID"].Int32();
			if (Tiles.ContainsKey(tileID))
				Tiles[tileID].StorePropertiesFromSpreadsheetData(row);
			else
			{
				TiledTile newTile = new TiledTile(row);
				Tiles.Add(tileID, newTile);
			}
		}

	}

	/// <summary>
	/// For an unknown ID this shows an error and returns null. Call HasTile first when a missing
	/// tile is expected.
	/// </summary>
	public TiledTile this[int indexer]
	{
		get 
		{
			if (this.Tiles.ContainsKey(indexer))
				return this.Tiles[indexer];
			else
			{
				GuiManager.ErrorMessage("Trying to access tile ID [" + indexer + "] that doesn't exist in the tileset: " + this.ID + "\nIs there a multi-tile object that doesn't have its additional cells set to IsFiller? They need an IsFiller property (mark 'x' in value).\nOr maybe you deleted a tile from a tileset that this map is still trying to use.");
				return null;
			}
			
		}
	}
}

/// <summary>
/// Properties of one tile. ID stays k_TILE_ID_NOT_SET until the XML or a spreadsheet row supplies
/// it.
/// </summary>
public class TiledTile
{
	public const int k_TILE_ID_NOT_SET = -1;
	private const string kTopDownAppend = "_TopDown";

	public int ID = k_TILE_ID_NOT_SET;
	public bool IsFiller; // Used by parents of multicell objects to mark some or all of their cells on the map as filler (i.e... so we know to skip over them when building map). See property in Tiled TMX file.
	public GameObject Prefab; // See property in Tiled TMX file.
	public int DeadLevelValue;
	public FogGroupID FogGroup; // See property in Tiled Tilemap file on a per-tile basis or can be painted on using Tiled Tilemap editor's Terrain paint mode.
	public bool IsStartingCameraLocation; // marked as a tile property in a Tiled Map layout (i.e... cameraStart = 'true').

	
	public TiledTile(XmlDataItem tileXmlDataItem)
	{
		ID = tileXmlDataItem.AttributeInt32("id");

		// Loop over all the properties for this tile and store them locally.
		if (tileXmlDataItem.DataItems.ContainsKey("properties") == false)
			return;
		// Assumes a "properties" node always contains at least one "property" child.
		List<XmlDataItem> propertyNodes = tileXmlDataItem.DataItems["properties"][0].DataItems["property"];
		if (propertyNodes.Count > 0)
		{
			foreach (var p in propertyNodes)
			{
				string propName = p.Attributes["name"];
				string propValue = p.Attributes["value"];
				StorePropertyFromXML(propName, propValue);
			}
		}
	}

	public TiledTile(ExcelRow row)
	{
		StorePropertiesFromSpreadsheetData(row);
	}

	/// <summary>
	/// For IsFiller and cameraStart only the property's presence matters; the value is ignored.
	/// Unknown names are reported but do not stop loading.
	/// </summary>
	private void StorePropertyFromXML(string propertyName, string propertyValue)
	{
		if (propertyName == "prefab")
		{
			this.Prefab = PrefabDB.GetPrefab(propertyValue);
		}
		else if (propertyName == "IsFiller")
		{
			this.IsFiller = true;
		}
		else if (propertyName == "cameraStart")
		{
			this.IsStartingCameraLocation = true;
		}
		else if (propertyName == "Fog")
		{
			this.FogGroup = Globals.GetEnumValue<FogGroupID>(propertyValue);
		}
		else if (propertyName == "KeyObject")
		{
			this.FogGroup = Globals.GetEnumValue<FogGroupID>(propertyValue);
		}
		else
		{
			GuiManager.ErrorMessage("Unhandled property in TMX tile: " + propertyName);
		}
	}

	public void StorePropertiesFromSpreadsheetData(ExcelRow row)
	{
		// A tile created from XML keeps its XML id; only spreadsheet-only tiles take the row's ID.
		if (this.ID == TiledTile.k_TILE_ID_NOT_SET)
			this.ID = row["Tile ID"].Int32();
			
		// Store the tiled tileset prefab data from the spreasheet, if it's not already set by the xml data.
		if (row.HasColumn("Prefab"))
		{
			// The error does not stop the override. A non-empty spreadsheet prefab still replaces
			// the XML one, while an empty cell keeps it.
			if (this.Prefab != null)
				GuiManager.ErrorMessage("Prefab data set in both tileset XML and Spreadsheet data. It should only be set in one. Prefab: " + this.Prefab.name);
			string prefabName = row["Prefab"].String();
			if (prefabName != string.Empty)
			{
				this.Prefab = PrefabDB.GetPrefab(prefabName);
			}
		}
			
			
		if (row.HasColumn("Dead Level"))
		{
			this.DeadLevelValue = row["Dead Level"].Int32();
			// A positive dead level requires the Dead Saturation, Dead Brightness, Dead HP and
			// Revival Score columns. It is registered with Component_FilledWithDeath every time
			// such a row is loaded.
			if (this.DeadLevelValue > 0)
			{
				float deadSaturation = (float)row["Dead Saturation"];
				float deadBrightness = (float)row["Dead Brightness"];
				int deadHp = (int)row["Dead HP"];
				int revivalScore = (int)row["Revival Score"];

				Component_FilledWithDeath.AddDeadLevel(this.DeadLevelValue, deadHp, deadSaturation, deadBrightness, revivalScore);
			}
		}
	}
}
