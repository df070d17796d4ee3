using UnityEngine;

/// <summary>
/// Colour effects on an object's sprites: a quick flash to white, and a nudge of their hue. Each puts the sprites'
/// colours back as they were.
/// </summary>
public static class Flasher
{
	#region Constants
	const float k_flashWhiteSeconds = 0.2f;
	const float k_nudgeHueDegrees = 20f;
	const float k_nudgeHueBackSeconds = 0.3f;

	const string k_flashWhiteName = "Flasher_FlashWhite";
	const string k_nudgeHueName = "Flasher_NudgeHue";
	#endregion

	#region Flashing
	public static void FlashWhite(DrawnObject obj)
	{
		if (obj == null)
			return;
		FlashWhite(obj.Root);
	}

	/// <summary>
	/// Every sprite under 'root' turns white at once and fades back to its own colour.
	/// </summary>
	public static void FlashWhite(GameObject root)
	{
		if (root == null)
			return;
		SpriteRenderer[] sprites = root.GetComponentsInChildren<SpriteRenderer>();
		Tween.Stop(root, k_flashWhiteName);
		Color[] colors = GetColors(sprites);
		Tween.Run(root, k_flashWhiteName, k_flashWhiteSeconds, ratio =>
		{
			for (int i = 0; i < sprites.Length; i++)
				if (sprites[i] != null)
					sprites[i].color = Lerp(new Color(1f, 1f, 1f, colors[i].a), colors[i], ratio);
		}, () => SetColors(sprites, colors), null);
	}
	#endregion

	#region Hue
	/// <summary>
	/// Turns the hue of the object's sprites a little; eased back to their own colours, or left turned.
	/// </summary>
	public static void NudgeHue(DrawnObject obj, bool easeBack)
	{
		if (obj == null)
			return;
		GameObject root = obj.Root;
		SpriteRenderer[] sprites = root.GetComponentsInChildren<SpriteRenderer>();
		Tween.Stop(root, k_nudgeHueName);
		Color[] colors = GetColors(sprites);
		Color[] nudged = new Color[colors.Length];
		for (int i = 0; i < colors.Length; i++)
			nudged[i] = RotateHue(colors[i], k_nudgeHueDegrees);

		if (!easeBack)
		{
			SetColors(sprites, nudged);
			return;
		}
		Tween.Run(root, k_nudgeHueName, k_nudgeHueBackSeconds, ratio =>
		{
			for (int i = 0; i < sprites.Length; i++)
				if (sprites[i] != null)
					sprites[i].color = Lerp(nudged[i], colors[i], ratio);
		}, () => SetColors(sprites, colors), null);
	}

	/// <summary>
	/// Turns a colour's hue by 'degrees' around the grey axis, keeping its alpha.
	/// </summary>
	static Color RotateHue(Color color, float degrees)
	{
		float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
		float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
		float third = (1f - cos) / 3f;
		float root = Mathf.Sqrt(1f / 3f) * sin;
		float same = cos + third;
		float ahead = third - root;
		float behind = third + root;
		return new Color(
			Mathf.Clamp01(color.r * same + color.g * ahead + color.b * behind),
			Mathf.Clamp01(color.r * behind + color.g * same + color.b * ahead),
			Mathf.Clamp01(color.r * ahead + color.g * behind + color.b * same),
			color.a);
	}
	#endregion

	#region Colours
	static Color[] GetColors(SpriteRenderer[] sprites)
	{
		Color[] colors = new Color[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
			colors[i] = sprites[i].color;
		return colors;
	}

	static void SetColors(SpriteRenderer[] sprites, Color[] colors)
	{
		for (int i = 0; i < sprites.Length; i++)
			if (sprites[i] != null)
				sprites[i].color = colors[i];
	}

	static Color Lerp(Color from, Color to, float ratio)
	{
		return new Color(from.r + (to.r - from.r) * ratio, from.g + (to.g - from.g) * ratio, from.b + (to.b - from.b) * ratio, from.a + (to.a - from.a) * ratio);
	}
	#endregion
}
