// Stand-in for the Fabric audio engine (namespace Fabric): FabricManager keeps which events play on
// which GameObject (with their volume and pitch), and named mixer components (music, sfx...)
// with their mute. No sound is made: an event plays until it is stopped or its object is
// destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	/// <summary>What PostEvent does to an event.</summary>
	public enum EventAction
	{
		PlaySound,
		StopSound,
		SetVolume,
		SetPitch
	}

	/// <summary>An event playing on a GameObject.</summary>
	public class EventInstance
	{
		public string eventName;
		public GameObject gameObject;
		public float volume = 1f;
		public float pitch = 1f;
	}

	/// <summary>A named mixer component (e.g. the music or the sound effects) with its mute.</summary>
	public class GroupComponent
	{
		public string Name;
		public bool Mute;
	}

	public class FabricManager : MonoBehaviour
	{
		#region Variables
		static FabricManager s_Instance;

		readonly List<EventInstance> m_Playing = new List<EventInstance>();
		readonly Dictionary<string, GroupComponent> m_Components = new Dictionary<string, GroupComponent>();
		#endregion

		/// <summary>The audio engine, on its own GameObject (kept across levels), made on first use.</summary>
		public static FabricManager Instance
		{
			get
			{
				if (s_Instance == null)
				{
					GameObject go = new GameObject("FabricManager");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<FabricManager>();
				}
				return s_Instance;
			}
		}

		void Awake()
		{
			if (s_Instance == null) s_Instance = this;
			if (GetComponent<AudioListener>() == null) gameObject.AddComponent<AudioListener>();
		}

		#region Events
		/// <summary>
		/// Acts on the event eventName on the object (null: the manager's own object, for 2D sounds;
		/// StopSound with no object stops the event wherever it plays).
		/// PlaySound starts it (again, if it plays); StopSound stops it;
		/// SetVolume and SetPitch take a float parameter. False when there is nothing to act on.
		/// </summary>
		public bool PostEvent(string eventName, EventAction action, object parameter, GameObject parentGameObject)
		{
			GameObject go = parentGameObject ?? gameObject;
			EventInstance instance = GetEventInstance(eventName, go);
			if (action == EventAction.StopSound && parentGameObject == null)
				return m_Playing.RemoveAll(e => e.eventName == eventName) > 0;
			if (action == EventAction.PlaySound)
			{
				if (instance == null)
				{
					instance = new EventInstance();
					instance.eventName = eventName;
					instance.gameObject = go;
					m_Playing.Add(instance);
				}
				return true;
			}
			if (instance == null) return false;
			switch (action)
			{
				case EventAction.StopSound: m_Playing.Remove(instance); break;
				case EventAction.SetVolume: instance.volume = System.Convert.ToSingle(parameter); break;
				case EventAction.SetPitch: instance.pitch = System.Convert.ToSingle(parameter); break;
			}
			return true;
		}

		/// <summary>Whether the event plays on the object, or on any object when it is null.</summary>
		public bool IsEventActive(string eventName, GameObject parentGameObject)
		{
			if (parentGameObject != null) return GetEventInstance(eventName, parentGameObject) != null;
			Forget();
			return m_Playing.Exists(e => e.eventName == eventName);
		}

		/// <summary>The event playing on the object (null: the manager's own object), or null.</summary>
		public EventInstance GetEventInstance(string eventName, GameObject parentGameObject)
		{
			GameObject go = parentGameObject ?? gameObject;
			Forget();
			return m_Playing.Find(e => e.eventName == eventName && e.gameObject == go);
		}

		/// <summary>Drops the events of destroyed objects.</summary>
		void Forget()
		{
			m_Playing.RemoveAll(e => e.gameObject == null);
		}
		#endregion

		/// <summary>The mixer component of that name, made on first ask.</summary>
		public GroupComponent GetComponentByName(string name)
		{
			GroupComponent component;
			if (!m_Components.TryGetValue(name, out component))
			{
				component = new GroupComponent();
				component.Name = name;
				m_Components[name] = component;
			}
			return component;
		}
	}
}
