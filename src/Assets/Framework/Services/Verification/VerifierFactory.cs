/*
 * Returns a GooglePlayVerifier built on the given HTTP adapter; the coroutine overload first wraps
 * the controller in a Unity HTTP adapter with a 5-second timeout.
 */
namespace BrataRen.Framework.Services.Verification
{
	using BrataRen.Framework.CoroutineController;
	using BrataRen.Framework.Http;

    public class VerifierFactory

    {
        public VerifierFactory() { }

		public static IVerifier create(string platform, IHttpAdapter httpAdapter)
        {
            IVerifier verifier = null;

            verifier = new GooglePlayVerifier(httpAdapter);

            return verifier;
        }

		public static IVerifier create(string platform, ICoroutineController coroutineController)
		{
			return create(platform, new HttpAdapterUnityImpl(coroutineController, 5f));
		}
    }
}
