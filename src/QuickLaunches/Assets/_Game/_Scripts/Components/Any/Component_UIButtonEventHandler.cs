/*
 * Button callbacks for the HUD. Each one opens a menu, shop or popup, or toggles a booster. The
 * shop-type buttons send a store funnel event tagged with the screen they were opened from. That
 * tag is "map" on the world map and "in_game" otherwise, except where a handler fixes it. The
 * dragon book sends a UI event, and the uber shop and booster buttons send none.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class Component_UIButtonEventHandler : MonoBehaviour
{
    // ==================================================
    // PUBLIC METHODS

    public void BuildButton_Pressed()
    {
        Component_NGUI_BuildMenu.BuildMenuButtonPressed();
        // The analytics event goes out after the menu opens.
        GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "storeOpen", null, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
    }

    public void ShopButton_Pressed()
    {
        Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.ChestShop);
        string currentScreen = Game.GameState == GameStateID.WorldMap ? "map" : "in_game";
        // An event level overrides the map or in-game tag with "event".
        if (Game.Instance.CurrentLevel.Data.IsEventLevel)
        {
            currentScreen = "event";
        }
        GGAnalyticsHelper.SendStoreFunnelEvent("shop", "storeOpen", null, -1, currentScreen);
    }

    public void EggShopButton_Pressed()
    {
        Component_NGUI_ShopMenu.ShopMenuButtonPressed(ShopButtonID.EggShop);
        GGAnalyticsHelper.SendStoreFunnelEvent("egg_shop", "storeOpen", null, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
    }

    public void DragonBookButton_Pressed()
    {
        GGAnalyticsHelper.SendUIEvent("InGame", "DragonBook");
        Menu_DragonBook.DragonBookButtonPressed();
    }

    public void GachaButton_Pressed()
    {
        Debug.Log("Gacha button pressed");
        // Always tagged "event", whatever the game state.
        GGAnalyticsHelper.SendStoreFunnelEvent("gacha", "storeOpen", null, -1, "event");
        Singleton<InLevel_UIEventHandler>.Instance.OpenGacha();
    }

    public void Event_TimedOffer_Pressed()
    {
        GGAnalyticsHelper.SendStoreFunnelEvent("event_offer", "storeOpen", null, -1, "event");
        Singleton<InLevel_UIEventHandler>.Instance.OpenEventTimedOffer();        
    }
    
    public void ChallengeLevel_ShopTutorialButton_Pressed()
    {
        // Opens the uber shop but reports it under the regular "shop" name with a fixed "in_game"
        // screen.
        Singleton<InLevel_UIEventHandler>.Instance.ShowUberShop();
        
        string currentScreen = "in_game";
        GGAnalyticsHelper.SendStoreFunnelEvent("shop", "storeOpen", null, -1, currentScreen);
    }

    public void UberShop_Buton_Pressed()
    {
        // Only logs; no analytics event is sent.
        Debug.Log("Uber shop pressed");
        Singleton<InLevel_UIEventHandler>.Instance.ShowUberShop();
    }

    public void BoosterShovel_Pressed()
    {
        // Each booster button passes its own selection type to the shared controller.
        Singleton<GGBoostersController>.Instance.ToggleBooster(GGBoosterType.ShovelSelected);
    }

    public void BoosterBomb_Pressed()
    {
        Singleton<GGBoostersController>.Instance.ToggleBooster(GGBoosterType.BombSelected);
    }
    
    public void BoosterSwapper_Pressed()
    {
        Singleton<GGBoostersController>.Instance.ToggleBooster(GGBoosterType.SwapperSelected);
    }
}
