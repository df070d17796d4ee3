public enum UIStateTransitionID
{
	FullyHidden,
	DelayBeforeTransitionIn,
	TransitionIn,
	FullyVisible,
	DelayBeforeTransitionOut,
	TransitionOut
}
