/*
 * Carries a live event as the backend returns it: identity, active flag and status, platform and
 * app version gating, three timestamps, reward and gacha definitions, and extra icon, currency
 * mapping and custom data. The parameterless constructor and public setters let Newtonsoft build
 * it from the JSON that the GameSparks live event service receives.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventRO
  {
    public string ID { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public bool IsActive { get; set; }

    public EnumLiveEventStatus Status { get; set; }

    public string Platform { get; set; }

    public string AppId { get; set; }

    public string MinAppVersion { get; set; }

    public long TeaserStartDateTimestamp { get; set; }

    public long StartDateTimestamp { get; set; }

    public long EndDateTimestamp { get; set; }

    public LiveEventRewardRO RewardData { get; set; }

    public LiveEventGachaRO GachaData { get; set; }
    
    /// <summary>
    /// ResourceIcon, CurrencyToPrefabNameDict and CustomData are public fields, not properties;
    /// Newtonsoft still fills them by name.
    /// </summary>
    public string ResourceIcon;

    public Dictionary<int, string> CurrencyToPrefabNameDict;

    public string CustomData;

    public LiveEventRO()
    {
    }

    /// <summary>
    /// The timestamp parameters come in start, end, teaser order, unlike the property order, so
    /// positional callers must follow this parameter list.
    /// </summary>
    public LiveEventRO(string i_id, string i_name, string i_description, bool i_isActive, EnumLiveEventStatus i_status,
      string i_platform, string i_appId, string i_minAppVersion, long i_startDateTimstamp, long i_endDateTimestamp, long i_teaserStartDateTimestamp,
      LiveEventRewardRO i_rewardData, LiveEventGachaRO i_gachaData, string i_resourceIcon, Dictionary<int, string> i_currencyToPrefabNameDict, string i_customData = null)
    {
      ID = i_id;
      Name = i_name;
      Description = i_description;
      IsActive = i_isActive;
      Status = i_status;
      Platform = i_platform;
      AppId = i_appId;
      MinAppVersion = i_minAppVersion;
      TeaserStartDateTimestamp = i_teaserStartDateTimestamp;
      StartDateTimestamp = i_startDateTimstamp;
      EndDateTimestamp = i_endDateTimestamp;
      RewardData = i_rewardData;
      GachaData = i_gachaData;
      ResourceIcon = i_resourceIcon;
      CurrencyToPrefabNameDict = i_currencyToPrefabNameDict;
      CustomData = i_customData;
    }
  }
}
