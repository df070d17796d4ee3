/*
 * Shows the end-of-competition result. Init asks the leaderboard controller for scores, and the
 * callback finds the local player's rank, saves the reward for that rank and fills the reward
 * item. The _isLocked flag stops a second Init from starting another request until the result is
 * handled or the dialog is closed.
 */
using System;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.Components.GGCompetition;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;
using UnityEngine;

public class Component_NGUI_ModalCompetitionOver : MonoBehaviour
{
    public Component_NGUI_CompetitionWelcomeRewardItem RewardItem;
    private string _eventJson;
    private Action _onSuccess;
    private bool _isLocked;
    public void Init( string leaderboardId, string eventJson, Action onSuccess )
    {
        // While a request is pending or the result is on screen, further Init calls are ignored,
        // including their callbacks.
        if (_isLocked) return;
        _isLocked = true;
        _onSuccess = onSuccess;
        _eventJson = eventJson;
        Singleton<GGLeaderboardController>.Instance.GetLeaderboardScores( leaderboardId, OnLeaderboardConnectSuccess );
    }

    private void OnLeaderboardConnectSuccess(ILeaderboard leaderboard)
    {
        var rankings = leaderboard.Rankings;
        int myPosition = -1;

        // Every entry is scanned, so if several were marked as the player the last one wins. The
        // position is a zero-based index into Rankings.
        for( int i = 0; i < rankings.Count; i++ )
        {
            if( rankings[ i ].ItIsMe )
            {
                myPosition = i;
            }
        }

        // When the player is not ranked, the dialog stays hidden, the lock is released and
        // onSuccess still runs.
        if( myPosition < 0 )
        {
            _isLocked = false;
            _onSuccess.Invoke();
            return;
        }

        gameObject.SetActive( true );
        var eventCustomData = JsonUtility.FromJson<GGEventCustomData2>( _eventJson );
        var rewardFromRank = GGCompetitionDefinitionUtils.GetRewardFromRank( eventCustomData.leaderboard_rewards, myPosition );
        
        // Each unit of quantity is saved as a separate bring-home reward, so a quantity of 3 adds
        // object_id three times.
        for( int i = 0; i < rewardFromRank.quantity; i++ )
        {
            SaveLoad.AddItemToSavedBringHomeRewards( rewardFromRank.object_id );
        }
        // onSuccess runs after the rewards are saved but before the reward item is filled.
        _onSuccess.Invoke();
        Init( rewardFromRank.object_id, rewardFromRank.quantity, myPosition, rewardFromRank.tier );
    }

    private void Init( string rewardId, int itemCount, int position, int level )
    {
        RewardItem.InitForEventOver( rewardId, itemCount, position, level );
    }

    /// <summary>
    /// Close and OK behave the same: both hide the dialog, close the leaderboard window and release
    /// the lock.
    /// </summary>
    public void OnCloseClicked()
    {
        gameObject.SetActive( false );
        GGCompetitionLeaderboardModal.CloseWindow();
        _isLocked = false;
    }

    public void OnOkClicked()
    {
        gameObject.SetActive( false );
        GGCompetitionLeaderboardModal.CloseWindow();
        _isLocked = false;
    }

}
