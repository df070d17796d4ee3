/// <summary>
/// One stage of a challenge level: the time the player has to win it, and the reward (with its gem cost to double).
/// </summary>
public class ChallengeLevelData {

    public float TimeLimit;
    public MatchObjectDefinition Reward;
    public int RewardDupeCostGems;
    public ChallengeLevelDifficultyID Difficulty;

    public ChallengeLevelData() { }

    /// <summary>
    /// Reads the stage's reward columns ("Challenge 1 Reward", "Challenge 1 Dupe Cost", ...) from the level's row.
    /// </summary>
    public ChallengeLevelData(ExcelRow row, string challengeNumber, float timeLimit, ChallengeLevelDifficultyID difficulty, float maxChallengeTime)
    {
        Init(
            timeLimit,
            (string)row["Challenge " + challengeNumber + " Reward"],
            (int)row["Challenge " + challengeNumber + " Dupe Cost"],
            difficulty,
            maxChallengeTime
        );
    }

    /// <summary>
    /// The time limit never goes past the level's longest challenge time.
    /// </summary>
    public void Init(float timeLimit, string rewardPrefabName, int rewardDupeCostGems, ChallengeLevelDifficultyID difficulty, float maxChallengeTime)
    {
        TimeLimit = (maxChallengeTime > 0f && timeLimit > maxChallengeTime) ? maxChallengeTime : timeLimit;
        RewardDupeCostGems = rewardDupeCostGems;
        Difficulty = difficulty;

        if (MatchObjectDefinition.Definitions.ContainsKey(rewardPrefabName)) {
            Reward = MatchObjectDefinition.Definitions[rewardPrefabName];
        }
        else {
            GuiManager.ErrorMessage("Challenge reward " + rewardPrefabName + " is not an object definition.");
        }
    }
}
