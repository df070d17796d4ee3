using System.Collections;

using UnityEngine;

namespace BrataRen.Framework.CoroutineController
{
	/// <summary>
	/// Runs coroutines for code that is not a MonoBehaviour.
	/// </summary>
	public interface ICoroutineController
	{
		Coroutine StartCoroutine (IEnumerator i_routine);
	}
}
