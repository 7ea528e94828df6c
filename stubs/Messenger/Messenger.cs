// Stand-in for the Unity-wiki "Advanced C# Messenger" and its Callback delegates: listeners are
// kept by event name in eventTable; Broadcast calls those of the event (none is fine); a listener
// or a broadcast whose signature differs from the event's listeners is refused with an exception.
// Nothing clears the table on a level load (the wiki's helper object that does is not part of this
// stand-in), so an event marked permanent is kept as any other.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);

public class ListenerException : Exception
{
	public ListenerException(string msg) : base(msg) { }
}

public class BroadcastException : Exception
{
	public BroadcastException(string msg) : base(msg) { }
}

public static class Messenger
{
	#region Variables
	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	#endregion

	static Messenger()
	{
		EngineHost.ResetAll += delegate { eventTable.Clear(); };
	}

	#region Permanence
	/// <summary>Would keep the event's listeners through a level load's cleanup, which nothing here does.</summary>
	public static void MarkAsPermanent(string eventType) { }
	#endregion

	#region Listeners
	public static void AddListener(string eventType, Callback handler)
	{
		OnListenerAdding(eventType, handler);
		eventTable[eventType] = (Callback)eventTable[eventType] + handler;
	}

	public static void AddListener<T>(string eventType, Callback<T> handler)
	{
		OnListenerAdding(eventType, handler);
		eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		OnListenerRemoving(eventType, handler);
		eventTable[eventType] = (Callback)eventTable[eventType] - handler;
		OnListenerRemoved(eventType);
	}

	public static void RemoveListener<T>(string eventType, Callback<T> handler)
	{
		OnListenerRemoving(eventType, handler);
		eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
		OnListenerRemoved(eventType);
	}

	static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
	{
		if (!eventTable.ContainsKey(eventType)) eventTable.Add(eventType, null);
		Delegate d = eventTable[eventType];
		if (d != null && d.GetType() != listenerBeingAdded.GetType())
			throw new ListenerException("Event " + eventType + ": a " + listenerBeingAdded.GetType().Name + " listener cannot join its " + d.GetType().Name + " listeners");
	}

	static void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d) || d == null)
			throw new ListenerException("Event " + eventType + ": no listener to remove");
		if (d.GetType() != listenerBeingRemoved.GetType())
			throw new ListenerException("Event " + eventType + ": a " + listenerBeingRemoved.GetType().Name + " listener cannot be among its " + d.GetType().Name + " listeners");
	}

	static void OnListenerRemoved(string eventType)
	{
		if (eventTable[eventType] == null) eventTable.Remove(eventType);
	}
	#endregion

	#region Broadcast
	public static void Broadcast(string eventType)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d)) return;
		Callback callback = d as Callback;
		if (callback == null) throw SignatureException(eventType);
		callback();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d)) return;
		Callback<T> callback = d as Callback<T>;
		if (callback == null) throw SignatureException(eventType);
		callback(arg1);
	}

	static BroadcastException SignatureException(string eventType)
	{
		return new BroadcastException("Event " + eventType + ": its listeners take other arguments than the broadcast gives");
	}
	#endregion
}
