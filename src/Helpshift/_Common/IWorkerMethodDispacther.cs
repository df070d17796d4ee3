/*
 * Dispatches a call by method identifier and api name with an object array of arguments.
 */
namespace Helpshift
{
	public interface IWorkerMethodDispacther
	{
		void resolveAndCallApi(string methodIdentifier, string api, object[] args);
	}
}
