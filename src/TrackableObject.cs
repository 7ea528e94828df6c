using UnityEngine;

/// <summary>
/// An object that can travel along the path drawn by the player (the fish, the objects they carry):
/// its position on the shared track, its speeds, its physics body and its state machine.
/// </summary>
public class TrackableObject : AbstractGameObject
{
	/// <summary>
	/// The states of the fish, as their state machines are keyed. The numbers 11 to 14 are fixed
	/// (Fish registers them by number); Captured is the state Follower registers as Vacuumed.
	/// </summary>
	public enum FishState
	{
		Idle			= 0,
		Move			= 1,
		MovingSlow		= 2,
		MovingFast		= 3,
		Interacting		= 4,
		MoveTo			= 5,
		MoveToCar		= 6,
		MoveToLadder	= 7,
		MoveToEnd		= 8,
		End				= 9,
		Vacuumed		= 10,
		Captured		= Vacuumed,
		JumpInBubble	= 11,
		RideBubble		= 12,
		PreFall			= 13,
		Fall			= 14,
		Normal			= 15,
	}

	#region Variables
	[System.NonSerialized]
	public Rigidbody m_Rigidbody;

	/// <summary>Current speed along the track (units per second); the start value comes from the view.</summary>
	public float m_Speed = 5f;
	/// <summary>Top speed along the track.</summary>
	public float m_RunSpeed = 10f;
	/// <summary>Speed gained each frame while following the track.</summary>
	public float m_Acceleration = 0.5f;

	/// <summary>This object's position along the drawn track.</summary>
	[System.NonSerialized]
	public TrackTransform m_TrackTransform = new TrackTransform();
	/// <summary>The position along the track before the last step.</summary>
	protected TrackTransform m_LastTrackTransform = new TrackTransform();

	protected StateMachine m_StateMachine;

	private SplineTrailRenderer m_Trail;
	#endregion

	#region Properties
	/// <summary>The shared track of the drawn path.</summary>
	protected TrackManager m_TrackManager
	{
		get { return TrackManager.Instance; }
	}

	/// <summary>The visible trail of the drawn path (its length is the path's length).</summary>
	protected SplineTrailRenderer trail
	{
		get
		{
			if(m_Trail == null)
			{
				m_Trail = RefManager.Instance.m_TrailManager.GetComponent<SplineTrailRenderer>();
			}
			return m_Trail;
		}
	}
	#endregion

	#region MonoBehaviour Methods
	protected override void Awake()
	{
		base.Awake();

		m_Rigidbody = rigidbody;

		m_StateMachine = new StateMachine();
		InitStateMachine();
	}
	#endregion

	/// <summary>Registers the object's states; overrides add theirs after calling the base.</summary>
	protected virtual void InitStateMachine()
	{
	}

	/// <summary>
	/// The per-frame step along the track; the subclasses move themselves after calling the base.
	/// </summary>
	public virtual void UpdateMoving()
	{
	}

	/// <summary>True when the last step along the track went forward.</summary>
	public bool IsMoving()
	{
		return m_TrackTransform.distance > m_LastTrackTransform.distance;
	}
}
