using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// This class is used to centrally manage the manual stating of child, stacked button objects, that want to inhabit our limit HUD real estate.
/// It is run from the singleton manager itself, and all calls are made from the NGUI UIBase.cs file, which governs all of these UIs.
/// (Various child UIs can also poll from the singleton, such as there is a shared button instance across various scenes)
/// </summary>
public class HUDButtonSpotManager : Singleton<HUDButtonSpotManager>
{
/// <summary>
/// Checked first in GetButtonThatShouldBeShowing, so while this is true the Ad and Discovery
/// buttons stay hidden.
/// </summary>
public bool DailyGemsWantsToShow
{
    get { return DailyPass.HasGemsToCollectToday(); }
}

public bool DiscoveryButtonWantsToShow
{
    // Discovery is tested for a live instance before asking it, so a scene without it counts as
    // not wanting to show.
    get { return HUD_Button_Discovery.Instance != null && HUD_Button_Discovery.Instance.WantsToShow(); }
}

public bool AdButtonWantsToShow
{
    get { return Singleton<HUD_Button_Ad>.Exists && Singleton<HUD_Button_Ad>.Instance.WantsToShow; }
}
public GameObject DailyGemsButtonObj
{
  get { return Component_NGUI_DailyPassHudButton.DailyPassButtonObj;}
}

public GameObject AdButtonObj
{
  get { return HUD_Button_Ad.AdButtonObj;}
}

public GameObject DiscoveryButtonObj
{
  get { return HUD_Button_Discovery.DiscoveryButtonObj;}
}

/// <summary>
/// Priority order is DailyGems, then Ad, then Discovery. Only the first one that wants to show wins
/// the shared spot, and NONE comes back when none do.
/// </summary>
public HUDButtonSharedSpotIDs GetButtonThatShouldBeShowing()
{
    if (DailyGemsWantsToShow)
    {
        return HUDButtonSharedSpotIDs.DailyGems;
    }

    if (AdButtonWantsToShow)
    {
        return HUDButtonSharedSpotIDs.Ad;
    }

    if (DiscoveryButtonWantsToShow)
    {
        return HUDButtonSharedSpotIDs.Discovery;
    }

    return HUDButtonSharedSpotIDs.NONE;
}

/// <summary>
/// With no button wanting to show, passing NONE is the only ID that gets true.
/// </summary>
public Boolean ShouldShow(HUDButtonSharedSpotIDs buttonID)
{
    if (buttonID == GetButtonThatShouldBeShowing())
    {
        return true;
    }

    return false;
}

/// <summary>
/// Any button object may be absent from the current scene. At most one present button ends up
/// active and the rest are switched off.
/// </summary>
public void UpdateButtonVisibility()
{
  if(DailyGemsButtonObj != null)
  {
    DailyGemsButtonObj.SetActive(ShouldShow(HUDButtonSharedSpotIDs.DailyGems));
  }

  if(AdButtonObj != null)
  {
    AdButtonObj.SetActive(ShouldShow(HUDButtonSharedSpotIDs.Ad));
  }

  if(DiscoveryButtonObj != null)
  {
    DiscoveryButtonObj.SetActive(ShouldShow(HUDButtonSharedSpotIDs.Discovery));
  }

}

/// <summary>
/// This should be called immediately upon changing scenes.
/// </summary>
public void HideAll()
{
  if(DailyGemsButtonObj != null)
  {
    DailyGemsButtonObj.SetActive(false);
  }

  if(AdButtonObj != null)
  {
    AdButtonObj.SetActive(false);
  }

  if(DiscoveryButtonObj != null)
  {
    DiscoveryButtonObj.SetActive(false);
  }

}

}
