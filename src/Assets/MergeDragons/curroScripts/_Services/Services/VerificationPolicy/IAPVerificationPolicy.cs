namespace BrataRen.MergeDragons
{
    /// <summary>
    /// How a purchase waits for its receipt verification ("sttg/iapvpolicy"), with the values of VerificationPolicy.
    /// </summary>
    public enum IAPVerificationPolicy
    {
        NONE = VerificationPolicy.DISABLED,
        SYNCED = VerificationPolicy.STRICT,
        ASYNCED = VerificationPolicy.ASYNC
    }
}
