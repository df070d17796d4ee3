/*
 * Holds one leaderboard entry's name and score, with the score kept as a string.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
	public class GGLeaderboardItemVO
	{
		public string Name;
		public string Score;
	}
}
