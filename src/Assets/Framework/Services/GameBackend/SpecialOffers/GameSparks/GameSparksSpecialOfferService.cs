/*
 * Fetches the player's special offer through a getSpecialOffer GameSparks event and keeps the last
 * parsed offer in a static field shared by every instance. When caching is allowed and an offer is
 * already stored, that offer is returned at once, before any authentication or user check.
 * Otherwise the call requires GameSparks authentication and a user ID from the service locator,
 * then sends the event. It reports the parsed offer, null when the server has none, or an error.
 */
namespace BrataRen.Framework.Services.GameBackend.SpecialOffers.GameSparksAdapter
{
    using GameSparks.Api.Requests;
    using GameSparks.Api.Responses;
    using global::GameSparks.Core;
    using System;

    class GameSparksSpecialOfferService : ISpecialOfferService
    {
		// Avoids the same special offer request being made again
		static SpecialOffer _specialOffer;

        public GameSparksSpecialOfferService()
        {

        }

        public void GetSpecialOffer(System.Action<SpecialOffer> onSuccess, System.Action<GameBackendServiceException> onError, bool getFromCacheWhenPossible = true)
        {
			// Because this check comes first, a cached offer is returned even when GameSparks is
			// not authenticated.
			if (getFromCacheWhenPossible && null != _specialOffer)
			{
				GameBackendService.Log("[GameSparksSpecialOfferService] Using the special offer data from cache");

				onSuccess.Invoke(_specialOffer);
				return ;
			}

            if (!GS.Authenticated)
            {
                onError.Invoke(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
                return;
            }

            // Null here covers a user service whose lookup throws as well as one that returns
            // null; an empty ID is still sent.
            var userID = _getGarvomexUserID();

			if (null == userID)
			{
				onError.Invoke(new GameBackendServiceException("Failed to get special offers, because Garvomex User ID could not be get from the user service."));
				return ;
			}

			var platform = "android";

			new LogEventRequest()
				.SetEventKey("getSpecialOffer")
				.SetEventAttribute("garvomexUserID", userID)
				.SetEventAttribute("platform", platform)
                .Send((response) =>
				{
                    if(!response.HasErrors)
                    {
                        try
                        {
                            var data = response.ScriptData.GetGSData("result").GetGSData("data");
                            
                            // A missing data object means no offer: onSuccess gets null and the
                            // cache keeps whatever it held before.
                            if(null == data)
                            {
                                GameBackendService.Log("[GameSparksSpecialOfferService] No available special offers.");

                                onSuccess.Invoke(null);
                            }
                            else
                            {
                                // SpecialOffer.Parse returns null on malformed JSON, which
                                // overwrites the cache with null and passes null to onSuccess.
                                _specialOffer = SpecialOffer.Parse(data.JSON);
                                
                                onSuccess.Invoke(_specialOffer);
                            }
                        }
                        catch (Exception e)
                        {
                            // This catch also wraps the onSuccess calls above, so an exception
                            // thrown by the caller's handler is reported through onError as a read
                            // failure.
                            onError.Invoke(new GameBackendServiceException("Could not read response of GetSpecialOffer. Error details: " + e.Message));
                        }
                    }
                    else
                    {

                        onError.Invoke(new GameBackendServiceException("Could not get special offers. Error details: " + response.Errors.JSON, response.Errors.JSON));
                    }
                });
        }

        /// <summary>
        /// Logs and returns null instead of throwing when the service lookup or GetUserID throws.
        /// </summary>
        private string _getGarvomexUserID()
        {
            try
            {
                return ServiceLocator.Instance.GetService<BrataRen.Framework.Services.User.IUserService>().GetUserID();
            }
            catch (System.Exception e)
            {
                GameBackendService.Log("Could not get the Garvomex User ID from the UserService. Error details: " + e.Message);
            }

            return null;
        }
    }
}
