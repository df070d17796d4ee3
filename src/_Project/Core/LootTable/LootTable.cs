/*
 * Defines what an object drops: each table has a guaranteed default item and an optional ordered
 * list of item/chance pairs, loaded by name from the loot tables sheet into a shared static
 * registry. Names not in the sheet are created on demand, either as a single-prefab table or as a
 * level loot placeholder. On first use in each level, a placeholder copies its contents from the
 * table named by that level's loot prefix plus its own suffix. Drop methods roll a prefab through
 * DropPrefab and then create it directly, reject it when the board is too full, or place it in a
 * free cell near the originator.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootTable
{
	private const string k_DataResourceFileName = "_Data_Loot Tables";
	private const string k_LootTabName = "Loot Tables";

	public static UberDictionary<string, LootTable> LootTables = new UberDictionary<string, LootTable>("LootTables", "LootTable.cs");

	public const string k_Loot_COINS_1 = "Loot_COINS_1";
	/// <summary>
	/// Names starting with this prefix are resolved per level instead of naming a prefab.
	/// </summary>
	public const string k_LEVEL_LOOT_PREFIX = "#LevelLoot_";
	public const string k_LOOT_FOR_HOME_EGG_PROXY_BELOW_MIN_DP = "Loot_HomeEggProxyBelowMinDP";

    private string m_name;
    private LootItemChancePair m_defaultDrop;
    private List<LootItemChancePair> m_lootTable;
    private bool m_isLevelLoot;
	/// <summary>
	/// Level ID whose table was last copied in; it starts empty, so the first drop always performs
	/// the lookup.
	/// </summary>
	private string m_valuesCachedForLevelID = string.Empty; //Performance enhancement since we call Drop each time something is dropped
    /// <summary>
    /// Appended to the current level's loot prefix to name the table that gets copied.
    /// </summary>
    private string m_levelLootSuffix = string.Empty;

    public LootTable() { }

    public LootTable(GameObject defaultDrop, string lootName)
    {
        m_defaultDrop = LootItemChancePair.CreateGuaranteedDrop(defaultDrop.name);
        m_name = lootName;
    }

    public LootTable(string levelLootSuffix)
    {
        m_isLevelLoot = true;
        m_levelLootSuffix = levelLootSuffix;
    }

    /// <summary>
    /// True when no item list was set; such a table always drops its default.
    /// </summary>
    bool IsSingetonLoot { get { return m_lootTable == null; } }

    public static void LoadLootTables()
	{
		ExcelTextDatabase LootSheet = new ExcelTextDatabase(k_DataResourceFileName, k_LootTabName);
		LootTable loot = null;
		string lootName;

		foreach(ExcelRow row in LootSheet.Rows)
		{
			lootName = row["Loot Table Name"].String();
			if(lootName == string.Empty) continue;
			
			loot = new LootTable();
			loot.m_name = lootName;

			loot.m_defaultDrop = LootItemChancePair.CreateGuaranteedDrop(row["Default Item"]);

			// Item columns are read as a chain: an item is read only if every earlier item is
			// non-empty, so a blank Item 2 ignores Items 3 to 5, and a blank Item 1 leaves a
			// default-only table with no list.
			if(row["Item 1"].String() != string.Empty)
			{
				loot.m_lootTable = new List<LootItemChancePair>();

				loot.m_lootTable.Add(LootItemChancePair.Create(row["Item 1"], row["Chance 1"]));
				if(row["Item 2"].String() != string.Empty)
				{
					loot.m_lootTable.Add(LootItemChancePair.Create(row["Item 2"], row["Chance 2"]));
					if(row["Item 3"].String() != string.Empty)
					{
						loot.m_lootTable.Add(LootItemChancePair.Create(row["Item 3"],  row["Chance 3"]));
						if(row["Item 4"].String() != string.Empty)
						{
							loot.m_lootTable.Add(LootItemChancePair.Create(row["Item 4"],  row["Chance 4"]));
							if(row["Item 5"].String() != string.Empty)
							{
								loot.m_lootTable.Add(LootItemChancePair.Create(row["Item 5"],  row["Chance 5"]));
							}
						}
					}
				}
			}

			// On a duplicate name the first table stays registered and the later row is only
			// reported.
			if(LootTables.ContainsKey(lootName))
			{
				GuiManager.ErrorMessage("ERROR: Found two Loot Tables with the same Name! --> [" + lootName + "]");
			}
			else
			{
				LootTables.Add(lootName, loot);
			}

			if(DEBUG.PrintLootTables) Globals.LogUnityMessage("Created Loot: " + loot.ToString());
		}
	}

	public GameObject GetDefaultLootPrefab()
    {
        if (m_defaultDrop != null)
        {
            return m_defaultDrop.GetDefaultPrefab();
        }
        return null;
    }

    /// <summary>
    /// Returns the default first, then the list entries in order; a prefab listed twice appears
    /// once per entry.
    /// </summary>
    public List<GameObject> GetAllLoots()
    {
        List<GameObject> result = new List<GameObject>();

        GameObject defaultLoot = GetDefaultLootPrefab();
        if (defaultLoot != null)
        {
            result.Add(defaultLoot);
        }

        if (m_lootTable != null)
        {
            foreach (LootItemChancePair loot in m_lootTable)
            {
                result.Add(loot.GetPrefab());
            }
        }

        return result;
    }

	public DrawnObject Drop()
    {
		GameObject prefabToDrop = DropPrefab();

		return DrawnObject.Create(prefabToDrop, null, -0.5f);
    }

	/// <summary>
	/// This version allows the drop to be rejected if the board is full.
	/// The droppedFrom currently influences the score popup effect, but could 
	/// do more in the future.
	/// </summary>
	/// <returns>The drop check free cells.</returns>
	/// <param name="droppedFrom">Dropped from.</param>
	public DrawnObject TryDrop_CheckFreeCells(DrawnObject droppedFrom)
	{
		GameObject prefabToDrop = DropPrefab();

		// The item is rolled first because the fullness check depends on which definition was
		// picked; when the board is too full, nothing is created and null is returned.
		MatchObjectDefinition newObjDef = MatchObjectDefinition.Definitions[prefabToDrop.name];
		if(Board.Instance.BoardTooFullFor(newObjDef))
		{
			return null;
		}

		GameObject scoreEffect = null;
		// The shop impact effect is used only when an egg or nest comes out of a treasure chest or
		// loot orb; any other pairing, or a null droppedFrom, gets no effect.
		if(newObjDef.Categories != null && droppedFrom != null)
		{
			if(droppedFrom.HasCategory(CategoryID.TreasureChests)
			   || (droppedFrom.HasCategory(CategoryID.LootOrbs)))
			{
				if(newObjDef.Categories.Contains(CategoryID.Eggs)
				   || (newObjDef.Categories.Contains(CategoryID.Nests)))
				{
					scoreEffect = PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact");
				}
			}
		}

		return DrawnObject.Create(prefabToDrop, scoreEffect, 1.5f);
	}

	public GameObject DropPrefab()
    {
        if (m_isLevelLoot)
        {
			TryCacheLevelLoot();
        }

        if (!IsSingetonLoot)
        {
            // Entries are tried in list order and the first whose TryDrop succeeds wins, so an
            // early entry that succeeds shadows later ones; if none succeeds, the default drops.
            foreach (LootItemChancePair loot in m_lootTable)
            {
                if (loot.TryDrop() == true)
                {
					return loot.GetPrefab();
                }
            }
        }
		return m_defaultDrop.GetPrefab();
    }

	private void TryCacheLevelLoot()
	{
		if(m_isLevelLoot == false)
		{
			return;
		}

		// Contents are cached per level ID, so the lookup and copy run once per level, and
		// entering a different level replaces them.
		if(m_valuesCachedForLevelID == Game.Instance.CurrentLevel.ID)
		{
			return;
		}

		LootTable realLoot = LookUpCurrentLevelLootTable();
		if(realLoot == null)
		{
			// After a failed lookup the cached ID is left unchanged, so the next drop retries the
			// lookup.
			return;
		}
		m_valuesCachedForLevelID = Game.Instance.CurrentLevel.ID;

		// The list reference is shared with the real table rather than copied.
		m_lootTable = realLoot.m_lootTable;
		m_defaultDrop = realLoot.m_defaultDrop;
		m_name = realLoot.m_name;
	}

	private LootTable LookUpCurrentLevelLootTable()
	{
        // With suffix Chest and a level loot prefix of Grass_, the name looked up is Grass_Chest.
        string LevelAndSuffix = (string)Game.Instance.CurrentLevel.Data.LevelLootPrefix + m_levelLootSuffix;

		if(LootTables.ContainsKey(LevelAndSuffix) == false)
		{
			GuiManager.ErrorMessage("Could not find level loot table with ID: " + LevelAndSuffix);
			return null;
		}

		return LootTables[LevelAndSuffix];
	}

	public DrawnObject TryDropWithinRadius(DrawnObject originator, int cellRadius = -1, bool useSwoop = true)
    {
		GameObject prefabToDrop = DropPrefab();
		MatchObjectDefinition def = MatchObjectDefinition.Definitions[prefabToDrop.name];
		// Objects that need no board cell skip the fullness check and are created directly, then
		// either swooped from the originator's position or placed at an empty world point near it.
		if(false == def.RequiresCellPlacement)
		{
			// For the cases like Sleepytime loot,
			// it doesn't take up board space, so we would like to do the swoop, but the normal code below fails.

			DrawnObject nonCellDrawnObject = DrawnObject.Create(prefabToDrop, null, -0.5f);
			if(useSwoop)
			{
				nonCellDrawnObject.SetRootPosition(originator.X, originator.Y);
				Globals.SwoopDropToFreeMetaCell(nonCellDrawnObject);
			}
			else
			{
				Vector2 emptyWorldPoint = Board.Instance.GetEmptyWorldPointNear(originator.Position2D, -1, CellProximitySearchTypeID.PreferCloser, false);
				nonCellDrawnObject.SetRootPosition(emptyWorldPoint.x, emptyWorldPoint.y);
			}

			return nonCellDrawnObject;
		}

		//Reject the drop here if there is no empty space for a normal cell based object.
		if(Board.Instance.BoardTooFullFor(def))
		{
			return null;
		}

		// A radius of zero or less, including the default -1, marks the search as starting from a
		// single cell.
		bool isSinglecellOrigin = (cellRadius <= 0);
		Vector2 openMetaCellLocation =
			new Vector2(originator.Root.transform.position.x,
			            originator.Root.transform.position.y);
		int boardWidth_OfOriginator = originator.Definition.WidthInTiles;
		int boardHeight_OfOriginator = originator.Definition.HeightInTiles;
		// The search starts from the originator's position and footprint, looks for room fitting
		// the dropped object's width and height, and prefers closer cells; null means there is no
		// room, and the drop is abandoned.
		MetaCell destinationMetaCell = Board.Instance.GetEmptyMetaCellNear(
			openMetaCellLocation, boardWidth_OfOriginator, boardHeight_OfOriginator,
			isSinglecellOrigin, cellRadius,
			def.WidthInTiles, def.HeightInTiles,
			CellProximitySearchTypeID.PreferCloser, CellAdjacencySearchTypeID.AllowAll,
			false, true);
		
		if(destinationMetaCell == null)
		{
			return null;
		}
		
		if(useSwoop)
		{
			return MatchObjectDefinition.Definitions[prefabToDrop.name].CreateInMetaCell_SwoopFrom(destinationMetaCell, originator.Position2D);
		}
		else
		{
			return MatchObjectDefinition.Definitions[prefabToDrop.name].CreateInMetaCell(destinationMetaCell);
		}
	}

    public override string ToString()
    {
        string str = "[Loot: ";
        if (m_isLevelLoot)
        {
			// Resolving level loot here means that printing a level table also fills in its
			// contents for the current level.
			TryCacheLevelLoot();
            str = "[LEVEL Loot: ";
        }

        string result = str + m_name + "] Default: " + m_defaultDrop.ToString();

        if (m_lootTable != null)
        {
            foreach (LootItemChancePair loot in m_lootTable)
            {
                result += " " + loot.ToString();
            }
        }

        return result;
    }

    public static LootTable GetLoot_CreateIfNecessary(string lootOrPrefabName)
    {
        // Already exists?
        if (LootTables.ContainsKey(lootOrPrefabName) == true)
        {
            return LootTables[lootOrPrefabName];
        }

        // Need to create one.
        LootTable loot;
        // For example, #LevelLoot_Chest becomes a level table with suffix Chest; any other name is
        // treated as a prefab name and wrapped in a guaranteed-drop table.
        if (lootOrPrefabName.StartsWith(k_LEVEL_LOOT_PREFIX))
        {
            string levelLootSuffix = lootOrPrefabName.Substring(k_LEVEL_LOOT_PREFIX.Length);
            loot = new LootTable(levelLootSuffix);
        }
        else
        {
            GameObject prefabToDrop = PrefabDB.GetPrefab(lootOrPrefabName);
            loot = new LootTable(prefabToDrop, lootOrPrefabName);
        }

        // Registering the new table means later calls with the same name return this same
        // instance.
        LootTables.Add(lootOrPrefabName, loot);
        if (DEBUG.PrintLootTables)
        {
            Globals.LogUnityMessage("Created Loot: " + loot.ToString());
        }

        return loot;
    }
}
