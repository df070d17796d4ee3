// Steps of the level win sequence.
public enum LevelCompleteStateID
{
	NONE,
	PauseBeforeHealDeadLand,
	HealDeadLand,
	BringDeadThingsToLife,
	CreateLifeOnEmptyTiles,
	UnSummon,
	LevelWinBanner,
	PauseBeforeLevelStatsScreen,
	StarTally,
	TimeTally,
	PointsTally,
	BringHomeMenu,
	ReturnToWorldMap
}

public enum StarTallyStateID
{
	Star1,
	Star2,
	Star3
}

public enum TimeTallySateID
{
	NONE,
	PlayerTimeTickUp,
	TimeQualityStamp,
	NewTimeRecord,
	DelayBeforeTransToPoints
}

public enum PointsTallyStateID
{
	NONE,
	SpeedBonusTickUp,
	SpeedBonusQualityStamp,
	PlayerScoreTickUp,
	PlayerScoreQualityStamp,
	NewHighScoreRecord,
	WaitForContinueTap
}

public enum WinStampTierID
{
	NONE,
	Good,
	Great,
	Epic
}

// Steps of the level defeat sequence.
public enum LevelDefeatedStateID
{
	NONE,
	SummonOnslaught,
	ShowDefeatHeadline,
	CameraFade,
	ReturnToWorldMap
}

// Steps of resetting a level.
public enum ResettingStateID
{
	NONE,
	StartReset,
	PauseBeforeExit,
	ResetAndExit
}

// ResetIsASuccess: the reset ends the level as won.
public enum SpecialStateID
{
	NONE,
	ResetIsASuccess
}
