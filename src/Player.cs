/*
 * The fish the player steers, with one routine per frame. Each frame it runs its state machine and
 * ranks nearby interactive objects from a trigger-fed list, so the nearest ones can be offered or
 * auto-activated. Then it either follows the drawn trail in UpdateMoving or runs the per-object
 * routine in UpdateInteracting. Entering the Interacting state dispatches on the type of
 * m_MyObject to an Enter routine, each frame to an Update routine, and on leaving to an Exit
 * routine, so m_MyObject is the selection all three share. Public entry points such as MoveToCar,
 * ClimbLadder, RideTube, InteractWithToyBlock and placingHelper store their parameters before
 * switching to Interacting, because the Enter routines read them. SetState also flips the
 * rigidbody between physics-driven and kinematic depending on the target state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Fabric;

public class Player : Fish
{
	public enum PlayerType
	{
		Finn = 0,
		Xtreme = 1,
		Swimmington = 2,
		Coral = 3,
		Gilbert = 4,
		Brooke = 5,
		/// <summary>
		/// Count equals the number of entries before it, not a playable type.
		/// </summary>
		Count = 6,
	}

	/// <summary>
	/// Replaced in Awake by the type stored in ProgressionManager, so a value set in the inspector
	/// does not survive.
	/// </summary>
	public PlayerType m_PlayerType = PlayerType.Finn;
	
	// Collider
	public Collider m_FishCatcherCollider = null;
	/// <summary>
	/// The collider that must be enabled, alongside m_Collider, for IsMotionEnabled to read true.
	/// </summary>
	public Collider m_InputCollider = null;
	
	/// <summary>
	/// Set once the exit sound has played during a tube ride and cleared in
	/// ExitInteractingHamsterTube. The ride's finishing branch runs on several frames while
	/// followers catch up, and this flag keeps the sound to one play per ride.
	/// </summary>
	private bool m_HtOutSfx = false;

	// Destination & Timeout for HamsterTube
	private Vector3 m_MoveToPos = Vector3.zero;
	/// <summary>
	/// Counts down only while TimerActive is set, that is, while a follower is still inside the
	/// tube. It is restored to m_TimeoutDelayValue once everyone is out. With the default of 5, a
	/// follower still Interacting after about 5 seconds is pulled out by ForceQuit.
	/// </summary>
	private float m_TimeoutDelay;
	public float m_TimeoutDelayValue = 5f;

	/// <summary>
	/// Remaining trail length at which holding the button chooses MovingFast rather than
	/// MovingSlow, for example 5: with 7 left the fish runs, with 3 left it walks.
	/// </summary>
	public float m_DistanceToStartRunning = 5f;
	public float m_WalkSpeed = 5f;
	/// <summary>
	/// Multiplied with the tube's own m_SpeedInTube to give the travel speed inside a tube.
	/// </summary>
	public float m_HamsterTubeSpeedFactor = 1f;
	public float m_AttrackRadius = 4f;

	private int m_LastFollowerIndex;
	/// <summary>
	/// Output floor of the tube being ridden, captured on entry and applied when the ride ends.
	/// </summary>
	private InputManager.Floor m_NextFloor;
	private bool m_isRiding;
	/// <summary>
	/// -1 means no fall has been measured yet for this ride. The first downward hit after leaving a
	/// tube records its distance, and ExitInteractingHamsterTube sets it back to -1. A value above
	/// 2 makes the landing level the fish's pitch.
	/// </summary>
	private float m_InitialFallHeight = -1f;
	/// <summary>
	/// Final point of the current tube path. It is set to (1000,1000,1000) after use to move it far
	/// away, so the distance checks against it stop matching.
	/// </summary>
	private Vector3 m_LastPointToReach = Vector3.zero;
	private Vector3 m_Tangent = Vector3.zero;
	private Vector3 m_Point = Vector3.zero;
	/// <summary>
	/// Compared with this frame's track position to detect that the track cursor has stopped
	/// advancing at the end of the path.
	/// </summary>
	private Vector3 m_PointLastFrame = Vector3.zero;
	private Ray m_Raycast;
	private RaycastHit oHit;
	/// <summary>
	/// Push counter for BumpIntoRobot: 0 and 1 are the two frames of the push and 2 means no push
	/// is running. It starts at 2 so that nothing is pushed on spawn.
	/// </summary>
	private int mFishPushStep = 2;

	//Peforms that require a certain list
	private List<ToyRobot> m_RobotsDance;
	/// <summary>
	/// The robots and monkeys whose dancing this fish started, so that only those are stopped
	/// later.
	/// </summary>
	private List<ToyMonkey> m_MonkeysDance;

	/// <summary>
	/// Pairs a candidate object with its squared distance from the fish, which CheckToInteract
	/// recomputes every frame before ranking.
	/// </summary>
	public class InteractingWith
	{
		public BaseInterObj m_Obj;
		public float m_SqrDist;
	}
	/// <summary>
	/// Filled by OnTriggerEnter and emptied by OnTriggerExit. AddMeToInterObjectList refuses
	/// duplicates, so each object appears at most once.
	/// </summary>
	private List<InteractingWith> m_InterObjectList;
	
	// Interactive objects
	private BaseInterObj m_MyObject = null;
	/// <summary>
	/// Set by RideTube before the state change, because EnterInteractingHamsterTube reads it
	/// straight away.
	/// </summary>
	private HamsterTube m_HamsterTube = null;
	protected FabricManagerExt m_AudioManager = null;
	/// <summary>
	/// Remaining drop after leaving a tube. While it is nonzero, UpdateInteractingHamsterTube runs
	/// its falling branch.
	/// </summary>
	private float m_FallHeight;
	/// <summary>
	/// Distance dropped on the current frame. It grows every frame until it reaches the remaining
	/// height.
	/// </summary>
	private float m_FallSpeed;
	private ToyBlock m_ToyBlock = null;
	private bool m_MovingUnderToyBlock = false;

	// Perks & HUD controller
	private bool TimerActive = false;
	
	private bool m_PlayingHarmonica = false;
	private bool m_MonkeyIsDancing = false;
	public Animation m_playerTag = null;
	
	/// <summary>
	/// Set by ShowInteractivePopup when the popup has been confirmed or denied. CheckToInteract
	/// consumes it after both candidates have been processed.
	/// </summary>
	private bool m_MakePopupHide = false;
	
	// Hamster Bubble
	private HamsterBubble m_HamsterBubble = null;
	
	// Character tag
	public Animation m_AnimRoot;
	public GameObject m_PlayerRing;
	
	// Blower Bubble
	[HideInInspector]
	public bool m_WaitHisMates = false;
	/// <summary>
	/// Number of fish still to pop out of blower bubbles. While m_WaitHisMates is set and this is
	/// above zero, Update keeps the player frozen.
	/// </summary>
	private int m_BlowerFishCount = 0;
	public int BubblePop
	{
		set
		{
			this.m_BlowerFishCount = value;
		}
		get
		{
			return this.m_BlowerFishCount;
		}
	}	
	
	/********************* Animations *********************/
	string swimAnim = "Swim_01";
	/// <summary>
	/// Animation clip names passed to PlayAnim.
	/// </summary>
	string idleAnim = "Idle_01";
	string IntroAnim = "Start_01";
	string EndAnim = "Happy_01";
	
	public BaseInterObj InteractWithObj
    {
        get { return this.m_MyObject; }
        set { this.m_MyObject = value; }
    }

	public float Speed
	{
		get { return this.m_Speed; }
	}

	protected override void Awake()
	{
		base.Awake();

		// Caches the transform and points m_Animation at the character rig so that PlayAnim drives
		// m_AnimRoot.
		m_Transform = transform;
		
		m_Animation = m_AnimRoot;

		// The fish chosen before the level (CharacterScreenUI) is the one played.
		m_PlayerType = ProgressionManager.Instance.m_PlayerType;

		m_BubbleScale = new Vector3( 1.25f, 1.25f, 1.25f );

		// Looks for the trail effect among child animations by tag. If more than one matches, the
		// last one found wins.
		foreach ( Animation anim in gameObject.GetComponentsInChildren<Animation>() )
		{
			if ( anim.gameObject.tag == "FishTrailVFX" )
			{
				m_TrailVFX = anim;
			}
		}

		// m_PerkVFX is looked up only for Coral, and it is only used on Coral-only paths
		// (ColliderNotification and StopDancingRobots).
		if ( m_PlayerType == PlayerType.Coral )
		{
			if ( m_PlayerRing != null )
			{
				Transform _MusicVFX = m_PlayerRing.transform.FindChild( "FX_Music" );
				if ( _MusicVFX != null )
				{
					m_PerkVFX = _MusicVFX.GetComponent<Animation>();
				}
			}
        }
		
		m_IsLeader = true;

		m_TimeoutDelay = m_TimeoutDelayValue;

		// Created here, before Start or any trigger callback, so CheckToInteract and the trigger
		// handlers always have lists to work on.
		m_RobotsDance = new List<ToyRobot>();
		m_MonkeysDance = new List<ToyMonkey>();
		m_InterObjectList = new List<InteractingWith>();
	}
	
	private void Start()
	{
		// The forced Idle runs Idle_Load even if the base already set that state, which stops
		// motion and turns off the trail picker.
		base.Start();
		
        SetState(FishState.Idle, true);
		
		m_AudioManager = FabricManagerExt.Instance;

		// Gilbert's goldfish are spawned one second later, and only when the intro has finished or
		// the level is being restarted.
		if ( m_PlayerType == PlayerType.Gilbert )
		{
			if ( LevelManager.Instance.m_introSequenceFinished || ApplicationManager.Instance.m_restartLevel )
			{
				Invoke( "GilbertPerk", 1 );
			}
        }

        // Adds a VisibilityNotifier to the skinned mesh's GameObject and gives it this fish's
        // GameObject as its target. An error is logged if no mesh exists.
        SkinnedMeshRenderer _SkinnedMesh = m_GameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        if ( _SkinnedMesh != null )
        {
            VisibilityNotifier _VisibilityNotifier = _SkinnedMesh.gameObject.AddComponent<VisibilityNotifier>();
            _VisibilityNotifier.m_ObjectToNotify = m_GameObject;
        }
        else
        {
            Debug.LogError( "SkinnedMeshRenderer not found in player." );
        }
    }
	
	public void GilbertPerk()
	{
		// The type is re-checked because the method is public and is also reached by name through
		// Invoke. It spawns one goldfish with +1 and one with -1 as the argument.
		if ( m_PlayerType == PlayerType.Gilbert )
		{
			GoldfishManager.Instance.SpawnGoldfish( 1.0f );
			GoldfishManager.Instance.SpawnGoldfish( -1.0f );
		}
	}
	
    private void Update()
	{
		// The per-frame order matters: state callbacks first, then the interaction scan (which may
		// select an object), then the blower wait, and finally movement chosen from the resulting
		// state.
		m_StateMachine.OnUpdate();
		
		CheckToInteract();
		
		if ( m_WaitHisMates )
		{
			// Setting IsMotionEnabled to false also hides the player tag, so this branch disables
			// motion on one frame only. When the count reaches zero, motion returns and the
			// Activate tag animation plays.
			if ( m_BlowerFishCount > 0 )
			{
				if ( m_playerTag.gameObject.activeSelf )
					IsMotionEnabled = false;
			}
			else
			{
				m_WaitHisMates = false;
				IsMotionEnabled = true;
				LaunchPlayerTagAnim( "FX_PlayerTag_Activate" );
			}
		}
		
		// Resets the up axis every frame so the shadow and tag stay level however the fish is
		// pitched.
		m_shadow.transform.up = Vector3.up;
		m_playerTag.transform.up = Vector3.up;
		
		if ( GetState() == FishState.MoveToEnd )
		{
			// Only when UpdateMoveTo reports both arrival and final alignment does the camera end
			// animation start. The End state then returns early on every later frame.
			if ( UpdateMoveTo() == true )
			{
				RefManager.Instance.m_Camera.GetComponent<CameraManager>().AnimEndLevel();
				SetState( FishState.End );
            }
		}
		else if ( GetState() == FishState.End )
		{
			return;
		}
		else if ( GetState() != FishState.Interacting )
		{
			UpdateMoving();
		}
		else
		{
			UpdateInteracting();
		}
	}
	
	public InputManager.Floor GetFloor()
	{
		RaycastHit oFloorHit;
		// A downward ray against all floor layers with unlimited range. If nothing is hit, the
		// result stays knFirst.
		InputManager.Floor _Floor = InputManager.Floor.knFirst;
		if( Physics.Raycast( m_Transform.position,Vector3.down,out oFloorHit,float.PositiveInfinity,InputManager.s_CollisionAllFloors ) )
		{
			_Floor = InputManager.CastLayerToFloor(oFloorHit.collider.gameObject.layer);
		}
		return _Floor;
	}
	
	protected override void InitStateMachine()
	{
		// Registers six states. Only Idle gets a per-frame callback; the per-frame work for the
		// others runs from Update. Interacting and MoveToEnd also get unload callbacks, so their
		// exit work runs when the state machine leaves them.
		base.InitStateMachine();
		
		int state;
		
		state = (int)FishState.Idle;
		m_StateMachine.AddState(state);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_load, Idle_Load);
		m_StateMachine.AddCallback(state, StateMachine.callback_update, Idle_Update);

		state = (int)FishState.Interacting;
		m_StateMachine.AddState(state);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_load, Interacting_Load);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_unload, Interacting_Unload);
		
		state = (int)FishState.MovingFast;
		m_StateMachine.AddState(state);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_load, MovingFast_Load);
		
		state = (int)FishState.MovingSlow;
		m_StateMachine.AddState(state);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_load, MovingSlow_Load);

		state = (int)FishState.MoveToEnd;
		m_StateMachine.AddState(state);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_load, MoveToEnd_Load);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_unload, MoveToEnd_Unload);

		state = (int)FishState.End;
		m_StateMachine.AddState(state);
		m_StateMachine.AddCallback(state, StateMachine.callback_state_load, End_Load);
	}
	
	#region State Idle
	private void Idle_Load()
	{
		PlayAnim(idleAnim, true);
		if ( m_TrailVFX )
			m_TrailVFX.Play( "FX_XtremeTrail_OFF" );
		// Stops speed and trail picking and zeroes both velocities. Idle_Update then keeps zeroing
		// them each frame, so collisions cannot make an idle fish drift.
		m_Speed = 0.0f;
		m_TrackManager.SetTrailPicker(false);
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.angularVelocity = Vector3.zero;
    }
	private void Idle_Update()
	{
		m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.angularVelocity = Vector3.zero;
    }
    #endregion
	
	private void Interacting_Load()
	{
		// EnterInteracting runs first, so the per-type setup happens before the trail and tag
		// effects are turned off.
		EnterInteracting();
		if ( m_TrailVFX )
			m_TrailVFX.Play( "FX_XtremeTrail_OFF" );
		LaunchPlayerTagAnim( "FX_PlayerTag_OFF" );
	}
	private void Interacting_Unload()
	{
		ExitInteracting();
    }
	
	private void MovingFast_Load()
	{
		// This load does the same work as MovingSlow_Load. The two states differ only in which one
		// UpdateMoving picks from the distance left.
		PlayAnim(swimAnim, true);
		if ( m_TrailVFX )
			m_TrailVFX.Play( "FX_XtremeTrail_ON" );
		m_TrackManager.SetTrailPicker(true);
    }
	
	private void MovingSlow_Load()
	{
		PlayAnim(swimAnim, true);
		if ( m_TrailVFX )
			m_TrailVFX.Play( "FX_XtremeTrail_ON" );
		m_TrackManager.SetTrailPicker(true);
	}
	
	private void MoveToEnd_Load()
	{
		if ( m_TrailVFX )
			m_TrailVFX.Play( "FX_XtremeTrail_OFF" );
		// Target yaw of 180 degrees, which UpdateMoveTo turns to after reaching m_MoveToTarget.
		// The catcher collider and the shadow are turned off for the rest of the level.
		m_MoveToRotation = Quaternion.Euler( 0, 180, 0 );
		m_Transform.LookAt( m_MoveToTarget );
		PlayAnim( swimAnim, true );
		m_FishCatcherCollider.enabled = false;
		m_shadow.gameObject.SetActive( false );
		m_TrackManager.SetTrailPicker(false);
    }
	
	private void MoveToEnd_Unload()
	{
		// The end animation is started when leaving MoveToEnd and again in End_Load, which also
		// plays the wiz sound.
		PlayAnim( EndAnim, true );
	}
	
	private void End_Load()
	{
		if ( m_TrailVFX )
			m_TrailVFX.Play( "FX_XtremeTrail_OFF" );
		PlayAnim( EndAnim, true );
		PlayWizSFX();
	}

	// InteractWithObj
	private void EnterInteracting()
	{
		// Reads m_MyObject without a null check, so a selected object must exist before
		// Interacting is entered. Bridge has no enter step and passes through the switch
		// unchanged.
		allowInteraction = false;

		if ( m_PlayerType == PlayerType.Coral )
		{
			StopDancingRobots();
		}
		
		m_TrackManager.SetTrailPicker(false);

		switch ( m_MyObject.GetObjectType )
		{
		case BaseInterObj.ObjectType.Car:
			EnterInteractingWithCar();
			break;
			
		case BaseInterObj.ObjectType.Ladder:
			MoveToLadder_Load();
			break;

		case BaseInterObj.ObjectType.PressurePlate:
			EnterInteractingPressurePlate();
			break;
			
		case BaseInterObj.ObjectType.PressureBridge:
			EnterInteractingPressureBridge();
			break;

		case BaseInterObj.ObjectType.HamsterTube:
			EnterInteractingHamsterTube();
			break;

		case BaseInterObj.ObjectType.ToyBlock:
			EnterInteractingToyBlock();
			break;
		
		case BaseInterObj.ObjectType.BubbleBlower:
			EnterInteractingBlower();
			break;
		}
	}
	
	private void UpdateInteracting()
	{
		if ( m_MyObject != null )
		{
			// Ladder and Bridge share one update routine, which tells them apart again by type.
			switch ( m_MyObject.GetObjectType )
			{
			case BaseInterObj.ObjectType.Car:
				UpdateInteractingWithCar();
				break;
				
			case BaseInterObj.ObjectType.PressureBridge:
				UpdateInteractingPressureBridge();
				break;
				
			case BaseInterObj.ObjectType.PressurePlate:
				UpdateInteractingPressurePlate();
				break;
				
			case BaseInterObj.ObjectType.Ladder:
			case BaseInterObj.ObjectType.Bridge:
				UpdateInteractingImprovisedObjects();
				break;

			case BaseInterObj.ObjectType.HamsterTube:
				UpdateInteractingHamsterTube();
				break;

			case BaseInterObj.ObjectType.ToyBlock:
				UpdateInteractingToyBlock();
				break;
			
			case BaseInterObj.ObjectType.BubbleBlower:
				UpdateInteractingBlower();
				break;
			}
		}
	}
	
	private void ExitInteracting()
	{
		// Interaction is allowed again before the per-type exit work runs. PressureBridge and
		// Bridge have no exit step.
		allowInteraction = true;

		if( m_MyObject != null )
		{
			switch ( m_MyObject.GetObjectType )
			{
			case BaseInterObj.ObjectType.Car:
				ExitInteractingWithCar();
				break;
				
			case BaseInterObj.ObjectType.Ladder:
				((Ladder)m_MyObject).ChangeLadderFloor();
				MoveToLadder_Unload();
				break;

			case BaseInterObj.ObjectType.HamsterTube:
				ExitInteractingHamsterTube();
				break;
				
			case BaseInterObj.ObjectType.PressurePlate:
				ExitInteractingPressurePlate();
				break;

			case BaseInterObj.ObjectType.ToyBlock:
				ExitInteractingToyBlock();
				break;

			case BaseInterObj.ObjectType.BubbleBlower:
				ExitInteractingBlower();
				break;
			}
		}
	}
	
	// Bump Into Robot
	private Vector3 mVectorPush;
	public void BumpIntoRobot( Vector3 oDirection )
	{
		// Ignored while interacting. The push is half the given direction, flattened to the
		// horizontal plane. For a direction of (4,2,0) the push is (2,0,0): the fish moves 2 on
		// the first frame and 1 on the second, 3 in total, while the trail is cleared and the
		// player set to Idle.
		if ( GetState() != FishState.Interacting )
		{
			// While mFishPushStep is below 2, path following in UpdateMoving is skipped.
			mFishPushStep = 0;
			mVectorPush = ( oDirection / 2f );
			mVectorPush.y = 0.0f;
			m_Rigidbody.velocity = Vector3.zero;

			RefManager.Instance.m_TrailManager.ClearTrack();
			RefManager.Instance.m_Player.SetState( FishState.Idle );
		}
	}
	
	private Car.MoveToCarParams m_MoveToCarParams;
	public void MoveToCar( Car i_Car, bool i_Enter, Vector3 i_WantedPos )
	{
		// The wait and move durations are 0.4 s and 0.6 s. When entering, the fish shrinks to 0.8
		// from 0.48 s over 0.1 s. When leaving, it is placed at the car's rider parent (or the car
		// itself), faces the car's forward direction, and grows back to one over 0.15 s; it starts
		// from zero scale when the car has no rider parent.
		m_MoveToCarParams.m_Car = i_Car;
		m_MoveToCarParams.m_StartPos = m_Transform.position;
		m_MoveToCarParams.m_ScaleFrom = m_Transform.localScale;
		m_MoveToCarParams.m_EnterTheCar = i_Enter;
		m_MoveToCarParams.m_Timer = 0.0f;
		m_MoveToCarParams.m_IsMoveDone = false;
		m_MoveToCarParams.m_IsWaitDone = false;

		m_MoveToCarParams.m_MoveTime = 0.6f;

		// A fish that got into the car is reactivated here, because it has to be visible to get
		// out.
		if ( !m_MoveToCarParams.m_EnterTheCar )
			m_GameObject.SetActive( true );
		
		if ( i_Enter )
		{
			m_MoveToCarParams.m_StartPos = m_Transform.position;
			m_MoveToCarParams.m_EndPos = i_WantedPos;
			m_MoveToCarParams.m_ScaleTo = Vector3.one * 0.8f;
			m_MoveToCarParams.m_WaitTime = 0.4f;
			m_MoveToCarParams.m_ScaleStartTime = m_MoveToCarParams.m_MoveTime * 0.8f;
			m_MoveToCarParams.m_ScaleDuration = m_MoveToCarParams.m_MoveTime - 0.5f;
		}
		else
		{
			m_Transform.position = (i_Car.m_RiderParent != null) ? i_Car.m_RiderParent.transform.position : i_Car.m_Transform.position;
			m_Transform.forward = i_Car.m_Transform.forward;

			m_MoveToCarParams.m_WaitTime = 0.4f;
			m_MoveToCarParams.m_StartPos = m_Transform.position;
			m_MoveToCarParams.m_EndPos = i_WantedPos;
			if ( i_Car.m_RiderParent == null )
				m_Transform.localScale = Vector3.zero;
			m_MoveToCarParams.m_ScaleFrom = m_Transform.localScale;
			m_MoveToCarParams.m_ScaleTo = Vector3.one;
			m_MoveToCarParams.m_ScaleStartTime = 0.0f;
			m_MoveToCarParams.m_ScaleDuration = m_MoveToCarParams.m_MoveTime * 0.25f;
		}
		
		// Forced last, so that EnterInteractingWithCar and the per-frame update find the
		// parameters already filled in.
		SetState(FishState.Interacting, true);
	}
	
	
	private void EnterInteractingWithCar()
	{
		PlayAnim("GetInCar_01", true);
		
		// Disabled for the whole car interaction; ExitInteractingWithCar turns it back on.
		collider.enabled = false;
	}
	
	private void UpdateInteractingWithCar()
	{
		// One timer serves two phases: it runs up to m_WaitTime, is reset to zero, and then times
		// the move.
		m_MoveToCarParams.m_Timer += Time.deltaTime;
		
		if ( m_MoveToCarParams.m_IsWaitDone == false )
		{
			if ( m_MoveToCarParams.m_Timer >= m_MoveToCarParams.m_WaitTime )
			{
				m_MoveToCarParams.m_Timer = 0.0f;
				m_MoveToCarParams.m_IsWaitDone = true;
			}
		}
		else if ( m_MoveToCarParams.m_IsMoveDone == false )
		{
			if ( m_MoveToCarParams.m_Timer < m_MoveToCarParams.m_MoveTime )
			{
				float _Lerp = Mathf.Clamp01( m_MoveToCarParams.m_Timer / m_MoveToCarParams.m_MoveTime );
				
				m_Transform.position = Vector3.Lerp( m_MoveToCarParams.m_StartPos, m_MoveToCarParams.m_EndPos, _Lerp );
				m_Transform.forward = Vector3.Lerp( m_Transform.forward, m_MoveToCarParams.m_Car.transform.forward, _Lerp );
				
				// The scale uses its own window. On entry at a timer of 0.53, (0.53-0.48)/0.1 =
				// 0.5, so the scale is halfway toward 0.8. Before 0.48 the clamp keeps the start
				// scale.
				_Lerp = Mathf.Clamp01( (m_MoveToCarParams.m_Timer - m_MoveToCarParams.m_ScaleStartTime) / m_MoveToCarParams.m_ScaleDuration );
				m_Transform.localScale = Vector3.Lerp( m_MoveToCarParams.m_ScaleFrom, m_MoveToCarParams.m_ScaleTo, _Lerp );
			}
			else
			{
				m_MoveToCarParams.m_IsMoveDone = true;
				m_Transform.position = m_MoveToCarParams.m_EndPos;
				// Getting out ends in Idle and drops the car from both the selection and the
				// candidate list. Getting in keeps the fish Interacting with the car-idle
				// animation.
				if ( !m_MoveToCarParams.m_EnterTheCar )
				{
					m_GameObject.SetActive( true );
					m_MyObject.GetComponent<Car>().LeaderIsInCar( false );
					SetState(FishState.Idle, true);
					
					RemoveMe( m_MyObject );
				}
				else
				{
					PlayAnim( "Car_Idle", true );
					m_MyObject.GetComponent<Car>().LeaderIsInCar( true );
                }
			}
		}
	}
	
	private void ExitInteractingWithCar()
	{
		collider.enabled = true;
	}
	
	// MoveTo
	private Vector3 m_MoveToTarget;
	private Quaternion m_MoveToRotation;
	/// <summary>
	/// Returns true only when the fish is within one frame's step of the target and, if i_LookAt is
	/// set, within 1 degree of m_MoveToRotation. At speed 10 and 60 fps the step is about 0.167, so
	/// the fish keeps moving while the squared distance exceeds about 0.028.
	/// </summary>
	private bool UpdateMoveTo( float i_MoveSpeed = 10f, bool i_LookAt = true )
	{
		float _DistSQR = Vector3.SqrMagnitude( (m_Transform.position - m_MoveToTarget) );
		float _DistToMove = Time.deltaTime * i_MoveSpeed;
		float _DistToMoveSQR = _DistToMove * _DistToMove;

		if ( _DistSQR > _DistToMoveSQR )
		{
			// Move !
			m_Transform.LookAt( m_MoveToTarget );
			m_Transform.position += m_Transform.forward * _DistToMove;
		}
		else if ( i_LookAt == true && Quaternion.Angle(m_MoveToRotation, m_Transform.rotation) > 1f )
		{
			// Snaps to the target and then eases the rotation by a factor of deltaTime*5 each
			// frame, returning false until the angle falls under 1 degree.
			m_Transform.position = m_MoveToTarget;
			m_Transform.rotation = Quaternion.Lerp(m_Transform.rotation, m_MoveToRotation, (Time.deltaTime * 5f));
		}
		else
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The collider on this rigidbody's GameObject is switched off for the duration of a toy block
	/// interaction.
	/// </summary>
	public Rigidbody oPlayerCollider;
	private void EnterInteractingPressureBridge()
	{
		PressureBridge _PressureBridge = (PressureBridge) m_MyObject;
		// Stores the heading from before the walk. UpdateMoveTo's LookAt changes the heading on
		// the way, so after arriving the fish turns back to this rotation.
		m_MoveToRotation = m_Transform.rotation;
		m_MoveToTarget = _PressureBridge.m_Plate.transform.position;
		m_IsOnPressureBridge = false;
	}

	private void UpdateInteractingPressureBridge()
	{
		if( !m_IsOnPressureBridge )
		{			
			if( UpdateMoveTo(10,true) == true)
			{
				PlayAnim( idleAnim, true );
				m_IsOnPressureBridge = true;
			}
		}
		else
		{
			PressureBridge _PressureBridge = (PressureBridge) m_MyObject;
			
			// Once the fish is on the plate, it is pinned to the plate's position every frame and
			// moves with it.
			m_Transform.position = _PressureBridge.m_Plate.transform.position;
		}
	}

	private bool m_IsOnPressureBridge = false;

	private void UpdateInteractingImprovisedObjects()
	{		
		if( m_MyObject.GetObjectType == BaseInterObj.ObjectType.Ladder )
		{
			MoveToLadder_Update();
		}
		else
		{
			// The Bridge path moves at speed 3 and ignores the final rotation, then drops to Idle.
			if( UpdateMoveTo(3, false) == true )
			{
				SetState(FishState.Idle, true);
			}
		}
	}

	private void EnterInteractingHamsterTube()
	{
		// Input is disabled, the tag is hidden and the fish is marked busy for the whole ride.
		// ExitInteractingHamsterTube undoes each of these.
		InputManager.Instance.InputEnable = false;

		m_playerTag.gameObject.SetActive( false );
		m_isBusy = true;
		m_OrientationChecked = false;
		m_Speed = m_HamsterTube.m_SpeedInTube * m_HamsterTubeSpeedFactor;
		
		// Rebuilds the track as the fish's own position followed by each tube point in order. A
		// tube with 3 points gives a 4-point track that starts at the fish.
		RefManager.Instance.m_TrailManager.ClearTrack();
		TrackManager.Instance.points.Add(m_Transform.position);
		
		RefManager.Instance.m_Camera.GetComponent<CameraManager>().FollowObj(gameObject, CameraManager.FollowObjType.none);

		for(int i = 0; i < m_HamsterTube.GetPointsCount(); i++)
		{
			Vector3 _NewPoint = m_HamsterTube.GetPoint(i).m_Transform.position;
			TrackManager.Instance.points.Add(_NewPoint);
		}
		
		m_NextFloor = m_HamsterTube.GetOutputFloor();

		m_LastPointToReach = m_HamsterTube.GetPoint(m_HamsterTube.GetPointsCount() - 1).m_Transform.position;
		
		m_isRiding = false;
		
		//Make Sure The Fish doesn n't collide While moving Thru the hamster tube
		collider.enabled = false;
    }
	
	private void UpdateInteractingHamsterTube()
	{
		if ( TimerActive )
		{
			m_TimeoutDelay -= Time.deltaTime;
		}

		// The phases are tried in priority order: falling after the ride, then finishing at the
		// tube's end, and otherwise travelling along the track. While a fall is running, the speed
		// grows by the square of deltaTime*9.8 each frame. At 0.02 s per frame that adds about
		// 0.038 per frame.
		if ( m_FallHeight != 0 )
		{
			float _Acceleration = Time.deltaTime * 9.8f;
			m_FallSpeed += _Acceleration * _Acceleration;
			// When a step would overshoot, the fish drops exactly the rest of the height. A fall
			// taller than 2 also cancels the fish's pitch, and the followers copy the fish's
			// rotation.
			if ( m_FallSpeed >= m_FallHeight )
			{
				m_Transform.position -= Vector3.up * m_FallHeight;
				m_FallHeight = 0.0f;
				m_FallSpeed = 0.0f;
				if(m_InitialFallHeight > 2)
				{
					m_Transform.rotation *= Quaternion.Euler(-m_Transform.eulerAngles.x, 0, 0);
				}
				for ( int i = 0; i < GoldfishManager.Instance.GetFollowersCount(); i++ )
				{
					GoldfishManager.Instance.GetFollower(i).m_Transform.rotation = m_Transform.rotation;
				}
				SetState(FishState.Idle, false);
			}
			else
			{
				m_Transform.position -= Vector3.up * m_FallSpeed;
				m_FallHeight -= m_FallSpeed;
			}
		}
		else if ( m_OrientationChecked == true || Vector3.SqrMagnitude(m_LastPointToReach - m_Transform.position) < 0.25f )
		{
			// This branch is reached within 0.5 of the last point (0.25 squared), and the flag
			// keeps it active on later frames.
			if( !m_OrientationChecked )
				m_OrientationChecked = true;

			if ( !m_HtOutSfx )
			{
				PlayHtOutSFX();
				m_HtOutSfx = true;
				HamsterTube.m_Selected = false;
			}
			
			for ( int i = 0; i < GoldfishManager.Instance.GetFollowersCount(); i++ )
			{
				Follower _Follower = GoldfishManager.Instance.GetFollower(i);
				// Any follower still Interacting starts the timer. Until the timer expires, the
				// whole method returns and the fish waits; after it expires, each follower still
				// inside is pulled out.
				if ( _Follower.GetState() == FishState.Interacting )
				{
					if ( TimerActive == false )
					{
						TimerActive = true;
					}

					if ( m_TimeoutDelay < 0.0f )
					{
						ForceQuit( _Follower.gameObject, i );
					}
					else
					{
						return;
                    }
				}
			}
			
			TimerActive = false;
			m_TimeoutDelay = m_TimeoutDelayValue;

			// Runs once every follower is out. It resets the timer, moves the last point far away,
			// releases the camera, clears the track and probes down to 40 units to pick the
			// landing floor.
			m_LastPointToReach = new Vector3( 1000f, 1000f, 1000f );
			RefManager.Instance.m_Camera.GetComponent<CameraManager>().StopFollowingObj(false);
			RefManager.Instance.m_TrailManager.ClearTrack();
			
			InputManager.Floor _NextFloor = m_NextFloor;
			m_Raycast.origin = m_Transform.position;
			m_Raycast.direction = Vector3.down;
			m_FallHeight = 0f;
			m_FallSpeed = 0f;
			if( Physics.Raycast(m_Raycast, out oHit, 40, InputManager.m_CollisionMask) )	
			{
				if ( m_InitialFallHeight == -1 )
					m_InitialFallHeight = oHit.distance;

				// On the first-floor layer, a fall happens only when the tube outputs to the first
				// floor. On the second- and third-floor layers, a first-floor output just sets the
				// floor, and any other output sets that layer's floor and falls the hit distance.
				// For example, an output of knSecond over a second-floor hit 1.5 below sets
				// knSecond and falls 1.5.
				if( oHit.collider.gameObject.layer == InputManager.s_FloorLayer )
				{
					if (_NextFloor == InputManager.Floor.knFirst)
					{
						InputManager.Instance.SetFloor( _NextFloor );
						m_FallHeight = oHit.distance;
					}
				}
				else if( oHit.collider.gameObject.layer == InputManager.s_Floor2Layer )
				{
					if (_NextFloor == InputManager.Floor.knFirst)
					{
						InputManager.Instance.SetFloor( _NextFloor );
					}
					else
					{
						InputManager.Instance.SetFloor (InputManager.Floor.knSecond);
						m_FallHeight = oHit.distance;
					}
				}
				else if( oHit.collider.gameObject.layer == InputManager.s_Floor3Layer )
				{
					if (_NextFloor == InputManager.Floor.knFirst)
					{
						InputManager.Instance.SetFloor (_NextFloor);
					}
					else
					{
						InputManager.Instance.SetFloor (InputManager.Floor.knThird);
						m_FallHeight = oHit.distance;
					}
				}
				else
				{
					InputManager.Instance.SetFloor( InputManager.Floor.knFirst );
				}
			}
			
			// With no fall to run, Idle is entered at once. Otherwise the falling branch takes
			// over on later frames and ends in Idle.
			if( m_FallHeight == 0f )
			{
				SetState(FishState.Idle, false);
			}
		}
		else
		{
			m_TrackTransform = m_TrackManager.move(m_TrackTransform, m_Speed * Time.deltaTime, 0.05f);
			m_Point = m_TrackManager.getPosition(m_TrackTransform);
			m_Tangent = m_TrackManager.getTangent(m_TrackTransform);
			// An unchanged position means the cursor hit the end of the track. The fish then
			// coasts forward at half speed until it is within about 0.71 (0.5 squared) of the last
			// point, and then snaps there.
			if ( m_Point == m_PointLastFrame )
			{
				m_Transform.position += m_Transform.forward * (m_Speed / 2) * Time.deltaTime;
				Vector3 _Distance = m_LastPointToReach - m_Transform.position;
				if ( _Distance.sqrMagnitude < 0.5f )
				{
					m_OrientationChecked = true;
					m_Transform.position = m_LastPointToReach;
				}
			}
			else
			{
				m_Transform.forward = m_Tangent;
				m_Transform.position = m_Point;
			}

			m_PointLastFrame = m_Point;
		}
	}

	private void ForceQuit( GameObject i_Follower, int i_Index )
	{
		// Places the follower on the player and reattaches it at its index, so it leaves the tube
		// without finishing the ride.
		i_Follower.transform.position = m_Transform.position;
		Follower _Follower = i_Follower.GetComponent<Follower>();
		_Follower.FollowLeader( RefManager.Instance.m_Player, i_Index );
	}
	
	private void ExitInteractingHamsterTube()
	{
		// Lifts the fish 0.25 and restores collision, input, the tag and the sound flag.
		m_Transform.position = new Vector3( m_Transform.position.x, m_Transform.position.y + 0.25f, m_Transform.position.z );
		m_InitialFallHeight = -1;
        m_Collider.enabled = true;
		m_HamsterTube.StopAnim();
		m_isBusy = false;
		InputManager.Instance.ResetInput();
		InputManager.Instance.InputEnable = true;

		m_HtOutSfx = false;

		m_playerTag.gameObject.SetActive( true );
		LaunchPlayerTagAnim( "FX_PlayerTag_ON" );

		RemoveMyObject( m_MyObject );
		// The whole candidate list is cleared, so objects near the exit are not offered until
		// their triggers are entered again.
		m_InterObjectList.Clear();
	}
	
	private void EnterInteractingToyBlock()
	{
        // Clears the trail and resets the track cursor so that no leftover path is followed under
        // the block.
        RefManager.Instance.m_TrailManager.ClearTrack();
        m_TrackTransform.Reset();
		oPlayerCollider.gameObject.collider.enabled = false;
	}
	
	private void UpdateInteractingToyBlock()
	{
		// The fish moves toward m_MoveToTarget at 10 units per second only while the block moves
		// and the flag is set, and it clears the flag within 0.5 of the target.
		if (m_ToyBlock.isMoving && m_MovingUnderToyBlock)
		{	
			if(Vector3.Distance(m_Transform.position, m_MoveToTarget) >= 0.5f)
			{
				m_Transform.LookAt( m_MoveToTarget );
				
				m_Transform.position += m_Transform.forward * Time.deltaTime * 10;
			}
			else
			{
				m_MovingUnderToyBlock = false;
			}
		}
	}
	
	private void ExitInteractingToyBlock()
	{
		oPlayerCollider.gameObject.collider.enabled = true;
	}

	// Pressure Plate
	private void EnterInteractingPressurePlate()
	{
		// Records the plate's state on entry. The fish stays Interacting until that state changes
		// and then goes Idle, which runs the exit below.
		m_CurrentPlateState = m_MyObject.isActive;
	}

	private void UpdateInteractingPressurePlate()
	{
		if (m_CurrentPlateState != m_MyObject.isActive)
		{
			SetState(FishState.Idle, false);
		}
	}

	private void ExitInteractingPressurePlate()
	{
		RemoveMyObject( m_MyObject );
		InputManager.Instance.ResetInput();
	}
	
	private bool m_CurrentPlateState;
	
	// Moving
    public override void UpdateMoving()
	{
        // The base update runs first. A busy fish then only clears the trail every frame, so no
        // path can build up during a ride.
        base.UpdateMoving();
		
		if(isBusy)
		{
			RefManager.Instance.m_TrailManager.ClearTrack();
			return;
		}
		
		// Path following pauses until a bump push has finished (mFishPushStep reaches 2).
		if (m_TrackManager.points.Count > 0 && mFishPushStep > 1)
		{
			// While riding, the fish is carried along the track at m_Speed inside a hamster
			// bubble. Within 0.5 of the last point it releases the camera and bubble, clears the
			// trail and applies m_NextFloor.
			m_LastTrackTransform = m_TrackTransform;
			float _Length = trail.length();
			if (m_isRiding == true)
			{
				if(m_HamsterBubble == null)
				{
					m_HamsterBubble = RefManager.Instance.GetHamsterBubble();
					m_HamsterBubble.Enable();
				}
				m_HamsterBubble.SetPosition(m_Transform.position);
				
				m_TrackTransform = m_TrackManager.move(m_TrackTransform, m_Speed * Time.deltaTime, 0.05f);
				Vector3 _Position = m_TrackManager.getPosition(m_TrackTransform);
				Vector3 _Tangent = m_TrackManager.getTangent(m_TrackTransform);

				m_Transform.forward = _Tangent;
				m_Transform.position = _Position;

				if( Vector3.Distance( m_LastPointToReach,m_Transform.position ) < 0.5f)
				{
					m_LastPointToReach = new Vector3( 1000f, 1000f, 1000f );
					m_isRiding = false;
					RefManager.Instance.m_Camera.GetComponent<CameraManager>().StopFollowingObj(false);
					if(m_HamsterBubble != null)
					{
						m_HamsterBubble.Disable();
						m_HamsterBubble = null;
					}
					
					RefManager.Instance.m_TrailManager.ClearTrack();
					InputManager.Instance.SetFloor(m_NextFloor);
				}
			}
			else
			{
				float _DistanceFromEndOfTrack = _Length - m_TrackTransform.distance;
				Rigidbody _Rigidbody = m_Rigidbody;

				// Speed ramps by m_Acceleration each frame up to m_RunSpeed. With 0.5 and 8, it
				// reaches full speed after 16 frames.
				m_Speed = Mathf.Min( m_Speed + m_Acceleration, m_RunSpeed );
				
				float _MoveFactor = m_Speed * Time.deltaTime;
				float _BreakFactor = _MoveFactor;
				// The brake distance is one frame's step, plus 2 while mouse button 0 is held.
				// While dragging, the fish therefore stops following about 2 units before the
				// trail's end.
				if ( Input.GetMouseButton( 0 ) )
				{
					_BreakFactor += 2f;
				}

				if ( _DistanceFromEndOfTrack >= _BreakFactor ||
					InputManager.Instance.GetInputMode() != InputManager.InputMode.knPlayerMove && _DistanceFromEndOfTrack >= _BreakFactor )
				{
					TrackTransform oldTrackTransform = m_TrackTransform;
					m_TrackTransform = m_TrackManager.move( m_TrackTransform, _MoveFactor, 0.05f );

					// If the track did not advance the cursor, its distance is pushed forward by
					// the step anyway so that progress continues.
					if ( m_TrackTransform.distance == oldTrackTransform.distance )
					{
						m_TrackTransform.distance += _MoveFactor;
					}

					if (m_TrackTransform.distance > 0.0f)
					{
						Vector3 _Tangent = m_TrackManager.getTangent(m_TrackTransform);
						m_Transform.forward = _Tangent;
					}
					if ( !_Rigidbody.isKinematic )
                    {
						// The motion is applied as a velocity toward the track point rather than a
						// position change, so physics collisions still act on the fish.
						Vector3 _ToTrackPoint = m_TrackManager.getPosition(m_TrackTransform) - transform.position;
						_Rigidbody.velocity = _ToTrackPoint.normalized * m_Speed;
					}
				}
				else if ( !Input.GetMouseButton( 0 ) && GetState() != FishState.Idle  && m_MyBubble == null )
				{
					// The fish stops here only when the button is released, it is not already Idle
					// and it is not in a bubble. The tag is turned back on.
					m_Speed = 0.0f;
					_Rigidbody.velocity = Vector3.zero;
					LaunchPlayerTagAnim( "FX_PlayerTag_ON" );
					SetState(FishState.Idle);
				}
				else if ( m_IsFXPlayerTagActivatePlaying == true && IsMoving() == true )
				{
					// While the Activate tag animation has run and the fish is moving, velocity is
					// zeroed and OFF is requested. LaunchPlayerTagAnim ignores that request until
					// Activate has ended.
					if( !_Rigidbody.isKinematic )
					{
						_Rigidbody.velocity = Vector3.zero;
					}

					LaunchPlayerTagAnim( "FX_PlayerTag_OFF" );
				}	
				else if (!_Rigidbody.isKinematic)
				{
					_Rigidbody.velocity = Vector3.zero;
				}
				
				if ( Input.GetMouseButton( 0 ) && m_MyBubble == null )
				{
					// Decided every frame from the distance left after this frame's move. SetState
					// returns without reloading when the state is unchanged, so the swim animation
					// is not restarted each frame.
					float _DistanceFromEndOfTrackAfterMove = _Length - m_TrackTransform.distance;

					if (_DistanceFromEndOfTrackAfterMove >= m_DistanceToStartRunning)
					{
						SetState(FishState.MovingFast);
					}
					else
					{
						SetState(FishState.MovingSlow);
					}
				}
			}
		}

		if (mFishPushStep < 2)
		{
			// The push is applied directly to the transform, so it works whether or not the
			// rigidbody is kinematic.
			if (mFishPushStep == 0)
			{
				m_Transform.position += mVectorPush;
			}
			else
			{
				m_Transform.position += mVectorPush / 2;
			}
			mFishPushStep++;
		}
	}
	
	// State Machine
	public override bool SetState(FishState i_State, bool i_Force = false)
	{
		// A request for the current state does nothing unless forced.
		if (GetState() == i_State && !i_Force)
		{
			return false;
		}
		else
        {
			// States driven by the trail or by gravity use physics. All others make the rigidbody
			// kinematic, so moves done through the transform are not undone by physics.
			if ( i_State == FishState.MovingFast ||
			     i_State == FishState.MovingSlow ||
			     i_State == FishState.Fall ||
			     i_State == FishState.Idle )
			{
				if ( m_Rigidbody.isKinematic )
					m_Rigidbody.isKinematic = false;
			}
			else
			{
				if ( !m_Rigidbody.isKinematic )
					m_Rigidbody.isKinematic = true;
			}

			m_StateMachine.SetState((int)i_State, i_Force);
			return true;
		}
	}

	private bool IsInterObjCloseEnought( BaseInterObj i_Object )
	{
		// Car and PressureBridge count as always close. A tube counts within 4 units of either end
		// (16 squared). Any other object counts when the trail's last control point is within
		// about 3.46 units of it (12 squared).
		float _SqrDist = 0f;

		if( i_Object.GetObjectType == BaseInterObj.ObjectType.Car ||
			i_Object.GetObjectType == BaseInterObj.ObjectType.PressureBridge )
		{
			return true;
		}
		else if( i_Object.GetObjectType == BaseInterObj.ObjectType.HamsterTube )
		{
			HamsterTube _HamsterTube = (HamsterTube) i_Object;

			float _SqrDistStart = (m_Transform.position - _HamsterTube.m_StartingTube.transform.position).sqrMagnitude;
			float _SqrDistEnd = (m_Transform.position - _HamsterTube.m_EndingTube.transform.position).sqrMagnitude;

			return (_SqrDistStart <= 16f || _SqrDistEnd <= 16f);
		}
		else
		{
			_SqrDist = (m_TrackManager.GetControlPointPos( m_TrackManager.points.Count - 1 ) - i_Object.m_Transform.position).sqrMagnitude;
			return _SqrDist <= 12f;
		}
	}

	private bool IsInPlayerMove( BaseInterObj i_Object )
	{
		// A true result blocks auto-activation while input is in player-move mode. These four
		// types are exempt.
		if( i_Object.GetObjectType == BaseInterObj.ObjectType.PressureBridge ||
			i_Object.GetObjectType == BaseInterObj.ObjectType.Ladder ||
		    i_Object.GetObjectType == BaseInterObj.ObjectType.Bridge ||
		    i_Object.GetObjectType == BaseInterObj.ObjectType.HamsterTube )
		{
			return false;
		}

		if ( InputManager.Instance.GetInputMode() == InputManager.InputMode.knPlayerMove )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private bool IsPlayerAtEndOfPath( BaseInterObj i_Object )
	{
		// Bridges, ladders and pressure bridges always count as reached. Other objects need less
		// than 3 units of trail left, and a tube also accepts an empty trail, which other types do
		// not.
		float _Length = trail.length();
		
		if ( i_Object.GetObjectType == BaseInterObj.ObjectType.PressureBridge ||
			 i_Object.GetObjectType == BaseInterObj.ObjectType.Ladder ||
			 i_Object.GetObjectType == BaseInterObj.ObjectType.Bridge )
		{
			return true;
		}
		else if( i_Object.GetObjectType == BaseInterObj.ObjectType.HamsterTube )
		{
			return (_Length == 0) || ((_Length - m_TrackTransform.distance) < 3f);
		}
		else
		{
			return (_Length != 0) && ((_Length - m_TrackTransform.distance) < 3f);
		}
	}

	private bool IsObjectSelected( BaseInterObj i_Object )
	{
		// Bridges, ladders and pressure bridges count as selected without a selection step.
		if ( i_Object.GetObjectType == BaseInterObj.ObjectType.PressureBridge ||
			i_Object.GetObjectType == BaseInterObj.ObjectType.Ladder ||
			i_Object.GetObjectType == BaseInterObj.ObjectType.Bridge )
		{
			return true;
		}
		else
        {
			return i_Object.IsSelected;
        }
	}

	private void CheckToInteract()
	{
		// Nothing is ranked while the popup is locked or an interaction is running.
		if ( HUDGameScreen.Instance.m_InteractivePopup.IsLocked || GetState() == FishState.Interacting )
			return;

		int _IndexMin = -1;
		int _IndexMin2 = -1;

		int _Size = m_InterObjectList.Count;
		for ( int i = 0 ; i < _Size ; ++i )
		{
			BaseInterObj _Obj = m_InterObjectList[i].m_Obj;
			if ( _Obj.GetObjectType == BaseInterObj.ObjectType.HamsterTube )
			{
				HamsterTube _HT = (HamsterTube)_Obj;
				float _SqrDist1 = (m_Transform.position - _HT.m_StartingTube.transform.position).sqrMagnitude;
				float _SqrDist2 = (m_Transform.position - _HT.m_EndingTube.transform.position).sqrMagnitude;
				// A tube is measured from whichever end is closer.
				m_InterObjectList[i].m_SqrDist = _SqrDist1 < _SqrDist2 ? _SqrDist1 : _SqrDist2;
			}
			else if ( _Obj.GetObjectType == BaseInterObj.ObjectType.PressurePlate &&
					  ((PressurePlate)_Obj).m_GotABlock == true )
			{
				// A plate that already holds a block is ranked last.
				m_InterObjectList[i].m_SqrDist = float.MaxValue;
			}
			else
			{
				m_InterObjectList[i].m_SqrDist = (m_InterObjectList[i].m_Obj.m_Transform.position - m_Transform.position).sqrMagnitude;
			}
			
			// Keeps the two smallest distances in one pass. For [9, 4, 1], the nearest goes 0,
			// then 1, then 2, while the second goes from none to 0 to 1, so object 2 is offered
			// first and object 1 second.
			if ( _IndexMin == -1 || m_InterObjectList[i].m_SqrDist < m_InterObjectList[_IndexMin].m_SqrDist )
			{
				if ( _IndexMin != -1 )
					_IndexMin2 = _IndexMin;
				_IndexMin = i;
			}
			else if ( _IndexMin2 == -1 || m_InterObjectList[i].m_SqrDist < m_InterObjectList[_IndexMin2].m_SqrDist )
			{
				_IndexMin2 = i;
			}
		}

		if ( _IndexMin >= 0 )
		{
			// The second candidate is tried only when the nearest one was not handled.
			bool _ForceDenied = ShowInteractivePopup( m_InterObjectList[_IndexMin].m_Obj );
			if ( !_ForceDenied && _IndexMin2 >= 0 )
				ShowInteractivePopup( m_InterObjectList[_IndexMin2].m_Obj );
			
			if ( m_MakePopupHide )
			{
				HideInteractivePopup();
				m_MakePopupHide = false;
			}
		}
	}
	
	public void OnTriggerEnter( Collider i_Object )
	{
		GameObject _Object = i_Object.gameObject;
		// While the popup is locked, only item-layer triggers get through.
		if ( HUDGameScreen.Instance.m_InteractivePopup.IsLocked 
				&& _Object.layer != (int)(ObstTeamDefine.Trigger_Layers.KItem) )
			return;

		if( _Object.layer == (int)(ObstTeamDefine.Trigger_Layers.KInteractive) )
		{
			// Climbs from the trigger's parent toward the root until a BaseInterObj is found.
			// Reaching the root without one drops the trigger.
			BaseInterObj _IO = _Object.transform.parent.gameObject.GetComponent<BaseInterObj>();

			GameObject _CurrObj = _Object.transform.parent.gameObject;
			while ( _IO == null && _CurrObj != null )
			{
				_IO = _CurrObj.GetComponent<BaseInterObj>();
				if( _IO == null && _CurrObj.transform.parent == null )
					return;
				if( _IO == null )
					_CurrObj = _CurrObj.transform.parent.gameObject;
			}

			if ( _IO != null )
			{
				AddMeToInterObjectList( _IO );
			}
		}

		if( _Object.layer == (int)(ObstTeamDefine.Trigger_Layers.KItem) )
		{
			// Marbles are picked up on contact. An EndPoint trigger closes the pause popup, and if
			// RefManager has an end point, its end trigger ends the level.
			if( _Object.tag == "Marble" )
			{
				StarMarble _Marble = _Object.GetComponent<StarMarble>();
				if( _Marble )
				{
					_Marble.PickedUp();
				}
			}
		}
		else if( _Object.tag == "EndPoint" )
		{
			if(PausePopup.Instance)
			{
				PausePopup.Instance.ForcedOut();
			}
			if( RefManager.Instance.m_EndPoint )
			{
				RefManager.Instance.m_EndTrigger.LevelEnd();
			}
		}
	}

	public void RemoveMyObject( BaseInterObj i_Object )
	{
		// Clears the selection only when it matches, so a caller holding a different object cannot
		// clear the current one.
		if ( m_MyObject == i_Object )
			m_MyObject = null;
	}

	public void RemoveMe( BaseInterObj i_Object )
	{
		RemoveMyObject( i_Object );
		RemoveMeFromInterObjectList( i_Object );
	}

	private void RemoveMeFromInterObjectList( BaseInterObj i_Object )
	{
		int _Size = m_InterObjectList.Count;
		// Stops at the first match. Because AddMeToInterObjectList refuses duplicates, there is
		// never a second one.
		for ( int iObj = 0 ; iObj < _Size ; ++iObj )
		{
			if ( m_InterObjectList[iObj].m_Obj == i_Object )
			{
				m_InterObjectList.RemoveAt(iObj);
				break;
			}
		}
	}

	private void AddMeToInterObjectList( BaseInterObj i_Object )
	{
		int _Size = m_InterObjectList.Count;
		for ( int iObj = 0 ; iObj < _Size ; ++iObj )
		{
			if ( m_InterObjectList[iObj].m_Obj == i_Object )
			{
				Debug.LogWarning( "AddMeToInterObjectList: Trying to add an InterObject that already exist." );
				return;
			}
		}
		InteractingWith _IW = new InteractingWith();
		_IW.m_Obj = i_Object;
		_IW.m_SqrDist = 0f;
		m_InterObjectList.Add( _IW );
	}

	private bool ShowInteractivePopup( BaseInterObj i_Object )
	{
		// A true result means the object was handled and CheckToInteract should not try the next
		// candidate.
		if ( m_MyObject == i_Object )
		{
			// We are already activating this object
			return true;
		}
		else if ( i_Object.IsAutoActivated == true )
		{
			// Auto-activated objects need all four checks to pass. The object is then selected and
			// asked to accept its required fish, and it is deselected again if it still is not
			// active.
			bool _IsCloseEnough = IsInterObjCloseEnought( i_Object );
			bool _IsInManualMode = IsInPlayerMove( i_Object );
			bool _IsAtEndOfPath = IsPlayerAtEndOfPath( i_Object );
			bool _IsSelected = IsObjectSelected( i_Object );

			if ( !_IsInManualMode && _IsCloseEnough &&	_IsAtEndOfPath && _IsSelected )
			{
				m_MyObject = i_Object;
				m_MyObject.AcceptRequiredFishs();
				
				if ( !m_MyObject.isActive )
				{
					// Well... This object cannot be activated (probably requiring more elements)
					m_MyObject = null;
				}
			}
			else
			{
				return false;
			}
		}
		else if ( HUDGameScreen.Instance.IsHUDVisualEnable )
		{
			// Manual objects are offered only when inactive, or when they are pressure plates. A
			// hidden popup is shown through ShowRequiredFishs and selects the object. A popup
			// already open only flags a hide once it is confirmed or denied.
			if ( !i_Object.isActive || i_Object.GetObjectType == BaseInterObj.ObjectType.PressurePlate )
			{
				if ( !HUDGameScreen.Instance.m_InteractivePopup.m_GameObject.activeSelf )
				{
					// Player can interact with this object
					bool _IsPopupShown = i_Object.ShowRequiredFishs();
					if ( _IsPopupShown )
						m_MyObject = i_Object;
				}
				else
				{
					if ( HUDGameScreen.Instance.m_InteractivePopup.GetState() == InteractionPopup.InteractionPopupState.Confirmed ||
						HUDGameScreen.Instance.m_InteractivePopup.GetState() == InteractionPopup.InteractionPopupState.Denied )
					{
						m_MakePopupHide = true;
					}
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
		return true;
	}

	private void HideInteractivePopup()
	{
        if ( m_MyObject == null )
            return;

		// A selected tube keeps its required-fish display, and the ridden tube's
		// m_DontUseAgainRightNow is cleared only when the fish is not busy.
		if ( m_MyObject.GetObjectType == BaseInterObj.ObjectType.HamsterTube )
		{
			if ( !m_MyObject.IsSelected )
				m_MyObject.HideRequiredFishs();
			if ( !m_isBusy && m_HamsterTube != null )
				m_HamsterTube.m_DontUseAgainRightNow = false;
		}
		else
		{
			m_MyObject.HideRequiredFishs();
		}

		m_MyObject = null;
	}

	public void OnTriggerExit(Collider i_Object)
	{
		// Like the enter handler, this is ignored while the popup is locked, and it uses the same
		// climb to find the BaseInterObj.
		if( HUDGameScreen.Instance.m_InteractivePopup.IsLocked )
			return;

		GameObject _Object = i_Object.gameObject;
		if( _Object.layer == (int)(ObstTeamDefine.Trigger_Layers.KInteractive) )
		{

			BaseInterObj _IO = _Object.transform.parent.gameObject.GetComponent<BaseInterObj>();
			
			GameObject _CurrObj = _Object.transform.parent.gameObject;
			while ( _IO == null && _CurrObj != null )
			{
				_IO = _CurrObj.GetComponent<BaseInterObj>();
				if( _IO == null && _CurrObj.transform.parent == null )
					return;
				if( _IO == null )
					_CurrObj = _CurrObj.transform.parent.gameObject;
			}

			if ( _IO == null )
			{
				Debug.LogError( "Player::OnTriggerExit: BaseInterObj not found in this object." );
				return;
			}
			else if ( GetState() == FishState.Interacting && m_MyObject == _IO )
			{
				// An object being interacted with stays in the list when its trigger is left
				// mid-interaction.
				return;
			}
			else
			{
				if ( m_MyObject == _IO )
					HideInteractivePopup();
				
				RemoveMeFromInterObjectList( _IO );
			}
		}
	}

	public override void OnCollisionEnter(Collision i_Collision)
	{
		int _Layer = i_Collision.gameObject.layer;
		// Touching a floor layer updates the current floor before the base handling runs.
		if (_Layer == InputManager.s_FloorLayer)
		{
			InputManager.Instance.SetFloor(InputManager.Floor.knFirst);
		}
		else if( _Layer == InputManager.s_Floor2Layer )
		{
			InputManager.Instance.SetFloor(InputManager.Floor.knSecond);
		}
		else if( _Layer == InputManager.s_Floor3Layer )
		{
			InputManager.Instance.SetFloor(InputManager.Floor.knThird);
		}

		base.OnCollisionEnter( i_Collision );
	}
	
	protected override bool CheckFloorFall()
	{
		bool bResult = base.CheckFloorFall();
		if( bResult )
		{
			// Several interactions turn the collider off, so a fall reported by the base turns it
			// back on.
			collider.enabled = true;
		}
		return bResult;
	}
	
	private void EnterInteractingBlower()
	{
		// Disabling motion also hides the tag. The handler subscribes to the blower's completion
		// event and walks to the alignment point with the camera following.
		IsMotionEnabled = false;
		
		BubbleBlower _Blower = (BubbleBlower)m_MyObject;
		_Blower.BubbleComplete += new BubbleBlowerEvent( OnBubbleComplete );
		m_MoveToPos = _Blower.m_AlignmentPoint.m_Transform.position;
		
		RefManager.Instance.m_Camera.GetComponent<CameraManager>().FollowObj( gameObject, CameraManager.FollowObjType.none );
	}
	
	private void UpdateInteractingBlower()
	{
		// Once a bubble has been left and the fish is waiting for its mates, Interacting is forced
		// back to Idle.
		if ( m_WaitHisMates )
			SetState(FishState.Idle, true);
		
		if ( !m_Transform.rigidbody.isKinematic )
			m_Transform.rigidbody.velocity = Vector3.zero;
		m_Transform.LookAt( m_MoveToPos );
		
		Vector3 _Move = m_Transform.forward * Time.deltaTime * 10.0f;
		
		// Arrives when the remaining squared distance is within one frame's squared step at speed
		// 10, then snaps into place, goes Idle and broadcasts the end of the move.
		if ( Vector3.SqrMagnitude( m_Transform.position - m_MoveToPos ) <= _Move.sqrMagnitude )
		{
			m_Transform.position = m_MoveToPos;
			SetState(FishState.Idle);
			
            BroadcastMoveToEnded();
		}
		else
		{
			m_Transform.position += _Move;
		}
	}
	
	private void ExitInteractingBlower()
	{
		m_playerTag.gameObject.SetActive( false );
		allowInteraction = false;

		// Faces the blower, marks it inactive, and drops it from the selection and the candidate
		// list.
		m_Transform.LookAt( m_MyObject.m_Transform );
		m_MyObject.isActive = false;
		
		RemoveMe( m_MyObject );
    }
	
	IEnumerator StopMoveSmoothy( Transform i_Transform )
	{
		// Waits 0.2 seconds, then clears the track and turns toward the given transform.
		yield return new WaitForSeconds(0.2f);
		m_TrackManager.clear();
		m_Transform.LookAt( i_Transform );
	}
	
	public override void PrepareForBubbleTravel( BubbleBlower i_Blower )
	{
		base.PrepareForBubbleTravel( i_Blower );

		placingHelper( i_Blower );
	}

	public void placingHelper(BubbleBlower i_Blower)
	{
		// Records how many fish the blower carries, which is the count Update waits on, and sets
		// the alignment target before entering Interacting.
		m_BlowerFishCount = i_Blower.GetCustomersTotalCount();

		m_MoveToRotation = i_Blower.m_AlignmentPoint.m_Transform.rotation;
		m_MoveToTarget = i_Blower.m_AlignmentPoint.m_Transform.position;
		
		SetState( FishState.Interacting );
		
		RefManager.Instance.m_TrailManager.ClearTrack();
	}
	
	public override void JumpInBubble( Bubble bubble, Vector3 oStartPoint )
	{
		// The collider is off before the base puts the fish in the bubble.
		collider.enabled = false;
		
		base.JumpInBubble(bubble, oStartPoint);
	}
	
	public override void JumpBubble()
	{
		m_MyBubble = null;
		
		// From here, Update keeps the player frozen until BubblePop reaches zero.
		m_WaitHisMates = true;
		
		base.JumpBubble();
    }
	
	private void OnBubbleComplete( BubbleBlower bubbleBlower, Bubble bubble )
	{
		// True when the rider's runtime type is Player or a type Player derives from. The camera
		// and interaction are released and the handler unsubscribes.
		if( bubble.rider.GetType().IsAssignableFrom(typeof(Player)) )
		{			
			// Added at each use of a blower, so taken off once the player's own bubble is done.
			bubbleBlower.BubbleComplete -= OnBubbleComplete;
			RefManager.Instance.m_Camera.GetComponent<CameraManager>().StopFollowingObj(false);
			allowInteraction = true;
		}
	}

	public void ClimbLadder( Vector3 i_In, Vector3 i_Out )
	{
		// The in and out points are stored before the forced state change so the ladder load step
		// can read them.
		m_MoveToLadderIn = i_In;
		m_MoveToLadderOut = i_Out;

		SetState(FishState.Interacting, true);
		RefManager.Instance.m_TrailManager.ClearTrack();
	}
	
	public void RideTube( HamsterTube i_Tube)
	{
		PlayHtInSFX();
		// Stored before the state change because EnterInteractingHamsterTube reads it.
		m_HamsterTube = i_Tube;
		SetState(FishState.Interacting, true);   
	}

	public void InteractWithToyBlock( ToyBlock ao_ToyBlock )
	{
		m_ToyBlock = ao_ToyBlock;
		m_MovingUnderToyBlock = false;
		SetState(FishState.Interacting, true);
	}

	public void StopInteractWithToyBlock()
	{
		// Not forced, so the state machine is left unchanged if the fish is already Idle.
		m_isBusy = false;
		SetState(FishState.Idle);
	}
	
	public void OnBecameVisible()
	{
		// The HUD player marker is hidden while the fish is visible. It is shown when the fish is
		// off-screen, except during an interaction.
		if ( HUDGameScreen.Instance.m_PlayerMarker != null )
			HUDGameScreen.Instance.m_PlayerMarker.Enable( false );
	}

	public void OnBecameInvisible()
	{
		if ( HUDGameScreen.Instance.m_PlayerMarker != null && GetState() != FishState.Interacting )
			HUDGameScreen.Instance.m_PlayerMarker.Enable( true );
	}

	public void LaunchPlayerTagAnim( string i_Anim )
	{
		// After Activate is launched, other requests are ignored until
		// m_IsFXPlayerTagActivateEnded is set true. For that clip this happens only through the
		// public field, not in this method.
		if ( m_IsFXPlayerTagActivatePlaying == true && m_IsFXPlayerTagActivateEnded == false )
		{
			return;
		}

		m_IsFXPlayerTagActivatePlaying = ( i_Anim == "FX_PlayerTag_Activate" ) ? true : false;
		m_IsFXPlayerTagActivateEnded = ! m_IsFXPlayerTagActivatePlaying;

		m_playerTag.Play( i_Anim );
	}

    public bool m_IsFXPlayerTagActivateEnded = true;
	private bool m_IsFXPlayerTagActivatePlaying = false;
	private bool m_OrientationChecked = false;
	private Animation m_TrailVFX;
	private Animation m_PerkVFX;
	
	
	//Intro
	public void AnimPlayIntro()
	{
		// Plays the intro clip with the wiz sound and starts the camera's own animation.
		PlayAnim(IntroAnim, true);
		PlayWizSFX();
		RefManager.Instance.m_Camera.animation.Play();
	}
	
	public bool IsAnimPlaying()
	{
        if( m_Animation != null)
        {
            return m_Animation.isPlaying;
        }
		return false;
	}
	
	// Ending level with star
	public void AskToMoveTo( Vector3 v )
	{
		// The target is set before the forced state change. Update then drives the move and enters
		// End on arrival.
		m_MoveToTarget = v;
		SetState(FishState.MoveToEnd, true);
    }
	
	private bool IsFreeRoaming()
	{
		FishState _State = GetState();
		// False in any state where the fish is driven by a scripted move, a bubble or the end of
		// the level.
		return ( _State != FishState.Interacting &&
				 _State != FishState.RideBubble &&
				 _State != FishState.End &&
				 _State != FishState.MoveTo &&
				 _State != FishState.MoveToCar &&
				 _State != FishState.MoveToEnd );
	}

	// Perks & HUD control
	public void ColliderNotification( ColliderNotifier.ColliderNotifierData i_Data )
	{
		// The perk runs only for Coral, outside bubble travel and in free-roaming states. While a
		// toy stays in range, the music starts once and each toy not already dancing is started
		// and remembered. The first monkey also starts the dance sound.
		if ( m_PlayerType == PlayerType.Coral && !bInBubbleTravel && IsFreeRoaming() )
		{
			ToyRobot _ToyRobot = i_Data.m_Collider.gameObject.GetComponent<ToyRobot>();
			ToyMonkey _ToyMonkey = i_Data.m_Collider.gameObject.GetComponent<ToyMonkey>();
			if ( _ToyRobot != null || _ToyMonkey != null )
			{
				if ( i_Data.m_Type == ColliderNotifier.ColliderNotifierType.OnTriggerStay )
				{
					if ( !m_PerkVFX.IsPlaying( "FX_CoralMusic_On" ) )
					{
						m_PerkVFX.Play( "FX_CoralMusic_On" );

						// PlayHarmonicaSfx checks m_PlayingHarmonica, so it must run before the
						// flag is set or the sound would never start.
						PlayHarmonicaSfx();
						m_PlayingHarmonica = true;
					}

					if ( _ToyRobot != null && !_ToyRobot.IsDancing )
					{
						_ToyRobot.Dance( true );
						m_RobotsDance.Add( _ToyRobot );
					}
					else if ( _ToyMonkey != null && !_ToyMonkey.IsDancing )
					{
						_ToyMonkey.Dance( true );
						m_MonkeysDance.Add( _ToyMonkey );

						if ( !m_MonkeyIsDancing )
						{
							PlayMonkeyDance();
						}
					}
				}
				else if ( i_Data.m_Type == ColliderNotifier.ColliderNotifierType.OnTriggerExit )
				{
					// Any robot or monkey leaving stops the music and sounds. Only a toy this fish
					// started is told to stop dancing.
					m_PerkVFX.Play( "FX_CoralMusic_Off" );

					StopHarmonicaSfx();

					StopMonkeyDance();

					m_PlayingHarmonica = false;

					if ( _ToyRobot != null && _ToyRobot.IsDancing && m_RobotsDance.Contains( _ToyRobot ) )
					{
						_ToyRobot.Dance( false );
						m_RobotsDance.Remove( _ToyRobot );
					}
					else if ( _ToyMonkey != null && _ToyMonkey.IsDancing && m_MonkeysDance.Contains( _ToyMonkey ) )
					{
						_ToyMonkey.Dance( false );
						m_MonkeysDance.Remove( _ToyMonkey );
					}
				}
			}
		}
	}

	private void StopDancingRobots()
	{
		// Called on entering an interaction. It stops the music, then stops and forgets every
		// robot and monkey this fish set dancing.
		m_PerkVFX.Play( "FX_CoralMusic_Off" );

		StopHarmonicaSfx();

		m_PlayingHarmonica = false;

		if ( m_RobotsDance.Count > 0 )
		{
			for ( int i=0 ; i < m_RobotsDance.Count ; ++i )
			{
				ToyRobot _ToyRobot = m_RobotsDance[i].gameObject.GetComponent<ToyRobot>();

				if( _ToyRobot != null )
				{
					_ToyRobot.Dance(false);
				}
			}

			m_RobotsDance.Clear();
		}

		if ( m_MonkeysDance.Count > 0 )
		{
			for ( int i=0 ; i < m_MonkeysDance.Count ; ++i )
			{
				ToyMonkey _ToyMonkey = m_MonkeysDance[i].gameObject.GetComponent<ToyMonkey>();
			
				if( _ToyMonkey != null )
				{
					_ToyMonkey.Dance(false);
				}
			}
			
			m_MonkeysDance.Clear();
		}
	}
	
	// Tag on HUD
	private bool allowInteraction
	{
		set
		{
			// Write-only. It toggles the HUD extra button and the tag animation together.
			HUDGameScreen.Instance.ActiveExtraButton = value;
			if ( value == true )
				LaunchPlayerTagAnim( "FX_PlayerTag_ON" );
			else
				LaunchPlayerTagAnim( "FX_PlayerTag_OFF" );
		}
	}
	
	public bool IsMotionEnabled
	{
		get
		{
			// Reads true only when both colliders are enabled. Setting it also shows or hides the
			// tag.
			return ( m_Collider.enabled && m_FishCatcherCollider.enabled );
		}
		set
		{
			m_playerTag.gameObject.SetActive( value );
			m_Collider.enabled = value;
			m_FishCatcherCollider.enabled = value;
		}
	}
	
	protected void PlayHtInSFX()
	{
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.ht_gf_in );
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.ht_gf_loop_2D );
	}
	
	protected void PlayHtOutSFX()
	{
		m_AudioManager.StopSFX_2D( FabricManagerExt.SoundEvent.ht_gf_loop_2D );
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.ht_gf_out );
	}

	protected void PlayWizSFX()
	{
		m_AudioManager.PlaySFX_3D( FabricManagerExt.SoundEvent.sfx_gf_wiz, gameObject, 0.2f );
	}
	
	protected void PlayHarmonicaSfx()
	{
		// The harmonica play and stop calls depend on m_PlayingHarmonica, so callers must call
		// them before changing that flag.
		if ( !m_PlayingHarmonica )
			m_AudioManager.PlaySFX_3D( FabricManagerExt.SoundEvent.mus_gf_harmonica, gameObject );
	}

	protected void StopHarmonicaSfx()
	{
		if( m_PlayingHarmonica == true )
		{
			m_AudioManager.StopSFX_2D( FabricManagerExt.SoundEvent.mus_gf_harmonica );
		}
	}

	protected void PlayMonkeyDance()
	{
		// The flag lets ColliderNotification start the dance sound only once while monkeys keep
		// joining.
		m_MonkeyIsDancing = true;
		m_AudioManager.PlaySFX_3D( FabricManagerExt.SoundEvent.mk_gf_dance, gameObject );
	}

	protected void StopMonkeyDance()
	{
		m_MonkeyIsDancing = false;
		m_AudioManager.StopSFX_3D( FabricManagerExt.SoundEvent.mk_gf_dance, gameObject );
	}
	
	protected void PlayButtonPopSfx()
	{
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.rs_gf_btm_pop );
	}
}
