/*
 * Stats contract whose only member is Reset, with no arguments or result.
 */
namespace BrataRen.MergeDragons
{
    public interface IMDStats
    {
        void Reset();
    }
}
