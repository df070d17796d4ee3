using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loot an object holds (a loot orb, a chest, a rucksack...), dropped into free cells when it opens: loot by
/// prefab, and loot kept as whole saved objects (instance loot), which drop first by prefab, then by instance.
/// </summary>
public class LootBundle
{
	public List<GameObject> PrefabLoot = new List<GameObject>();
	private List<SaveData_DrawnObject> m_instanceLoot = new List<SaveData_DrawnObject>();

	public LootBundle() { }

	public LootBundle(SaveData_LootBundle data)
	{
		if (data.m_lootPrefabNames != null)
		{
			foreach (string prefabName in data.m_lootPrefabNames)
			{
				PrefabLoot.Add(PrefabDB.GetPrefab(prefabName));
			}
		}
		if (data.m_instanceLoot != null)
		{
			m_instanceLoot.AddRange(data.m_instanceLoot);
		}
	}

	public int Count { get { return PrefabLoot.Count + m_instanceLoot.Count; } }
	public bool HasLoot { get { return Count > 0; } }
	public bool HasPrefabLoot { get { return PrefabLoot.Count > 0; } }

	#region Adding and Clearing

	public void AddLoot(GameObject prefab)
	{
		if (prefab == null)
		{
			GuiManager.ErrorMessage("Trying to add a null prefab to a loot bundle.");
			return;
		}
		PrefabLoot.Add(prefab);
	}

	public void AddLoot(SaveData_DrawnObject instanceLoot)
	{
		m_instanceLoot.Add(instanceLoot);
	}

	public void AddLoot(List<SaveData_DrawnObject> instanceLoot)
	{
		m_instanceLoot.AddRange(instanceLoot);
	}

	public void AddLoot(LootBundle otherBundle)
	{
		PrefabLoot.AddRange(otherBundle.PrefabLoot);
		m_instanceLoot.AddRange(otherBundle.m_instanceLoot);
	}

	/// <summary>
	/// Adds count drops of the loot table.
	/// </summary>
	public void AddLoot(LootTable lootTable, int count)
	{
		for (int i = 0; i < count; i++)
		{
			AddLoot(lootTable.DropPrefab());
		}
	}

	public void AddLoot(LootListDefinition lootList)
	{
		foreach (ItemAmountPair pair in lootList.Items)
		{
			for (int i = 0; i < pair.Count; i++)
			{
				AddLoot(PrefabDB.GetPrefab(pair.ItemID));
			}
		}
	}

	public void Clear()
	{
		PrefabLoot.Clear();
		m_instanceLoot.Clear();
	}

	#endregion

	#region Contents

	public GameObject GetPrefabAtIndex(int index)
	{
		return PrefabDB.GetPrefab(GetPrefabNameAtIndex(index));
	}

	private string GetPrefabNameAtIndex(int index)
	{
		if (index < PrefabLoot.Count)
		{
			return PrefabLoot[index].name;
		}
		return m_instanceLoot[index - PrefabLoot.Count].m_prefabName;
	}

	public int GetItemLevelSumOfLoot()
	{
		int sum = 0;
		for (int i = 0; i < Count; i++)
		{
			sum += MatchObjectDefinition.Definitions[GetPrefabNameAtIndex(i)].ItemLevel;
		}
		return sum;
	}

	public int GetSellValueOfLoot()
	{
		int sum = 0;
		for (int i = 0; i < Count; i++)
		{
			sum += MatchObjectDefinition.Definitions[GetPrefabNameAtIndex(i)].SellValue;
		}
		return sum;
	}

	#endregion

	#region Dropping

	/// <summary>
	/// Drops the next loot, unless the board is too full for it (then null, and the loot stays in the bundle).
	/// </summary>
	public DrawnObject TryDrop_CheckFreeCells()
	{
		if (!HasLoot)
		{
			return null;
		}

		if (Board.Instance.BoardTooFullFor(MatchObjectDefinition.Definitions[GetPrefabNameAtIndex(0)]))
		{
			return null;
		}

		if (HasPrefabLoot)
		{
			return DropPrefabLoot();
		}

		SaveData_DrawnObject instanceLoot = m_instanceLoot[0];
		m_instanceLoot.RemoveAt(0);
		return DrawnObject.LoadFromSave_Entity(instanceLoot, true);
	}

	/// <summary>
	/// Drops the next loot by prefab, whether or not there is room for it.
	/// </summary>
	public DrawnObject DropPrefabLoot()
	{
		if (!HasPrefabLoot)
		{
			GuiManager.ErrorMessage("Trying to drop prefab loot from a loot bundle that has none.");
			return null;
		}

		GameObject prefab = PrefabLoot[0];
		PrefabLoot.RemoveAt(0);
		return DrawnObject.Create(prefab);
	}

	#endregion

	public SaveData_LootBundle GetSaveDataObject()
	{
		List<string> prefabNames = new List<string>();
		foreach (GameObject prefab in PrefabLoot)
		{
			prefabNames.Add(prefab.name);
		}

		return new SaveData_LootBundle()
		{
			m_lootPrefabNames = prefabNames,
			m_instanceLoot = new List<SaveData_DrawnObject>(m_instanceLoot)
		};
	}
}
