/*
 * Picks the special offer service. The exact string Gamesparks gives the GameSparks-backed
 * service; any other value, including null, gives the mock after a mock-usage log line.
 */
namespace BrataRen.Framework.Services.GameBackend.SpecialOffers
{
    using BrataRen.Framework.Services.GameBackend.SpecialOffers.GameSparksAdapter;
    using BrataRen.Framework.Services.GameBackend.SpecialOffers.Mock;

    public static class SpecialOfferFactory
    {
        public static ISpecialOfferService GetSpecialOfferServiceAdapter (string type=null)
        {
			if("Gamesparks" == type)
            {
                return new GameSparksSpecialOfferService();
            }

			GameBackendService.LogMock("[SpecialOfferFactory] Using the mock adapter for the special offer service.");
            
			return new MockSpecialOfferService();
        }
    }
}
