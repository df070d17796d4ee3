/*
 * The default plugin that GGLogger registers: it drops formatters whose level or global switch is
 * off and forwards the rest to the backend the factory returns.
 */
namespace BrataRen.Framework.Logger.Plugin
{
	public class PlatformNativeLoggerPlugin : IPlugin
	{
		private IPlugin platformBackend;

		public PlatformNativeLoggerPlugin ( )
		{
			platformBackend = PlatformNativeLoggerFactory.Create ();
		}

		public void Write ( LogFormatter i_logFormatter )
		{
			if( !i_logFormatter.isEnabled )
			{
				return;
			}
			platformBackend.Write( i_logFormatter );
		}
	}
}
