using System;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// The scores of the player and their friends on the game's Facebook leaderboard.
    /// </summary>
    public class ScoreImplementation
    {
        /// <summary>
        /// Reads the scores again from the Graph API.
        /// </summary>
        public void UpdateScores(Action successCallback, Action failureCallback)
        {
            new GetScores((scores) => successCallback(), failureCallback);
        }
    }
}
