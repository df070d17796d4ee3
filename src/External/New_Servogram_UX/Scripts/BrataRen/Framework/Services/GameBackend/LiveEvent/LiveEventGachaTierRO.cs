/*
 * Describes one gacha tier: prefab name, cost, minimum and maximum resource and reward bounds, and
 * its array of reward entries. Items is a public field while the rest are properties, and
 * Newtonsoft fills both by name. The constructor does not check that each minimum stays at or
 * below its maximum.
 */
namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventGachaTierRO
  {
    public LiveEventGachaEntryRO[] Items;
    
    public LiveEventGachaTierRO()
    {
    }
    
    public LiveEventGachaTierRO(string i_prefabName, int i_cost, int i_minResource, int i_maxResource, int i_minRewards, int i_maxRewards, LiveEventGachaEntryRO[] i_items)
    {
      PrefabName = i_prefabName;
      Cost = i_cost;
      MinResource = i_minResource;
      MaxResource = i_maxResource;
      MinRewards = i_minRewards;
      MaxRewards = i_maxRewards;
      Items = i_items;
    }
    
    public string PrefabName { get; set; }
    public int Cost { get; set; }
    public int MinResource { get; set; }
    public int MaxResource { get; set; }
    public int MinRewards { get; set; }
    public int MaxRewards { get; set; }
  }
}
