namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// Facebook Scores interface which enables high score submission for facebook leaderboards.
    /// </summary>
    public interface IFacebookScores
    {
        /// <summary>
        /// The property is settable, so the score implementation can be replaced at run time.
        /// </summary>
        ScoreImplementation fbScore
        {
            get;
            set;
        }
    }
}
