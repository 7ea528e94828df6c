// Stand-in for UnityEngine.GameObject: components, tag, layer, activation (Awake/OnEnable/OnDisable
// through the engine loop), Find/FindWithTag over the live scene, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a game object's components in one list with its Transform first. It reports creation,
	/// added components and activation changes to EngineHost, which sends Awake, OnEnable and
	/// OnDisable. Lookups skip destroyed components, and Find searches only the live scene.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_KeepOnLoad;
		// An asset (a view loaded by Resources.Load) or a clone being built: not in the scene.
		internal bool m_Detached;
		int m_Layer;
		string m_Tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool detached)
		{
			this.name = name;
			m_Detached = detached;
			Transform tr = new Transform();
			tr.m_GameObject = this;
			m_Components.Add(tr);
			EngineHost.Register(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }

		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// Unity throws when a tag that is not defined in the project is set. Here any string is
		/// taken, and null becomes Untagged.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool CompareTag(string t) { return m_Tag == t; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return m_ActiveSelf && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		/// <summary>True when the object is a live part of the scene (not a view asset or a clone in the making).</summary>
		internal bool InScene { get { return !m_Destroyed && !transform.root.gameObject.m_Detached; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			if (InScene && wasActive != activeInHierarchy) EngineHost.HierarchyActiveChanged(this, !wasActive);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (InScene) EngineHost.ComponentAdded(c);
			return c;
		}

		internal static bool Matches(Component c, Type type)
		{
			return !c.m_Destroyed && type.IsInstanceOfType(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (Matches(c, type)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(this, typeof(T), includeInactive, list);
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
			return result;
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (Matches(c, type)) list.Add(c);
			foreach (Transform child in go.transform.Children)
				Collect(child.gameObject, type, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in EngineHost.LiveObjects())
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in EngineHost.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.LiveObjects())
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed)
					received |= EngineHost.Call((MonoBehaviour)c, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			// The options argument is ignored, so a broadcast that nothing receives logs nothing
			// here. Unity logs an error in that case when the options are RequireReceiver.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.Children)
				child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}
