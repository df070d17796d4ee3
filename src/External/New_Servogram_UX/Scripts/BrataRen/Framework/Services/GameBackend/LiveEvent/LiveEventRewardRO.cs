/*
 * Names a live event reward set by ID with its tier list; Tiers stays null unless the two-argument
 * constructor or deserialization sets it.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventRewardRO
  {
    public LiveEventRewardRO()
    {
    }

    public LiveEventRewardRO(string i_id)
    {
      ID = i_id;
    }

    public LiveEventRewardRO(string i_id, List<LiveEventRewardTierRO> i_tiers)
    {
      ID = i_id;
      Tiers = i_tiers;
    }

    public string ID { get; set; }

    public List<LiveEventRewardTierRO> Tiers { get; set; }
  }
}
