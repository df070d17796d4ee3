/*
 * Callback contract with a single onDexLoaded notification.
 */
namespace Helpshift
{
	public interface IDexLoaderListener
	{
		void onDexLoaded();
	}
}
