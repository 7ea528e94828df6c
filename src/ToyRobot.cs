/*
 * Drives a patrolling robot enemy through a state machine whose load and update callbacks are
 * registered per STATES value; SetState keeps m_CurrentState in step with that machine, and Update
 * ticks it every frame. The robot walks toward the current entry of m_PathPoints (Move), stops and
 * turns toward the next one (Pause), and repeats. A follower entering its trigger can be captured:
 * GrabFollower spawns a ToyVacuum on the arm and enters VacuumAttack, and the Attack coroutine
 * later switches to Attack, which returns to Move once the Vacuum clip has played. Dance suspends
 * this and restores the earlier state; Explode and Crush lead to Death, which SetState never
 * leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToyRobot : BaseInterObj
{
	/// <summary>
	/// Added to the pad height from PadStartPosition when Start places the robot on the grid.
	/// </summary>
	static float m_Offset = 0.05f;
	
    public enum STATES
    {
        Idle = 0,
        Move,
        Pause,
        Attack,
        Death,
        Dance,
		VacuumAttack
    }

    #region Properties
	
	/// <summary>
	/// Reads the state machine rather than m_CurrentState; SetState writes both together.
	/// </summary>
	public bool IsDancing
	{
		get{ return m_StateMachine.GetCurrentState() == (int)STATES.Dance; }
	}
	
	private Vector3 mVacuumRotation = Vector3.zero;
	private float mRotation = 8;
	/// <summary>
	/// Captures allowed before VaccumLimit resets m_VacuumCurrentNum; GrabFollower refuses any
	/// beyond this count.
	/// </summary>
	public int m_VacuumMaxSimultaneous = 1;
	/// <summary>
	/// Seconds after the most recent capture until m_VacuumCurrentNum drops back to zero.
	/// </summary>
	public float m_VacuumCooldown = 1;
	
    #endregion


    #region Variables

    private CapsuleCollider m_Collider;							// Collider of the robot

    private STATES m_CurrentState;								// Current state of the robot

    /// <summary>
    /// Cleared when a Pause begins and set again on the first Move update, so ForceTurn cannot
    /// reverse the robot a second time until it has resumed walking.
    /// </summary>
    private bool m_BrainAvailable = true;
    public float m_PauseTime;									// Pause time of the robot before starting walking

	public bool            m_PathLoop;							// Loop option for the path

	[HideInInspector] public int m_MissingCapturedCount; 		//! Count the number of fish that are captured by the robot

    public PathPoint[]      m_PathPoints;						//! Use these points to make the robot walk
    public PathPoint[]      m_TempPathPoints;					//! Array of paths

    public bool             ShowPatrolPath;						//! Boolean to show the path of the robot


    public Animation        m_AnimationBody;					// Robot body

    public GameObject       m_CapturedFish;						// Null_Capture
    /// <summary>
    /// Index of the path point being walked to; -1 until InitPath's first FindNextPoint call, and
    /// it stays -1 for an empty path.
    /// </summary>
    private int m_CurrentPointIndex;

	/// <summary>
	/// Holds +1 or -1 once InitPath has run; FindNextPoint and InversePatrolWay flip its sign.
	/// </summary>
	private int m_Direction;									// Direction of the robot ( walking and jumping )
    private float m_CurrentTime;								// Time of the state
    private Vector3 m_DirToLook;								// Direction of the robot ( pause time )
    private Quaternion InitialRotation;							// Rotation of the robot while pause state

    public Transform        m_VacuumArm;						// Arm of the robot
	public GameObject m_ToyVacuum;
	/// <summary>
	/// Lifetime of the last spawned ToyVacuum, copied by createVacuum and handed to the captured
	/// follower.
	/// </summary>
	private float m_VacuumTime;

    /// <summary>
    /// Followers captured by this robot; GrabFollower appends to it, and death or ReleaseFishes
    /// releases every entry.
    /// </summary>
    private List<Follower>  mFollowerList;

    private int m_VacuumCurrentNum;								// Count the number of vaccuum in game atm

    private AnimationState   mVacuumState;					// Toy Robot state in his body
	
    private AnimationState    mWalkState;						// Toy Robot state in his body

	public Animation mFishtankAnim;								// To active the FX when a fish is captured
	
    public GameObject          mRefAliveRobot;					// If the robot is alive
    public GameObject          mRefDeathRobot;					// If the robot is dead
    public GameObject          mRefVFXDeath;					// If the robot is dead
    public GameObject          m_RefCrushedRobot;				// If the robot is dead

    public Animation        mRefVacuumFX;					// Check the vacuum state
    public Animation        mRefRedEyesFX;					// Check the eeyes state

    private STATES m_ExitDanceWantedState;					// Exit dance if player do something
    /// <summary>
    /// OnStateDeathLoad reads this to choose the crushed model over the explosion effects.
    /// </summary>
    private bool m_Crushed;									// If the robot is crushed
    private bool m_AvoidWallStuck;							// If the robot is Stuck

    /// <summary>
    /// Set by ReleaseFishes; once true, the Play helpers and the volume changes below do nothing.
    /// </summary>
    private bool m_ShutUp;

    private float mDeathTimer;								// To delete the robot after he's dead (timer)

    private float m_Delay;

    private Vector3 m_CurrentPosition;						// Current position in world of the robot

    public Collider m_CollisionDetector;					// Robot Collider

    private float m_TrDelay = 0.6f;
    private float m_WallStuckTimer = 5f;
    private Vector3 m_LastPosition = Vector3.zero;

    #endregion

    #region Mono_Behaviour

    protected FabricManagerExt m_AudioManager;				// Robot's audio
    /// <summary>
    /// True between StopTrSFX and ResumeTrSfx, while the move and turn sounds sit at zero volume.
    /// </summary>
    private bool m_TrSfxMuted;

    /// <summary>
    /// Tears down the state machine after the base class has run, then stops the looping move and
    /// turn sounds so they do not outlive the robot.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_StateMachine.Destroy();
        m_StateMachine = null;
        m_PathPoints = null;
        StopTrTurnSFX();
        StopTrMoveLoop();
        ResumeTrSfx();
    }

	//! Called at first

    protected override void Awake()
    {
        m_Type = ObjectType.ToyRobot;
        m_GameObject = gameObject;
        m_Collider = (CapsuleCollider)collider;

        base.Awake();

        mFollowerList = new List<Follower>();

        mVacuumState = m_AnimationBody["Vacuum"];

        // Vacuum plays on layer 10 in additive mode, held at its last frame with full weight, so
        // it overlays the walk instead of replacing it.
        if (mVacuumState != null)
        {
            mVacuumState.layer = 10;
            mVacuumState.blendMode = AnimationBlendMode.Additive;
            mVacuumState.wrapMode = WrapMode.ClampForever;
            mVacuumState.enabled = true;
            mVacuumState.weight = 1;
        }

        // Only the alive model shows at start; OnStateDeathLoad swaps in the death, explosion or
        // crushed variant.
        mRefAliveRobot.SetActive(true);
        mRefDeathRobot.SetActive(false);
        mRefVFXDeath.SetActive(false);
        m_RefCrushedRobot.SetActive(false);

        mRefVacuumFX.Play("FX_Vacuum_OFF");
        m_Crushed = false;

        // Runs in Awake so that m_CurrentPointIndex already names the first path point when
        // GameStart enters Pause.
        InitPath();
		
		m_ShutUp = false;
    }

    //! Called the second

    protected override void Start()
    {
        base.Start();

        // Place correctly toy robot on the grid
        Vector3 position = new Vector3(m_Transform.position.x, PadStartPosition() + m_Offset, m_Transform.position.z);
        m_Transform.position = position;

        m_TrSfxMuted = false;
        m_AudioManager = FabricManagerExt.Instance;

        m_CurrentPosition = m_Transform.position;

        // m_CurrentState starts as Idle, the enum's zero value, so this unforced call returns
        // false without touching the machine; GameStart right after moves to Pause.
        SetState(STATES.Idle);

        GameStart();

        m_CapturedFish.SetActive(false);

        mRefRedEyesFX.Play("FX_RobotGlow_ON");
    }

    public override void GameStart()
    {
        base.GameStart();

        // Entering Pause first makes the robot turn toward its first path point before it walks.
        SetState(STATES.Pause);
        OptionsManager.Instance.ResetVolume();
    }

	//! Called every frame

    protected override void Update()
    {
        base.Update();

        m_StateMachine.OnUpdate();
    }

    #endregion

    #region StateMachine

    /// <summary>
    /// Every STATES value gets a load callback. Dance has no update callback and the Idle and
    /// VacuumAttack updates are empty, so those states hold until an outside call or a coroutine
    /// changes state.
    /// </summary>
    protected override void InitStateMachine()
    {
        base.InitStateMachine();

        m_StateMachine.AddState((int)STATES.Idle);
        m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_state_load, OnStateIdleLoad);
        m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_update, OnStateIdleUpdate);

		m_StateMachine.AddState((int)STATES.VacuumAttack);
        m_StateMachine.AddCallback((int)STATES.VacuumAttack, StateMachine.callback_state_load, OnStateVacuumAttackLoad);
        m_StateMachine.AddCallback((int)STATES.VacuumAttack, StateMachine.callback_update, OnStateVacuumAttackUpdate);

        m_StateMachine.AddState((int)STATES.Attack);
        m_StateMachine.AddCallback((int)STATES.Attack, StateMachine.callback_state_load, OnStateAttackLoad);
        m_StateMachine.AddCallback((int)STATES.Attack, StateMachine.callback_update, OnStateAttackUpdate);

        m_StateMachine.AddState((int)STATES.Move);
        m_StateMachine.AddCallback((int)STATES.Move, StateMachine.callback_state_load, OnStateMoveLoad);
        m_StateMachine.AddCallback((int)STATES.Move, StateMachine.callback_update, OnStateMoveUpdate);

        m_StateMachine.AddState((int)STATES.Pause);
        m_StateMachine.AddCallback((int)STATES.Pause, StateMachine.callback_state_load, OnStatePauseLoad);
        m_StateMachine.AddCallback((int)STATES.Pause, StateMachine.callback_update, OnStatePauseUpdate);

        m_StateMachine.AddState((int)STATES.Death);
        m_StateMachine.AddCallback((int)STATES.Death, StateMachine.callback_state_load, OnStateDeathLoad);
        m_StateMachine.AddCallback((int)STATES.Death, StateMachine.callback_update, OnStateDeathUpdate);

        m_StateMachine.AddState((int)STATES.Dance);
        m_StateMachine.AddCallback((int)STATES.Dance, StateMachine.callback_state_load, OnStateDanceLoad);

        
    }

    #region Callback state load

    /// <summary>
    /// Returns false and changes nothing once the robot is dead, or when i_State is already current
    /// and i_Force is false. Example: a second SetState(Move) while walking is ignored, so
    /// OnStateMoveLoad does not restart the Walk crossfade and the move sound.
    /// </summary>
    public bool SetState(STATES i_State, bool i_Force = false)
    {
        if (m_CurrentState == STATES.Death)
        {
            return false;
        }

        if (m_CurrentState == i_State && !i_Force
            )
        {
            return false;
        }

        // change state
        m_CurrentState = i_State;
        m_StateMachine.SetState((int)m_CurrentState, false);

        return true;
    }

    // path
    private void InitPath()
    {
        m_Direction = 1;			// move prochain
        m_CurrentPointIndex = -1;	// pathPoint1

        // With index -1 and direction +1, this selects point 0 whenever the path has any points.
        FindNextPoint();

        // The robot then stays put, because the Move and Pause updates index the path only when it
        // has more than one point.
        if (m_PathPoints == null || m_PathPoints.Length < 1)
        {
            SetState(STATES.Idle);
            Debug.LogError("(" + name + ") No valid path set for me, time for idle!", this);
            return;
        }  
    }

    // path
    private void FindNextPoint()
    {
        // Steps the index by m_Direction; past either end it wraps when m_PathLoop is set, and
        // otherwise it reverses direction and steps again. Example with 3 points, index 2,
        // direction +1: looping gives 0; not looping flips to -1 and the recursive call gives 1.
        if (m_PathPoints != null && m_PathPoints.Length > 0)
        {
            int next = m_CurrentPointIndex + m_Direction;
            if(next >= 0 && next < m_PathPoints.Length)
            {
                m_CurrentPointIndex = next;
            }
            else if(m_PathLoop) 
            {
                if (m_Direction > 0)
                {
                    m_CurrentPointIndex = 0;
                }
                else
                {
                    m_CurrentPointIndex = m_PathPoints.Length - 1;
                }
            }
            else
            {
                m_Direction = m_Direction * -1;
                FindNextPoint();
            }
        }
    }

    // Dance Load
    private void OnStateDanceLoad()
    {

        if (mRefVacuumFX.IsPlaying("FX_Vacuum_ON"))
            mRefVacuumFX.Play("FX_Vacuum_OFF");
		
        m_AnimationBody.CrossFade("RobotDance_WithSound", 0.15f);

        // Dance(false) puts the glow back to FX_RobotGlow_ON.
        mRefRedEyesFX.Play("FX_RobotGlow_DANCE");
    }

    //Death Load
    private void OnStateDeathLoad()
    {
        // Disabling both colliders stops further contacts with the dead robot.
        m_CollisionDetector.enabled = false;

        collider.enabled = false;

        mDeathTimer = 0;

        if (!m_Crushed)
        {
            mRefVFXDeath.SetActive(true);
            mRefDeathRobot.SetActive(true);
            mRefVacuumFX.Play("FX_Vacuum_OFF");
            mRefRedEyesFX.Play("FX_RobotGlow_OFF");
        }
        else
        {
            m_RefCrushedRobot.SetActive(true);
        }

        mRefAliveRobot.SetActive(false);

		
        // mFollowerList is only appended to, so this releases every follower the robot has
        // captured at its position and undoes the LostGoldfishs increment that GrabFollower made
        // for each.
        for (int loop = 0; loop < mFollowerList.Count; loop++)
        {
            mFollowerList[loop].releaseFromRobot(m_Transform.position);

            GoldfishManager.Instance.LostGoldfishs--;
        }
		
        // Still silent if ReleaseFishes set m_ShutUp earlier.
        PlayTrDestroyed();
    }

    // Death update
    private void OnStateDeathUpdate()
    {
        mDeathTimer += Time.deltaTime;

        // For the first 5 seconds the wreck stays in place; after that it becomes a non-kinematic
        // body under gravity and is destroyed once it has fallen below y = -10.
        if (mDeathTimer > 5)
        {
            m_Rigidbody.isKinematic = false;
            m_Rigidbody.useGravity = true;

            if (transform.position.y < -10)
            {
                DestroyImmediate(gameObject);
            }
        }
    }

    // Idle Load
    private void OnStateIdleLoad()
    {
        m_AnimationBody.Play("Idle");
    }

    // Idle update
    private void OnStateIdleUpdate()
    {

    }
	
	
	// VacuumAttack Load
	private void OnStateVacuumAttackLoad()
	{
	
        // Only the body animation changes here; the capture itself was set up in GrabFollower, and
        // the Attack coroutine makes the switch to Attack.
        m_AnimationBody.CrossFade("WalkVacuumAdd", 0.15f);

	}
	
	// VacuumAttack Update
	private void OnStateVacuumAttackUpdate()
	{
		
	}


    // Attack Load
    private void OnStateAttackLoad()
    {
		mFishtankAnim.Play("FX_FishCaptured_ON");
		
		// Zeroing time, speed and weight parks the additive Vacuum layer at its first frame with
		// no influence during the attack.
		mVacuumState.normalizedTime = 0;
		mVacuumState.speed = 0;
		mVacuumState.weight = 0;
		
		// Reset on each entry; OnStateAttackUpdate counts it up against the Vacuum clip length.
		mAnimTime = 0;
    }

    #region Callback attack update
	
	/// <summary>
	/// Seconds spent in the current Attack state.
	/// </summary>
	private float mAnimTime;
	
    // Attack update
    private void OnStateAttackUpdate()
    {
		mAnimTime += Time.deltaTime;
		
		// Example: with a 1.5 s Vacuum clip, the robot stays in Attack for just over 1.5 s, then
		// shows the captured fish, turns the vacuum effect and sound off and walks on.
		if (mAnimTime > m_AnimationBody["Vacuum"].length)
		{
			// The captured-fish display is switched on, and its Idle_02 clip started, only the
			// first time; later captures find it already active.
			if ( !m_CapturedFish.activeSelf )
			{
				m_CapturedFish.SetActive( true );
				Animation anim = m_CapturedFish.GetComponentInChildren<Animation>();
				anim.Play("Idle_02");
			}
            mRefVacuumFX.Play("FX_Vacuum_OFF");
            StopTrVacuum();
            PlayTrMoveLoop();
			SetState(STATES.Move);
		}
    }

    #endregion

    // Move Load
    private void OnStateMoveLoad()
    {
        if (mRefVacuumFX.IsPlaying("FX_Vacuum_ON"))
            mRefVacuumFX.Play("FX_Vacuum_OFF");

        m_AnimationBody.CrossFade("Walk", 0.5f);
        PlayTrMoveLoop();
    }

    #region Callback move update
	
    // Move update
    private void OnStateMoveUpdate()
    {
        m_CurrentPosition = m_Transform.position;

        if (m_BrainAvailable == false)
        {
            m_BrainAvailable = true;
        }

        // Walking needs at least two points and a non-null target; with fewer, the robot stays in
        // Move without moving.
        if (m_PathPoints != null && m_PathPoints.Length > 1 && m_PathPoints[m_CurrentPointIndex] != null)
        {
            MoveForward();
        }
    }

    #endregion
	
    /// <summary>
    /// Stores the starting rotation for the slerp in OnStatePauseUpdate and resets the timer; the
    /// additive Vacuum layer stays disabled until the pause ends.
    /// </summary>
    private void OnStatePauseLoad()
    {
        if (mRefVacuumFX.IsPlaying("FX_Vacuum_ON"))
            mRefVacuumFX.Play("FX_Vacuum_OFF");

        m_AnimationBody.CrossFade("Turn", 0.25f);

        m_BrainAvailable = false;

        mVacuumState.enabled = false;

        InitialRotation = m_Transform.rotation;
        StopTrMoveLoop();

        if (!IsDancing)
        {
            PlayTrTurn();
        }

        m_CurrentTime = 0;
    }

    private void OnStatePauseUpdate()
    {
        m_CurrentTime += Time.deltaTime;
        // Continue toyRobot path
        if (m_CurrentTime >= m_PauseTime)
        {
            // With m_PauseTime 0 this branch is taken on the first update, so the division below
            // never runs with a zero pause time.
            SetState(STATES.Move);
            mVacuumState.enabled = true;
        }
        else if (m_PathPoints != null && m_PathPoints.Length > 1 && m_PathPoints[m_CurrentPointIndex] != null)
        {
            // Look to the next point
            m_DirToLook = (m_PathPoints[m_CurrentPointIndex].m_Transform.position - m_Transform.position);
            // Flattened onto the XZ plane so that the robot only turns about the vertical axis.
            m_DirToLook.y = 0;

            // The vector is zero when the robot stands exactly on the point, and LookRotation
            // needs a non-zero direction.
            if (m_DirToLook.sqrMagnitude != 0)
            {
                m_DirToLook.Normalize();
                Quaternion rot = Quaternion.LookRotation(m_DirToLook);
                // The fraction runs from 0 to just under 1 across the pause. Example: m_PauseTime
                // 2 s with 0.5 s elapsed gives 0.25, a quarter of the way from InitialRotation to
                // facing the point; the Move branch takes over before a fraction of 1 is reached.
                m_Transform.rotation = Quaternion.Slerp(InitialRotation, rot, m_CurrentTime / m_PauseTime);
            }
        }
    }

    #endregion

    #endregion

    #region Callback move

	/// <summary>
	/// Entering stores the current state in m_ExitDanceWantedState, stops the move loop and turn
	/// sounds and disables the collision detector; leaving re-enables the detector, returns to the
	/// stored state and restores the glow and any muted volumes. A call that matches the current
	/// dancing status does nothing.
	/// </summary>
	public void Dance(bool i_Enable)
	{
		bool wasDancing = m_CurrentState == STATES.Dance;
		
		if ( i_Enable && !wasDancing )
		{
			m_ExitDanceWantedState = m_CurrentState;
            m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, gameObject);
			SetState( STATES.Dance );
            StopTrTurnSFX();
            m_CollisionDetector.enabled = false;
		}
		else if ( !i_Enable && wasDancing)
		{
            m_CollisionDetector.enabled = true;
            // Returns to whatever state was active when the dance began, running that state's load
            // callback again.
            SetState(m_ExitDanceWantedState);

            mRefRedEyesFX.Play("FX_RobotGlow_ON");

            ResumeTrSfx();


		}
		
	}
	
	
    // Pause
    public override void Pause()
    {
        base.Pause();
    }

    // Resume
    public override void Resume()
    {
        base.Resume();

    }
    #endregion
	
    #region OnTrigger

	//! Called when the collider (trigger is pass)
    public void OnTriggerEnter(Collider i_Object)
    {
        if (m_StateMachine.GetCurrentState() == (int)STATES.Dance)
        {
            return;
        }

        // If the gameObject detect is a fish
        int gameObjectLayer = i_Object.gameObject.layer;
        if (gameObjectLayer == LayerMask.NameToLayer("Follower"))
        {
            // Check if the golfish can be capture by the robot
            GrabFollower(i_Object.gameObject);
        }
    }

    #endregion
	
	//! Call when the Patrol robot detect the other
	
	public void ForceTurn()
	{
		// Reverses only while m_BrainAvailable holds, so at least one Move update must have run
		// since the last Pause began; never while already pausing or dead. The Pause that follows
		// turns the robot toward the point that InversePatrolWay has just chosen.
		if (m_BrainAvailable 
			&& m_StateMachine.GetCurrentState() != (int)STATES.Pause 
			&& m_StateMachine.GetCurrentState() != (int)STATES.Death) //Check if the robot is available and not in other state that can be interrupt
				{
					InversePatrolWay();
					SetState(STATES.Pause);
				}
	}

    #region State Events

    //! Active when the Player kick the ROBOT
    public void Explode()
    {
        // Explode and Crush differ only in m_Crushed, which OnStateDeathLoad reads to pick the
        // visuals.
        m_Crushed = false;
        SetState(STATES.Death);
    }

    //! Crush
    public void Crush()
    {
        m_Crushed = true;
        SetState(STATES.Death);
    }

    //! Release fishs
    public void ReleaseFishes()
    {
        // Unlike OnStateDeathLoad, this leaves LostGoldfishs unchanged and keeps the entries in
        // mFollowerList.
        for (int loop = 0; loop < mFollowerList.Count; loop++)
        {
            mFollowerList[loop].releaseFromRobot(m_Transform.position);
        }

        // All kind of SFX
        m_ShutUp = true;
        m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_vaccume, m_GameObject);
        m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, m_GameObject);
        m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_turn, m_GameObject);
    }

    #endregion

    #region Behaviors

    // Used in OnStateMoveUpdate
    private void MoveForward()
    {
        // Only the XZ offset to the target counts, so a height difference never stops the robot
        // from arriving.
        Vector3 targetDiff = new Vector3(m_PathPoints[m_CurrentPointIndex].m_Transform.position.x - m_Transform.position.x, 0, m_PathPoints[m_CurrentPointIndex].m_Transform.position.z - m_Transform.position.z);
        Vector3 wantToMove = targetDiff.normalized * m_Speed * Time.deltaTime;
        float targetDistSqr = targetDiff.sqrMagnitude;

        // Within sqrt(0.05), about 0.22 units, the distance counts as zero and the robot snaps
        // onto the point. Example: speed 2 and a 0.02 s frame give a step of 0.04 (squared
        // 0.0016); at 0.1 units away the squared distance of 0.01 is zeroed, so the else branch
        // snaps, picks the next point and enters Pause.
        if (targetDistSqr < (0.05f))
        {
            targetDistSqr = 0;
        }

        if (targetDistSqr > wantToMove.sqrMagnitude)
        {
            // Move to next position
            m_Transform.Translate(wantToMove, Space.World);
        }
        else
        {
            // Translating by the whole remaining offset lands exactly on the point before the next
            // one is chosen.
            m_Transform.Translate(targetDiff, Space.World);
            FindNextPoint();
            SetState(STATES.Pause);
        }
    }

    // Used when the Robot detect a follower
    private void GrabFollower(GameObject i_Follower)
    {
        // No new capture while pausing or while a capture is still running (VacuumAttack, then
        // Attack).
        if (m_CurrentState == STATES.Pause || m_CurrentState == STATES.VacuumAttack || m_CurrentState == STATES.Attack)
        {
            return;
        }

        Follower follower = i_Follower.GetComponent<Follower>();

        // && binds tighter than ||, so the player clause applies only as a whole, when the player
        // is interacting with a ToyBlock; the follower is also skipped when it is Interacting or
        // Normal.
        if (follower.GetState() == FishState.Interacting ||
            follower.GetState() == FishState.Normal ||
           RefManager.Instance.m_Player.GetState() == FishState.Interacting &&
           RefManager.Instance.m_Player.InteractWithObj != null &&
           RefManager.Instance.m_Player.InteractWithObj.GetObjectType == ObjectType.ToyBlock)
        {
            return;
        }

        // When InputManager reports a floor other than m_FloorOnStart, followers without an m_Crew
        // are left alone.
        if ( InputManager.Instance.GetFloor() != m_FloorOnStart &&
            follower.m_Crew == null )
            return;

        RaycastHit hit;
        // A wall hit closer than the follower blocks the capture. Example: with the follower 4
        // units away and a wall hit 3 units away, 9 < 16, so nothing happens; a follower beyond 32
        // units gets no wall check at all.
        if (Physics.Raycast(m_Transform.position, follower.m_Transform.position - m_Transform.position, out hit, 32f, InputManager.s_CollisionWall | InputManager.s_CollisionWall2)
            && Vector3.SqrMagnitude(m_Transform.position - hit.point) < Vector3.SqrMagnitude(m_Transform.position - follower.m_Transform.position))
        {
            return;
        }

        // With the default maximum of 1, a second capture must wait until m_VacuumCooldown seconds
        // have passed since the previous one.
        if (follower.IsVacuumed == false && m_VacuumCurrentNum < m_VacuumMaxSimultaneous)
        {
            m_VacuumCurrentNum++;
            m_MissingCapturedCount++;

            // Add off the list
            mFollowerList.Add(follower);

            // sfx
            PlayTrVaccumeIn();
			
			// Restarting both coroutines by name times them from this capture: Attack fires one
			// second later and VaccumLimit after m_VacuumCooldown.
			StopCoroutine("Attack");
			StartCoroutine("Attack");
			
			StopCoroutine("VaccumLimit");
			StartCoroutine("VaccumLimit");
			
            mRefVacuumFX.Play("FX_Vacuum_ON");
            SetState(STATES.VacuumAttack);

            i_Follower.transform.LookAt(m_Transform);

            follower.SetState(FishState.Captured);
			
			// Must run before GetCaptured, because it sets m_VacuumTime from the new ToyVacuum.
			Transform tr = createVacuum();
			
            PlayTrCapture();
            follower.GetCaptured(tr, m_VacuumTime);
			
			// Matched by the per-follower decrement in OnStateDeathLoad.
			GoldfishManager.Instance.LostGoldfishs++;
        }
    }
	
	/// <summary>
	/// Spawns the vacuum at the arm's pose and parents it to the arm so it follows it; InitVacuum
	/// then sets its local position, and the vacuum destroys itself once VacuumTime has passed.
	/// </summary>
	private Transform createVacuum()
	{
	    GameObject go = Instantiate(m_ToyVacuum) as GameObject;
		
		Transform tr = go.transform;
		
		tr.position = m_VacuumArm.position;
        tr.rotation = m_VacuumArm.rotation;
		
		tr.parent = m_VacuumArm;
		
		go.GetComponent<ToyVacuum>().InitVacuum(tr, go);
		
		m_VacuumTime = go.GetComponent<ToyVacuum>().VacuumTime;
		
		return tr;
	}
	
	//! When the robot is interupt by the player
	public void Bump(GameObject i_Player)
	{
		Player player = RefManager.Instance.m_Player;
            
        Vector3 playerpos = player.m_Transform.position;
        Vector3 relativePos = m_Transform.position - playerpos;

        // The casts require a SphereCollider on the player's rigidbody and a CapsuleCollider on
        // the robot's.
        float radiusSum = ((SphereCollider)(player.m_Rigidbody).collider).radius + ((CapsuleCollider)(m_Rigidbody).collider).radius;
        // Gap left between the two collider edges minus a 0.05 margin, or their overlap plus it; the
        // player is pushed back along the robot-to-player line by that much.
        float pushDistance = Mathf.Abs(Vector3.Distance(playerpos, m_Transform.position) - radiusSum - 0.05f); //0.05f = offset

        // Example: radii 0.5 and 0.3 with centres 1.0 apart give |1.0 - 0.8 - 0.05| = 0.15;
        // centres 0.7 apart give |0.7 - 0.85| = 0.15 as well.
        player.BumpIntoRobot(-(relativePos.normalized * pushDistance));
    }
	
    #endregion
	
    /// <summary>
    /// Flips the direction and steps the index once the new way, so the robot heads back to the
    /// point it last left; results outside the path wrap even when m_PathLoop is off. Example with
    /// 4 points: index 2 going forward becomes index 1 going back, and index 0 going forward
    /// becomes index 3 going back.
    /// </summary>
    public void InversePatrolWay()
    {
        m_Direction *= -1;
        m_CurrentPointIndex += m_Direction;

        if ( m_CurrentPointIndex < 0 )
        {
            m_CurrentPointIndex = m_PathPoints.Length - 1;
        }
        if ( m_CurrentPointIndex > m_PathPoints.Length - 1 )
        {
            m_CurrentPointIndex = 0;
        }
    }
	
    #region Coroutine
	
	//! Check the max num of capture
	IEnumerator VaccumLimit()
	{
		yield return new WaitForSeconds(m_VacuumCooldown);		
		m_VacuumCurrentNum = 0;
	}
	
	//! To Active the fx of FishTank when you release one
	IEnumerator Attack()
	{
		// Leaves the VacuumAttack animation one second before the Attack state begins.
		yield return new WaitForSeconds(1);
		// A dance begun meanwhile is left to end first; it returns to the vacuum attack.
		while (IsDancing) yield return 0;
		SetState(STATES.Attack);
	}
	
    #endregion

    //! To show the path
    void OnDrawGizmos()
    {
        if (ShowPatrolPath == true)
        {
            for (int loop = 0; loop < m_PathPoints.Length; loop++)
            {
                if (loop == m_PathPoints.Length - 1)
                {
                    return;
                }
            }
        }
    }

    #region FABRIC

    protected void PlayTrMoveLoop()
    {
        m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_turn, m_GameObject);

        if (m_AudioManager != null && !m_ShutUp)
        {
            m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.tr_gf_move_start, m_GameObject, 0.0f);
            m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, m_GameObject, 0.0f);
        }
	}

    protected void PlayTrTurn()
    {
        if (m_AudioManager != null && !m_ShutUp)
        {
            m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.tr_gf_turn, m_GameObject, 0.0f);
        }
    }

    protected void StopTrTurnSFX()
    {
        if (m_AudioManager != null && !m_TrSfxMuted)
            m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_turn, m_GameObject);
    }

    protected void StopTrMoveLoop()
    {
        if (m_AudioManager != null)
            m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, m_GameObject);
    }

    protected void PlayTrVaccumeIn()
    {
        if (!m_ShutUp)
        {
            m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, m_GameObject);
            m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.tr_gf_vaccume_in, m_GameObject, 0.0f);
            m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.tr_gf_vaccume, m_GameObject, 0.0f);
        }
    }

    protected void PlayTrCapture()
    {
        if (!m_ShutUp)
        {
            m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.tr_gf_capture, m_GameObject, m_TrDelay);
        }
    }

    protected void PlayTrDestroyed()
    {
        if (!m_ShutUp)
        {
            m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, m_GameObject);
            m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.tr_gf_destroyed, m_GameObject, 0.0f);
        }
    }

    protected void StopTrVacuum()
    {
        m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.tr_gf_vaccume, m_GameObject);
    }

    /// <summary>
    /// Sets the move and turn event volumes to zero instead of stopping them; m_TrSfxMuted records
    /// this so that ResumeTrSfx restores volume 1 only after such a mute.
    /// </summary>
    protected void StopTrSFX()
    {
        if (m_AudioManager != null && !m_TrSfxMuted && !m_ShutUp)
        {
            m_TrSfxMuted = true;
            m_AudioManager.ChangeVolume_3D(FabricManagerExt.SoundEvent.tr_gf_move_start, 0, m_GameObject);
            m_AudioManager.ChangeVolume_3D(FabricManagerExt.SoundEvent.tr_gf_turn, 0, m_GameObject);
            m_AudioManager.ChangeVolume_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, 0, m_GameObject);
        }
    }

    protected void ResumeTrSfx()
    {
        if (m_AudioManager != null && m_TrSfxMuted && !m_ShutUp)
        {
            m_TrSfxMuted = false;
            m_AudioManager.ChangeVolume_3D(FabricManagerExt.SoundEvent.tr_gf_move_start, 1, m_GameObject);
            m_AudioManager.ChangeVolume_3D(FabricManagerExt.SoundEvent.tr_gf_turn, 1, m_GameObject);
            m_AudioManager.ChangeVolume_3D(FabricManagerExt.SoundEvent.tr_gf_move_loop, 1, m_GameObject);
        }
    }


    #endregion
}
