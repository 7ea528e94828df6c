using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The track of the drawn path: its control points (TrailManager writes them as the finger moves)
/// joined by straight segments, measured by distance from the first point. The fish and the objects
/// they carry move along it with TrackTransforms.
/// </summary>
public class TrackManager : MonoBehaviour
{
	#region Variables
	public List<Vector3> points = new List<Vector3>();

	/// <summary>Shown at the head of the track while the leader swims along it (optional).</summary>
	public GameObject m_TrailPicker;

	static TrackManager m_Instance;
	#endregion

	public static TrackManager Instance
	{
		get { return m_Instance; }
	}

	#region MonoBehaviour Methods
	void Awake()
	{
		m_Instance = this;
		SetTrailPicker(false);
	}

	void OnDestroy()
	{
		if(m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	#region Track
	public void clear()
	{
		points.Clear();
	}

	/// <summary>The length of the track, the sum of its segments.</summary>
	public float length()
	{
		float l_Length = 0f;
		for(int i = 1; i < points.Count; i++)
		{
			l_Length += Vector3.Distance(points[i - 1], points[i]);
		}
		return l_Length;
	}

	/// <summary>
	/// A new position i_Distance further along the track (backward when negative), kept within the
	/// track: at its end the distance stops growing. i_Step is the finest step the caller cares
	/// about; the straight segments are followed exactly.
	/// </summary>
	public TrackTransform move(TrackTransform i_Transform, float i_Distance, float i_Step)
	{
		TrackTransform l_Result = new TrackTransform();
		l_Result.distance = Mathf.Clamp(i_Transform.distance + i_Distance, 0f, length());
		l_Result.firstPointIndex = FindSegment(l_Result.distance);
		return l_Result;
	}

	public Vector3 getPosition(TrackTransform i_Transform)
	{
		if(points.Count == 0)
		{
			return Vector3.zero;
		}

		float l_Remaining = Mathf.Max(i_Transform.distance, 0f);
		for(int i = 1; i < points.Count; i++)
		{
			float l_Segment = Vector3.Distance(points[i - 1], points[i]);
			if(l_Remaining <= l_Segment && l_Segment > 0f)
			{
				return Vector3.Lerp(points[i - 1], points[i], l_Remaining / l_Segment);
			}
			l_Remaining -= l_Segment;
		}
		return points[points.Count - 1];
	}

	/// <summary>
	/// The direction of the track at that position (of the nearest segment that has a length;
	/// Vector3.forward on a track without any).
	/// </summary>
	public Vector3 getTangent(TrackTransform i_Transform)
	{
		int l_Index = FindSegment(i_Transform.distance);
		for(int i = l_Index; i + 1 < points.Count; i++)
		{
			if(points[i + 1] != points[i])
			{
				return (points[i + 1] - points[i]).normalized;
			}
		}
		for(int i = Mathf.Min(l_Index, points.Count - 1); i > 0; i--)
		{
			if(points[i] != points[i - 1])
			{
				return (points[i] - points[i - 1]).normalized;
			}
		}
		return Vector3.forward;
	}

	/// <summary>The horizontal right of the track at that position.</summary>
	public Vector3 getNormal(TrackTransform i_Transform)
	{
		Vector3 l_Right = Vector3.Cross(Vector3.up, getTangent(i_Transform));
		if(l_Right.sqrMagnitude < 0.0001f)
		{
			return Vector3.right;
		}
		return l_Right.normalized;
	}

	/// <summary>
	/// A control point; an index past either end gives the nearest end (Vector3.zero on an empty
	/// track).
	/// </summary>
	public Vector3 GetControlPointPos(int i_Index)
	{
		if(points.Count == 0)
		{
			return Vector3.zero;
		}
		return points[Mathf.Clamp(i_Index, 0, points.Count - 1)];
	}

	/// <summary>
	/// Switches the trail picker on while the leader swims along the track, off when it stops.
	/// </summary>
	public void SetTrailPicker(bool i_Enable)
	{
		if(m_TrailPicker != null)
		{
			m_TrailPicker.SetActive(i_Enable);
		}
	}

	/// <summary>The index of the control point that starts the segment holding that distance.</summary>
	private int FindSegment(float i_Distance)
	{
		float l_Remaining = i_Distance;
		for(int i = 1; i < points.Count; i++)
		{
			float l_Segment = Vector3.Distance(points[i - 1], points[i]);
			if(l_Remaining < l_Segment)
			{
				return i - 1;
			}
			l_Remaining -= l_Segment;
		}
		return Mathf.Max(points.Count - 2, 0);
	}
	#endregion
}
