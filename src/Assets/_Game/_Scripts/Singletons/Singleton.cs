using UnityEngine;

/// <summary>
/// Base of the game's managers and one-of-a-kind UI pieces: Singleton&lt;T&gt;.Instance is the T in the scene, or,
/// when the scene has none, a T made on first use on a new GameObject named after it. The object belongs to the scene
/// it was found or made in: when that scene goes, the next use finds or makes a new one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_instance;

	/// <summary>
	/// The one T: the one already known, else the one in the scene, else a new one.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (T)FindObjectOfType(typeof(T));
				if (s_instance == null)
				{
					GameObject singletonObject = new GameObject(typeof(T).Name);
					s_instance = singletonObject.AddComponent<T>();
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Same as Instance.
	/// </summary>
	public static T instance
	{
		get { return Instance; }
	}

	/// <summary>
	/// True if there is a T (known or in the scene), without making one.
	/// </summary>
	public static bool Exists
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = (T)FindObjectOfType(typeof(T));
			}
			return s_instance != null;
		}
	}
}
