// Stand-in for NGUI: UISprite, a widget showing a sprite of an atlas by its name (nothing is drawn).
public class UISprite : UIWidget
{
	public string spriteName { get; set; } = "";
}
