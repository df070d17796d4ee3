using System;

namespace BrataRen.Framework.Http
{
	/// <summary>
	/// Sends HTTP requests and calls back with (response text, error, response bytes, error payload).
	/// </summary>
	public interface IHttpAdapter
	{
		void Get (string i_url, Action<string, HttpError, byte[], string> i_callback, bool i_useCache);

		void Post (string i_url, byte[] i_data, Action<string, HttpError, byte[], string> i_callback);
	}
}
