/*
 * Fills the mastery popup in one of two modes: the five-argument Init shows a level-up with old
 * and new stamina, and the four-argument Init shows current mastery with a single stamina value.
 * Both pass the level and tier progress to the mastery HUD, then fill the star tallies for camp,
 * levels and total out of possible.
 */
using I2.Loc;

using UnityEngine;

public class Component_NGUI_ModalMastery : MonoBehaviour
{
    public UILabel Title;
    public Component_NGUI_MasteryHUD Component_NGUI_MasteryHUD;

    public GameObject LevelUpDetail;
    public GameObject StaminaLevelUpContainer;
    public UILabel StaminaLabel;

    public UILabel OldStaminaLabel;
    public UILabel NewStaminaLabel;

    public UILabel TotalStarCount;
    public UILabel CampStarCount;
    public UILabel LevelStarCount;
    public UILabel TotalOutOf;
          
    public void Init(int masteryLevel, int pointsInTier, int progressInTier, int prevStamina, int newStamina)
    {
        this.Component_NGUI_MasteryHUD.SetInfo(masteryLevel, pointsInTier, progressInTier);

        Title.text = I2.Loc.ScriptLocalization.Script.Mastery_Popup_Title_LevelUp;

        SetUIAsLevelUp(true);

        OldStaminaLabel.text = prevStamina.ToString();
        NewStaminaLabel.text = newStamina.ToString();

        SetStarStats();
    }

    public void Init(int masteryLevel, int pointsInTier, int progressInTier, int stamina)
    {
        this.Component_NGUI_MasteryHUD.SetInfo(masteryLevel, pointsInTier, progressInTier);

        Title.text = I2.Loc.ScriptLocalization.Script.Mastery_Popup_Title;

        SetUIAsLevelUp(false);

        StaminaLabel.text = stamina.ToString(); 

        SetStarStats();
    }

    private void SetStarStats()
    {
        CampStarCount.text = LevelDataManager.TotalHomeStarsEarned.ToString();
        LevelStarCount.text = LevelDataManager.TotalLevelStarsEarned.ToString();
        TotalStarCount.text = LevelDataManager.TotalStarsEarned.ToString();
        // The possible total follows the localized prefix after a space.
        TotalOutOf.text = I2.Loc.ScriptLocalization.Script.Mastery_StarTally_Possible + " " + LevelDataManager.TotalStarsPossible.ToString();
    }

    /// <summary>
    /// Level-up mode shows the level-up detail and the old and new stamina labels; plain mode shows
    /// only the single stamina label.
    /// </summary>
    private void SetUIAsLevelUp(bool islevelUp)
    {
        StaminaLevelUpContainer.SetActive(islevelUp);
        LevelUpDetail.SetActive(islevelUp);

        StaminaLabel.gameObject.SetActive(!islevelUp);

        OldStaminaLabel.gameObject.SetActive(islevelUp);
        NewStaminaLabel.gameObject.SetActive(islevelUp);
    }
}
