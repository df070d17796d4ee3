// Stand-in for NGUI: NGUITools, the helpers that add a prefab's copy below a parent and take objects away.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab as a child of the parent, at its origin, unrotated and unscaled, in its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys the object at the end of the frame, taking a GameObject out of its parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (!obj)
			return;
		if (obj is Transform t)
			obj = t.gameObject;
		if (obj is GameObject go)
			go.transform.SetParent(null, false);
		Object.Destroy(obj);
	}
}
