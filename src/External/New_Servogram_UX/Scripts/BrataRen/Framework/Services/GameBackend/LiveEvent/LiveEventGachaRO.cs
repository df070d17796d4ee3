/*
 * Maps string keys to the gacha tiers of a live event; the default constructor starts an empty
 * map, while the other stores the caller's dictionary as given, null included.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventGachaRO
  {
    public LiveEventGachaRO()
    {
      GachaTierMap = new Dictionary<string, LiveEventGachaTierRO>();
    }
    
    public LiveEventGachaRO(Dictionary<string, LiveEventGachaTierRO> i_gachaTierMap)
    {
      GachaTierMap = i_gachaTierMap;
    }
    
    public Dictionary<string, LiveEventGachaTierRO> GachaTierMap { get; set; }
  }
}
