namespace BrataRen.Framework.Services
{
	/// <summary>
	/// A service the ServiceLocator holds: it is woken, started and destroyed with the application.
	/// </summary>
	public interface IService
	{
		void Awake ();

		void Start ();

		void Destroy ();
	}
}
