/*
 * Provides InitStatValues, which does nothing when called.
 */
namespace BrataRen.MergeDragons
{
    public static class MDUtils
    {
        public static void InitStatValues()
        {
        }
    }
}
