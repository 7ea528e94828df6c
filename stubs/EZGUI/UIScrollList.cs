// Stand-in for the EZGUI plug-in's UIScrollList with the project's additions (IndexItemCenter,
// m_OnStartedMoving, m_OnStoppedMoving): a list of items (IUIListObject controls, parented under
// the list) and a scroll position in items; ScrollToItem moves it over the given time, frame by
// frame, then snaps to the item; a drag (UIManager.Drag, the touch screen's) moves it with the
// finger, then, released, snaps to the nearest item. Nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public delegate void StartedMovingDelegate(UIScrollList list, MoveEventType moveType);
	public delegate void StoppedMovingDelegate(UIScrollList list);

	/// <summary>Seconds the finger takes over a drag, and the list to snap after it.</summary>
	const float DragTime = 0.2f, SnapTime = 0.2f;

	#region Variables
	/// <summary>Called when the list starts moving.</summary>
	public StartedMovingDelegate m_OnStartedMoving;
	/// <summary>Called when the list comes to rest on an item.</summary>
	public StoppedMovingDelegate m_OnStoppedMoving;

	[NonSerialized]
	List<IUIListObject> m_Items = new List<IUIListObject>();
	[NonSerialized]
	IUIListObject m_SnappedItem;
	// Scroll position in items: 2 shows item 2 in the centre.
	float m_ScrollPos;
	bool m_Moving, m_Dragging;
	float m_From, m_To, m_Duration, m_Elapsed;
	#endregion

	/// <summary>The item the list last came to rest on.</summary>
	public IUIListObject SnappedItem { get { return m_SnappedItem; } }

	/// <summary>The index of the item nearest the centre, also while moving (-1 when empty).</summary>
	public int IndexItemCenter { get { return Mathf.Clamp(Mathf.RoundToInt(m_ScrollPos), 0, m_Items.Count - 1); } }

	/// <summary>Adds the object's list item (an IUIListObject component on it) at the end.</summary>
	public void AddItem(GameObject itemGO)
	{
		IUIListObject item = itemGO.GetComponent<IUIListObject>();
		if (item == null)
		{
			Debug.LogWarning("GameObject \"" + itemGO.name + "\" has no list item to add to scroll list \"" + name + "\".");
			return;
		}
		item.Index = m_Items.Count;
		m_Items.Add(item);
		itemGO.transform.parent = transform;
	}

	/// <summary>Removes every item, destroying their objects when asked, and stops moving.</summary>
	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in m_Items)
		{
			GameObject go = ((Component)item).gameObject;
			if (destroy) Destroy(go);
			else go.transform.parent = null;
		}
		m_Items.Clear();
		m_SnappedItem = null;
		m_ScrollPos = 0f;
		m_Moving = m_Dragging = false;
	}

	/// <summary>Scrolls to the item over scrollTime seconds, then snaps to it; at once when the time is 0.</summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		IUIListObject item = m_Items[index];
		m_Dragging = false;
		if (scrollTime <= 0f)
		{
			m_Moving = false;
			m_ScrollPos = index;
			m_SnappedItem = item;
			return;
		}
		MoveTo(index, scrollTime, MoveEventType.ScrollToItem);
	}

	/// <summary>
	/// The finger drags the list by distance items' widths over DragTime seconds (positive: it
	/// moves left, and the later items come to the centre), then is released.
	/// </summary>
	internal void Drag(float distance)
	{
		if (m_Items.Count == 0) return;
		m_Dragging = true;
		MoveTo(Mathf.Clamp(m_ScrollPos + distance, 0f, m_Items.Count - 1), DragTime, MoveEventType.Drag);
	}

	void MoveTo(float to, float time, MoveEventType moveType)
	{
		m_From = m_ScrollPos;
		m_To = to;
		m_Duration = time;
		m_Elapsed = 0f;
		if (m_Moving) return;
		m_Moving = true;
		if (m_OnStartedMoving != null) m_OnStartedMoving(this, moveType);
	}

	void Update()
	{
		if (!m_Moving) return;
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Duration)
		{
			m_ScrollPos = Mathf.Lerp(m_From, m_To, m_Elapsed / m_Duration);
			return;
		}
		m_ScrollPos = m_To;
		if (m_Dragging)
		{
			// Released: the list snaps to the item nearest the centre.
			m_Dragging = false;
			MoveTo(IndexItemCenter, SnapTime, MoveEventType.Drag);
			return;
		}
		m_Moving = false;
		m_SnappedItem = m_Items[(int)m_To];
		if (m_OnStoppedMoving != null) m_OnStoppedMoving(this);
	}
}
