/*
 * Pairs a tier number with the ID of the reward object for that tier; both can be filled by
 * deserialization.
 */
namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventRewardTierRO
  {
    public LiveEventRewardTierRO()
    {
    }
    
    public LiveEventRewardTierRO(int i_tier, string i_rewardObjectID)
    {
      Tier = i_tier;
      RewardObjectID = i_rewardObjectID;
    }

    public int Tier         { get; set; }

    public string RewardObjectID { get; set; }
  }
}
