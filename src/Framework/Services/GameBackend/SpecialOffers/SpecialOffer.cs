namespace BrataRen.Framework.Services.GameBackend.SpecialOffers
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    
    /// <summary>
    /// Filled by Json.NET, which matches JSON keys to property names case-insensitively, for
    /// example "offerKey" to OfferKey. A negative time or duration does not fit the uint properties
    /// and makes Parse return null.
    /// </summary>
    public class SpecialOffer
    {
        public SpecialOffer() {}

        /// <summary>
        /// Gets or sets the offer key.
        /// </summary>
        /// <value>The offer key.</value>
        public string OfferKey { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public IDictionary<string, string> Data { get; set; }
        
        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        /// <value>The image URL.</value>
        public string ImageUrl { get; set; }


        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public uint StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public uint EndTime { get; set; }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public uint Duration { get; set; }
        
        /// <summary>
        /// Gets or sets the product identifier. 
        /// </summary>
        /// <value>The product identifier.</value>
        public string ProductID { get; set; }

        /// <summary>
        /// Gets or sets the assignment ends at.
        /// </summary>
        /// <value>The assignment ends at.</value>
        public uint AssignmentEndsAt { get; set; }

        /// <summary>
        /// Parse the specified jsonData.
        /// </summary>
        /// <param name="jsonData">Json data.</param>
        public static SpecialOffer Parse(string jsonData)
        {
            try
            {
                var specialOffer = JsonConvert.DeserializeObject<SpecialOffer>(jsonData);

                return specialOffer;
            }
            catch (Exception e)
            {
                // Any failure is logged and returned as null, so callers cannot tell a bad
                // response from no offer by the result alone.
                GameBackendService.Log("[SpecialOffer][Error] Could not deserialize the response. Error details: " + e.Message);

                return null;
            }
        }
    }
}
