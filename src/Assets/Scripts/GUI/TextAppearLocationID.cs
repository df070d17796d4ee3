// Where info text appears next to its object.
public enum TextAppearLocationID
{
	OverlapObject,
	Right
}
