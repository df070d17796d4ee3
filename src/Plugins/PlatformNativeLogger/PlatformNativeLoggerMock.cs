/*
 * Backend whose Write discards every formatter without building any text.
 */
namespace BrataRen.Framework.Logger.Plugin
{
    public class PlatformNativeLoggerMock : IPlugin
    {
        public PlatformNativeLoggerMock() { }

        public void Write(LogFormatter i_logFormatter) { }
    }
}
