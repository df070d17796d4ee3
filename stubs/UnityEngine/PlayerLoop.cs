// Stand-in for Unity: the player loop that the Unity player runs. The start (player/) and the tests step it a frame at a time,
// with a fixed frame time, so that runs repeat.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		/// <summary>The fixed length of one frame, in seconds (30 frames a second).</summary>
		public const float k_FrameTime = 1f / 30f;

		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static string s_PendingScene;

		/// <summary>Set by the start, which plays Unity's part in loading a scene: called with the scene's name to add its objects, once the old scene is gone and before OnLevelWasLoaded.</summary>
		public static Action<string> BuildScene;

		/// <summary>Destroys every object, forgets the scene builder, sets time back to zero and points Application.persistentDataPath at the given folder.</summary>
		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			s_GameObjects.Clear();
			s_DestroyQueue.Clear();
			s_PendingScene = null;
			BuildScene = null;
			Time.Reset();
			Input.Reset();
			Application.s_PersistentDataPath = persistentDataPath;
			Application.s_LoadedLevelName = "";
			PlayerPrefs.Load();
			Resources.UnloadPrefabs();
		}

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end of frame, destruction, scene loading.</summary>
		public static void Step()
		{
			Time.Advance(k_FrameTime);

			List<MonoBehaviour> behaviours = ActiveBehaviours();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
				{
					b.m_Started = true;
					SendMessage(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours)
				if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
					SendMessage(b, "Update");
			StepCoroutines(false);
			foreach (MonoBehaviour b in behaviours)
				if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
					SendMessage(b, "LateUpdate");
			StepCoroutines(true);
			Input.EndFrame();

			foreach (KeyValuePair<Object, float> pending in s_DestroyQueue.ToArray())
			{
				if (pending.Value > Time.time)
					continue;
				s_DestroyQueue.Remove(pending);
				if (!pending.Key.m_Destroyed)
					DestroyNow(pending.Key);
			}

			if (s_PendingScene != null)
			{
				string scene = s_PendingScene;
				s_PendingScene = null;
				LoadScene(scene);
			}
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		/// <summary>What the player sends when the application loses or gets back the focus, and pauses or resumes.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in ActiveBehaviours())
			{
				SendMessage(b, "OnApplicationFocus", !paused);
				SendMessage(b, "OnApplicationPause", paused);
			}
		}

		/// <summary>What the player sends before it quits.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in ActiveBehaviours())
				SendMessage(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		internal static void RequestScene(string sceneName)
		{
			s_PendingScene = sceneName;
		}

		static void LoadScene(string sceneName)
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.transform.parent == null && !go.m_DontDestroyOnLoad && !go.m_Destroyed)
					DestroyNow(go);
			Application.s_LoadedLevelName = sceneName;
			if (BuildScene != null)
				BuildScene(sceneName);
			foreach (MonoBehaviour b in ActiveBehaviours())
				SendMessage(b, "OnLevelWasLoaded", 0);
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is MonoBehaviour b && b.m_Enabled && !b.m_Destroyed)
							behaviours.Add(b);
			return behaviours;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour b && !b.m_Destroyed)
						foreach (Coroutine coroutine in b.m_Coroutines.ToArray())
							if (coroutine.IsReady(endOfFrame))
								coroutine.MoveNext();
			}
		}

		internal static void Register(GameObject go)
		{
			s_GameObjects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			s_GameObjects.Remove(go);
		}

		/// <summary>Adds an object of the first scene (the start builds it): its components, with the reference fields the editor would have filled, woken at once.</summary>
		public static GameObject AddSceneObject(string name, Transform parent, params Type[] components)
		{
			return Prefab.SceneObject(name, parent, components);
		}

		/// <summary>Adds a scene's objects from its text (see Prefab.cs), as Unity loads them from the scene's file.</summary>
		public static void AddSceneObjects(string sceneName, string text)
		{
			Prefab.AddScene(sceneName, text);
		}

		/// <summary>The objects of the scene at the top of the hierarchy, in the order they were made.</summary>
		public static List<GameObject> RootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in AllGameObjects())
				if (go.transform.parent == null)
					roots.Add(go);
			return roots;
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed)
					yield return go;
		}

		internal static void QueueDestroy(Object obj, float time)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_Children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray())
					DestroyComponent(c);
				if (go.transform.m_Parent != null)
					go.transform.m_Parent.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				go.m_Destroyed = true;
				s_GameObjects.Remove(go);
			}
			else if (obj is Transform t)
				DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
			}
			else
				obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (c is Behaviour b && b.m_Awoken && b.m_Enabled && c.gameObject.activeInHierarchy)
				SendMessage(c, "OnDisable");
			if (c is MonoBehaviour mb)
				mb.StopAllCoroutines();
			if (c.m_Awoken)
				SendMessage(c, "OnDestroy");
			c.m_Destroyed = true;
		}

		/// <summary>Sends Awake the first time a component is active, then OnEnable if it is enabled.</summary>
		internal static void Awaken(Component c)
		{
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				SendMessage(c, "Awake");
			}
			if (c is Behaviour b && b.m_Enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy)
				SendMessage(c, "OnEnable");
		}

		/// <summary>Calls the named message on the component, private or public, with or without its one argument. False when it has no such method.</summary>
		internal static bool SendMessage(Component c, string methodName, object value = null)
		{
			MethodInfo method = FindMethod(c.GetType(), methodName);
			if (method == null)
				return false;
			try
			{
				object result = method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
				if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static MethodInfo FindMethod(Type type, string methodName)
		{
			string key = type.FullName + "." + methodName;
			if (s_Methods.TryGetValue(key, out MethodInfo cached))
				return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			s_Methods[key] = found;
			return found;
		}
	}
}
