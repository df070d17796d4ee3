// Stand-in for NGUI: UILabel, a widget showing a text; keeps its text and its effect's style and colour (nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline
	}

	public string text { get; set; } = "";

	public Effect effectStyle { get; set; }

	public Color effectColor { get; set; } = Color.black;
}
