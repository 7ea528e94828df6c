using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PressurePlate : BaseInterObj
{
	public enum STATES
	{
		Idle = 0,
		Init,
		TravelIn,
		ShowBarrier,
		OpenDoor,
		CloseDoor
	}
	
	public SpriteText			m_FishValueDisplay		= null;
	public Animation					m_Wall					= null;
	public Animation					m_Plate 				= null;
	public GameObject			m_BackPlatePart			= null;
	public MeshCollider			m_MeshCollider 			= null;
	public Collider				m_BlockCheatCollider	= null;
	public Collider				m_TrailObstacle			= null;
	public Animation				m_PlateFX				= null;
	public ParticleEmitter		m_PlateToWallFX 		= null;
	
	private Animation 			m_FX					= null;
	private Vector3 			m_OriginPlateToWallFX 	= new Vector3(0.0f, 0.0f, 0.0f);
	private float 				m_SpeedPlateToWallFX 	= 25.0f;
	private Vector3				m_Target 				= Vector3.zero;

	private static float			m_Offset				= .05f;
	
	// motion

	/// This pad doesn't moves
	public override bool isMoving
	{
		get { return false; }
	}

	private Collider 			m_CollisionDetector		= null;
	private Collider 			m_WallCollider			= null;
	private bool				m_WallUp				= false;
	private float				m_InitialBlend			= 0.0f;
	private float				m_WaitedTime			= 0.0f;
	private Material			m_Material				= null;
	private float				m_CurrentFrameDistance	= 0;
	private float				m_LastFrameDistance		= 0;
	private bool				m_CameraPan				= true;
	private float				m_WaitingAtDoor			= 0;
	
	protected FabricManagerExt	m_AudioManager			= null;
	
	/// This is the mathematical circle angle width
	private float				CircleAngleWidth 					= 0.0f;
	
	/// This is the particle radius
	private float				CircleRadius						= 1.2f;
	
	
	/// This is the number of goldfish currently on the plate
	private int					m_FishsOnPlate						= 0;
 
	// properties

	/// Internal use only
	public int TotalFish
	{
		set { m_FishsOnPlate = value; }
		get { return m_FishsOnPlate; }
	}

	/// The list of engaged fishes in killviningall combo
	[HideInInspector]
	public ArrayList			m_EngagedFishs			= null;
	
	/// Used at levelStart, no animation needed
	[HideInInspector]
	public bool					m_FromSpaceState		= false;
	
	/// Tells us if it's considered to be enable because of the presence of a block
	[HideInInspector]
	public bool					m_GotABlock				= false;
	
	/// Awake this instance.
	protected override void Awake()
	{
		m_Type = ObjectType.PressurePlate;
		
		base.Awake();
		
		if(m_FishValueDisplay == null || m_Wall == null || m_BackPlatePart == null || m_PlateFX == null)
		{
			Debug.LogError("(PressurePlate) Missing settings !", this);
		}
		
		//reset the Y rotation if he has one
		if(m_Transform.eulerAngles.y != 0.0f)
		{
			// Removes only the yaw and keeps any tilt; OrganizeFish lays fish out in world X and
			// Z, so the plate must not be turned about Y.
			m_Transform.rotation *= Quaternion.Euler( 0.0f, -m_Transform.eulerAngles.y, 0.0f);
		}
		
		m_Enabled		= false;
		m_WallUp		= false;
		
		m_WallCollider 			= m_Wall.GetComponentInChildren<Collider>();
		m_CollisionDetector 	= GetComponentInChildren<Collider>();
		m_Material				= m_BackPlatePart.renderer.material;
	}
	
	/// Start this instance.
	protected override void Start()
	{
		m_EngagedFishs			= new ArrayList();
		
		// Spaces the fish evenly round the plate, e.g. with m_FishValue 4 each fish is 90 degrees
		// from the next. m_FishValue of 0 would make this infinite.
		CircleAngleWidth		= 360.0f / m_FishValue;
		
		// Audio
		m_AudioManager = FabricManagerExt.Instance;
	
		m_FishValueDisplay.Text = m_FishValue.ToString();
		
		m_FishValueDisplay.transform.forward = - Vector3.up;
		
		RaycastHit hit;
		
		// Casts down from 2 units above the plate over 16 units so the plate's mesh collider takes
		// the layer of the floor it sits on.
		Vector3 start = new Vector3(m_Transform.position.x, m_Transform.position.y + 2.0f, m_Transform.position.z);
		
		if(Physics.Raycast(start, -Vector3.up, out hit, 16.0f, InputManager.s_CollisionAllFloors))
		{
			m_MeshCollider.gameObject.layer = hit.collider.gameObject.layer;
		}
		
		// The mesh collider is off while the plate is repositioned below and switched back on once
		// it is in place.
		m_MeshCollider.enabled 	= false;
		
		if(m_PlateToWallFX != null)
		{
			m_OriginPlateToWallFX = m_PlateToWallFX.transform.position;
		}
		
		// Lifts the plate 0.05 above the pad start height so it does not sit level with the floor
		// surface.
		Vector3 pos = new Vector3(m_Transform.position.x, PadStartPosition() + m_Offset, m_Transform.position.z);
		m_Transform.position = pos;
				
		m_MeshCollider.enabled 	= true;
	}
	
	protected void Update()
	{
		base.Update();
		m_StateMachine.OnUpdate();
	}

	/// Initialize the state machine
	protected override void InitStateMachine()
	{
		base.InitStateMachine();
		
		m_StateMachine.AddState((int)STATES.Idle);
		m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_state_load, OnStateIdleLoad);
		m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_update	 , OnStateIdleUpdate);
		
		m_StateMachine.AddState((int)STATES.Init);
		m_StateMachine.AddCallback((int)STATES.Init, StateMachine.callback_state_load, OnStateInitLoad);
		m_StateMachine.AddCallback((int)STATES.Init, StateMachine.callback_update	 , OnStateInitUpdate);
		
		m_StateMachine.AddState((int)STATES.TravelIn);
		m_StateMachine.AddCallback((int)STATES.TravelIn, StateMachine.callback_state_load, OnStateTravelInLoad);
		m_StateMachine.AddCallback((int)STATES.TravelIn, StateMachine.callback_update	 , OnStateTravelInUpdate);
		
		m_StateMachine.AddState((int)STATES.ShowBarrier);
		m_StateMachine.AddCallback((int)STATES.ShowBarrier, StateMachine.callback_state_load, OnStateShowBarrierLoad);
		m_StateMachine.AddCallback((int)STATES.ShowBarrier, StateMachine.callback_update	 , OnStateShowBarrierUpdate);
		
		m_StateMachine.AddState((int)STATES.OpenDoor);
		m_StateMachine.AddCallback((int)STATES.OpenDoor, StateMachine.callback_state_load, OnStateOpenDoorLoad);
		m_StateMachine.AddCallback((int)STATES.OpenDoor, StateMachine.callback_update	 , OnStateOpenDoorUpdate);
		
		m_StateMachine.AddState((int)STATES.CloseDoor);
		m_StateMachine.AddCallback((int)STATES.CloseDoor, StateMachine.callback_state_load, OnStateCloseDoorLoad);
		m_StateMachine.AddCallback((int)STATES.CloseDoor, StateMachine.callback_update	 , OnStateCloseDoorUpdate);
	}
	
	private void OnStateIdleLoad()
	{
		InputManager.Instance.ResetInput();
		InputManager.Instance.InputEnable = true;
				
		HUDGameScreen.Instance.m_InteractivePopup.IsLocked = false;
	}
	
	private void OnStateIdleUpdate()
	{
	}
	
	private void OnStateInitLoad()
	{
		InputManager.Instance.InputEnable = false;
		
			
		// The activation sound plays only when the plate was not already enabled.
		if(!m_Enabled)
		{
			PlayPlateActive02SFX();
		}
		
		m_Enabled = true;
		
		m_Plate.Play("Down");
		
		m_PlateFX.Play("FX_PressurePlate_ON");
		
		m_InitialBlend = m_Material.GetFloat("_Blend");
	}
	
	/// <summary>
	/// Raises _Blend by 0.1 each time more than 0.01 s has built up, so a blend starting at 0
	/// reaches 1 after ten steps, about ten frames at normal frame rates. m_WaitedTime is shared
	/// with CloseDoor and is not reset on load.
	/// </summary>
	private void OnStateInitUpdate()
	{
		if(m_InitialBlend >= 1.0f)
		{
			m_StateMachine.SetState((int)STATES.TravelIn);
		}
		else if(m_WaitedTime > 0.01f)
		{
			m_InitialBlend += 0.1f;
			m_Material.SetFloat("_Blend", m_InitialBlend);
			
			m_WaitedTime = 0;
		}
		else
		{
			m_WaitedTime += Time.deltaTime;
		}
	}
	
	private void OnStateTravelInLoad()
	{
		m_PlateToWallFX.gameObject.transform.position = m_OriginPlateToWallFX;
		
		m_Target = m_Wall.transform.position;
		
		if(m_CameraPan)
		{
			// We don't do a camera travel if the player is busy jumping to interact
			if(RefManager.Instance.m_Player.m_WaitHisMates || RefManager.Instance.m_Player.bInBubbleTravel)
			{
				m_CameraPan = false;
			}
			
			// Squared distance of 128 is about 11.3 units; a wall that close to the plate is left
			// off-camera-pan.
			if((m_Target - m_Transform.position).sqrMagnitude <= 128.0f)
			{
				m_CameraPan = false;
			}
		}
		
		m_PlateToWallFX.gameObject.transform.LookAt(m_Target);
		
		m_PlateToWallFX.emit = true;
		
		if(m_CameraPan)
		{
			CameraManager.Instance.FollowObj(m_PlateToWallFX.gameObject, CameraManager.FollowObjType.none);
		}
		
	
		m_CurrentFrameDistance 	= (m_Target - m_PlateToWallFX.gameObject.transform.position).sqrMagnitude;
		// Seeded as the plate-to-wall squared distance plus 32, so the first update always sees
		// the distance as shrinking and moves at least one frame.
		m_LastFrameDistance 	= (m_Wall.transform.position - m_Transform.position).sqrMagnitude + 32.0f;
	}
	
	/// <summary>
	/// Trail step for TravelIn: moves the emitter toward the wall at 25 units per second and stops
	/// once within 1 unit (squared distance 1) or once the distance stops shrinking, so an
	/// overshoot past the wall still ends the state.
	/// </summary>
	private void OnStateTravelInUpdate()
	{
		if(m_CurrentFrameDistance > 1.0f && m_LastFrameDistance > m_CurrentFrameDistance)
		{
			m_PlateToWallFX.gameObject.transform.position += m_PlateToWallFX.gameObject.transform.forward * Time.deltaTime * m_SpeedPlateToWallFX;
			
			m_LastFrameDistance		= m_CurrentFrameDistance;
			m_CurrentFrameDistance 	= (m_Target - m_PlateToWallFX.gameObject.transform.position).sqrMagnitude;
		}
		else
		{
			m_PlateToWallFX.emit = false;
			m_Wall.Play("In_Sound");
			
			if(m_GotABlock)
			{
				m_TrailObstacle.enabled = true;
			}
			
			m_StateMachine.SetState((int)STATES.ShowBarrier);
		}
	}
	
	private void OnStateShowBarrierLoad()
	{
		m_WaitingAtDoor = 0.0f;
	}
	
	private void OnStateShowBarrierUpdate()
	{
		if(m_CameraPan)
		{
			// Wait between Wall anim and Camera Center To player
			if(m_WaitingAtDoor > 1.5f)
			{
				m_StateMachine.SetState((int)STATES.OpenDoor);
			}
			else
			{
				m_WaitingAtDoor += Time.deltaTime;
			}			
		}
		else
		{
			m_StateMachine.SetState((int)STATES.OpenDoor);
		}
	}
	
	private void OnStateOpenDoorLoad()
	{
		m_Target = m_Transform.position;
		
		// Brings the emitter back from the wall to the plate at double speed (50 units per
		// second), with the same stop rule as TravelIn, so the camera following it returns toward
		// the player.
		m_PlateToWallFX.gameObject.transform.LookAt(m_Target);
		
		m_CurrentFrameDistance 	= (m_Target - m_PlateToWallFX.gameObject.transform.position).sqrMagnitude;
		m_LastFrameDistance 	= (m_Wall.transform.position - m_Transform.position).sqrMagnitude + 32.0f;
	}
	
	private void OnStateOpenDoorUpdate()
	{
		if(m_CameraPan)
		{
			if(m_CurrentFrameDistance > 1.0f && m_LastFrameDistance > m_CurrentFrameDistance)
			{
				m_PlateToWallFX.gameObject.transform.position += m_PlateToWallFX.gameObject.transform.forward * Time.deltaTime * (m_SpeedPlateToWallFX * 2.0f);
				
				m_LastFrameDistance		= m_CurrentFrameDistance;
				m_CurrentFrameDistance 	= (m_Target - m_PlateToWallFX.gameObject.transform.position).sqrMagnitude;
			}
			else
			{
				// Only after the camera has been released does m_CameraPan become false; the next
				// update then takes the other branch and raises the wall.
				CameraManager.Instance.StopFollowingObj(false);
				CameraManager.Instance.CenterToTarget();
				
				m_CameraPan = false;
			}
		}
		else
		{
			// The wall collider is switched off here, when the wall goes up, and back on in
			// OnStateCloseDoorLoad, so fish can only pass while m_WallUp is true.
			m_WallCollider.enabled = false;
			m_WallUp = true;
			m_StateMachine.SetState((int)STATES.Idle);
		}
	}
	
	private void OnStateCloseDoorLoad()
	{
		InputManager.Instance.InputEnable = false;
		
		// With a padlock the player is not tied to this plate, but is still put in the Interacting
		// state.
		if(!m_GotABlock)
		{
			RefManager.Instance.m_Player.InteractWithObj = this;
		}
		
		RefManager.Instance.m_Player.SetState(FishState.Interacting);
		
		m_WallUp = false;
		
		m_InitialBlend = m_Material.GetFloat("_Blend");
		
		m_WallCollider.enabled = true;
	}
	
	/// <summary>
	/// Mirror of the Init ramp: lowers _Blend by 0.1 per step until it reaches 0, then drops the
	/// wall, raises the plate and hands the fish back.
	/// </summary>
	private void OnStateCloseDoorUpdate()
	{
		if(m_InitialBlend <= 0.0f)
		{
			m_Wall.Play("Out_Sound");
		
			m_Plate.Play("Up");
		
			GimmeFishes();
			
			m_IsSelected	= false;	
			m_Enabled 		= false;
			
			// A padlock activation holds no fish, so the block flag is cleared only after
			// GimmeFishes, which returns early while it is set.
			if(m_GotABlock)
			{
				m_GotABlock = false;
			}
			
			m_StateMachine.SetState((int)STATES.Idle);
		}
		else if(m_WaitedTime > 0.01f)
		{
			m_InitialBlend -= 0.1f;
			m_Material.SetFloat("_Blend", m_InitialBlend);
			
			m_WaitedTime = 0;
		}
		else
		{
			m_WaitedTime += Time.deltaTime;
		}
	}
	
	/// Use this to make the pressure plate accept all the goldfish has he can.
	public override void AcceptRequiredFishs()
	{
		if(m_Enabled)
		{
			return;
		}
		
		// Sound
		PlayPlateActiveSFX();
		
		ApplyPlateRules();
	}
	
	/// Tell if the player can show the Interactive object popup
	///
	/// <returns> If visibility up </returns>
	public override bool ShowRequiredFishs()
	{
		// no action if padlock is on.
		if(m_GotABlock)
		{
			return false;
		}
		
		bool a_Result = base.ShowRequiredFishs();
		
		// A plate that began in the level state but is not enabled sends its fish back the first
		// time the popup is checked, and only once.
		if(m_FromSpaceState && !m_Enabled)
		{
			m_FromSpaceState = false;
			
			GimmeFishes();
		}
		
		return a_Result;
	}
	
	/// Tell the player he can hide the Interactive object popup
	public override void HideRequiredFishs()
	{
		base.HideRequiredFishs();
	}
	
	/// This function is responsible for activating the plate by
	///	taking fishes from the user. It also disables the colliders of
	///	the taken in fishes.
	private void ApplyPlateRules()
	{
		if(m_Followers == null)
		{
			m_Followers = new Follower[m_FishValue];
		}
		
		//actually add fish to the list
		// only activate if there is enough!
		if( GoldfishManager.Instance.GetFollowersCount() >= m_FishValue && !m_Enabled)
		{
			for(int i = 0; i < m_FishValue; ++i)
			{
				m_Followers[i] = GoldfishManager.Instance.PopFollower();
				
				m_Followers[i].SetInterObj(this, OrganizeFish(m_Transform.position, i), Quaternion.identity, false);
				
				m_Followers[i].SetState(FishState.Interacting);
				
				m_Followers[i].m_Collider.enabled = false;
				
				m_Followers[i].PlayRandomPlateAnim();
			}
		}
		
		RefManager.Instance.m_TrailManager.ClearTrack();
		RefManager.Instance.m_Player.SetState(FishState.Interacting);
	}
	
	/// Inherited
	public override void FollowerArrived(Follower a_Fish)
	{
		base.FollowerArrived(a_Fish);
		
		// When the wall is already up a newly arriving fish does not replay the activation
		// sequence.
		if(!m_WallUp)
		{
			m_StateMachine.SetState((int)STATES.Init);
		}
	}

	/// Inherited
	public override void  BeginInteraction()
	{
		base.BeginInteraction();
		
		m_Enabled = true;

		// BUGFIX : Disable the collider of all the goldfish on the plate
		//			so that no fish will react with another
		EnableFollowersCollider(false);
	}
	
	/// <summary>
	/// This function is responsible for organizing the orientation of the fish around
	/// the pressure plate.
	/// </summary>
	/// <param name="l_Base">
	/// A <see cref="Vector3"/>
	/// </param>
	/// <param name="i_Index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="Vector3"/>
	/// </returns>
	private Vector3 OrganizeFish(Vector3 l_Base, int i_Index)
	{
		// Places fish i on a circle of radius 1.2 around l_Base, 1 unit above it, e.g. with
		// m_FishValue 4 fish 1 sits at (x, y + 1, z + 1.2).
		Vector3 l_Pos;
		
		l_Pos.x = l_Base.x + CircleRadius * Mathf.Cos(CircleAngleWidth * i_Index * 
		Mathf.Deg2Rad);
	
		// Board drop off height
		l_Pos.y = l_Base.y + 1.0f;
	
		l_Pos.z = l_Base.z + CircleRadius * Mathf.Sin(CircleAngleWidth * i_Index * 
		Mathf.Deg2Rad);
		
		return l_Pos;
	}
	
	/// Used in killviningall combo
	///
	/// <paramref name="i_Follower"/> A possible candidate for pushing the plate.
	public void AddMe(Follower i_Follower)
	{
		m_EngagedFishs.Add(i_Follower);
	}
	
	/// Used in killviningall combo
	/// 
	/// <paramref name="i_Follower"/> A possible candidate for pushing the plate.
	/// 
	/// <returns> True/False depending if a given fish is part of the combo (which in the end allows or not the opening of the door).</returns>
	public bool IsEngaged(Follower i_Follower)
	{
		return m_EngagedFishs.Contains(i_Follower);
	}
	
	/// Used in killviningall combo
	///
	/// <paramref name="i_Follower"/> A possible candidate for pushing the plate.
	public void RemoveMe(Follower i_Follower)
	{
		m_EngagedFishs.Remove(i_Follower);
		
		// Emptying the engaged list also resets the count on the plate to zero.
		if(m_EngagedFishs.Count == 0)
		{
			m_FishsOnPlate = 0;
		}
	}
	
	/// Used in killviningall combo
	public void ReleaseAll()
	{
		if(m_GotABlock)
		{
			return;
		}
		
		m_FishsOnPlate = 0;
		
		if(m_WallUp)
		{
			m_StateMachine.SetState((int)STATES.CloseDoor);
		}
	}
	
	private void GimmeFishes()
	{
		if(m_GotABlock)
		{
			return;
		}
		
		// Every fish sent back is laid out round the player's position with the same circle
		// pattern, and its slot is cleared so a second call does nothing.
		for(int i = 0; i < m_Followers.Length; ++i)
		{
			Follower l_Follower = m_Followers[i];
			
			if(l_Follower != null)
			{
				l_Follower.m_isOnPlate = false;
				GoldfishManager.Instance.AddGoldfish(l_Follower.gameObject);
				l_Follower.MoveTo(OrganizeFish(RefManager.Instance.m_Player.m_Transform.position, 
				i), Quaternion.identity, FishState.Move, 10.0f);
				l_Follower.m_Collider.enabled = true;

				m_Followers[i] 	= null;
				
				// TotalFish is kept from going below zero even if more slots were filled than were
				// counted.
				if(TotalFish > 0)
				{
					TotalFish--;
				}
			}
		}
	}
	
	/// Was the animation casually played ?
	///
	/// <returns> True/False</returns>
	public bool IsDoorFinalyOpen()
	{
		return m_WallUp;
	}
	
	/// This fuction takes a fish from the followers and stores it in an array.
	///
	/// <paramref name="i_Index"/>: The slot position where it would fit in
	private void MakeInteract(int i_Index)
	{
		if(m_Followers != null)
		{
			m_Followers[i_Index] = GoldfishManager.Instance.PopFollower();
			
			// A fish that is not free to interact goes straight back to the school and its slot
			// stays empty.
			if(m_Followers[i_Index].m_isFreeToInteract)
			{
				m_Followers[i_Index].SetInterObj(this, OrganizeFish(m_Transform.position, 
				i_Index), Quaternion.identity, false);
				
				m_Followers[i_Index].SetState(FishState.Interacting);
			}
			else
			{
				// Do not use the fish anymore
				GoldfishManager.Instance.AddGoldfish(m_Followers[i_Index].gameObject);
				m_Followers[i_Index] = null;
			}
		}		
	}
	
	/// Used by the killviningall combo. Initial the plates are empty, this function let's us fill in the plates, through the level.
	public void DispatchFishs(Follower i_Follower, int i_Index)
	{
		// The followers array is made on first use, sized to m_FishValue; i_Index must be below
		// that value.
		if(m_Followers == null)
		{
			m_Followers = new Follower[m_FishValue];
		}
		
		m_Followers[i_Index] = i_Follower;
		
		i_Follower.m_Transform.position	= OrganizeFish(m_Transform.position, i_Index);

		i_Follower.SetState(FishState.Interacting);
		
		i_Follower.BeginInteraction();
	}
	
	/// This method checks if we wall go to "OpenDoor" or "CloseDoor" state
	public void CheckWallStatut()
	{
		// A plate that started the level already open stays open here whatever its fish count.
		if(m_FromSpaceState && m_WallUp)
		{
			return;
		}
		
		// Fewer fish than m_FishValue drops the wall if it is up; enough fish starts Init only if
		// it is not already up, so repeated calls do not restart the animation.
		if(m_FishsOnPlate < m_FishValue)
		{
			// Close !
			if(m_WallUp)
			{
				m_StateMachine.SetState((int)STATES.CloseDoor);
			}
			
			m_Enabled = false;
		}
		else
		{
			// Else... we keep it open or open it :
			if(!m_WallUp)
			{
				m_StateMachine.SetState((int)STATES.Init);
			}
			
			m_Enabled = true;
		}
	}

	/// This method activates the plate without any fishes but only if a padlock is on the wall.
	public void ActivateWithBlock()
	{
		if(m_Enabled)
		{
			return;
		}
		
		// A padlock activates the plate with no fish: the cheat blocker and the fish detector are
		// turned off so fish cannot stand on it meanwhile.
		m_BlockCheatCollider.enabled = false;
		m_Enabled = true;
		m_GotABlock = true;

		m_CollisionDetector.enabled = false;
		
		if(!m_WallUp)
		{
			m_StateMachine.SetState((int)STATES.Init);
		}
	}
	
	/// Used when trailIn State and the player already did all the interaction so that when the trail ends,
	/// the wall won't lift and it will be like if we did never interacted !
	public void DisableWithBlock()
	{
		m_Enabled = false;
		
		m_BlockCheatCollider.enabled = true;
		m_CollisionDetector.enabled = true;
		
		// Restores the colliders ActivateWithBlock turned off and removes the trail obstacle set
		// when the trail reached the wall.
		m_TrailObstacle.enabled = false;
		
		if(m_WallUp)
		{
			m_StateMachine.SetState((int)STATES.CloseDoor);
		}
	}

	private void EnableFollowersCollider(bool i_Enable)
	{
		foreach(Follower l_Follower in m_Followers)
		{
			l_Follower.m_Collider.enabled = i_Enable;
		}
	}
		
	/// Audio functions
	
	/// Sounds !
	protected void PlayPlateActiveSFX()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.io_gf_plate_active, 0.0f);
	}
	
	protected void PlayPlateActive02SFX()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.io_gf_plate_active02, 0.0f);
	}
}
