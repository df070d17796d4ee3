/*
 * Holds one gacha reward option: a reward ID with its weight and quantity; the empty constructor
 * and setters let Newtonsoft fill it while deserializing a LiveEventRO.
 */
namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventGachaEntryRO
  {
    public LiveEventGachaEntryRO()
    {
    }
    
    public LiveEventGachaEntryRO(string i_rewardId, int i_weight, int i_quantity)
    {
      RewardId = i_rewardId;
      Weight = i_weight;
      Quantity = i_quantity;
    }
    
    public string RewardId { get; set; }
    public int Weight { get; set; }
    public int Quantity { get; set; }
  }
}
