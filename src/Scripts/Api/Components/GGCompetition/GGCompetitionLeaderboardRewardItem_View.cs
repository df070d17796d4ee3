/*
 * Shows or hides one reward tier's icon as the leaderboard scrolls, using a fixed vertical
 * clip-offset range for each tier.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using I2.Loc;

namespace BrataRen.MergeDragons.Components.GGCompetition 
{
	public class GGCompetitionLeaderboardRewardItem_View : MonoBehaviour 
	{
		public UILabel multiplier;
		public Component_NGUI_DrawnObjectIcon icon;

		private bool initComplete;

		public int tier;

		private UIScrollView scrollView;

		private void Start() {
			// Start replaces any inspector-set icon with the first one found in children, and
			// takes the scroll view from the drag component on this object.
			icon = GetComponentInChildren<Component_NGUI_DrawnObjectIcon>();
			scrollView = GetComponent<UIDragScrollView>().scrollView;
		}

		private void Update() {
			float scrollOffset = scrollView.panel.clipOffset.y;

			// Nothing is toggled until Init runs, which the leaderboard view calls after drawing
			// the icon.
			if (initComplete) {
				bool shouldBeShowing = true;

				switch (tier) {
					// Diamond
				case 0:
					// Example: the diamond icon shows for offsets from -120 to 920 inclusive and
					// hides at 950. A tier outside 0 to 4 stays visible.
					if (scrollOffset < -120 || scrollOffset > 920) {
						shouldBeShowing = false;
					}
					break;
					// Platinum
				case 1:
					if (scrollOffset < -305 || scrollOffset > 750) {
						shouldBeShowing = false;
					}
					break;
					// Gold
				case 2:
					if (scrollOffset < -540 || scrollOffset > 505) {
						shouldBeShowing = false;
					}
					break;
					// Silver
				case 3:
					if (scrollOffset < -850 || scrollOffset > 194) {
						shouldBeShowing = false;
					}
					break;
					// Bronze
				case 4:
					if (scrollOffset < -1230 || scrollOffset > -177) {
						shouldBeShowing = false;
					}
					break;
				}

				if (icon.gameObject.activeSelf != shouldBeShowing) {
					icon.gameObject.SetActive(shouldBeShowing);
				}
			}
		}

		public void Init() {

			initComplete = true;
		}
	}
}
