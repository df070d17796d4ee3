// Stand-in for NGUI: UITexture, a widget showing part of a texture; keeps the rectangle of the texture it shows (nothing is drawn).
using UnityEngine;

public class UITexture : UIWidget
{
	public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}
