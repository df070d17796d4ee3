/*
 * Holds the name and score labels and the two backgrounds of one leaderboard row, which
 * GGLeaderboardView fills and switches.
 */
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using I2.Loc;

namespace BrataRen.MergeDragons.Components.GGCompetition {
	public class GGCompetitionLeaderboardItem_View : MonoBehaviour 
	{
		public UILabel labelName;
		public UILabel labelScore;
		public GameObject bgNormal;
		public GameObject bgPlayer;
	}
}
