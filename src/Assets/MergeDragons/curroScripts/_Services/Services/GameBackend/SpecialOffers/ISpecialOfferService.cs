/*
 * Fetches a SpecialOffer; getFromCacheWhenPossible defaults to true, so a caller must pass false
 * to turn that preference off.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.SpecialOffers
{
    public interface ISpecialOfferService
    {
        void GetSpecialOffer(Action<SpecialOffer> onSuccess, Action<GameBackendServiceException> onError, bool getFromCacheWhenPossible = true);
    }
}
