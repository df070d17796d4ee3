namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Marks a service interface whose implementation provides a feature to the game (a provider the ServiceLocator can hand out).
	/// </summary>
	public interface IProvider
	{
	}
}
