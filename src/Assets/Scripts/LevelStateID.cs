public enum LevelStateID
{
	NONE,
	Playing,
	Complete,
	Defeat,
	Resetting
}
