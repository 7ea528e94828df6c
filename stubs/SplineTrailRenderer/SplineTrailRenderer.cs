// Stand-in for the trail renderer component the game's TrailManager draws the path with: it keeps
// the trail's points and measures its length along them; fadeDistance is how much of the trail,
// from its end, is still shown. It is full (m_TrailFull) once m_MaxLength (when above 0) is
// reached. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class SplineTrailRenderer : MonoBehaviour
{
	#region Variables
	public List<Vector3> points = new List<Vector3>();
	public float fadeDistance = float.MaxValue;
	public float m_MaxLength;
	public bool m_TrailFull;
	#endregion

	/// <summary>The length of the trail along its points.</summary>
	public float length()
	{
		float total = 0f;
		for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
		return total;
	}

	/// <summary>Empties the trail: no point, nothing faded, not full.</summary>
	public void clear()
	{
		points.Clear();
		fadeDistance = float.MaxValue;
		m_TrailFull = false;
	}

	void LateUpdate()
	{
		m_TrailFull = m_MaxLength > 0f && length() >= m_MaxLength;
	}
}
