public enum DiscoveryItemStateID
{
	Undiscovered,
	JustDiscoveredAndUnlockable,
	Discovered
}
