public enum VisibilityID
{
	Visible,
	Invisible
}
