/*
 * Locates the daily pass HUD button through whichever UI handler owns the current scene (world
 * map, or level or home), returning null otherwise; pressing it shows the daily gems dialog, then
 * refreshes HUD button visibility.
 */
using UnityEngine;

public class Component_NGUI_DailyPassHudButton : MonoBehaviour
{
    public static GameObject DailyPassButtonObj
    {
        get 
        {
            if (Game.InWorld)
            {
                return Singleton<WorldMap_UIEventHandler>.Instance.DailyPassHudButton;
            }


            if(Game.InLevelOrHome)
            {
                return Singleton<InLevel_UIEventHandler>.Instance.DailyPassHudButton;
            }

            return null;
        }
    }


    public void Pressed()
    {               
        DailyPass.ShowDailyGemsCollectedDialogAndTryGiveGems();
        Singleton<HUDButtonSpotManager>.Instance.UpdateButtonVisibility();
    }

    public void Show()
    {
    }
}
