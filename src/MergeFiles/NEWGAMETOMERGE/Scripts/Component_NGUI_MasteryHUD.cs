/*
 * Shows the player's mastery level and progress within the current tier, recomputed every frame
 * from total stars earned. A tap opens the mastery info panel from the camp or the world map.
 */
using UnityEngine;

public class Component_NGUI_MasteryHUD : MonoBehaviour
{
    public UILabel MasteryValue;
    public UILabel MasteryProgress;
    public UISprite ProgressFill;

    private void Update()
    {
        int masteryValue, progress, tierSize;
        // Recomputed each frame, so the display follows star changes without being notified of
        // them.
        SleepingTimeData.GetMasteryLevelDataFromStarCount(LevelDataManager.TotalStarsEarned, out masteryValue, out progress, out tierSize);
        SetInfo(masteryValue, progress, tierSize);
    }

    public void SetInfo(int masteryLevel, int progressInTier, int pointsInTier)
    {
        // The level is shown one-based, so a level of 0 displays as 1.
        MasteryValue.text = (masteryLevel + 1).ToString();
        MasteryProgress.text = string.Format("{0}/{1}", progressInTier, pointsInTier);
        // The fill width scales up to 146: 3 of 10 points gives 43.8, which is truncated to 43.
        ProgressFill.width = (int)(146 * Mathf.Clamp01(progressInTier / (float)pointsInTier));
    }

    public void OnMasteryHUDClicked()
    {
        if (Game.InAHomeArea)
        {
            InLevel_UIEventHandler.Instance.ShowMasteryInfoPanel();
        } else
        {
            WorldMap_UIEventHandler.Instance.ShowMasteryInfoPanel();
        }
    }
}
