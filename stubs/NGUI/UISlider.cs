// Stand-in for NGUI: UISlider, a progress bar that the player can drag.
public class UISlider : UIProgressBar
{
}
