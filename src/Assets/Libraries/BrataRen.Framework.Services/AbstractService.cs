using BrataRen.Framework.Logger;

namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Base of the framework's services: gives each one a log writer named after its class.
	/// </summary>
	public abstract class AbstractService
	{
		protected readonly LogWriter logger;

		protected AbstractService ()
		{
			logger = GGLogger.GetLogWriter (GetType (), false);
		}
	}
}
