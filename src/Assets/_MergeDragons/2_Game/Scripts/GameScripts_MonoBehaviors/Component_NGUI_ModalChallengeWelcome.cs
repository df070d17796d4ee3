/*
 * Welcome popup for the competition. Init activates it, fills the description and sets each reward
 * slot from the leaderboard reward at the same index, and entering hands off to the event manager.
 */
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using UnityEngine;

public class Component_NGUI_ModalChallengeWelcome : MonoBehaviour
{
    public UILabel Description;
    public Component_NGUI_CompetitionWelcomeRewardItem[] rewardItems;

    public void Init( LeaderboardReward[] leadboardRewards )
    {
        gameObject.SetActive( true );
        Description.text = string.Format( I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Welcome_Desc, I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Name );

        // The loop runs over rewardItems, so leadboardRewards must have at least as many entries
        // as there are slots.
        for( int i = 0 ; i < rewardItems.Length ; i++ )
        {
            rewardItems[ i ].Init( leadboardRewards[ i ].object_id, leadboardRewards[ i ].quantity, true );
        }
    }

    public void ClosePopup()
    {
        gameObject.SetActive( false );
    }

    public void OnEnterClicked()
    {
        Singleton<GGEventManager>.Instance.EnterCompetitionEvent();
    }
}
