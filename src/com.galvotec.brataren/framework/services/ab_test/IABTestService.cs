namespace BrataRen.Framework.Services.ABTest
{
	/// <summary>
	/// The A/B test the user was registered to by the AB test service.
	/// </summary>
	public interface IABTestService : IService
	{
		/// <summary>
		/// The test this user is in, or null.
		/// </summary>
		ABTestInstanceData GetRegisteredTest ();

		bool IsABTestLoaded ();

		bool IsABTestLoading ();
	}
}
