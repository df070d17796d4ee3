using System.Collections;

using UnityEngine;

using BrataRen.Framework.SceneAttach;

namespace BrataRen.Framework.CoroutineController
{
	/// <summary>
	/// Runs the coroutines on the scene attachment, which survives scene loads.
	/// </summary>
	public class CoroutineContollerImpl : ICoroutineController
	{
		public Coroutine StartCoroutine (IEnumerator i_routine)
		{
			return SceneAttachment.AttachCoroutine (i_routine);
		}
	}
}
