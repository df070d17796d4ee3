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
    /// Reads the stage's reward columns ("v2 Reward 1", "v2 Dupe Cost 1", ...) from the level's row.
    /// </summary>
    public ChallengeLevelData(ExcelRow row, string challengeNumber, float timeLimit, ChallengeLevelDifficultyID difficulty, float maxChallengeTime)
    {
        Init(
            timeLimit,
            (string)row["v2 Reward " + challengeNumber],
            (int)row["v2 Dupe Cost " + challengeNumber],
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
