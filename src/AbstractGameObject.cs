using UnityEngine;

/// <summary>
/// Base of the game's behaviours: caches the object's own components once, in Awake, so the
/// subclasses and the other objects reach them through plain fields.
/// </summary>
public class AbstractGameObject : MonoBehaviour
{
	#region Variables
	// Filled in Awake, never serialized (some subclasses declare fields of the same names).
	[System.NonSerialized]
	public GameObject m_GameObject;
	[System.NonSerialized]
	public Transform m_Transform;
	[System.NonSerialized]
	public Collider m_Collider;
	[System.NonSerialized]
	protected Animation m_Animation;
	#endregion

	#region MonoBehaviour Methods
	protected virtual void Awake()
	{
		m_GameObject = gameObject;
		m_Transform = transform;
		m_Collider = collider;
		m_Animation = animation;
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
	}
	#endregion
}
