namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// How the analytics SDK buffers its events before sending them.
	/// </summary>
	public enum BufferType
	{
		ASYNC
	}
}
