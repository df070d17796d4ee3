using UnityEngine;

/// <summary>
/// Holds the text prefabs that floating points amounts are made from (the first one for ordinary amounts).
/// </summary>
public class FloatingTextManager : Singleton<FloatingTextManager>
{
	public GameObject[] PointsAmountPrefabs;
}
