using UnityEngine;

/// <summary>
/// Holds the text prefabs that floating amounts are made from: one a currency, in CurrencyID's order, the first (no
/// currency) for points.
/// </summary>
public class FloatingTextManager : Singleton<FloatingTextManager>
{
	public GameObject[] PointsAmountPrefabs;
}
