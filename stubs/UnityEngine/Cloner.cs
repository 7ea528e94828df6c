// Part of the plain stand-in of the Unity engine: Object.Instantiate. A GameObject is cloned with
// its whole hierarchy and every component; the fields Unity would serialize are copied, and a
// reference that points inside the original hierarchy is remapped to its clone, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) return CloneAsset(original);

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(go, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			clone.name = go.name + "(Clone)";
			clone.transform.position = go.transform.position;
			clone.transform.rotation = go.transform.rotation;
			clone.transform.localScale = go.transform.localScale;
			EngineHost.Attach(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject original, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(original.name, true);
			map[original] = clone;
			map[original.transform] = clone.transform;
			clone.layer = original.layer;
			clone.tag = original.tag;
			clone.m_ActiveSelf = original.m_ActiveSelf;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.localRotation = original.transform.localRotation;
			clone.transform.localScale = original.transform.localScale;
			foreach (Component c in original.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = clone;
				clone.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.Children)
			{
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform.SetParent(clone.transform, false);
			}
			return clone;
		}

		/// <summary>Unity serializes public fields and [SerializeField] ones; the engine's own components keep all their state.</summary>
		internal static bool IsSerialized(FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (engineType) return true;
			if (f.IsInitOnly) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t);
		}

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			Type stop = from is Component ? typeof(Component) : typeof(object);
			for (Type t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				if (t == typeof(MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (t == typeof(Behaviour) && f.Name != "m_Enabled") continue;
					if (!IsSerialized(f, engine)) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map, engine));
				}
			}
		}

		static object CloneValue(object value, Dictionary<object, object> map, bool engine)
		{
			// A null field stays null in this stub; Unity's serializer fills a null field of a
			// serializable class, array or list type with a new, empty instance.
			if (value == null) return null;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			if (t.IsValueType) return value;
			// A plain object reached from more than one cloned field maps to a single shared copy
			// in this stub; Unity's serializer copies such objects like structs, so each field
			// gets its own copy.
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				map[value] = dst;
				for (int i = 0; i < src.Length; i++) dst.SetValue(CloneValue(src.GetValue(i), map, engine), i);
				return dst;
			}
			if (value is IList && t.IsGenericType)
			{
				IList dst = (IList)Activator.CreateInstance(t);
				map[value] = dst;
				foreach (object item in (IList)value) dst.Add(CloneValue(item, map, engine));
				return dst;
			}
			if (value is IDictionary && engine)
			{
				IDictionary dst = (IDictionary)Activator.CreateInstance(t);
				map[value] = dst;
				foreach (DictionaryEntry e in (IDictionary)value) dst[e.Key] = CloneValue(e.Value, map, engine);
				return dst;
			}
			object copy = Activator.CreateInstance(t, true);
			map[value] = copy;
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(Fields))
					if (!f.IsStatic && (engine || IsSerialized(f, false)))
						f.SetValue(copy, CloneValue(f.GetValue(value), map, engine));
			return copy;
		}

		/// <summary>A material, texture or other asset: a shallow copy with its own identity.</summary>
		static Object CloneAsset(Object original)
		{
			MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			Object copy = (Object)memberwise.Invoke(original, null);
			copy.NewIdentity();
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
