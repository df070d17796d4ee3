// Whether an object shown in the UI draws in front of or behind its widget.
public enum RenderQueueModifierID
{
	FRONT,
	BACK
}
