using UnityEngine;

/// <summary>
/// Holds the text prefabs that floating points amounts are made from (the first one for ordinary amounts).
/// </summary>
public class FloatingTextManager : Singleton<FloatingTextManager>
{
	const string k_pointsAmountPrefabName = "FloatingTextPro_PointsAmount";

	public GameObject[] PointsAmountPrefabs;

	/// <summary>
	/// Made on first use rather than set in a scene: takes the points text prefab from the Resources.
	/// </summary>
	void Awake()
	{
		if (PointsAmountPrefabs == null || PointsAmountPrefabs.Length == 0)
		{
			PointsAmountPrefabs = new GameObject[] { PrefabDB.GetPrefab(k_pointsAmountPrefabName) };
		}
	}
}
