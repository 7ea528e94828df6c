/*
 * Drives a patrolling enemy that walks between path points, stops to turn toward each next point,
 * and snatches followers that enter its trigger. Awake builds the path index, and Start places the
 * monkey on its pad and enters Pause. From then the state machine alternates between Pause (turn
 * in place) and Move (walk to the point). Attack is inserted when GrabFollower accepts a follower;
 * a ToyMonkeyGrab instance is then spawned under the bag to animate the capture. Dance suspends
 * grabbing and later restores the state it interrupted, while Death releases every held follower
 * and eventually drops the body.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToyMonkey : BaseInterObj
{
	public enum STATES
	{
		Idle,
		Move,
		Pause,
		Attack,
		Death,
		Dance,
		VacuumAttack
	}
	
	public float m_PauseTime;
	public bool m_PathLoop;
	[HideInInspector]
	public int m_MissingCapturedCount;
	public PathPoint[] m_PathPoints;
	public PathPoint[] m_TempPathPoints;
	public bool ShowPatrolPath;

	public Animation m_AnimationBody;
	public Animation m_StunAnim;
	public Animation m_DanceAnim;

	public GameObject m_CapturedFish;

	/// <summary>
	/// Set by ReleaseFishes; once true, the audio helpers that test it do nothing afterwards.
	/// </summary>
	private bool m_ShutUp;
	/// <summary>
	/// Index into m_PathPoints of the point being turned toward or walked to; it starts at -1 so
	/// the first FindNextPoint lands on 0.
	/// </summary>
	private int m_CurrentPointIndex;
	/// <summary>
	/// +1 walks the array forward and -1 backward; it is flipped at an end when m_PathLoop is off,
	/// and by InversePatrolWay.
	/// </summary>
	private int m_Direction;
	/// <summary>
	/// False from Pause load until the first Move update, which keeps ForceTurn from firing again
	/// during a turn.
	/// </summary>
	private bool m_BrainAvailable = true;
	/// <summary>
	/// Grabs since the cooldown coroutine last reset it; compared with m_VacuumMaxSimultaneous.
	/// </summary>
	private int m_VacuumCurrentNum;
	/// <summary>
	/// State that Dance was entered from, restored when dancing stops.
	/// </summary>
	private int m_ExitDanceWantedState;
	private bool bAnimDeath = true;

	private float mDeathTimer;
	private float m_CurrentTime;
	/// <summary>
	/// Capture duration handed to Follower.GetCaptured; createVacuum sets it.
	/// </summary>
	private float m_VacuumTime;
	private Vector3 m_DirToLook;
	private Quaternion InitialRotation;
	private List<Follower> mFollowerList;
	private AnimationState mWalkState;
	private float mRotation = 8;
	private Vector3 mVacuumRotation = Vector3.zero;
	public Transform  m_MonkeyBag;
	public GameObject m_ToyMonkeyGrab;
	public Transform  m_TakePoint;
	public Animation  mFX_animation;
	public Collider   m_CollisionDetector;
	
	public int   m_VacuumMaxSimultaneous = 1;
	public float m_VacuumCooldown = 1;

	protected FabricManagerExt m_AudioManager;
	private float mAnimTime;
	/// <summary>
	/// Interval between cymbal clashes while moving, and the time counted toward the next one.
	/// </summary>
	private float mSnapPeriod;
	private float mSnapElapsed;
	/// <summary>
	/// Height kept above PadStartPosition() when Start places the monkey.
	/// </summary>
	private static float m_Offset = 0.05f;
	public bool IsDancing{get{return m_StateMachine.GetCurrentState () == (int)STATES.Dance;}}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		m_StateMachine.Destroy ();
		m_StateMachine = null;
		
		//destroy the simulated patrol path
		m_PathPoints = null;
		
		StopTmMoveLoop();
		StopTmTurnSFX();
		ResumeTmSFX();
	}

	protected override void Awake()
	{
		m_Type = ObjectType.ToyRobot;
		base.Awake();
		mFollowerList = new List<Follower> ();
		
		m_GameObject = gameObject;
		InitPath ();

		m_ShutUp = false;
	}

	protected override void Start()
	{
		base.Start ();

		// Only y changes; x and z keep their scene values.
		Vector3 pos = new Vector3 (m_Transform.position.x, PadStartPosition()+m_Offset, m_Transform.position.z);
		m_Transform.position = pos;

		// Idle is entered first, then GameStart moves straight on to Pause, so the patrol opens
		// with a turn toward the first point.
		m_StateMachine.SetState ((int)STATES.Idle);
		m_AudioManager = FabricManagerExt.Instance;
		GameStart ();

		// The captured-fish prop stays hidden until the first Attack finishes.
		m_CapturedFish.SetActive(false);
	}

	public override void GameStart ()
	{
		base.GameStart ();
		m_StateMachine.SetState ((int)STATES.Pause);
	}
	
	protected override void Update()
	{
		base.Update();
		m_StateMachine.OnUpdate ();
	}

	protected override void InitStateMachine ()
	{
		base.InitStateMachine ();
		
		// IDLE
		m_StateMachine.AddState ((int)STATES.Idle);
		m_StateMachine.AddCallback ((int)STATES.Idle, StateMachine.callback_state_load, OnStateIdleLoad);
		m_StateMachine.AddCallback ((int)STATES.Idle, StateMachine.callback_update, OnStateIdleUpdate);

		// ATTACK
		m_StateMachine.AddState ((int)STATES.Attack);
		m_StateMachine.AddCallback ((int)STATES.Attack, StateMachine.callback_state_load, OnStateAttackLoad);
		m_StateMachine.AddCallback ((int)STATES.Attack, StateMachine.callback_update, OnStateAttackUpdate);

		// MOVE
		m_StateMachine.AddState ((int)STATES.Move);
		m_StateMachine.AddCallback ((int)STATES.Move, StateMachine.callback_state_load, OnStateMoveLoad);
		m_StateMachine.AddCallback ((int)STATES.Move, StateMachine.callback_update, OnStateMoveUpdate);

		// PAUSE
		m_StateMachine.AddState ((int)STATES.Pause);
		m_StateMachine.AddCallback ((int)STATES.Pause, StateMachine.callback_state_load, OnStatePauseLoad);
		m_StateMachine.AddCallback ((int)STATES.Pause, StateMachine.callback_update, OnStatePauseUpdate);

		// DEATH
		m_StateMachine.AddState ((int)STATES.Death);
		m_StateMachine.AddCallback ((int)STATES.Death, StateMachine.callback_state_load, OnStateDeathLoad);
		m_StateMachine.AddCallback ((int)STATES.Death, StateMachine.callback_update, OnStateDeathUpdate);
		
		// DANCE
		m_StateMachine.AddState((int)STATES.Dance);
		m_StateMachine.AddCallback((int)STATES.Dance, StateMachine.callback_state_load, OnStateDanceLoad);
	}

	private void InitPath()
	{
		m_Direction = 1;
		m_CurrentPointIndex = -1;
		FindNextPoint ();
		
		// With no points the index stays at -1, and the Move and Pause updates skip path work
		// because they test the array first; Start later replaces this Idle with Pause.
		if (m_PathPoints == null || m_PathPoints.Length < 1) 
		{
			m_StateMachine.SetState((int)STATES.Idle);
			Debug.LogError("(" + name + ") No valid path set for me, time for idle!", this);
			return;
		}
	}
	
	/// <summary>
	/// Advances m_CurrentPointIndex one step in m_Direction; past an end it wraps to the far end
	/// when looping, or otherwise reverses.
	/// </summary>
	private void FindNextPoint()
	{
		if(m_PathPoints == null || m_PathPoints.Length < 1)
			return;
		
		int tmpIndex = m_CurrentPointIndex + m_Direction;
		if (tmpIndex >= 0 && tmpIndex < m_PathPoints.Length) 
		{
			//have found a valid point
			m_CurrentPointIndex = tmpIndex;
			return;
		}

		//try looping if we have reached an extremity
		if(m_PathLoop)
		{
			//set index to the next good index, by looping...
			if(m_Direction > 0)
			{
				//on loop, if we don't initialize it at the start then we won't go back outside of the path
				m_CurrentPointIndex = 0;
			}
			else
			{
				// When looping backward past index 0, the walk resumes at the last point.
				m_CurrentPointIndex = m_PathPoints.Length-1;
			}
		}
		else	//not looping so then we need to just be going the other way
		{
			//No valid index so swap directions
			m_Direction = m_Direction*-1;
			// Example: with 3 points, index 2 and direction +1, tmpIndex is 3; without looping the
			// direction becomes -1 and this call picks index 1.
			FindNextPoint();
		}
	}

	//call back on state load
	private void OnStateDanceLoad()
	{
		m_AnimationBody.CrossFade("Dance", 0.15f);
		m_DanceAnim.Play("FX_RobotGlow_DANCE");
	}

	private void OnStateDeathLoad()
	{			 			
		// Disabling both the grab detector and the body collider means no further triggers or
		// collisions reach a dead monkey.
		m_CollisionDetector.gameObject.SetActive(false);
		collider.enabled = false;
		m_AnimationBody.CrossFade("Destoyed",0.25f);
		m_StunAnim.Play("IN");

		for (int i = 0; i < mFollowerList.Count; i++)
		{
			mFollowerList [i].releaseFromRobot (m_Transform.position);

			// Each released follower undoes the LostGoldfishs increment made when GrabFollower
			// took it.
			GoldfishManager.Instance.LostGoldfishs--;
		}
	}

	private void OnStateDeathUpdate()
	{
		// Plays IN once, then keeps Loop running once IN has ended.
		if (!m_StunAnim.IsPlaying ("IN")) 
		{
			if (!m_StunAnim.IsPlaying ("Loop")) 
			{
				m_StunAnim.Play ("Loop");
			}
		}

		mDeathTimer += Time.deltaTime;

		// After 3 s the rigidbody is handed to physics so the body falls, and once it is below y =
		// -10 the object is deactivated.
		if (mDeathTimer > 3) 
		{
			m_Rigidbody.isKinematic = false;
			m_Rigidbody.useGravity = true;

			if (m_Transform.position.y < -10)
			{
				gameObject.SetActive(false);
			}
		}
	}

	//call back on state load
	private void OnStateIdleLoad()
	{
		
	}
	
	//call back on state update
	private void OnStateIdleUpdate()
	{
	}

	//call back on state load
	private void OnStateAttackLoad()
	{
		m_AnimationBody.CrossFade("Vacuum", 0.15f);
		mAnimTime = 0;
	}
	
	//call back on state update
	private void OnStateAttackUpdate()
	{
		mAnimTime += Time.deltaTime;
		// Waits one full length of the Vacuum clip before returning to Move; the captured-fish
		// prop is shown and started only the first time.
		if (mAnimTime > m_AnimationBody["Vacuum"].length) 
		{
			if (!m_CapturedFish.activeSelf) 
			{
				m_CapturedFish.SetActive(true);
				Animation anim = m_CapturedFish.GetComponentInChildren<Animation>();
				anim.Play("Idle_02");
			}

			m_StateMachine.SetState ((int)STATES.Move);
		}
	}
	
	private void OnStateMoveLoad()
	{
		// Cymbals clash twice per Walk_Sound cycle, and starting the counter 0.12 s short of a
		// period makes the first clash come 0.12 s after entering Move. Example: a 1 s clip gives
		// a 0.5 s period, with clashes at 0.12 s, 0.62 s, 1.12 s and so on.
		mSnapPeriod = m_AnimationBody["Walk_Sound"].length/2;
		mSnapElapsed = mSnapPeriod - 0.12f;
		m_AnimationBody.CrossFade("Walk_Sound", 0.5f);
	}
	
	//call back on state update
	private void OnStateMoveUpdate()
	{
		// Needs at least two points; with one point or none the monkey stays in place but still
		// clashes.
		if(m_PathPoints != null && m_PathPoints.Length > 1 && m_PathPoints[m_CurrentPointIndex] != null)
		{
			MoveForward();
		}

		mSnapElapsed += Time.deltaTime;

		if (mSnapElapsed > mSnapPeriod) 
		{
			PlayCymbalFx();
			mSnapElapsed = 0;
		}

		// ForceTurn is re-armed only once Move has run for a frame.
		if (!m_BrainAvailable)
		{
			m_BrainAvailable = true;
		}
	}

	//call back on state load
	private void OnStatePauseLoad()
	{
		m_AnimationBody.CrossFade("Turn",0.25f);
		m_BrainAvailable = false;
		// Stores the facing at the start of the turn so the update can interpolate from it.
		InitialRotation = m_Transform.rotation;

        if (!IsDancing)
		    PlayTmTurn ();
		m_CurrentTime = 0;
	}

	//call back on state update
	private void OnStatePauseUpdate()
	{
		m_CurrentTime +=  Time.deltaTime;
		// The state switches to Move once m_PauseTime elapses, but the rotation below still runs
		// in this frame.
		if (m_CurrentTime >= m_PauseTime)
		{
			PlayTmMoveLoop();
			m_StateMachine.SetState ((int)STATES.Move);
		}
		if(m_PathPoints != null && m_PathPoints.Length > 1 && m_PathPoints[m_CurrentPointIndex] != null)
		{
			m_DirToLook = m_PathPoints[m_CurrentPointIndex].m_Transform.position - m_Transform.position;
			// Zeroing y keeps the turn about the vertical axis only.
			m_DirToLook.y = 0;
			m_DirToLook.Normalize ();
			Quaternion rotation = Quaternion.LookRotation(m_DirToLook);
			// At half of m_PauseTime the facing is halfway between the start rotation and the
			// direction to the point; Slerp clamps the fraction at 1 after that.
			m_Transform.rotation = Quaternion.Slerp(InitialRotation, rotation,  m_CurrentTime/m_PauseTime);
		}
	}

	/// <summary>
	/// Entering records the current state and disables the grab detector; leaving re-enables it and
	/// returns to the recorded state. A call that matches the current dancing state does nothing.
	/// </summary>
	public void Dance(bool i_Enable)
	{
		if (i_Enable && !IsDancing)
		{
			m_ExitDanceWantedState = m_StateMachine.GetCurrentState();
			m_StateMachine.SetState((int)STATES.Dance);
			StopTmTurnSFX();
			m_CollisionDetector.enabled = false;
		}
		else if (!i_Enable && IsDancing)
		{
			m_CollisionDetector.enabled = true;
			m_StateMachine.SetState(m_ExitDanceWantedState);
			m_DanceAnim.Play("FX_RobotGlow_OFF");
			StopDanceSFX();
			ResumeTmSFX();
		}
	}
	//__________________________________________________________________________________
	//	PAUSE / RESUME
	//__________________________________________________________________________________
	public override void Pause()
	{
		base.Pause();
	}
	
	public override void Resume()
	{
		base.Resume();
	}
	
	/// <summary>
	/// Lets every held follower go at the monkey's position, then sets m_ShutUp and stops turn,
	/// move and dance sounds directly.
	/// </summary>
	public void ReleaseFishes()
	{
		for (int i = 0; i < mFollowerList.Count; i++)
		{
			mFollowerList [i].releaseFromRobot (m_Transform.position);
		}

		m_ShutUp = true;

		m_AudioManager.StopSFX_3D (FabricManagerExt.SoundEvent.mk_gf_turn, m_GameObject);
		m_AudioManager.StopSFX_3D (FabricManagerExt.SoundEvent.mk_gf_move, m_GameObject);
		m_AudioManager.StopSFX_3D (FabricManagerExt.SoundEvent.mk_gf_dance, gameObject);
	}

	public void PlayCymbalFx()
	{
		// Stopping first restarts the clash from its start even if the previous one is still
		// playing.
		mFX_animation.Stop();
		mFX_animation.Play("FX_ToyMonkey_CymbalClash", PlayMode.StopAll);
	}

	//__________________________________________________________________________________
	//	 COLLISIONS
	//__________________________________________________________________________________
	public void OnTriggerEnter(Collider i_Object)
	{
		// While dancing, every trigger is ignored.
		if (m_StateMachine.GetCurrentState() == (int)STATES.Dance)
		{
			return;
		}

		int l_Layer = i_Object.gameObject.layer;
		//look for layer
		if(l_Layer == LayerMask.NameToLayer("Follower"))
		{
			GrabFollower(i_Object.gameObject);
		}
	}

	public void ForceTurn()
	{
		// Reverses the patrol and starts a turn, but only while the brain flag is set and the
		// monkey is neither turning nor dead.
		if (m_BrainAvailable && 
		    m_StateMachine.GetCurrentState()!= (int)STATES.Pause 
		    && m_StateMachine.GetCurrentState()!= (int)STATES.Death)
		{
			InversePatrolWay ();
			m_StateMachine.SetState ((int)STATES.Pause);
		}
	}

	public void Explode()
	{
		m_StateMachine.SetState((int)STATES.Death);
		PlayTmDestroyed();
	}

	public void Crush()
	{

	    m_StateMachine.SetState((int)STATES.Death);
		PlayTmDestroyed();
	}

	void MoveForward()
	{
		// Only the horizontal offset counts, so a height difference between monkey and point never
		// prevents arrival.
		Vector3 dir = new Vector3(m_PathPoints[m_CurrentPointIndex].m_Transform.position.x - m_Transform.position.x, 
		                          0, 
		                          m_PathPoints[m_CurrentPointIndex].m_Transform.position.z - m_Transform.position.z);
		Vector3 forwardMove = dir.normalized * m_Speed * Time.deltaTime;
		
		//apply rounding
		float targetDistSqr = dir.sqrMagnitude;
		// Within about 0.22 units (0.05 squared) the distance is treated as zero, so the else
		// branch snaps onto the point. Example: speed 2 at 0.02 s per frame gives a step of 0.04,
		// whose square is 0.0016.
		if(targetDistSqr < 0.05f)
		{
			targetDistSqr = 0.0f;
		}
		
		
		if(targetDistSqr > forwardMove.sqrMagnitude)
		{
			m_Transform.Translate(forwardMove, Space.World);
		}
		else
		{
			// The remaining offset is applied whole, then the next point is chosen and a Pause
			// turn begins.
			m_Transform.Translate(dir, Space.World);
			FindNextPoint();
			m_StateMachine.SetState ((int)STATES.Pause);
		}

	}
	
	private void GrabFollower(GameObject i_Follower)
	{
		// No grabs while turning or while a capture is already playing.
		if (m_StateMachine.GetCurrentState() == (int)STATES.Pause || 
		    m_StateMachine.GetCurrentState() == (int)STATES.VacuumAttack || 
		    m_StateMachine.GetCurrentState() == (int)STATES.Attack)
		{
			return;
		}

		Follower l_Follower = i_Follower.GetComponent<Follower>();
		
		// Followers that are busy, already captured or in a bubble are skipped, and so is every
		// follower while the player interacts with a ToyBlock.
		if (l_Follower.GetState() == FishState.Interacting 
		    || l_Follower.GetState () == FishState.Captured 
		    || l_Follower.GetState () == FishState.JumpInBubble 
		    || l_Follower.GetState () == FishState.RideBubble 
		    || (RefManager.Instance.m_Player.GetState () == FishState.Interacting
		    && RefManager.Instance.m_Player.InteractWithObj != null
		    && RefManager.Instance.m_Player.InteractWithObj.GetObjectType == ObjectType.ToyBlock)) return;

		// On a floor other than the one the monkey started on, only followers with a crew can be
		// grabbed.
		if (InputManager.Instance.GetFloor() != m_FloorOnStart && l_Follower.m_Crew == null)
			return;

		// Raycast to test if we see the follower
		RaycastHit hit;
		// A wall hit within 32 units that is nearer than the follower blocks the grab; the ray
		// tests only the two wall collision masks.
		if (Physics.Raycast (m_Transform.position, 
						     (l_Follower.m_Transform.position - m_Transform.position), out hit, 
		                     32, InputManager.s_CollisionWall | InputManager.s_CollisionWall2)
			&& (Vector3.SqrMagnitude (m_Transform.position - hit.point) 
			    < Vector3.SqrMagnitude (m_Transform.position - l_Follower.m_Transform.position)))
		{
			// Wall in the middle, do not grab
			return;
		}

		// At most m_VacuumMaxSimultaneous grabs are allowed per cooldown window, and restarting
		// the coroutine below makes that window count from the latest grab.
		if (!l_Follower.IsVacuumed && m_VacuumCurrentNum < m_VacuumMaxSimultaneous)
		{
			m_VacuumCurrentNum++;
			m_MissingCapturedCount++;			
			mFollowerList.Add (l_Follower);

			// StopCoroutine by name works here because StartCoroutine is also called with the name
			// string.
			StopCoroutine("VaccumLimit");
			StartCoroutine("VaccumLimit");

			m_StateMachine.SetState ((int)STATES.Attack);
			PlayTmCapture();

			i_Follower.transform.LookAt (m_Transform);
			l_Follower.SetState (FishState.Captured, false);
			// createVacuum must run before GetCaptured because it sets the m_VacuumTime passed
			// there.
			Transform l_VacuumTransform = createVacuum(l_Follower);

			l_Follower.GetCaptured(l_VacuumTransform, m_VacuumTime);
	
			GoldfishManager.Instance.LostGoldfishs++;
		}
	}

	//___________________________________________________________________________
	//	MONKEY GRAB
	//___________________________________________________________________________
	private Transform createVacuum(Follower l_Follower)
	{
		// Spawns the grab effect at the bag and parents it there, so its local-space arc follows
		// the monkey. m_VacuumTime becomes the effect's duration plus 0.25 s, which is 1.25 s with
		// the grab's default 1 s timer.
		GameObject go = Instantiate (m_ToyMonkeyGrab) as GameObject;
		Transform trans = go.transform;
		trans.position = m_MonkeyBag.position;
		trans.parent = m_MonkeyBag;

		ToyMonkeyGrab tmk_Grab = go.GetComponent<ToyMonkeyGrab >();
		tmk_Grab.InitVacuum (trans, go, l_Follower.m_Transform, m_TakePoint, this);

		m_VacuumTime = tmk_Grab.VacuumTime + 0.25f;

		return trans;
	}

	public void Bump(GameObject i_Player)
	{
		Player l_Player = RefManager.Instance.m_Player;
		Vector3 l_PlayerPos = l_Player.m_Transform.position;
		// Points from the player to the monkey; its negation below pushes the player away.
		Vector3 l_PlayerToMeVector = m_Transform.position - l_PlayerPos;
		
		// The casts expect a sphere collider on the player and a capsule collider on the monkey.
		float l_RadiusSum = (l_Player.m_Rigidbody.collider as SphereCollider).radius
							+ (m_Rigidbody.collider as CapsuleCollider).radius;

		// Pushes the player back by the gap between the colliders less 0.05, or out of an overlap
		// to 0.05 apart. Example: distance 2, radii 0.5 + 0.5, gives a push of 0.95; distance 0.8
		// gives 0.25.
		float l_MotionNeeded = Mathf.Abs(Vector3.Distance(l_PlayerPos, m_Transform.position) - l_RadiusSum - 0.05f);

		l_Player.BumpIntoRobot(-l_PlayerToMeVector.normalized*l_MotionNeeded);
	}
	
	/// <summary>
	/// Flips the direction and steps the index once, wrapping past either end. Example: 3 points,
	/// index 0, direction +1 becomes direction -1, and index -1 wraps to 2.
	/// </summary>
	private void InversePatrolWay()
	{
		m_Direction = m_Direction * (-1);
		m_CurrentPointIndex = m_CurrentPointIndex + m_Direction;
		
		if (m_CurrentPointIndex < 0)
		{
			m_CurrentPointIndex = m_PathPoints.Length - 1;
		}
		
		if (m_CurrentPointIndex > m_PathPoints.Length - 1)
		{
			m_CurrentPointIndex = 0;
		}
	}

	IEnumerator VaccumLimit()
	{
		// Waits m_VacuumCooldown seconds, then allows a fresh batch of grabs.
		yield return new WaitForSeconds (m_VacuumCooldown); 
		
		m_VacuumCurrentNum = 0; 
	}
	
	private void OnDrawGizmos() 
	{

		if(ShowPatrolPath)
		{
			for(int i=0; i<m_PathPoints.Length; ++i)
			{
				if(i == m_PathPoints.Length-1)
					return;
			}
		}
	}

	/// <summary>
	/// This helper and the five after it do nothing before Start has fetched the manager, or once
	/// m_ShutUp is set.
	/// </summary>
	protected void PlayTmMoveLoop()
	{
		if (m_AudioManager != null && !m_ShutUp)
		{
			m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.mk_gf_turn, m_GameObject);
			m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.mk_gf_move, m_GameObject, 0);
		}
	}
	
	protected void PlayTmTurn()
	{
		if (m_AudioManager != null && !m_ShutUp)
		{
			m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.mk_gf_move, m_GameObject);
			m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.mk_gf_turn, m_GameObject, 0);
		}
	}

	protected void StopTmTurnSFX()
	{
		if (m_AudioManager != null && !m_ShutUp)
		{
			m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.mk_gf_turn, m_GameObject);
		}
	}

	protected void StopTmMoveLoop()
	{
		if (m_AudioManager != null && !m_ShutUp)
		{
			m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.mk_gf_move, m_GameObject);
		}
	}

	protected void PlayTmCapture()
	{
		if (m_AudioManager != null && !m_ShutUp)
		{
			m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.mk_gf_move, m_GameObject);
			m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.mk_gf_capture, m_GameObject, 0);
		}
	}

	protected void PlayTmDestroyed()
	{
		if (m_AudioManager != null && !m_ShutUp)
		{
			m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.mk_gf_move, m_GameObject);
			m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.mk_gf_destroyed, m_GameObject, 0);
		}
	}
	
	/// <summary>
	/// These change volume rather than stopping sounds, and unlike the helpers above they test
	/// neither m_ShutUp nor a null manager.
	/// </summary>
	protected void StopTmSFX()
	{
		m_AudioManager.ChangeVolume_3D (FabricManagerExt.SoundEvent.mk_gf_turn, 0, m_GameObject);
		m_AudioManager.ChangeVolume_3D (FabricManagerExt.SoundEvent.mk_gf_move, 0, m_GameObject);
	}
	
	protected void ResumeTmSFX()
	{
		m_AudioManager.ChangeVolume_3D (FabricManagerExt.SoundEvent.mk_gf_turn, 1, m_GameObject);
		m_AudioManager.ChangeVolume_3D (FabricManagerExt.SoundEvent.mk_gf_move, 1, m_GameObject);
	}

	protected void PlayDanceSFX ()
	{
		m_AudioManager.StopSFX_3D (FabricManagerExt.SoundEvent.mk_gf_move, gameObject);
		m_AudioManager.StopSFX_3D (FabricManagerExt.SoundEvent.mk_gf_turn, gameObject);
	}

	protected void StopDanceSFX ()
	{
		m_AudioManager.StopSFX_3D (FabricManagerExt.SoundEvent.mk_gf_dance, gameObject);
	}
}
