/*
 * Runs a launchable car through a state machine: idle, boarding, a drag-to-aim pull-back, launch,
 * physics-driven travel, impact, unloading and an optional respawn. Input arrives through
 * UpdatePress and OnRelease. SetState runs ExitState for the old state and then EnterState for the
 * new one, while Update and FixedUpdate pass per-state work to UpdateState and UpdateFixedState.
 * During aiming the rigidbody is kinematic and the car is placed by hand behind a locked launch
 * point; EnterMoving turns physics on and applies one impulse toward that point. Boarding,
 * unloading and respawn are sequenced with Invoke on method-name strings, so renaming those
 * methods breaks the timing chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Car : BaseInterObj
{

	public enum CarType : int
	{
		RACE_CAR = 0,
		JEEP = 1,
		BUS = 2,
		PLANE = 3
	};

	public CarType m_CarType;
	/// <summary>
	/// Distance from the car at which the player is dropped on exit, behind it or to its right when
	/// a wall is close behind; followers scatter relative to it.
	/// </summary>
	public float m_exitDistance = 3;

	public enum CarState : int
	{
		Idle = 0,
		PassengerIn,
		ReadyToLaunch,
		Launch,
		Moving,
		Impact,
		PassengerOut,
		Respawning,
		CancelLaunch
	}
	
	/// <summary>
	/// Changed only inside SetState, so every change runs the exit and enter hooks.
	/// </summary>
	private CarState m_State = CarState.Idle;

	public enum CarMovingState : int
	{
		OnGround = 0,
		InAir = 1,
		Landed = 2,
	};

	/// <summary>
	/// Written only by CheckIfTouchingFloor; braking in UpdateFixedMoving and impacts in
	/// OnCollisionEnter act only while it is OnGround.
	/// </summary>
	private CarMovingState m_MovingState = CarMovingState.OnGround;
	
	public GameObject m_Bumper;

	private Animation m_CarAnimation;
	private Animation m_FxAnimation;
	private Animation m_ImpactAnimation;

	public Animation m_PropellerAnimation;

	public float m_DistanceMax = 5.0f;
	public float m_SpeedMax = 20.0f;
	public float m_RangeJumpValid = 0.75f;
	/// <summary>
	/// Pads the wall raycasts in CalculateLockedRotationPos and is also the shortest pull distance
	/// a snapped direction may keep.
	/// </summary>
	static float m_CarLenght = 1.5f;
	float m_NormalPitch = 1f;
	/// <summary>
	/// Height added above a floor hit when the car is placed, in Start and SetLandedFloor.
	/// </summary>
	static float m_Offset = 0.15f;
		
	private GameObject m_Arrow;
	
	/// <summary>
	/// Square of m_DistanceMax, so pull lengths can be compared with sqrMagnitude without a square
	/// root.
	/// </summary>
	private float m_SqrDistanceMax;
	private float m_DefaultSpeedValue;
	private int m_CollisionCount;
	private GameObject m_LaunchTransform;
	public GameObject m_RiderParent;

	/// <summary>
	/// Position and flattened forward captured on entering ReadyToLaunch; the launch aims at this
	/// point and a cancelled launch slides back to it.
	/// </summary>
	private Vector3 m_LaunchLockedPos;
	private Vector3 m_LaunchLockedDir;
	/// <summary>
	/// Latest press flattened to the car's height; Vector3.zero means no press has come since
	/// ReadyToLaunch was entered.
	/// </summary>
	private Vector3 m_CurrentPressPos;
	/// <summary>
	/// Step in degrees between snapped aim directions; zero or below turns snapping off and leaves
	/// m_LockedRotationPos empty.
	/// </summary>
	public float m_LaunchLockAngle = 0f;

	/// <summary>
	/// Braking is armed only by a real landing in CheckIfTouchingFloor and runs in
	/// UpdateFixedMoving after m_BrakeTimer expires.
	/// </summary>
	private bool m_ForceBrake;
	private float m_LastVelocitySqrDist;
	private float m_InAirTimer;
	private float m_BrakeTimer;
	private float m_StableTimer;
	
	private bool m_TouchFloor = true;
	private WheelCollider[] m_Wheels;
	private float m_SpeedRotate = 0.05f;

	private GameObject m_Shadow;
	private float m_SqrMagnitude;
	private float m_RollSfxPitch;
	private bool m_PlayRevUpSound = true;

	public List<RevCarGoal> m_GoalsToReach;

	public bool m_ActiveSimpleRespawn;
	private float m_DefaultXOrientation;
	private bool m_AllowRespawn;
	private Vector3 m_RespawnPosition;
	private Quaternion m_RespawnRotation;
	public bool m_UseOneTime;
	private bool m_HasBeenUsed;
	private bool m_RespawnDone = true;
    public GameObject[] m_FishOffsets;
	private float m_InitialZoom;
	private Vector3 m_InCarCameraOffset = new Vector3( 0, 30, 0 );
	private float m_InitialCarHeight;
	public float m_BrakeForce = 10f;
	/// <summary>
	/// Squared speed at which the roll sound pitch reaches its ceiling of 2 in Update.
	/// </summary>
	private float m_MaxSqrSpeed = 1600f;

	Transform m_RespawPoint;
	protected Follower[] m_FollowersInsideCar;

	bool m_IsHoodOpen = false;
	/// <summary>
	/// Candidate pull-back points around the launch point and the selected one; -1 means no
	/// candidate is selected.
	/// </summary>
	List< Vector3 > m_LockedRotationPos = new List< Vector3 >();
	int m_LockedRotationIndex = -1;

	bool m_ReadyToLaunchFirstPress = false;

	/// <summary>
	/// Pull limit for the current aim; reset to m_DistanceMax on entering ReadyToLaunch and
	/// shortened to the selected snapped point's distance when walls are near.
	/// </summary>
	float m_CurrentSqrDistanceMax;
	float m_CurrentDistanceMax;

	Transform m_OriginalPlayerParent = null;

	/// <summary>
	/// Layers that shorten or drop snapped aim directions.
	/// </summary>
	static int s_WallMask = InputManager.s_CollisionWall|InputManager.s_CollisionWall2|InputManager.s_CollisionInterObj|InputManager.s_CollisionHeavyObj;

	static bool s_TutoPopup = false;

	/// <summary>
	/// The enlarged selection size is set while aiming and the normal size is restored in
	/// ExitState.
	/// </summary>
	Vector3 m_BoxColliderSizeSelect;
	Vector3 m_BoxColliderSize;
	/// <summary>
	/// With true, ShowRequiredFishs returns false and CloseHood never starts a respawn; with false,
	/// the one-time restriction and the used flag are both cleared.
	/// </summary>
	public void DisableCarInteraction( bool i_Disable )
	{
		m_UseOneTime = m_HasBeenUsed = i_Disable;
	}

	public Vector3 GetInCarCameraOffset()
	{
		return m_InCarCameraOffset;
	}

	public override bool isMoving
	{
		get
		{
			// The 0.2 threshold also drives UpdateMoving's settle timer.
			return rigidbody.velocity.magnitude > 0.2f;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Awake()
	{
		m_Type = ObjectType.Car;

		// The selection box is 2.5 times wider on x and 1.5 times longer on z; a size of (1, 1, 2)
		// becomes (2.5, 1, 3).
		m_BoxColliderSize = ((BoxCollider)collider).size;
		m_BoxColliderSizeSelect = Vector3.Scale( m_BoxColliderSize, new Vector3( 2.5f, 1f, 1.5f ) );


		base.Awake();

		m_SqrDistanceMax = m_DistanceMax * m_DistanceMax;

		m_Rigidbody = base.rigidbody;
		m_Rigidbody.useGravity = true;
		m_Rigidbody.isKinematic = true;

		// Goal-driven respawn is allowed only when goals were assigned; m_ActiveSimpleRespawn can
		// allow it without goals.
		m_AllowRespawn = m_GoalsToReach.Count > 0;

		// Kept so UpdateGoalsList can fall back to it when a goal's speed is zero.
		m_DefaultSpeedValue = m_SpeedMax;

		Transform l_Arrow = m_Transform.FindChild("ui");
		m_Arrow = l_Arrow != null ? l_Arrow.gameObject : null;
		if (m_Arrow == null)
		{
			Debug.LogError("Car: gameObject for the arrow could not be found.");
		}
		
		m_Wheels = base.gameObject.GetComponentsInChildren<WheelCollider>(true);

		Animation[] anim = base.gameObject.GetComponentsInChildren<Animation>(true);

		// Child animations are matched by object name; if a name repeats, the last match in the
		// array wins.
		for (int i = 0; i < anim.Length; i++)
		{
			if (anim[i].name == "Anim")
			{
				m_CarAnimation = anim[i];
			}
			if ( anim[i].name == "FX_CarImpact" )
			{
				m_FxAnimation = anim[i];
			}

			if ( anim[i].name == "objCar" )
			{
				m_ImpactAnimation = anim[i];
			}
		}

		if (m_CarAnimation == null)
		{
			Debug.LogError("Car has no animation pack.");
		}
		else
		{
			// The shadow must be a child named _Shadow of the car animation object; UpdateState
			// keeps it upright.
			m_Shadow = m_CarAnimation.transform.FindChild( "_Shadow" ).gameObject;
		}
		if ( m_ImpactAnimation == null )
		{
			Debug.LogError( "Car has no Impact animation pack." );
		}
		if ( m_FxAnimation == null )
		{
			Debug.LogError( "Car has no FX animation pack." );
		}

	}
	
	protected override void Start()
	{
		base.Start();

		m_HasBeenUsed = false;

		// Keeps x and z but puts the car m_Offset above the height from PadStartPosition.
		Vector3 finalPos = new Vector3(m_Transform.position.x, PadStartPosition() + m_Offset ,m_Transform.position.z);
		m_Transform.position = finalPos;


		// Stored after the height snap, so a respawn returns to the snapped pose until
		// UpdateGoalsList replaces it.
		m_RespawnPosition = m_Transform.position;
		m_RespawnRotation = m_Transform.rotation;

		m_RespawnDone = true;
		m_DefaultXOrientation = m_Transform.localRotation.eulerAngles.x;

		m_Arrow.SetActive(false);
		
		// Forced because m_State already starts as Idle; without i_Force, SetState would return
		// early and the Idle setup (kinematic body, wall layer) would never run.
		SetState(CarState.Idle, true);
	}
	
	public override void GameStart()
	{
		base.GameStart();
	}
	
	protected override void Update()
	{
		base.Update();
		UpdateState();	
		m_SqrMagnitude = m_Rigidbody.velocity.sqrMagnitude;
		// Pitch is 2·sqrSpeed/m_MaxSqrSpeed clamped to [1, 2]; at speed 20 this gives 2·400/1600 =
		// 0.5, clamped to 1, and at speed 40 it gives 2.
		m_RollSfxPitch = 2 * m_SqrMagnitude / m_MaxSqrSpeed;
		if ( m_RollSfxPitch <= 1f ) m_RollSfxPitch = 1f;
		if ( m_RollSfxPitch >= 2f ) m_RollSfxPitch = 2f;

	}

	void FixedUpdate()
	{
		UpdateFixedState();
		// Runs after the physics-state work so the tilt clamp sees this step's rotation.
		CheckOrientation();

	}

	void CheckOrientation()
	{
		// Euler angles read back in [0, 360), so values between 45 and 180 tilt one way and values
		// between 180 and 315 tilt the other; each is clamped to ±45. A z of 60 becomes 45 and 300
		// becomes 315, while yaw is never touched.
		float angleMax = 45f;
		//Z
		if ( m_Transform.localEulerAngles.z > angleMax && m_Transform.localEulerAngles.z < 180f )
		{
			m_Transform.localEulerAngles = new Vector3( m_Transform.localEulerAngles.x, m_Transform.localEulerAngles.y, angleMax );
		}
		else if ( m_Transform.localEulerAngles.z < 360f - angleMax && m_Transform.localEulerAngles.z > 180f )
		{
			m_Transform.localEulerAngles = new Vector3( m_Transform.localEulerAngles.x, m_Transform.localEulerAngles.y, 360f - angleMax );

		}

		//X
		if ( m_Transform.localEulerAngles.x > angleMax && m_Transform.localEulerAngles.x < 180f )
		{
			m_Transform.localEulerAngles = new Vector3( angleMax, m_Transform.localEulerAngles.y, m_Transform.localEulerAngles.z );
		}
		else if ( m_Transform.localEulerAngles.x < 360f - angleMax && m_Transform.localEulerAngles.x > 180f )
		{
			m_Transform.localEulerAngles = new Vector3( 360f - angleMax, m_Transform.localEulerAngles.y, m_Transform.localEulerAngles.z );
		}

	}


	public override bool UpdatePress(Vector3 a_FirstPos, Vector3 a_CurrentPos)
	{
		m_CurrentPressPos = a_CurrentPos;
		// Flattened to the car's height so the pull distances in UpdateFixedReadyToLaunch are
		// horizontal.
		m_CurrentPressPos.y = m_Transform.position.y;

		return base.UpdatePress(a_FirstPos, a_CurrentPos);
	}

	public override void OnRelease()
	{
		// Releases outside aiming are ignored, and base.OnRelease is not called for them.
		if (m_State == CarState.ReadyToLaunch)
		{
			base.OnRelease();
			SetState(CarState.Launch);
		}
	}

	bool Launch()
	{
		// Returns true only when the car is within 0.1 of the current pull limit; with a limit of
		// 5, a pull of 4.95 launches and a pull of 3 cancels. On failure the helpers go back to
		// Idle and EnterState switches to CancelLaunch.
		Vector3 direction = m_LaunchLockedPos - m_Transform.position;
		if ( Mathf.Abs( m_CurrentDistanceMax - direction.magnitude ) < 0.1f )
		{
			return true;
		}
		else
		{
			for (int i = 0; i < m_FishValue; i++)
			{
				m_Followers[i].collider.enabled = true;
				m_Followers[i].SetState(FishState.Idle);
			}
			return false;
		}
	}

	public void LeaderIsInCar(bool i_Enter)
	{
		// true plays the get-in animation; false sends the car back to Idle.
		if (i_Enter)
		{
			PlayAnim(m_CarAnimation, "Car_GetIn");
		}
		else
		{
			SetState(CarState.Idle);
		}
	}

	public void OnBecameVisible()
	{
		// The player marker is hidden while a non-idle car is on screen and shown again when the
		// car leaves the view.
		if (HUDGameScreen.Instance.m_PlayerMarker != null)
		{
			if (m_State != CarState.Idle)
			{
				HUDGameScreen.Instance.m_PlayerMarker.Enable(false);
			}
		}
	}

	public void OnBecameInvisible()
	{
		if (HUDGameScreen.Instance.m_PlayerMarker != null)
		{
			if (m_State != CarState.Idle)
			{
				HUDGameScreen.Instance.m_PlayerMarker.Enable(true);
			}
		}
	}

	public override void AcceptRequiredFishs()
	{
		base.AcceptRequiredFishs();

		// Shows the rev-up tutorial once, until its flag is set; the car only starts boarding if
		// it is active.
		if ( ProgressionManager.Instance.TestTutorialFlag( GameData.TutorialFlags.RevupCar ) == false )
		{
			HelpPopup.showTutorial( GUIConfig.HELP_INDEX.REVUP_CAR, GameData.TutorialFlags.RevupCar );
		}

		if (isActive)
		{
			SetState(CarState.PassengerIn);
		}
	}
	
	public override void BeginInteraction()
	{
		base.BeginInteraction();
		
		for (int i = 0; i < m_FishValue; i++)
		{
			m_Followers[i].BeginInteraction();
		}
		// Helpers begin their interaction before the aiming state is entered.
		SetState(CarState.ReadyToLaunch);
	}

	void PlayAnim( Animation i_Component, string i_Anim )
	{
		// A missing component is skipped. The propeller spins only for Car_Run and holds still for
		// every other clip; Stop then Play restarts a clip even if it is already running.
		if ( i_Component == null ) return;

		if ( m_PropellerAnimation != null )
		{
			if ( i_Anim == "Car_Run" )
			{
				m_PropellerAnimation.Stop();
				m_PropellerAnimation.Play( "Rotate" );
			}
			else
			{
				m_PropellerAnimation.Stop();
				m_PropellerAnimation.Play( "Still" );
			}
		}

		i_Component.Stop();
		i_Component.Play( i_Anim );
	}

	void OpenHood()
	{
		// Guarded so repeated calls replay neither the animation nor the tap sound; opening
		// re-arms the rev-up sound for the next aim.
		if ( m_IsHoodOpen == true ) return;

		m_IsHoodOpen = true;

		PlayAnim( m_CarAnimation, "Car_HoodOpen" );
		PlayTap01SFX();
		StopRollSFX();
		m_PlayRevUpSound = true;
	}

	void CloseHood()
	{
		if ( m_IsHoodOpen == false ) return;

		m_IsHoodOpen = false;

		PlayAnim( m_CarAnimation, "Car_HoodClose" );
		PlayTap01SFX();

		// m_State still holds the old state while ExitState runs, so this respawn check can pass
		// only when CloseHood is reached from leaving PassengerOut, and only after the car has
		// been used and is not one-time.
		if ((m_AllowRespawn || m_ActiveSimpleRespawn) && m_State == CarState.PassengerOut && !m_UseOneTime && m_HasBeenUsed)
		{
			SetState(CarState.Respawning);
		}
	}

	public void OnDrawGizmos()
	{
		// Editor view of the aim: white is the press point, red is the selected snapped point and
		// green the other candidates.
		if ( m_State != CarState.ReadyToLaunch ) return;

		Gizmos.color = Color.white;
		Gizmos.DrawSphere( m_CurrentPressPos, 0.5f );

		for ( int i = 0; i < m_LockedRotationPos.Count; i++ )
		{
			Gizmos.color = i == m_LockedRotationIndex ? Color.red : Color.green;
			Gizmos.DrawSphere( m_LockedRotationPos[i], 0.5f );
		}
	}
	
	void CalculateLockedRotationPos()
	{
		m_LockedRotationPos.Clear();

		// Snapping is off, so the list stays empty and aiming follows only the car's own forward.
		if ( m_LaunchLockAngle <= 0f )
		{
			return;
		}

		RaycastHit lRaycasHit;
		Vector3 lRaycastStartPos = m_LaunchLockedPos + Vector3.up * 0.5f;
		float lRayMaxDist = m_DistanceMax + m_CarLenght;

		// The helper turns about the locked point one step at a time, so the candidates start one
		// step past the current facing. With 90° there are 4 candidates, and each sits
		// m_DistanceMax behind the launch point.
		int lRot = 360 / (int)m_LaunchLockAngle;
		for ( int i = 0; i < lRot; i++ )
		{
			m_LaunchTransform.transform.RotateAround( m_LaunchLockedPos, Vector3.up, m_LaunchLockAngle );

			Vector3 lPos = m_LaunchLockedPos + -m_LaunchTransform.transform.forward * m_DistanceMax;

			// On envoit le rayon, si il frape un mur on ajuste la distance.
			bool lOnWall = Physics.Raycast( lRaycastStartPos, -m_LaunchTransform.transform.forward, out lRaycasHit, lRayMaxDist, s_WallMask );
			// A wall hit pulls the point in by one car length; a hit 4 units away gives 2.5, while
			// a hit 2.5 away gives 1.0, which is below 1.5 and drops that direction.
			if ( lOnWall == true )
			{
				float lDistToPoint = ( lRaycasHit.point - m_LaunchLockedPos ).magnitude;
				float lNewMaxDist = lDistToPoint - m_CarLenght;
				if (lNewMaxDist < m_CarLenght)
				{
					continue;
				}
				lPos = m_LaunchLockedPos + -m_LaunchTransform.transform.forward * lNewMaxDist;
			}

			// On ajoute la position on liste.
			m_LockedRotationPos.Add( lPos );
		
		}

		// The last candidate is a full turn, matching the starting facing when the step divides
		// 360 and none were dropped; an empty list leaves -1.
		m_LockedRotationIndex = m_LockedRotationPos.Count - 1;
	}

	void UpdateFixedReadyToLaunch()
	{
		// Nothing is shown until a press arrives after entering the state.
		if ( m_CurrentPressPos == Vector3.zero )
		{
			m_Arrow.SetActive(false);
			return;
		}

		if ( !m_ReadyToLaunchFirstPress )
		{
			// The tow animation is started only once per aiming session.
			m_ReadyToLaunchFirstPress = true;

			for ( int i = 0; i < m_FishValue; i++ )
			{
				m_Followers[i].PlayAnim( "TowCar_01", true, true, 0.2f );
			}
		}

		if ( m_LockedRotationPos.Count > 0 )
		{

			// Only the two neighbours are tested, with wraparound, so the selection moves by at
			// most one step per physics tick toward the press.
			int lLeft = m_LockedRotationIndex == 0 ? m_LockedRotationPos.Count - 1 : m_LockedRotationIndex - 1;
			int lRight = m_LockedRotationIndex == m_LockedRotationPos.Count - 1 ? 0 : m_LockedRotationIndex + 1;

			float lSqrDisCur = ( m_LockedRotationPos[m_LockedRotationIndex] - m_CurrentPressPos ).sqrMagnitude;
			float lSqrDistLeft = ( m_LockedRotationPos[lLeft] - m_CurrentPressPos ).sqrMagnitude;
			float lSqrDistRight = ( m_LockedRotationPos[lRight] - m_CurrentPressPos ).sqrMagnitude;

			// On vérifie si les postions autours de l'index sont plus près
			if ( lSqrDistLeft < lSqrDisCur ) // Left
			{
				m_LockedRotationIndex = lLeft;
			}
			else if ( lSqrDistRight < lSqrDisCur ) // Right
			{
				m_LockedRotationIndex = lRight;
			}

			
			Vector3 lDir = m_LockedRotationPos[m_LockedRotationIndex] - m_LaunchLockedPos;
			// The pull limit follows the selected point, so walls shorten how far the car can be
			// drawn back in that direction.
			m_CurrentDistanceMax = lDir.magnitude;
			m_CurrentSqrDistanceMax = m_CurrentDistanceMax * m_CurrentDistanceMax;
		}

		Vector3 direction = m_CurrentPressPos - m_LaunchLockedPos;
		float newLaunchDist = direction.magnitude;
		
		// Presses within about 1.41 units of the launch point (sqrMagnitude 2) hide the arrow and
		// leave the car where it is.
		if (direction.sqrMagnitude < 2.0f)
		{
			m_Arrow.SetActive(false);
			return;
		}
		
		if (direction.sqrMagnitude >= m_CurrentSqrDistanceMax)
		{
			newLaunchDist = m_CurrentDistanceMax;
		}
		
		m_Arrow.transform.position = m_Transform.position;
		// Scaled against the full m_DistanceMax, not the current limit; with a limit of 5 a pull
		// of 3 gives 0.6. Below 0.25 the arrow hides and the rev sound is re-armed.
		float arrowScale = newLaunchDist / m_DistanceMax;
		
		if (arrowScale >= 0.25f)
		{
			m_Arrow.SetActive(true);
			if ( m_PlayRevUpSound == true )
			{
				PlayRevUpSFX();
				m_PlayRevUpSound = false;
			}
			
			Vector3 lScaleVector = Vector3.one;
			lScaleVector.z = arrowScale;
			m_Arrow.transform.localScale = lScaleVector;
		}
		else
		{
			m_Arrow.SetActive(false);
			m_PlayRevUpSound = true;
		}

		if (m_LockedRotationIndex != -1 && m_LockedRotationIndex < m_LockedRotationPos.Count)
		{
			Vector3 lookAtPos = m_LaunchLockedPos - m_LockedRotationPos[m_LockedRotationIndex];
			// Turns the car to face from the selected point toward the launch point, easing at
			// 10·deltaTime per tick.
			m_Transform.forward = Vector3.Lerp( m_Transform.forward, lookAtPos, Time.deltaTime * 10.0f );
		}
		
		// The car is placed behind the launch point along its own forward, so the pull length and
		// the facing together set the pose.
		m_Transform.position = m_LaunchLockedPos + -m_Transform.forward * newLaunchDist;
	}
	
	void UpdateFixedMoving()
	{
		// Does nothing until a landing arms braking, then waits 0.25 s and brakes only while on
		// the ground.
		if (m_ForceBrake)
		{
			m_BrakeTimer -= Time.deltaTime;
			if (m_BrakeTimer <= 0.0f)
			{
				if (m_MovingState == CarMovingState.OnGround)
				{
					float newVelocity = m_Rigidbody.velocity.sqrMagnitude;
					// The stored speed is -1 right after landing, so the first check cannot stop
					// the car. Later, a rise in speed under a constant reverse force with little
					// spin (angular sqrMagnitude below 1.2) is taken as standstill and unloads the
					// car.
					if (m_LastVelocitySqrDist > 0 && m_LastVelocitySqrDist < newVelocity && m_Rigidbody.angularVelocity.sqrMagnitude < 1.2f)
					{
						StopRollSFX();
						SetState(CarState.PassengerOut);
					}
					else
					{
						// The brake pushes against the flattened forward as an acceleration, so it
						// does not depend on mass.
						Vector3 reverseForce = new Vector3(m_Transform.forward.x, 0, m_Transform.forward.z);
						reverseForce.Normalize();
						reverseForce *= -m_BrakeForce;
						
						m_Rigidbody.AddForce(reverseForce, ForceMode.Acceleration);
						
						m_LastVelocitySqrDist = m_Rigidbody.velocity.sqrMagnitude;
						// If the speed read after braking is higher than before it, the car is
						// stopped outright and 0.25 is stored for the next comparison.
						if (newVelocity < m_LastVelocitySqrDist)
						{
							m_Rigidbody.velocity = Vector3.zero;
							m_LastVelocitySqrDist = 0.25f;
						}
					}
				}
			}
		}
	}

	void EnterMoving()
	{
		// The bumper is switched off on every state entry and on again only here, so it is active
		// only while moving.
		m_Bumper.SetActive( true );
		m_HasBeenUsed = true;

		m_Transform.forward = m_LaunchTransform.transform.forward;
		
		m_Rigidbody.isKinematic = false;
		m_Rigidbody.velocity = Vector3.zero;
		m_Rigidbody.angularVelocity = Vector3.zero;
		
		m_InAirTimer = 0.0f;
		m_BrakeTimer = 0.25f;
		m_ForceBrake = false;

		PlayReleaseSFX();
		PlayRollSFX();

		// Flattened so the impulse is horizontal; the velocity change is m_SpeedMax divided by the
		// rigidbody's mass, toward the launch point.
		Vector3 fullForce = m_LaunchLockedPos - m_Transform.position;
		fullForce.y = 0;
		
		m_Rigidbody.AddForce( fullForce.normalized * m_SpeedMax, ForceMode.Impulse);

		PlayAnim( m_CarAnimation, "Car_Run" );

		for (int i = 0; i < m_FishValue; i++)
		{
			m_Followers[i].collider.enabled = true;
			m_Followers[i].SetState(FishState.Idle);
		}

		m_Rigidbody.constraints = RigidbodyConstraints.None;
		
		// A heading within 60° of world ±Z leaves only X rotation free; any other heading leaves
		// only Z free, so the car can pitch along its travel but not yaw.
		if ( Mathf.Abs( Vector3.Dot( m_Transform.forward, Vector3.forward ) ) > 0.5f )
		{
			m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		else
		{
			m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}

		CameraManager.Instance.FollowObj(gameObject, CameraManager.FollowObjType.car);
	}
	
	void UpdateMoving()
	{
		CheckIfTouchingFloor();
		
		// The car unloads after staying below isMoving's 0.2 threshold for one continuous second.
		if (isMoving)
		{
			m_StableTimer = 0.0f;
		}
		else
		{
			m_StableTimer += Time.deltaTime;
			if (m_StableTimer >= 1.0f)
			{
				m_StableTimer = 0.0f;
				SetState(CarState.PassengerOut);
			}
		}
	}

	void EnterPassengerIn()
	{
		// Zoom and height are saved so that leaving PassengerOut can restore the zoom adjusted for
		// height change.
		m_InitialZoom = CameraManager.Instance.GetZoom();
		m_InitialCarHeight = m_Transform.position.y;
		CameraManager.Instance.SetFollowObjOffset( m_InCarCameraOffset );
		CameraManager.Instance.SetFollowObjZoom( m_InCarCameraOffset.y );

		// Staggered: followers board at 0.4 s, the leader at 1.0 s and the helpers take their
		// places at 1.75 s.
		OpenHood();
		Invoke( "MoveFollowerIntoCar", 0.4f );
		Invoke( "MoveLeaderIntoCar", 1.0f );
		Invoke( "MoveHelperToPosition", 1.75f );

	}

	void DespawnLeader()
	{
		Player player = RefManager.Instance.m_Player;
		// The parent is restored in MovePassengerOutDelayed. With a rider parent the player stays
		// visible in the seat with input disabled; otherwise it is hidden under the car.
		m_OriginalPlayerParent = player.m_Transform.parent;

		if ( m_RiderParent != null )
		{
			player.m_Transform.parent = m_RiderParent.transform;
			player.m_InputCollider.enabled = false;
		}
		else
		{
			player.m_Transform.parent = m_Transform;
			player.m_GameObject.SetActive( false );
		}
	}

	void MoveLeaderIntoCar()
	{
		RefManager.Instance.m_TrailManager.ClearTrack();

		Vector3 pos = m_RiderParent != null ? m_RiderParent.transform.position : m_Transform.position;

		// Targets half a unit below the rider seat, or below the car's pivot, along the car's up
		// axis.
		RefManager.Instance.m_Player.MoveToCar( this, true, pos + m_Transform.up * -0.5f );

	}

	void MoveFollowerIntoCar()
	{
		// Sized from the manager's count at boarding time; the same array is used to unload them
		// later.
		m_FollowersInsideCar = new Follower[ GoldfishManager.Instance.GetFollowersCount() ];

		for ( int i = 0; i < m_FollowersInsideCar.Length; i++ )
		{
			m_FollowersInsideCar[ i ] = GoldfishManager.Instance.PopFollower();
			m_FollowersInsideCar[ i ].MoveToCar( this, true, m_Transform.position );
		}
	}

	void MoveHelperToPosition()
	{
		for ( int i = 0; i < m_FishValue; i++ )
		{
			// Needs at least m_FishValue entries in m_FishOffsets; colliders stay off until launch
			// or cancel turns them back on.
			m_Followers[ i ].collider.enabled = false;
			m_Followers[ i ].SetInterObj( this, m_FishOffsets[i].transform.localPosition, m_FishOffsets[i].transform.rotation, true );
			m_Followers[ i ].SetState( FishState.Interacting );
		}
	}

	void MovePassengerOutDelayed()
	{
		Vector3 forward = new Vector3(m_Transform.forward.x, 0, m_Transform.forward.z);
		forward.Normalize();

		// A wall within 3 units behind moves the player's exit to m_exitDistance on the car's
		// right.
		bool hasWall = Physics.Raycast( m_Transform.position, -forward, 3.0f, InputManager.s_CollisionWall );

		Vector3 exitPosition = m_Transform.position + forward * -m_exitDistance;
		if ( hasWall == true )
		{
			Vector3 right = new Vector3( m_Transform.right.x, 0, m_Transform.right.z );
			right.Normalize();
			exitPosition = m_Transform.position + right * m_exitDistance;
		}

		Player player = RefManager.Instance.m_Player;
		player.m_Transform.parent = m_OriginalPlayerParent;
		player.MoveToCar( this, false, exitPosition );
		player.m_InputCollider.enabled = true;

		for ( int i = 0; i < m_FollowersInsideCar.Length; i++ )
		{
			float ZPos = Random.Range( -2.0f, 2.0f );
			// With the default exit of 3 the bounds are -2 and -5 units along the depth axis, with
			// up to ±2 sideways; the axes swap when a wall was hit.
			float XPos = Random.Range( -m_exitDistance+1f, -m_exitDistance-2f );
			if ( hasWall == true )
			{
				exitPosition = m_Transform.position + m_Transform.right * XPos + m_Transform.forward * ZPos;
			}
			else
			{
				exitPosition = m_Transform.position + m_Transform.right * ZPos + m_Transform.forward * XPos;
			}
			m_FollowersInsideCar[ i ].MoveToCar( this, false, exitPosition );
		}

		RefManager.Instance.m_TrailManager.ClearTrack();
	}

	/// <summary>
	/// The respawn chain runs 2 s after entering Respawning, then a hide, 1.5 s, a spawn, and 2 s
	/// more before RespawnDone.
	/// </summary>
	void TimeToDisappear()
	{
		PlayAnim( m_CarAnimation, "Car_Hide" );
		Invoke( "TimeToShowUp", 1.5f );
	}

	void TimeToShowUp()
	{
		// While false, ShowRequiredFishs refuses, so the car cannot be picked during the spawn
		// animation.
		m_RespawnDone = false;

		PlayAnim( m_CarAnimation, "Car_Spawn" );
		m_Transform.position = m_RespawnPosition;
		m_Transform.rotation = m_RespawnRotation;
		m_QtyFishArrived = 0;
		m_Enabled = false;
		Invoke( "RespawnDone", 2f );
	}

	void RespawnDone()
	{
		m_RespawnDone = true;
		// The car is dropped from the player's objects and returns to Idle.
		RefManager.Instance.m_Player.RemoveMyObject( this );
		SetState( CarState.Idle );
	}

	void SetLandedFloor()
	{
		int floorLayerMask = InputManager.s_CollisionAllFloors;
		Vector3 RayStart = m_Transform.position + Vector3.up * 0.5f;
		RaycastHit hit;

		// Casts 5 units down from half a unit above the car against floor layers; on a hit it sets
		// the current floor and rests the car m_Offset above it, and on a miss it changes nothing.
		bool foundFloor = Physics.Raycast(RayStart, -Vector3.up, out hit, 5f, floorLayerMask);
		if (foundFloor)
		{
			int foundLayer = hit.collider.gameObject.layer;
			InputManager.Floor foundFloorData = InputManager.Instance.GetFloorForLayer(foundLayer);
			InputManager.Instance.SetFloor( foundFloorData );

			Vector3 finalPos = m_Transform.position;		
			finalPos.y = hit.point.y + m_Offset;
			m_Transform.position = finalPos;
		}
	}

	public CarState GetState
	{
		get
		{
			return m_State;
		}
	}

	void UpdateFixedState()
	{
		// Only aiming and braking need physics-step timing; the other states advance in
		// UpdateState.
		switch (m_State)
		{
		case CarState.Moving:
			UpdateFixedMoving();
			break;
		case CarState.ReadyToLaunch:
			UpdateFixedReadyToLaunch();
			break;

		}
	}

	void UpdateImpact()
	{
		// Unloads once the impact animation finishes.
		if ( m_ImpactAnimation.isPlaying == false )
		{
			SetState( CarState.PassengerOut );	
		}
	}

	void UpdateLaunch()
	{
		// Waits for the burnout clip started in EnterState, then resets the impact animation and
		// starts moving.
		if ( m_ImpactAnimation.isPlaying == false )
		{
			PlayAnim( m_ImpactAnimation, "Idle" );
			SetState( CarState.Moving );
		}
	}

	void UpdateCancelLaunch()
	{
		Vector3 distVec = m_LaunchLockedPos - m_Transform.position;
		// Slides back at 10·deltaTime per frame until within about 0.22 units (sqrMagnitude 0.05),
		// then snaps to the launch point with its original facing and unloads.
		if ( distVec.sqrMagnitude <= 0.05f )
		{
			m_Transform.position = m_LaunchLockedPos;
			m_Transform.forward = m_LaunchLockedDir;
			SetState( CarState.PassengerOut );
		}
		else
		{
			m_Transform.position = Vector3.Lerp( m_Transform.transform.position, m_LaunchLockedPos, Time.deltaTime * 10f );
		}
	}

	void UpdateState()
	{

		// Keeps the shadow flat whatever the body's tilt.
		if ( m_Shadow != null ) m_Shadow.transform.up = Vector3.up;

		if (m_Rigidbody.isKinematic == false)
		{
			// Outside aiming and moving, a non-kinematic body has its velocity zeroed each frame.
			if (m_State != CarState.ReadyToLaunch && m_State != CarState.Moving)
			{
				m_Rigidbody.velocity = Vector3.zero;
			}
		}

		switch (m_State)
		{
		case CarState.CancelLaunch:
			UpdateCancelLaunch();
			break;
		case CarState.Launch:
			UpdateLaunch();
			break;
		case CarState.Moving:
			UpdateMoving();
			ChangeRollSfxPitch( m_RollSfxPitch );
			break;
		case CarState.Impact:
			UpdateImpact();
			break;
		}
	}

	void EnterState()
	{
		// Every entry disables the bumper first; EnterMoving is the only place it is turned back
		// on.
		m_Bumper.SetActive(false);

		switch (m_State)
		{
		case CarState.Idle:
			m_Rigidbody.isKinematic = true;
			
			gameObject.layer = InputManager.s_WallLayer;
			break;
		case CarState.PassengerIn:
			m_Rigidbody.isKinematic = true;

			EnterPassengerIn();

			break;

		case CarState.Impact:

			PlayAnim( m_CarAnimation, "Car_Stop" );
			PlayAnim( m_ImpactAnimation, "Impact" );
			PlayAnim( m_FxAnimation, "FX_CarImpact" );
			m_Rigidbody.velocity = Vector3.zero;
			m_Rigidbody.angularVelocity = Vector3.zero;
			m_Rigidbody.isKinematic = true;
			break;
		case CarState.Launch:
			// A short pull turns into a cancel from inside EnterState, which nests a second
			// SetState.
			if ( Launch() == false )
			{
				SetState( CarState.CancelLaunch );
			}
			else
			{
				PlayAnim( m_ImpactAnimation, "Car_BurnOut" );
			}
			break;
		case CarState.Moving:
			EnterMoving();
			break;
		// Aiming freezes all rotation, moves the car to the interactable layer, and locks the
		// launch point and direction. A new helper transform is created and parented to the car,
		// then destroyed on entering PassengerOut.
		case CarState.ReadyToLaunch:
			((BoxCollider)collider).size = m_BoxColliderSizeSelect;

			m_ReadyToLaunchFirstPress = false;
			m_CurrentSqrDistanceMax = m_SqrDistanceMax;
			m_CurrentDistanceMax = m_DistanceMax;


			m_Rigidbody.isKinematic = true;
			m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			m_GameObject.layer = InputManager.s_InterObjsLayer;
		
			m_Transform.forward = new Vector3(m_Transform.forward.x, 0, m_Transform.forward.z);
			m_Transform.forward.Normalize();
		
			m_LaunchTransform = new GameObject("TransformKeeper");
			m_LaunchTransform.transform.position = transform.position;
			m_LaunchTransform.transform.forward = transform.forward;
			m_LaunchTransform.transform.parent = m_Transform;
			
			m_LaunchLockedPos = m_Transform.position;
			m_LaunchLockedDir = m_Transform.forward;
			
			CloseHood();
			Invoke( "DespawnLeader", 0.4f );

			// Reset so the aim waits for a fresh press before moving the car.
			m_CurrentPressPos = Vector3.zero;
			CalculateLockedRotationPos();
			break;
		case CarState.PassengerOut:
			// The collider stays off until ExitState of PassengerOut. The stop animation and
			// unloading run after 0.5 s, and the launch helper and snapped points are discarded.
			m_Collider.enabled = false;
			m_Rigidbody.isKinematic = true;
			m_GameObject.layer = InputManager.s_WallLayer;

			SetLandedFloor();
			OpenHood();
			Invoke( "StopCarAnimDelayed", 0.5f );
			Invoke( "MovePassengerOutDelayed", 0.5f );

			Destroy(m_LaunchTransform);
			m_LockedRotationPos.Clear();
			break;
		case CarState.Respawning:
			// m_Enabled is set before the disappear step, and TimeToShowUp clears it again.
			m_Rigidbody.isKinematic = true;

			m_Enabled = true;
			Invoke( "TimeToDisappear", 2f );
			break;
		}
	}

	void StopCarAnimDelayed()
	{
		PlayAnim( m_CarAnimation, "Car_Stop" );
	}

	void ExitState()
	{
		switch (m_State)
		{
		case CarState.PassengerOut:
			// The camera zoom returns to its saved value plus the height gained; starting at 20
			// and ending 3 units higher gives 23. CloseHood may then start a respawn.
			m_Collider.enabled = true;
			m_Rigidbody.constraints = RigidbodyConstraints.None;
			CameraManager.Instance.StopFollowingObj( true );
			float heightGain = m_Transform.position.y - m_InitialCarHeight;
			CameraManager.Instance.ZoomTo( m_InitialZoom + heightGain );
			CloseHood();
			break;
		// Restores the normal collider size and hides the arrow when aiming ends by launch or
		// otherwise.
		case CarState.ReadyToLaunch:
			((BoxCollider)collider).size = m_BoxColliderSize;
			m_Arrow.SetActive(false);
			break;
		case CarState.Respawning:
			break;
		}
	}
	
	public void SetState(CarState i_State, bool i_Force = false )
	{
		// Re-entering the current state is ignored unless forced. ExitState sees the old state and
		// EnterState the new one, and EnterState may itself call SetState.
		if ( m_State == i_State && i_Force == false )
		{
			return;
		}

		ExitState();

		m_State = i_State;

		EnterState();
	}
	
	public override bool ShowRequiredFishs()
	{
		// Used-up one-time cars and cars mid-respawn do not offer their fish requirement.
		if ((m_UseOneTime && m_HasBeenUsed) || !m_RespawnDone)
		{
			return false;
		}
		return base.ShowRequiredFishs();
	}
	
	public override void HideRequiredFishs()
	{
		// Requirements are hidden only while idle, so they stay up during an interaction.
		if (m_State == CarState.Idle)
		{
			base.HideRequiredFishs();
		}
	}
	
	public override void Pause()
	{
		base.Pause();
	}
	
	public override void Resume()
	{
		base.Resume();
	}
	
	void CheckIfTouchingFloor()
	{
		bool lastValue = m_TouchFloor;
		bool newValue = false;
		
		// One grounded wheel is enough to count as touching the floor.
		for ( int i = 0; i < m_Wheels.Length; i++ )
		{
			if ( m_Wheels[i].isGrounded )
			{
				newValue = true;
				break;
			}
		}

		if ( lastValue != newValue )
		{
			if ( newValue == false )
			{
				if (m_MovingState == CarMovingState.OnGround)
				{
					m_TouchFloor = false;
					// Leaving the ground starts a 0.25 s grace period; for example, a 0.1 s hop
					// never reaches InAir, so it neither brakes nor plays the landing sound.
					m_InAirTimer = 0.25f;
					StopRollSFX();
				}
			}
			else
			{
				// Only a real flight ends in Landed and starts braking. Touching the ground again
				// during the grace period just counts as touching it again.
				if (m_MovingState == CarMovingState.InAir)
				{
					m_ForceBrake = true;
					m_BrakeTimer = 0.25f;
					m_LastVelocitySqrDist = -1.0f;
					m_InAirTimer = 0.0f;
					m_TouchFloor = true;
					m_MovingState = CarMovingState.Landed;

					PlayLandingSFX();
					PlayRollSFX();

				}
				else
				{
					m_TouchFloor = true;
					// Back within the grace period: the roll stopped on leaving goes on.
					if (m_MovingState == CarMovingState.OnGround)
						PlayRollSFX();
				}
			}
		}
		else
		{
			// Contact unchanged: airborne time counts down to InAir, while continued contact turns
			// Landed back into OnGround one frame after landing.
			if (newValue == false)
			{
				m_InAirTimer -= Time.deltaTime;
				if (m_InAirTimer <= 0.0f)
				{
					if (m_MovingState != CarMovingState.InAir)
					{
						m_TouchFloor = false;
						m_MovingState = CarMovingState.InAir;
					}
				}
			}
			else
			{
				if (m_MovingState != CarMovingState.OnGround)
				{
					m_TouchFloor = true;
					m_MovingState = CarMovingState.OnGround;
				}
			}
		}
	}
	
	public void OnCollisionEnter(Collision i_Collision)
	{
		int layer = i_Collision.gameObject.layer;
		bool isWall = layer == InputManager.s_WallLayer || layer == InputManager.s_Wall2Layer;
		bool isInterObj = layer == InputManager.s_InterObjsLayer || layer == InputManager.s_HeavyObjsLayer;

		// Impacts count only while rolling on the ground.
		if (m_State == CarState.Moving && m_MovingState == CarMovingState.OnGround)
		{
			bool willImpact = false;

			if (isWall)
			{
				// Walls count only when the collider has a parent whose layer is not
				// BreakableWall.
				if (i_Collision.transform.parent != null && i_Collision.transform.parent.gameObject.layer != LayerMask.NameToLayer("BreakableWall") )
				{
					willImpact = true;
				}
			}
			else if (isInterObj)
			{
				Barrier barrier = i_Collision.gameObject.GetComponent<Barrier>();
				if (barrier != null)
				{
					willImpact = true;
				}

				ToyBlock oBlock = i_Collision.gameObject.GetComponent<ToyBlock>();
				if ( oBlock != null )
				{
					// Toy blocks stop the car only when it is less than 1.5 above the block's
					// pivot.
					float heightDif = m_Transform.position.y - i_Collision.gameObject.transform.position.y;
					if ( heightDif < 1.5f )
					{
						willImpact = true;
					}
				}
			}


			if ( willImpact )
			{
				Vector3 normalImpact = m_Transform.forward;
				if ( i_Collision.contacts.Length > 0 )
				{
					normalImpact = i_Collision.contacts[ 0 ].normal;
				}

				// Contacts within 60° of the forward axis stop the car facing along the normal. In
				// a head-on hit, dot is -1 and the facing stays the same; in a glancing hit, dot
				// is 0.3 and it is ignored.
				float dot = Vector3.Dot( normalImpact, m_Transform.forward );
				if (Mathf.Abs(dot) >= 0.5f)
				{
					m_Transform.forward = dot >= 0.0f ? normalImpact : -normalImpact;
					SetState(CarState.Impact);
					PlayImpactSFX();
					StopRollSFX();
				}
			}
		}
	}

	/************************ Goal related functions ***************************/

	bool CheckGoalsStatut()
	{
		return m_GoalsToReach.Count == 0;
	}

	public bool IsOneOfMyGoals( RevCarGoal i_Goal )
	{
		// Used by goals to check membership before RemoveGoal drops them from the list.
		return m_GoalsToReach.Contains( i_Goal );
	}

	public void RemoveGoal(RevCarGoal i_Goal)
	{
		m_GoalsToReach.Remove( i_Goal );
	}

	public void UpdateGoalsList()
	{
		// Reads the first goal, so the list must not be empty. That goal is consumed only if it
		// enables a respawn point; a speed of zero restores the speed from Awake.
		if (m_GoalsToReach[0].m_EnableRespawnPoint)
		{
			m_RespawnPosition = m_GoalsToReach[0].m_RespawnPoint.position;
			m_RespawnRotation = m_GoalsToReach[0].m_RespawnPoint.rotation;

			m_SpeedMax = m_GoalsToReach[0].m_Speed == 0.0f ? m_DefaultSpeedValue : m_GoalsToReach[0].m_Speed;
			m_GoalsToReach.RemoveAt(0);
		}
	}

	protected void PlayTap01SFX()
	{
		// Each sound helper plays, stops or re-pitches one event on the sound manager for this
		// GameObject.
		FabricManagerExt.Instance.PlaySFX_3D( FabricManagerExt.SoundEvent.ruc_gf_tap01, gameObject ) ;
	}
	
	protected void PlayLandingSFX()
	{
		FabricManagerExt.Instance.PlaySFX_3D( FabricManagerExt.SoundEvent.ruc_gf_land, gameObject ) ;
	}
	
	protected void PlayImpactSFX()
	{
		FabricManagerExt.Instance.PlaySFX_3D( FabricManagerExt.SoundEvent.ruc_gf_impact, gameObject ) ;
	}

	protected void PlayRevUpSFX()
	{
		FabricManagerExt.Instance.PlaySFX_3D( FabricManagerExt.SoundEvent.ruc_gf_rev, gameObject ) ;
	}

	protected void PlayReleaseSFX()
	{
		FabricManagerExt.Instance.PlaySFX_3D( FabricManagerExt.SoundEvent.ruc_gf_release, gameObject ) ;
	}

	protected void PlayRollSFX()
	{
		FabricManagerExt.Instance.PlaySFX_3D( FabricManagerExt.SoundEvent.RUC_GF_ROLL, gameObject ) ;
	}

	protected void ChangeRollSfxPitch( float pitchValue )
	{
		FabricManagerExt.Instance.ChangePitch( FabricManagerExt.SoundEvent.RUC_GF_ROLL, pitchValue, gameObject );
	}
	
	protected void StopRollSFX()
	{
		FabricManagerExt.Instance.StopSFX_3D(FabricManagerExt.SoundEvent.RUC_GF_ROLL, gameObject) ;
	}

	/// <summary>
	/// Holds one move into or out of the car: endpoints, move and wait durations, a timer,
	/// completion flags and a scale change.
	/// </summary>
	public struct MoveToCarParams
	{
		public Car m_Car;
		public bool m_IsMoveDone;
		public bool m_IsWaitDone;
		public bool m_EnterTheCar;

		public float m_Timer;

		public Vector3 m_StartPos;
		public Vector3 m_EndPos;

		public float m_MoveTime;
		public float m_WaitTime;


		public Vector3 m_ScaleFrom;
		public Vector3 m_ScaleTo;
		public float m_ScaleStartTime;
		public float m_ScaleDuration;
	}
}
