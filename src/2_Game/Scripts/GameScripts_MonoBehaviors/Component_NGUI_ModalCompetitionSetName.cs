/*
 * Lets the player set the name shown on the competition leaderboard. Show fills the header and
 * makes sure the shared leaderboard controller holds a name, generating a random one when it is
 * empty. It then copies that name into both the label and the input and plays the show transition.
 * SubmitName writes the label's text back to the controller and submits a zero score to the
 * current competition's leaderboard. It then reports the nickname to analytics, completes the
 * level when inside a score-puzzle event area, and hides the popup.
 */
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;

namespace BrataRen.MergeDragons.Components
{
    public class Component_NGUI_ModalCompetitionSetName : MonoBehaviour
    {
        public UILabel PlayerName;
        public UILabel Description;
        public UILabel Header;
        public UIInput Input;
        public Component_NGUI_UITransition m_transitioner;

        public void Show()
        {
            Header.text = string.Format( ScriptLocalization.Script.Competition_Dec_2017_Player_Name_Title, ScriptLocalization.Get( "Competition_Dec_2017_Name" ) );
            // A name is generated only when the stored name equals string.Empty, so the first
            // opening with no stored name gets a random one and later openings reuse it.
            if( global::BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName == string.Empty )
            {
                global::BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName = GGUtils.GenerateRandomPlayerName();
            }
            PlayerName.text = global::BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName;
            Input.value = global::BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName;
            m_transitioner.Show();
        }

        public void ClosePopup()
        {
            m_transitioner.Hide();
        }

        public void SubmitName()
        {
            // The name written back comes from the PlayerName label's text, not from Input.value.
            global::BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName = PlayerName.text;
            string leaderboardId = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key;
            string liveEventId = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().live_event_id;
            // A score of 0 is sent under the current competition's leaderboard key and live event
            // id, with the flag passed straight through to SetScore.
            Singleton<global::BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController>.Instance.SetScore( leaderboardId, liveEventId, 0, true );
            GGAnalyticsHelper.SendNicknameEvent( PlayerName.text );

            if( Game.InAnEventArea_Type2_ScorePuzzle )
            {
                Singleton<global::BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGScorePuzzleLevelController>.Instance.CompleteLevel();
            }

            ClosePopup();
        }
    }
}
