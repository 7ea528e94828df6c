/*
 * Marks a scene position with a sphere gizmo of configurable color and radius, caching its
 * transform on Awake.
 */
using UnityEngine;

public class PathPoint : MonoBehaviour
{
	[HideInInspector]
	public Transform	m_Transform;
	public Color		m_GizmoColor = Color.cyan;
	public float		m_SizeGizmo = 0.3f;
	
	void Awake()
	{
		m_Transform = transform;
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = m_GizmoColor;
		// Reads transform directly, since Awake does not run in edit mode and m_Transform stays
		// unset there.
		Gizmos.DrawSphere(transform.position, m_SizeGizmo);
	}
}
