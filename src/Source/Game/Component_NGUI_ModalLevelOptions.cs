/*
 * Runs the in-level options modal: it greys out the camp button when no recent home is recorded,
 * plays the show and hide transitions, and handles the world, camp, reset and close buttons. Show
 * softens the music and Hide fades it back in, unless a navigation or reset choice has already set
 * m_suppressMusicFadeIn, which is why each navigation handler sets that flag before calling Hide.
 * Inside a score-puzzle event area the body text and reset button are hidden, and leaving saves
 * the puzzle stats instead of adding the level to the Android back path.
 */
#region

using I2.Loc;
using UnityEngine;

#endregion

public class Component_NGUI_ModalLevelOptions : MonoBehaviour
{
    public Component_NGUI_UITransition m_uiTransitioner;
    public UISprite m_screenBackdrop;
    public UIButton m_buttonLoadHome;
    public UIButton m_buttonReset;
    public UISprite m_buttonLoadHome_arrowSprite;
    public UILabel m_buttonLoadHomeLabel;
    public UILabel m_buttonResetLabel;
    public UILabel m_labelBody;
    /// <summary>
    /// Set by the navigation and reset handlers; once true, Hide skips the music fade-in. Nothing
    /// here clears it again.
    /// </summary>
    private bool m_suppressMusicFadeIn;

    private void Start()
    {
        GuiManager.StretchBackdropSpriteAcrossScreen(m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform);
        // With no recorded home, the camp button is disabled and its arrow and label are greyed
        // out, so the player cannot load it.
        if (Game.Instance.m_mostRecentHomeID == string.Empty)
        {
            m_buttonLoadHome.isEnabled = false;
            m_buttonLoadHome_arrowSprite.enabled = false;
            m_buttonLoadHomeLabel.color = Color.gray;
        }
    }

    public void SetResetButtonEnabled(bool isEnabled)
    {
        // Only disables: passing true leaves the button and its label as they were.
        if (isEnabled == false)
        {
            m_buttonReset.isEnabled = isEnabled;
            m_buttonResetLabel.color = Color.gray;
        }
    }

    public void Show()
    {
        MusicManager.AudioPlayer.FadeToSoft(1.0f);
        m_uiTransitioner.Show();

        // Score-puzzle event levels offer no reset, so the body label is made invisible through
        // alpha and the reset button is deactivated.
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            m_labelBody.alpha = 0;
            m_buttonReset.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        if (!m_suppressMusicFadeIn)
        {
            MusicManager.AudioPlayer.FadeIn(1.0f);
        }

        m_uiTransitioner.Hide();
    }

    public void Event_WorldButtonPressed()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("LevelOptions", "WorldButton");

        // Score-puzzle levels save their stats before they are left; other levels add their ID to
        // the Android back path.
        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGScorePuzzleLevelController.Instance.SaveStatsBeforeAbort();
        }
        else
        {
            AndroidBackPathItem.AddLevel(Game.Instance.CurrentLevel.Data.LevelID);
        }

        Game.Instance.Request_LoadWorldMap();
        // Set before Hide so the music stays soft while the world map loads.
        m_suppressMusicFadeIn = true;
        Hide();
    }

    public void Event_CampButtonPressed()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("LevelOptions", "CampButton");

        if (Game.InAnEventArea_Type2_ScorePuzzle)
        {
            BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGScorePuzzleLevelController.Instance.SaveStatsBeforeAbort();
        }
        else
        {
            AndroidBackPathItem.AddLevel(Game.Instance.CurrentLevel.Data.LevelID);
        }

        Game.Instance.Request_LoadHome();
        m_suppressMusicFadeIn = true;
        Hide();
    }

    public void Event_ResetLevelButtonPressed()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("LevelOptions", "ResetLevelButton");

        // Event_ResetLevelConfirmed is passed to the confirmation modal as its callback; this
        // modal hides straight away, before any answer.
        GuiManager.ShowModal_2Button(
            ScriptLocalization.Script.Dialog_ResetLevel_Title,
            ScriptLocalization.Script.Dialog_ResetLevel_Body,
            ScriptLocalization.Script.Button_Reset,
            true,
            Event_ResetLevelConfirmed
            );
        Hide();
    }

    public void Event_ResetLevelConfirmed()
    {
        // Moves the level into its resetting state; the flag stops any later Hide call from fading
        // the music in.
        Game.Instance.CurrentLevel.SetState(LevelStateID.Resetting);
        m_suppressMusicFadeIn = true;
    }


    public void Event_CloseBoxPressed()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("LevelOptions", "Close");

        Hide();
    }
}
