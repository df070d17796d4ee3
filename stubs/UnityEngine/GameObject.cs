// Stand-in for Unity: UnityEngine.GameObject, a named node holding components, with its active state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsAsset;
		internal bool m_IsBlank;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			PlayerLoop.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf)
					return false;
				Transform parent = m_Transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			List<bool> wasActive = tree.ConvertAll(go => go.activeInHierarchy);
			m_ActiveSelf = value;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now != wasActive[i])
					tree[i].OnHierarchyActiveChanged(now);
			}
		}

		internal void CollectTree(List<GameObject> tree)
		{
			tree.Add(this);
			foreach (Transform child in m_Transform.m_Children)
				child.gameObject.CollectTree(tree);
		}

		internal void OnHierarchyActiveChanged(bool active)
		{
			foreach (Component c in m_Components.ToArray())
			{
				if (c.m_Destroyed)
					continue;
				if (active)
					PlayerLoop.Awaken(c);
				else if (c is Behaviour b)
				{
					if (b is MonoBehaviour mb)
						mb.StopAllCoroutines();
					if (b.enabled && b.m_Awoken)
						PlayerLoop.SendMessage(b, "OnDisable");
				}
			}
		}

		/// <summary>Wakes every component of an instantiated tree that is active.</summary>
		internal void ActivateTree()
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			foreach (GameObject go in tree)
				if (go.activeInHierarchy)
					go.OnHierarchyActiveChanged(true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
			Component c = AttachComponent(componentType);
			if (activeInHierarchy && !m_IsAsset)
				PlayerLoop.Awaken(c);
			return c;
		}

		internal Component AttachComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c.GetType().Name == type)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T t)
					found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(tree);
			List<T> found = new List<T>();
			foreach (GameObject go in tree)
				if (includeInactive || go.activeInHierarchy)
					found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed)
					received |= PlayerLoop.SendMessage(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in PlayerLoop.AllGameObjects())
				{
					if (go.transform.parent != null || go.name != rootName || !go.activeInHierarchy)
						continue;
					if (slash < 0)
						return go;
					Transform found = go.transform.Find(path.Substring(slash + 1));
					if (found != null && found.gameObject.activeInHierarchy)
						return found.gameObject;
				}
				return null;
			}
			foreach (GameObject go in PlayerLoop.AllGameObjects())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		/// <summary>Copies this tree, its components and their fields; references inside the tree point at the copies.</summary>
		internal GameObject CloneTree(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneNodes(parent, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component original && !(original is Transform))
					CopyFields(original, pair.Value, map);
			return copy;
		}

		GameObject CloneNodes(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.m_ActiveSelf = m_ActiveSelf;
			copy.tag = tag;
			copy.layer = layer;
			map[this] = copy;
			map[m_Transform] = copy.m_Transform;
			copy.m_Transform.m_LocalPosition = m_Transform.m_LocalPosition;
			copy.m_Transform.m_LocalRotation = m_Transform.m_LocalRotation;
			copy.m_Transform.m_LocalScale = m_Transform.m_LocalScale;
			if (parent != null)
				copy.m_Transform.SetParent(parent, false);
			foreach (Component c in m_Components)
				if (!(c is Transform) && !c.m_Destroyed)
					map[c] = copy.AttachComponent(c.GetType());
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.CloneNodes(copy.m_Transform, map);
			return copy;
		}

		static void CopyFields(object original, object copy, Dictionary<Object, Object> map)
		{
			Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			for (Type t = original.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					field.SetValue(copy, CopyValue(field.GetValue(original), map, copies));
			if (original is Behaviour b)
				((Behaviour)copy).m_Enabled = b.m_Enabled;
		}

		/// <summary>As Unity serializes a copy: references into the copied tree point at the copies; lists, arrays and [Serializable] classes are copied by value.</summary>
		static object CopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> copies)
		{
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
				return value;
			if (value is Object o)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (copies.TryGetValue(value, out object done))
				return done;
			Type type = value.GetType();
			if (value is Array array)
			{
				Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
				copies[value] = arrayCopy;
				for (int i = 0; i < array.Length; i++)
					arrayCopy.SetValue(CopyValue(array.GetValue(i), map, copies), i);
				return arrayCopy;
			}
			if (value is System.Collections.IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				System.Collections.IList listCopy = (System.Collections.IList)Activator.CreateInstance(type);
				copies[value] = listCopy;
				foreach (object item in list)
					listCopy.Add(CopyValue(item, map, copies));
				return listCopy;
			}
			if (!type.IsSerializable || type.Assembly == typeof(object).Assembly)
				return value;
			object objectCopy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			copies[value] = objectCopy;
			for (Type t = type; t != null; t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					field.SetValue(objectCopy, CopyValue(field.GetValue(value), map, copies));
			return objectCopy;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
