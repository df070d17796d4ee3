public enum RewardTierID
{
    Elite,
    Exalted
}
