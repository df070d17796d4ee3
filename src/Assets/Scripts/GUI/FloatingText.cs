using UnityEngine;

/// <summary>
/// Texts that pop up in the world (info, points, currency, dragon power, speech), drift upward and go away.
/// Each is made from a text prefab whose Localization_TextObjectToggler shows the text.
/// </summary>
public static class FloatingText
{
	#region Constants
	const float k_riseSeconds = 1.5f;
	const float k_riseUnits = 1f;
	const float k_speechSeconds = 2.5f;
	const float k_speechRiseUnits = 0.25f;
	const float k_textZPush = -1f;
	const float k_scalePerItemLevel = 0.05f;
	const string k_riseName = "FloatingText_Rise";
	#endregion

	#region Info Text
	public static void CreateInfoText(string text, InfoTextColorID color, DrawnObject overObject)
	{
		CreateInfoText(text, color, overObject, TextAppearLocationID.OverlapObject);
	}

	public static void CreateInfoText(string text, InfoTextColorID color, DrawnObject overObject, TextAppearLocationID location)
	{
		CreateInfoText(text, color, overObject, false, location == TextAppearLocationID.Right);
	}

	/// <summary>
	/// Info text in the colour's prefab, over the object or to its right; when following, it moves with the object.
	/// </summary>
	public static void CreateInfoText(string text, InfoTextColorID color, DrawnObject overObject, bool followObject, bool rightOfObject)
	{
		if (overObject == null)
			return;
		Vector3 position = rightOfObject
			? new Vector3(overObject.DrawnX + overObject.HalfWidth, overObject.DrawnY, overObject.Z + k_textZPush)
			: new Vector3(overObject.PositionTopCenter.x, overObject.PositionTopCenter.y, overObject.Z + k_textZPush);
		GameObject parent = followObject ? overObject.LocalPositionAnimTarget : null;
		Create(PrefabDB.GetPrefab(PrefabDB.kPrefabName_TextInfoNormal_Base + color), text, position, parent, 1, k_riseSeconds, k_riseUnits);
	}
	#endregion

	#region Points and Currency
	/// <summary>
	/// The points an object was made for by a match, over it, bigger for higher levels.
	/// </summary>
	public static void CreateObjectMatchedPointsText(int points, GameObject prefab, DrawnObject createdObject)
	{
		Vector3 position = new Vector3(createdObject.PositionTopCenter.x, createdObject.PositionTopCenter.y, createdObject.Z + k_textZPush);
		Create(prefab, "+" + points, position, null, createdObject.Definition.ItemLevel, k_riseSeconds, k_riseUnits);
	}

	/// <summary>
	/// Bonus points text at a point, bigger for higher levels.
	/// </summary>
	public static void CreateBonusPointsText(string text, int points, GameObject prefab, Vector3 position, int itemLevel)
	{
		Create(prefab, text, new Vector3(position.x, position.y, position.z + k_textZPush), null, itemLevel, k_riseSeconds, k_riseUnits);
	}

	/// <summary>
	/// Currency gained or lost, at a point, in that currency's amount text, bigger for higher levels.
	/// </summary>
	public static void CreateCurrencyFloatingText(string text, CurrencyID currency, Vector3 position, int itemLevel)
	{
		GameObject[] prefabs = Singleton<FloatingTextManager>.Instance.PointsAmountPrefabs;
		Create(prefabs[(int)currency], text, new Vector3(position.x, position.y, position.z + k_textZPush), null, itemLevel, k_riseSeconds, k_riseUnits);
	}
	#endregion

	#region Dragon Power
	/// <summary>
	/// The dragon power a dragon brings, over it.
	/// </summary>
	public static void CreateDragonPowerUp(Monster monster)
	{
		CreateDragonPowerUpAtLocation(monster.PositionTopCenter, monster.Definition.AsMonsterDef.DragonPower);
	}

	public static void CreateDragonPowerUpAtLocation(Vector3 position, int dragonPowerDelta)
	{
		Create(PrefabDB.GetPrefab(PrefabDB.kPrefabName_TextDragonPowerUp), "+" + dragonPowerDelta, new Vector3(position.x, position.y, position.z + k_textZPush), null, 1, k_riseSeconds, k_riseUnits);
	}
	#endregion

	#region Speech
	/// <summary>
	/// A speech text over a point, following 'speaker' as it moves, for a little longer than other texts.
	/// </summary>
	public static void CreateOverheadSpeech(string text, GameObject prefab, Vector3 position, GameObject speaker)
	{
		Create(prefab, text, new Vector3(position.x, position.y, position.z + k_textZPush), speaker, 1, k_speechSeconds, k_speechRiseUnits);
	}
	#endregion

	#region Making
	/// <summary>
	/// Makes the text from the prefab at the position (under 'parent' if given), scaled up for the item level, drifts it
	/// up by 'riseUnits' over 'seconds' and then destroys it.
	/// </summary>
	static void Create(GameObject prefab, string text, Vector3 position, GameObject parent, int itemLevel, float seconds, float riseUnits)
	{
		GameObject textObject = Globals.CreateFromPrefabAt(prefab, position);
		if (textObject == null)
			return;

		Localization_TextObjectToggler toggler = textObject.GetComponentInChildren<Localization_TextObjectToggler>();
		if (toggler != null)
			toggler.SetText(text);
		if (parent != null)
			textObject.transform.parent = parent.transform;
		textObject.transform.localScale *= 1f + Mathf.Max(0, itemLevel - 1) * k_scalePerItemLevel;

		Transform transform = textObject.transform;
		Vector3 start = transform.localPosition;
		Tween.Run(textObject, k_riseName, seconds, ratio =>
		{
			transform.localPosition = start + Vector3.up * (riseUnits * Tween.EaseOut(ratio));
		}, null, () => Object.Destroy(textObject));
	}
	#endregion
}
