public enum DiscoveryMenuTypeID
{
	Discovery,
	ChainInfo
}
