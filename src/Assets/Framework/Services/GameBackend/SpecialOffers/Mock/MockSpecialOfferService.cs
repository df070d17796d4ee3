/*
 * Returns a fixed special offer parsed from an embedded JSON sample, synchronously and on every
 * call; the cache flag and onError are not used.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.SpecialOffers.Mock
{
    class MockSpecialOfferService : ISpecialOfferService
    {
        /// <summary>
        /// Its null data field leaves the parsed offer's Data null.
        /// </summary>
        private const string _exampleResponse = @"
{
    ""title"": ""test title"",
    ""description"": ""test description"",
    ""data"": null,
    ""imageUrl"": ""https://cdn.offers.example/image/crm/56.png"",
    ""startTime"": 1501113600,
    ""endTime"": 1504223700,
    ""offerKey"": ""94785fbc-a2f0-4983-955e-2c21d7e0b741"",
    ""duration"": 86400,
    ""productID"": ""xlarge""
}
";
        public MockSpecialOfferService() { }

        public void GetSpecialOffer(Action<SpecialOffer> onSuccess, Action<GameBackendServiceException> onError, bool getFromCacheWhenPossible = true)
        {
            onSuccess(SpecialOffer.Parse(_exampleResponse));
        }
    }
}
