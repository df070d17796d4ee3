namespace BrataRen.Framework.Core.App
{
	/// <summary>
	/// The backend environment the application talks to.
	/// </summary>
	public enum GGEnvironment
	{
		UNKNWON,
		STAGING,
		PRODUCTION
	}
}
