namespace BrataRen.Framework.Logger.Plugin
{
	/// <summary>
	/// Where the logger's formatted messages are written.
	/// </summary>
	public interface IPlugin
	{
		void Write ( LogFormatter i_logFormatter );
	}
}
