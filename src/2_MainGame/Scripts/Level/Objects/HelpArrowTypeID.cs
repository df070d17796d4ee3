// The bouncing help arrows; named in the tips sheet's "Arrow ID" column.
public enum HelpArrowTypeID
{
	NONE,
	TomeTipPointer,
	QuestStar,
	LevelWinGoal,
	ExitLevel,
	ScrollLock
}
