public enum DragonPowerHeadlineStyleID
{
	OverallDelta
}
