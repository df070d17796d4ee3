using UnityEngine;

/// <summary>
/// One output of a match recipe: a single prefab, or a loot table to roll, dropped a number of times in m_dropAmountRange.
/// </summary>
public class MatchOutput
{
	private GameObject				m_prefab;
	private LootTable				m_lootTable;
	public RangeI					m_dropAmountRange;

	public MatchOutput(GameObject prefab, RangeI dropAmountRange)
	{
		m_prefab = prefab;
		m_dropAmountRange = dropAmountRange;
	}

	public MatchOutput(LootTable lootTable, RangeI dropAmountRange)
	{
		m_lootTable = lootTable;
		m_dropAmountRange = dropAmountRange;
	}

	// The prefab to create for one drop of this output.
	public GameObject GetOutput()
	{
		if(m_lootTable != null)
		{
			return m_lootTable.DropPrefab();
		}

		return m_prefab;
	}
}
