// The HUD buttons that take turns in one spot.
public enum HUDButtonSharedSpotIDs
{
    NONE,
    DailyGems,
    Ad,
    Discovery
}
