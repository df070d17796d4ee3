// Stand-in for LeanTween: LeanTweenType, the easing curves a tween follows.
public enum LeanTweenType
{
	linear,
	easeOutQuad,
	easeInOutQuad,
	easeInOutCubic,
	easeOutBack
}
