/*
 * Drives a fish character on Unity physics and legacy Animation, using a state machine it
 * inherits. The bubble trip runs as a chain of states: JumpInBubble stores the bubble and target,
 * the jump state moves the fish along its clip, RideBubble follows the bubble, and JumpBubble
 * starts PreFall and then Fall. While falling, and for a while after, collision callbacks push
 * touching fish apart, and a floor contact lands the fish back in Idle. MoveTo and ladder routines
 * step the transform toward targets each frame, and the end of a MoveTo raises MoveToEnded.
 */
using UnityEngine;
using System;

/// <summary>
/// Phases of MoveTo_Update: travel to the point first, then rotate toward the stored look-at
/// rotation.
/// </summary>
public enum eMoveToState
{
    ReachingPoint,
    TurningTo,
}

/// <summary>
/// A base Fish class, holds the full data for the fish.
/// </summary>
public class Fish : TrackableObject
{
    #region Vars

    /// <summary>
    /// Horizontal distance below which two fish count as stacked, so the push direction is chosen
    /// at random; also the length of that random push vector.
    /// </summary>
    private const float m_collisionReorientThreshold = 0.005f;
    /// <summary>
    /// Largest random yaw, in degrees either way, added to the push-apart direction.
    /// </summary>
    private const float m_collisionAngleVariation    = 5f;

    public static string AnimSwim					= "Swim_01";
	public static string AnimIdle01					= "Idle_01";
	public static string AnimIdle02					= "Idle_02";
	public static string AnimIntro					= "Start_01";
    public static string AnimRoaming                = "Roaming_01";
	public static string AnimHappy					= "Happy_01";
	public static string AnimHappy02                = "Happy_02";
	public static string AnimCar					= "GetInCar_01";
	public static string AnimBubble					= "Bubble_01";
	public static string AnimBubbleThrow			= "BubbleThrow_01";
	public static string AnimThrowBlock				= "ToyBlock_01";
	public static string AnimFallIn					= "Fall_IN";
	public static string AnimFall					= "Fall";
	public static string AnimFallOut				= "Fall_OUT";
	public static string AnimPlate01				= "PressurePlate_01";
	public static string AnimPlate02				= "PressurePlate_02";
	public static string AnimPlate03				= "PressurePlate_03";
	public static string AnimJump					= "Jump";

	/// <summary>A simple shadow object.</summary>
	public GameObject	  m_shadow;

	/// <summary>
	/// Chooses the state after a ladder exit: Idle for a leader, Move otherwise.
	/// </summary>
	protected bool		  m_IsLeader;
	[HideInInspector]
	public bool			  bInBubbleTravel;    // Used while tracking
	protected BaseInterObj m_InterObj = null;
    /// <summary>
    /// True from RideBubble_Load until CheckFloorFall lands the fish.
    /// </summary>
    protected bool         m_isBusy = false;
	#region Vars/JumpInBubble
	protected Bubble	  m_MyBubble = null;
	/// <summary>
	/// Copied onto the bubble's localScale by JumpInBubble.
	/// </summary>
	protected Vector3	  m_BubbleScale = Vector3.one;
	protected float   mJumpDelay;
	protected Timer   mJumpTimer;

	/// <summary>
	/// Ends of the straight path used by JumpInBubble_Update; the start is taken when the state
	/// loads.
	/// </summary>
	protected Vector3 oStartJumpPos = Vector3.zero;
	protected Vector3 oEndJumpPos = Vector3.zero;
	#endregion // Vars
	
	#region Vars/Collision
	/// <summary>
	/// Seconds of extra collision handling after a fall ends; it is counted down only inside
	/// collision callbacks, not every frame.
	/// </summary>
	private float m_CheckFishCollisionTimer = 0f;
    #endregion

    #region Vars/RegVars
    /// <summary>
    /// Reused scratch vectors for CollideWithFish.
    /// </summary>
    private Vector3 m_MyPosition;
    private Vector3 m_OtherPosition;
    private Vector3 m_NewPosition;
    #endregion

    #region Vars/MoveTo
    protected eMoveToState		  m_MoveToState;
    protected Vector3			  m_MoveToPosition;
    protected Quaternion		  m_MoveToLookAt;
    protected float				  m_MoveToSpeed;
    protected FishState			  m_MoveToEndState;
    #endregion

    #region Vars/Ladder
    protected bool				  m_IsMovingOnLadder;
    protected Vector3			  m_MoveToLadderIn;
    protected Vector3			  m_MoveToLadderOut;
    #endregion
	
