namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// Facebook image interface which enables profile picture downloading.
    /// </summary>
    public interface IFacebookPictures
    {
        /// <summary>
        /// The property is settable, so the picture implementation can be replaced at run time.
        /// </summary>
        PictureImplementation fbPicture
        {
            get;
            set;
        }
    }
}
