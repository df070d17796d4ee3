namespace BrataRen.Framework.Logger
{
	/// <summary>
	/// The level of a log message; Custom messages may carry their own colour.
	/// </summary>
	public enum LogLevel
	{
		Verbose,
		Debug,
		Info,
		Warning,
		Critical,
		Fatal,
		Custom
	}
}
