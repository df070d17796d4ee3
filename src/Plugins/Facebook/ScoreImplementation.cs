using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// The scores of the player and their friends on the game's Facebook leaderboard, by Facebook id.
    /// </summary>
    public class ScoreImplementation
    {
        private Dictionary<string, long> _scores = new Dictionary<string, long>();

        /// <summary>
        /// Reads the scores again from the Graph API.
        /// </summary>
        public void UpdateScores(Action successCallback, Action failureCallback)
        {
            new GetScores((scores) =>
            {
                _scores = scores;
                successCallback();
            }, failureCallback);
        }
    }
}
