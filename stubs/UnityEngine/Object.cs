// Stand-in for UnityEngine.Object (plain, no native engine): names, the "destroyed equals null"
// comparison, Instantiate, Destroy (deferred to the end of the frame), DontDestroyOnLoad and
// FindObjectOfType(s) over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId = 1;
		int m_InstanceId = s_NextId++;
		string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return this is Component ? ((Component)this).gameObject.name : m_Name; }
			set { if (this is Component) ((Component)this).gameObject.name = value; else m_Name = value; }
		}

		public int GetInstanceID() { return m_InstanceId; }

		internal void NewIdentity()
		{
			m_InstanceId = s_NextId++;
			m_Destroyed = false;
		}

		/// <summary>
		/// Gives the short type name, as "Cube (GameObject)"; Unity's own ToString gives the full
		/// name, as "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return m_InstanceId; }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored here: Unity refuses to destroy an asset unless it is
		/// true, while this stub destroys the object either way.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindAll(type))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(EngineHost.FindAll(type)).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in EngineHost.FindAll(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
	}
}
