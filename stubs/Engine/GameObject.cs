// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal bool m_inScene;      // roots only: part of the running scene (false for prefab templates and objects being built)
		[NonSerialized] internal bool m_dontDestroy;  // roots only
		/// <summary>
		/// Any int is accepted here; Unity only allows layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be set here; Unity throws when the tag is not defined in the project's
		/// tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, true) { }
		public GameObject(string name, params Type[] components) : this(name, false, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect, bool inScene)
		{
			m_name = name;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			m_inScene = inScene;
			if (inScene) Engine.s_roots.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				Transform p = m_transform.m_parent;
				return ReferenceEquals(p, null) ? m_inScene : p.m_go.activeInHierarchy;
			}
		}
		/// Active by its own and its parents' flags (prefab templates count, though they are outside the scene).
		internal bool activeInTree
		{
			get { return m_activeSelf && !m_destroyed && (ReferenceEquals(m_transform.m_parent, null) || m_transform.m_parent.m_go.activeInTree); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.Refresh(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (c.GetType().Name == type && !c.m_destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInTree) return default(T);
			T t = GetComponent<T>();
			if (t != null) return t;
			foreach (Transform ch in m_transform.m_children)
			{
				t = ch.m_go.GetComponentInChildren<T>(includeInactive);
				if (t != null) return t;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInTree) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform ch in m_transform.m_children) ch.m_go.CollectInChildren(list, includeInactive);
		}
		/// <summary>
		/// Inactive objects and parents are searched here too; Unity's GetComponentInParent skips
		/// inactive objects unless asked to include them.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
			{
				T c = t.m_go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = AddComponentSilently(type);
			if (activeInHierarchy) Engine.UpdateState(c);
			return c;
		}
		/// Adds a component without running its Awake/OnEnable (the layout loader and Instantiate run them later).
		internal Component AddComponentSilently(Type type)
		{
			if (!(m_transform is RectTransform) && (typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type) || type == typeof(Canvas)))
				UseRectTransform();
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			Engine.Register(c);
			return c;
		}

		/// A UI component needs a RectTransform: the plain one is replaced, keeping its place and values.
		internal void UseRectTransform()
		{
			Transform old = m_transform;
			RectTransform rt = new RectTransform { m_go = this, m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale, m_parent = old.m_parent };
			rt.m_children.AddRange(old.m_children);
			foreach (Transform ch in rt.m_children) ch.m_parent = rt;
			if (!ReferenceEquals(old.m_parent, null)) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			m_components[m_components.IndexOf(old)] = rt;
			m_transform = rt;
			old.m_destroyed = true;
		}

		public void SendMessage(string method, object value = null)
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb && !c.m_destroyed) Engine.SendMessage(mb, method, value, true);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool rootOnly = name.StartsWith("/");
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject root in Engine.s_roots.ToArray())
				{
					if (root.m_destroyed || !root.activeInHierarchy) continue;
					if (root.m_name == first)
					{
						if (slash < 0) return root;
						Transform t = root.m_transform.Find(path.Substring(slash + 1));
						if (!ReferenceEquals(t, null) && t.m_go.activeInHierarchy) return t.m_go;
					}
					if (!rootOnly)
					{
						GameObject g = FindPathBelow(root.m_transform, path);
						if (g != null) return g;
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.AllSceneObjects())
				if (go.m_name == name && go.activeInHierarchy) return go;
			return null;
		}
		static GameObject FindPathBelow(Transform t, string path)
		{
			foreach (Transform ch in t.m_children)
			{
				if (!ch.m_go.activeInHierarchy) continue;
				Transform f = ch.Find(path);
				if (!ReferenceEquals(f, null) && f.m_go.activeInHierarchy) return f.m_go;
				GameObject g = FindPathBelow(ch, path);
				if (g != null) return g;
			}
			return null;
		}
	}
}
