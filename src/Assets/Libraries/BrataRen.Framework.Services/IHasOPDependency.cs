namespace BrataRen.Framework.Services
{
	/// <summary>
	/// A service that uses another provider when one is registered to it.
	/// </summary>
	public interface IHasOPDependency<TProvider>
	{
		void RegisterProvider (TProvider provider);
	}
}
