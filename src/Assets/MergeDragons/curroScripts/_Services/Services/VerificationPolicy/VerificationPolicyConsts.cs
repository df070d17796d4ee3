/*
 * Integer policy codes: 0 disabled, 1 strict, 2 async.
 */
namespace BrataRen.MergeDragons
{
    public static class VerificationPolicy
    {
        public const int DISABLED = 0;
        public const int STRICT = 1;
        public const int ASYNC = 2;
    }
}
