

namespace BrataRen.Framework.Services.Store
{
    /// <summary>
    /// An interface that defines how the game iterates over store requests.
    /// </summary>
	public interface IStoreRequest {
		/// <summary>
        /// Destroys the request.
		/// </summary>
		void Destroy ();
		/// <summary>
        /// It runs the given request.
		/// </summary>
		void Execute ();
	}
}
