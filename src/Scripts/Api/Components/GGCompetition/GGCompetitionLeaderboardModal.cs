/*
 * Opens and closes the leaderboard window through its transition and has its view load the given
 * leaderboard key.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
	public class GGCompetitionLeaderboardModal : MonoBehaviour 
	{
		private static GGCompetitionLeaderboardModal Instance;
		public GGLeaderboardView View;
		public Component_NGUI_UITransition m_transitioner;

		private void OnEnable() 
		{
			// Set on each enable and not cleared on disable, so CloseWindow acts on the most
			// recently enabled modal.
			Instance = this;
		}

		public void Show(string leaderboardKey)
		{
			m_transitioner.Show();
			View.Init(leaderboardKey);

		}

		public void Hide() 
		{
			m_transitioner.Hide();
		}

		public static void CloseWindow() {
			if( Instance != null ) {
				Instance.Hide();
			}
		}
	}
}
