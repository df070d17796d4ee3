/*
 * Supplies the backend for PlatformNativeLoggerPlugin, returning a new PlatformNativeLoggerMock on
 * every call.
 */
namespace BrataRen.Framework.Logger.Plugin
{
    public static class PlatformNativeLoggerFactory
    {
        public static IPlugin Create()
        {
            IPlugin platformNativeLogger = null;
            platformNativeLogger = new PlatformNativeLoggerMock ();

            return platformNativeLogger;
        }
    }
}
