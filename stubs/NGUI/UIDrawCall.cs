// Stand-in for NGUI: UIDrawCall, the batch a widget is drawn in; its render queue follows the widget's panel and depth (nothing is drawn).
public class UIDrawCall
{
	public int renderQueue { get; internal set; }
}
