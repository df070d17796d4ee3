public enum DataLoadStateID
{
	MoreDataToLoad,
	AllDataLoaded
}
