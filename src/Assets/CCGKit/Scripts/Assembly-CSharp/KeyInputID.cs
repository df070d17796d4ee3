public enum KeyInputID
{
	MainAction
}
