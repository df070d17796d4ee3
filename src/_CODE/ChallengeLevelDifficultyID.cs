public enum ChallengeLevelDifficultyID
{
    Level1,
    Level2,
    Level3
}
