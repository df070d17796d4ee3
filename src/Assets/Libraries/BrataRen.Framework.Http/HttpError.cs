namespace BrataRen.Framework.Http
{
	/// <summary>
	/// How an HTTP request failed.
	/// </summary>
	public enum HttpError
	{
		None,
		NoError = None,
		/// <summary>No answer within the adapter's timeout.</summary>
		Timeout,
		/// <summary>The request failed in WWW: the host could not be reached, or it answered with an error status.</summary>
		Client
	}
}
