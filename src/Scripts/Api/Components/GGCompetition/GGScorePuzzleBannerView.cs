/*
 * Shows the score and best score after a scored puzzle, and on Next replaces the score banners
 * with the competition rewards.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using I2.Loc;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	public class GGScorePuzzleBannerView : MonoBehaviour {

		public UILabel currentScore;
		public UILabel bestScore;
		public GameObject newRecord;

		public void Show (int Score, int BestScore) {

			// The record marker is hidden first so a reused banner starts clear, and it reappears
			// only when the two scores are equal, such as 120 and 120.
			newRecord.SetActive (false);

			currentScore.text = Score.ToString ();
			bestScore.text = BestScore.ToString ();

			if (Score == BestScore) {
				newRecord.SetActive (true);
			}
		}

		public void OnNextClicked() {
			Singleton<InLevel_UIEventHandler>.Instance.CompetitionRewards.Show ();
			Singleton<InLevel_UIEventHandler>.Instance.Headline_LevelCompleteBanner.SetActive( false );
			Singleton<InLevel_UIEventHandler>.Instance.Win_AllScoreContainer.gameObject.SetActive (false);
		}
	}
}
