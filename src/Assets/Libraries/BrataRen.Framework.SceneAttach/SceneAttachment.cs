using System.Collections;

using UnityEngine;

namespace BrataRen.Framework.SceneAttach
{
	/// <summary>
	/// Runs coroutines for code that is not a MonoBehaviour, on an object that survives scene loads.
	/// </summary>
	public static class SceneAttachment
	{
		private class SceneAttachmentBehaviour : MonoBehaviour
		{
		}

		private static SceneAttachmentBehaviour behaviour;

		private static SceneAttachmentBehaviour Behaviour {
			get {
				if (behaviour == null) {
					GameObject attachment = new GameObject ("SceneAttachment");
					Object.DontDestroyOnLoad (attachment);
					behaviour = attachment.AddComponent<SceneAttachmentBehaviour> ();
				}
				return behaviour;
			}
		}

		public static Coroutine AttachCoroutine (IEnumerator i_routine)
		{
			return Behaviour.StartCoroutine (i_routine);
		}

		public static void KillCoroutine (Coroutine i_coroutine)
		{
			if (i_coroutine != null && behaviour != null) {
				behaviour.StopCoroutine (i_coroutine);
			}
		}
	}
}
