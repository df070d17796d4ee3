/*
 * Holds a player's competition score in a single public long field.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
    public class GGCompetitionProgress
    {
        public long score;

        public GGCompetitionProgress(long score)
        {
            this.score = score;
        }
    }
}
