using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using BrataRen.Framework.CoroutineController;

namespace BrataRen.Framework.Http
{
	/// <summary>
	/// HTTP over Unity's WWW, waited for in a coroutine; a request not done within the timeout fails with HttpError.Timeout.
	/// </summary>
	public class HttpAdapterUnityImpl : IHttpAdapter
	{
		private readonly ICoroutineController coroutineController;
		private readonly float timeout;

		public HttpAdapterUnityImpl (ICoroutineController i_coroutineController, float i_timeout)
		{
			coroutineController = i_coroutineController;
			timeout = i_timeout;
		}

		public void Get (string i_url, Action<string, HttpError, byte[], string> i_callback, bool i_useCache)
		{
			coroutineController.StartCoroutine (WaitForResponse (new WWW (i_url), i_callback));
		}

		public void Post (string i_url, byte[] i_data, Action<string, HttpError, byte[], string> i_callback)
		{
			Dictionary<string, string> headers = new Dictionary<string, string> {
				{ "Content-Type", "application/json" }
			};
			coroutineController.StartCoroutine (WaitForResponse (new WWW (i_url, i_data, headers), i_callback));
		}

		private IEnumerator WaitForResponse (WWW i_www, Action<string, HttpError, byte[], string> i_callback)
		{
			float startTime = Time.realtimeSinceStartup;
			while (!i_www.isDone) {
				if (Time.realtimeSinceStartup - startTime > timeout) {
					i_www.Dispose ();
					i_callback (null, HttpError.Timeout, null, null);
					yield break;
				}
				yield return null;
			}

			if (!string.IsNullOrEmpty (i_www.error)) {
				i_callback (null, HttpError.Client, null, i_www.text);
			} else {
				i_callback (i_www.text, HttpError.None, i_www.bytes, null);
			}
		}
	}
}
