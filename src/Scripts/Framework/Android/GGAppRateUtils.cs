/*
 * Reports in-app review as unsupported: SupportsInsideAppReview returns false in every case.
 */
namespace BrataRen.MergeDragons
{
    public class GGAppRateUtils
    {
        public static bool SupportsInsideAppReview()
        {
            return false;
        }
    }
}