    #region Vars/temp
    protected Vector3 oTempPosition = Vector3.zero;
    /// <summary>
    /// Downward part of the launch velocity set when PreFall ends.
    /// </summary>
    protected Vector3 m_FallVelocity = Vector3.down * 50.0f;
    #endregion // Vars
    #endregion // Vars

    #region State Machine

    /// <summary>
    /// Registers four states with load and update or unload callbacks; only Fall gets an unload
    /// callback, and it has no update callback.
    /// </summary>
    protected override void InitStateMachine()
    {
        base.InitStateMachine();
		
        int l_State = (int)FishState.JumpInBubble;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, new Callback(JumpInBubble_Load));
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, new Callback(JumpInBubble_Update));

        l_State = (int)FishState.RideBubble;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, new Callback(RideBubble_Load));
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, new Callback(RideBubble_Update));
		
        l_State = (int)FishState.PreFall;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, new Callback(PreFall_Load));
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, new Callback(PreFall_Update));
		
        l_State = (int)FishState.Fall;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, new Callback(Fall_Load));
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_unload, new Callback(Fall_Unload));
    }
    #endregion // State Machine
    #region Anim

    /// <summary>
    /// Returns false and does nothing when the clip is absent. Without cross-fade, every clip is
    /// stopped before this one plays; speed is set on the clip's state before it starts.
    /// </summary>
    public virtual bool PlayAnim(string i_Anim, bool crossFade = true, bool rewind = true, float crossFadeDuration = 0.2f, float speed = 1f)
    {
        if (m_Animation.GetClip(i_Anim) == null)
        {
            return false;
        }
        if (rewind)
        {
            m_Animation.Rewind(i_Anim);
        }
        m_Animation[i_Anim].speed = speed;
        if (crossFade)
        {
            m_Animation.CrossFade(i_Anim, crossFadeDuration);
        }
        else
        {
            m_Animation.Stop();
            m_Animation.Play(i_Anim);
        }
        return true;
    }

    /// <summary>
    /// Queues the clip after the current ones, or returns false if the clip is absent.
    /// </summary>
    public virtual bool PlayAnimQueued(string i_Anim, bool crossFade = true, float crossFadeDuration = 0.2f)
    {
        if (m_Animation.GetClip(i_Anim) == null)
        {
            return false;
        }
        if (crossFade)
        {
            m_Animation.CrossFadeQueued(i_Anim, crossFadeDuration);
        }
        else
        {
            m_Animation.PlayQueued(i_Anim);
        }
        return true;
    }

    /// <summary>
    /// GetClip is dereferenced directly, so the clip must exist on the Animation component.
    /// </summary>
    public float GetAnimLength(string i_Anim)
    {
        return m_Animation.GetClip(i_Anim).length;
    }
    #endregion // Anim
    #region State

    public FishState GetState()
    {
        return (FishState)m_StateMachine.GetCurrentState();
    }

    /// <summary>
    /// Passes the state to the state machine with false as its second argument and returns false
    /// whatever happens; i_Force is not read here.
    /// </summary>
    public virtual bool SetState(FishState i_State, bool i_Force = false)
    {
        m_StateMachine.SetState((int)i_State, false);
        return false;
    }
    #endregion // State

    #region Follow

    public virtual void FollowLeader(Player i_Leader, int i_Index)
    {
    }
    public virtual void StopFollowingLeader()
    {
    }
    #endregion

    #region Fall

    protected virtual void StartFall()
    {
        SetState(FishState.PreFall);
    }

    /// <summary>
    /// Turns gravity off and leaves the body kinematic when setKinematic is true.
    /// </summary>
    protected virtual void Land(bool setKinematic = true)
    {
        m_Rigidbody.useGravity = false;
        m_Rigidbody.isKinematic = setKinematic;
		
        // Undoes pitch only. For example, eulerAngles.x of 350 gives a rotation of -350 degrees
        // about x, which is the same as +10 and brings the pitch back to 0.
        if (m_Transform.eulerAngles.x != 0)
        {
            // have the fish stand up
            m_Transform.rotation *= Quaternion.Euler(-m_Transform.eulerAngles.x, 0, 0);
        }
    }

    protected virtual void CheckFishCollision(Collision i_Collision)
    {
        GameObject otherGameObject = i_Collision.gameObject;
        int layer = otherGameObject.layer;
        // Only follower and player-collider layers count as fish; other collisions are ignored
        // here.
        if (layer == InputManager.s_FollowerLayer || layer == InputManager.s_PlayerColliderLayer)
        {
            CollideWithFish(otherGameObject);
        }
    }

    private void CollideWithFish(GameObject fish)
    {
        var otherTransform = fish.transform;
        
        m_MyPosition = m_Transform.position;
        m_OtherPosition = otherTransform.position;
        
        // A fish hit in mid-fall blends out of the fall clip and queues idle, without rewinding
        // the fall-out clip.
        if (GetState() == FishState.Fall && m_Animation.IsPlaying(AnimFall))
        {
            PlayAnim(AnimFallOut, true, false, 0.2f);
            PlayAnimQueued(AnimIdle01);
        }
        // compute vector from this fish to other
        oTempPosition = m_OtherPosition;
        // Flattens the other fish to this fish's height, so the push is horizontal only.
        oTempPosition.y = m_MyPosition.y;
        Vector3 delta = m_MyPosition - oTempPosition;
        
        // Stacked fish have no usable direction, so a random one of length 0.005 is used; this
        // also stops the division below from dividing by zero.
        if (delta.sqrMagnitude < m_collisionReorientThreshold * m_collisionReorientThreshold)
        {
            // Our vectors are basically the same lets set this to our forward and vary that
            delta = Vector3.forward * m_collisionReorientThreshold;
            delta = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up) * delta;
        }
        else
        {
            // We set ourselves to move away from the other fish in a consistent rotation
            delta = Quaternion.AngleAxis(UnityEngine.Random.Range(-m_collisionAngleVariation, m_collisionAngleVariation), Vector3.up) * delta;
        }
        
        float deltaL = delta.magnitude;
        // Push strength falls off with distance: at 0.4 apart the unit direction is scaled by 0.6
        // times deltaTime, about 0.01 per fish at 60 fps. At 1 or more apart, the clamp gives 0
        // and no push happens.
        delta = delta / deltaL * Mathf.Clamp(1 - deltaL, 0, 1) * Time.deltaTime;

        // apply vector on both fish
        m_NewPosition.x = m_MyPosition.x + delta.x;
        m_NewPosition.y = m_MyPosition.y + delta.y;
        m_NewPosition.z = m_MyPosition.z + delta.z;
        m_Transform.position = m_NewPosition;
        
        // The other fish moves the same amount the opposite way, so both separate symmetrically.
        m_NewPosition.x = m_OtherPosition.x - delta.x;
        m_NewPosition.y = m_OtherPosition.y - delta.y;
        m_NewPosition.z = m_OtherPosition.z - delta.z;
        otherTransform.position = m_NewPosition;
        
        //reset the rb velocity
        if(!m_Rigidbody.isKinematic)
            m_Rigidbody.velocity = Vector3.zero;
    }
    #endregion

    #region Bubble

    /// <summary>
    /// Bubble and target must be stored before SetState, because the jump and ride states read them
    /// on load.
    /// </summary>
    public virtual void JumpInBubble(Bubble bubble, Vector3 oJumpPos)
    {
        bubble.m_Transform.localScale = m_BubbleScale;
        m_MyBubble = bubble;
        oEndJumpPos = oJumpPos;
        SetState(FishState.JumpInBubble);
    }

    public virtual void PrepareForBubbleTravel(BubbleBlower i_Blower)
    {
    }

    /// <summary>
    /// Leaving the bubble starts the PreFall, then Fall sequence.
    /// </summary>
    public virtual void JumpBubble()
    {
        StartFall();
    }
    #endregion

    #region Floor

    /// <summary>
    /// Acts only in Fall and returns whether a landing happened. On landing it clears busy, makes
    /// the fish kinematic, plays fall-out unless idle is already playing, enters Idle, lifts it 0.5
    /// units and shows the shadow.
    /// </summary>
    protected virtual bool CheckFloorFall()
    {
        bool bRes = false;
        if (GetState() == FishState.Fall)
        {
            m_isBusy = false;
            Land(true);
            if (!m_Animation.IsPlaying(AnimIdle01))
            {
                PlayAnim(AnimFallOut, false, true, 0.2f);
                PlayAnimQueued(AnimIdle01);
            }
            SetState(FishState.Idle);
			
            // Little upward boost.
            oTempPosition.x = m_Transform.position.x;
            oTempPosition.y = m_Transform.position.y + 0.5f;
            oTempPosition.z = m_Transform.position.z;

            m_Transform.position = oTempPosition;
            m_shadow.SetActive(true);
			
            bRes = true;
        }
        return bRes;
    }

    #endregion

    #region JumpInBubble
    protected virtual void JumpInBubble_Load()
    {
        PlayAnim(AnimBubble);
        oStartJumpPos = m_Transform.position;
        bInBubbleTravel = true;
        m_shadow.SetActive(true);
    }

    protected virtual void JumpInBubble_Update()
    {
        // Position follows the clip's progress: at normalizedTime 0.5 the fish sits halfway
        // between start and target.
        m_Transform.position = oStartJumpPos + (oEndJumpPos - oStartJumpPos) * m_Animation[AnimBubble].normalizedTime;
		
        // Leaves the jump when the clip stops or reaches its end, whichever comes first.
        if (!m_Animation.IsPlaying(AnimBubble) || m_Animation[AnimBubble].normalizedTime >= 1)
        {
            SetState(FishState.RideBubble);
        }
    }
    #endregion

    #region RideBubble
    protected virtual void RideBubble_Load()
    {
        m_isBusy = true;
        // The bubble starts moving with this fish when the ride begins, and the fish is marked
        // busy until it lands.
        m_MyBubble.BeginToMove(this);
        PlayAnim(AnimIdle01);
    }

    protected virtual void RideBubble_Update()
    {
        // With no bubble set, the fish stays where it is.
        if (m_MyBubble != null)
        {
            m_Transform.position = m_MyBubble.GetPosition();
        }
    }
    #endregion

    #region Fall
    protected virtual void PreFall_Load()
    {
        PlayAnim(AnimFallIn);
        m_Collider.enabled = true;
    }
    protected virtual void PreFall_Update()
    {
        // The fall waits for the fall-in clip, then turns on physics for the drop.
        if (!m_Animation.IsPlaying(AnimFallIn) || m_Animation[AnimFallIn].normalizedTime >= 1)
        {
            m_Rigidbody.useGravity = true;
            m_Rigidbody.isKinematic = false;
            // Maps the random 2D point onto x and z, giving a horizontal scatter of at most 3
            // units per second on top of the 50 units per second downward velocity.
            var horizontal = (Vector3)UnityEngine.Random.insideUnitCircle;
            horizontal.z = horizontal.y;
            horizontal.y = 0f;
            m_Rigidbody.velocity = horizontal * 3f + m_FallVelocity;
            SetState(FishState.Fall);
        }
    }
    protected virtual void Fall_Load()
    {
        RaycastHit temp;
        // A floor within 2 units below lifts the fish by 2 before it falls, so the drop has room
        // to play out.
        if (Physics.Raycast(m_Transform.position, Vector3.down, out temp, 2f, InputManager.s_CollisionAllFloors))
        {
            m_Transform.position = new Vector3(m_Transform.position.x, m_Transform.position.y + 2, m_Transform.position.z);
        }
        
        bInBubbleTravel = false;
        PlayAnim(AnimFall);
    }

    protected virtual void Fall_Unload()
    {
        // Keeps collision pushes running for 5 seconds' worth of collision callbacks after the
        // fall state ends.
        m_CheckFishCollisionTimer = 5f;
    }
    #endregion // Fall

    #region MoveTo

    protected void MoveTo_Update()
    {
        switch (m_MoveToState)
        {
            case eMoveToState.ReachingPoint:
            {
				Vector3 oMovement = m_Transform.forward * Time.deltaTime * m_MoveToSpeed;
                // Squared distances are compared: at speed 4 and deltaTime 0.02 the step is 0.08,
                // so a fish within 0.08 of the point snaps to it and starts turning.
                if (Vector3.SqrMagnitude(m_Transform.position - m_MoveToPosition) <= oMovement.sqrMagnitude)
				{
                    m_Transform.position = m_MoveToPosition;
                    m_MoveToState = eMoveToState.TurningTo;
                }
                else
                {
                    // Velocity is cleared each step so physics does not move the fish against the
                    // scripted step.
                    m_Rigidbody.velocity = Vector3.zero;
                    m_Transform.LookAt(m_MoveToPosition);
                    m_Transform.position += oMovement;
                }
            } break;
            case eMoveToState.TurningTo:
            {
                if (!m_Rigidbody.isKinematic)
                {
                    m_Rigidbody.velocity = Vector3.zero;
                    // Each frame covers deltaTime times 5 of the remaining turn, for example one
                    // tenth at 0.02. The turn ends within 2.5 degrees, or straight away when the
                    // target rotation is identity.
                    m_Transform.rotation = Quaternion.Lerp(m_Transform.rotation, m_MoveToLookAt, Time.deltaTime * 5.0f);
                    if (m_MoveToLookAt == Quaternion.identity || Quaternion.Angle(m_MoveToLookAt, m_Transform.rotation) < 2.5f)
                    {
                        SetState(m_MoveToEndState, true);
                        BroadcastMoveToEnded();
                    }
                }
                else
                {
                    // A kinematic fish turns the same way, without a velocity to clear.
                    m_Transform.rotation = Quaternion.Lerp(m_Transform.rotation, m_MoveToLookAt, Time.deltaTime * 5.0f);
                    if (m_MoveToLookAt == Quaternion.identity || Quaternion.Angle(m_MoveToLookAt, m_Transform.rotation) < 2.5f)
                    {
                        SetState(m_MoveToEndState, true);
                        BroadcastMoveToEnded();
                    }
                }
            } break;
        }
    }

    protected virtual void MoveTo_Unload()
    {
		// Arriving at a bubble blower faces it and marks the fish as travelling by bubble.
		if(m_InterObj != null && m_InterObj.GetObjectType == BaseInterObj.ObjectType.BubbleBlower)
		{
			m_Transform.LookAt(m_InterObj.m_Transform.position);
			bInBubbleTravel = true;
		}

        m_Collider.enabled = true;
    }

    protected void BroadcastMoveToEnded()
    {
        if (MoveToEnded != null)
        {
            MoveToEnded(this);
        }
    }

    #endregion

    #region Collision

    public virtual void OnCollisionEnter(Collision i_Collision)
    {
        // The floor check in CheckFloorFall acts only in Fall, so landings are detected only then;
        // during the timer alone, just the fish pushing runs.
        if (GetState() == FishState.Fall || m_CheckFishCollisionTimer > 0)
        {
            m_CheckFishCollisionTimer -= Time.deltaTime;
            
            CheckFishCollision(i_Collision);
            
            for (int i = 0, r = i_Collision.contacts.Length; i < r; i++)
            {
                ContactPoint contact = i_Collision.contacts[i];
                // A contact counts as floor when either collider's layer bit is in the floor mask;
                // layer 8, for example, tests bit 256. The first floor contact is enough.
                if (((InputManager.s_CollisionAllFloors & (1 << contact.otherCollider.gameObject.layer)) != 0) || ((InputManager.s_CollisionAllFloors & (1 << contact.thisCollider.gameObject.layer)) != 0))
                {
                    CheckFloorFall();
                    break;
                }
            }
        }
    }

    public virtual void OnCollisionStay(Collision i_Collision)
    {
        if (GetState() == FishState.Fall || m_CheckFishCollisionTimer > 0)
        {
            m_CheckFishCollisionTimer -= Time.deltaTime;
            CheckFishCollision(i_Collision);
        }
    }
    #endregion // Collision

    public bool isBusy
    {
        get { return m_isBusy;  }
    }

    #region Ladder

    /// <summary>
    /// Stores the entry and exit points before the state change, because the ladder update reads
    /// both.
    /// </summary>
    public void ClimbLadder(Vector3 i_In, Vector3 i_Out)
    {
        m_MoveToLadderIn  = i_In;
        m_MoveToLadderOut = i_Out;
        SetState(FishState.MoveToLadder, true);
    }

    protected void MoveToLadder_Load()
    {
        PlayAnim(AnimSwim);
        // Kinematic with collider off, so the scripted ladder path cannot be disturbed by physics
        // or by other fish.
        m_Rigidbody.isKinematic  = true;
        m_IsMovingOnLadder = false;
        m_Collider.enabled = false;
    }

    protected void MoveToLadder_Update()
    {
        // Two legs: reach the entry point first, then the exit point, and only then leave the
        // state.
        if (!m_IsMovingOnLadder)
        {
            if (MoveToLadderPos(m_MoveToLadderIn))
            {
                m_IsMovingOnLadder = true;
            }
        }
        else
        {
            if (MoveToLadderPos(m_MoveToLadderOut))
            {
                if (m_IsLeader)
                {
                    SetState(FishState.Idle);
                }
                else
                {
                    SetState(FishState.Move);
                }
            }
        }
    }

    protected void MoveToLadder_Unload()
    {
        m_Collider.enabled = true;
    }

    /// <summary>
    /// Moves 10 units per second along the facing direction and returns true on arrival. At
    /// deltaTime 0.02 the step is 0.2, so with 0.15 left the fish moves exactly 0.15 and finishes.
    /// </summary>
    protected bool MoveToLadderPos(Vector3 i_Pos)
    {
        float distCheck = Vector3.Distance(m_Transform.position, i_Pos);
        float moveAmoung = Time.deltaTime * 10.0f;
        m_Transform.LookAt(i_Pos);
        if (moveAmoung < distCheck)
        {
           m_Transform.position += m_Transform.forward * moveAmoung;
        }
        else
        {
            m_Transform.position += m_Transform.forward * distCheck;
            return true;
        }
        return false;
    }

    #endregion

    #region Events

    /// <summary>
    /// Raised once when a MoveTo finishes turning, after the end state has been set.
    /// </summary>
    public event FishEvent MoveToEnded;

    #endregion
}
