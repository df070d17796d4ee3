using UnityEngine;

/// <summary>
/// One item of a loot table with its chance to drop. The item is a prefab name or the name of another loot table;
/// which one is looked up the first time it is needed, as a table may name tables further down the sheet.
/// </summary>
public class LootItemChancePair
{
	private string m_itemName;
	private float m_chance;

	private bool m_resolved;
	private GameObject m_prefab;
	private LootTable m_lootTable;

	public static LootItemChancePair Create(string itemName, float chance)
	{
		LootItemChancePair pair = new LootItemChancePair();
		pair.m_itemName = itemName;
		pair.m_chance = chance;
		return pair;
	}

	public static LootItemChancePair CreateGuaranteedDrop(string itemName)
	{
		return Create(itemName, 1.0f);
	}

	// Rolls this item's chance.
	public bool TryDrop()
	{
		return Globals.Chance(m_chance);
	}

	// The prefab this item drops: the prefab itself, or a roll of its loot table.
	public GameObject GetPrefab()
	{
		Resolve();
		return (m_lootTable != null) ? m_lootTable.DropPrefab() : m_prefab;
	}

	// The prefab itself, or its loot table's default drop.
	public GameObject GetDefaultPrefab()
	{
		Resolve();
		return (m_lootTable != null) ? m_lootTable.GetDefaultLootPrefab() : m_prefab;
	}

	private void Resolve()
	{
		if(m_resolved)
		{
			return;
		}

		if(PrefabDB.PrefabExists(m_itemName))
		{
			m_prefab = PrefabDB.GetPrefab(m_itemName);
		}
		else
		{
			m_lootTable = LootTable.GetLoot_CreateIfNecessary(m_itemName);
		}
		m_resolved = true;
	}

	public override string ToString()
	{
		return "[" + m_itemName + ": " + m_chance + "]";
	}
}
