namespace BrataRen.Framework.Services.User
{
    /// <summary>
    /// Interface for User service.
    /// </summary>
        public interface IUserService:IService
        {
            /// <summary>
            /// GetUserID and GetGeneratedUserID are separate calls; do not treat them as
            /// interchangeable.
            /// </summary>
            string GetUserID();

            string GetIDFA();
            bool IsFirstInstall();
            string GetGeneratedUserID();
    }

}
