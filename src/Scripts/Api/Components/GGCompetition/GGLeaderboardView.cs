/*
 * Fills the competition leaderboard window with ranked rows, reward icons for each tier, and a
 * timer. Init starts a coroutine that waits half a second, requests scores with a callback, then
 * draws the rewards. Update sets the timer text every frame from the competition state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using I2.Loc;
using BrataRen.MergeDragons.Components.GGCompetition;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

public class GGLeaderboardView : MonoBehaviour 
{
	///<summary>
	///<para>Delay before the leaderboard scores are requested.</para>
	///</summary>
	private const float k_waitBeforeleaderboardRefresh = 0.5f;

	/// <summary>
	/// Written into both labels of rows that have no ranking.
	/// </summary>
	private const string k_EmptyField = "---";

	public List<GGCompetitionLeaderboardItem_View> items = new List<GGCompetitionLeaderboardItem_View>();

	public GGCompetitionLeaderboardRewardItem_View diamondReward;
	public GGCompetitionLeaderboardRewardItem_View platinumReward;
	public GGCompetitionLeaderboardRewardItem_View goldReward;
	public GGCompetitionLeaderboardRewardItem_View silverReward;
	public GGCompetitionLeaderboardRewardItem_View bronzeReward;

	public UILabel timer;

	public void Init(string leaderboardKey) {
		StartCoroutine(UpdateLeaderboard(leaderboardKey));
	}

	private void Update() 
	{
		switch (Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetCompetitionState())
		{
			// In any other state the timer text is left unchanged.
			case GGCompetitionDefinition.CompetitionState.Live:
				timer.text = GGEventDefinition.FormatTimeSpan(Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetTimeUntilEventEnds());
				break;
			case GGCompetitionDefinition.CompetitionState.Finished:
				timer.text = I2.Loc.ScriptLocalization.Script.Competition_Dec_2017_Leadeboard_Final_Results;
				break;
		}
	}

	private void UpdateAwards() {

		// Each reward goes to the view for its tier, and unknown tiers fall back to bronze, so two
		// rewards can write to the same view.
		for (int i = 0; i < GGCompetitionDefinitionUtils.GetLeaderboardRewards().Length; i++) {

			LeaderboardReward reward = GGCompetitionDefinitionUtils.GetLeaderboardRewards()[i];

			GGCompetitionLeaderboardRewardItem_View currentRewardItem;

			switch (reward.tier) {
				// Diamond
			case 0:
				currentRewardItem = diamondReward;
				break;
				// Platinum
			case 1:
				currentRewardItem = platinumReward;
				break;
				// Gold
			case 2:
				currentRewardItem = goldReward;
				break;
				// Silver
			case 3:
				currentRewardItem = silverReward;
				break;
				// Bronze
			case 4:
				currentRewardItem = bronzeReward;
				break;
			default:
				currentRewardItem = bronzeReward;
				break;
			}

			// The tier is copied so the item uses the right scroll range, and Init comes last so
			// visibility checks begin only once the icon is drawn.
			currentRewardItem.tier = reward.tier;
			DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab(reward.object_id), currentRewardItem.icon, false, true, RenderQueueModifierID.FRONT );

			currentRewardItem.multiplier.text = string.Format("x{0}", reward.quantity);

			currentRewardItem.Init();
		}
	}

	private IEnumerator UpdateLeaderboard(string leaderboardKey) {
		yield return new WaitForSeconds(k_waitBeforeleaderboardRefresh);
		// UpdateAwards is called straight after the request and does not wait for this callback.
		Singleton<GGLeaderboardController>.Instance.GetLeaderboardScores(leaderboardKey, OnGetScoresSuccessCallback);
		UpdateAwards();
	}

	private void OnGetScoresSuccessCallback(ILeaderboard leaderboard) {
		// A null leaderboard leaves every row untouched, and a null row view stops filling the
		// rows after it.
		if (leaderboard == null) {
			return;
		}
		for (int i = 0; i < items.Count; i++) {
			GGCompetitionLeaderboardItem_View view = items[i];
			if (view == null) {
				return;
			}
			// Row i shows ranking i when it exists. With 3 rankings and 5 rows, rows 4 and 5 get
			// "---" and keep their previous backgrounds.
			if ((i + 1) <= leaderboard.Rankings.Count) {
				Ranking ranking = leaderboard.Rankings[i];
				view.labelName.text = ranking.PlayerName;
				view.labelScore.text = string.Format("{0}", ranking.Score);
				if (ranking.ItIsMe) {
					view.bgPlayer.SetActive(true);
					view.bgNormal.SetActive(false);
					} else {
					view.bgPlayer.SetActive(false);
					view.bgNormal.SetActive(true);
				}
			}
			else {
				view.labelName.text = k_EmptyField;
				view.labelScore.text = k_EmptyField;
			}
		}
	}
}
