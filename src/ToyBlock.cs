/*
 * Runs a carryable block that a group of followers lifts, steers along the player's drawn trail
 * and drops, often off a ledge onto a lower floor. The carry runs in order: AcceptRequiredFishs
 * attaches the followers, FollowerArrived sets m_Usable once all have arrived, and
 * BeginInteraction raises the block and sets m_Movable. Update then calls UpdateStatus,
 * UpdateMoving and UpdateTarget each frame. UpdateStatus computes m_currentBestDropOffset, which
 * UpdateTarget, CheckLayersChange and DropItHere all read. DropItHere hands the block to physics
 * and releases the followers. OnCollisionEnter lands it using m_DropFromCliff and
 * m_OriginalFloorLayer, re-deriving the floor and crushing robots or monkeys or pressing plates it
 * falls on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ToyBlock : BaseInterObj
{
	public enum STATES
	{
		Idle = 0,
		Move = 1
	}
	
	private const string m_AnimIn = "IN";
	private const string m_AnimLoop = "Loop";
	private const string m_AnimOut = "OUT";
	
	private const string m_AnimTarget_Drop = "FX_ToyBlockTarget_DROP";
	private const string m_AnimTarget_Release = "FX_ToyBlockTarget_RELEASE";
	private const string m_AnimTarget_Off = "FX_ToyBlockTarget_OFF";
	
	private const float m_DropCameraDelay = 1f;
	
	private const float m_wallCheckDistY = 3.25f;
	
	protected STATES m_State;
	protected bool m_Movable;
	protected bool m_Push;
	protected bool m_MoveToTarget;
	protected int m_OriginalFloorLayer;
	public float m_PowerFactor = 2f;
	protected float m_ClickTime;
	protected float m_Height;
	protected float m_HalfWidth;
	private float m_smashAreaScale = 1.15f;
	public float m_dropOffsetTweak;
	protected float m_Impulse;
	protected Vector3 m_MoveToPos;
	protected InputManager.Floor  m_CurrentFloor;
	protected RaycastHit m_RaycastHit;

	public bool			m_Usable;
	public Vector3 		m_BlockTargetOffset = Vector3.up * 0.2f;
	public GameObject 	m_FloorObject;
	public GameObject 	m_BlockRing;
	public Animation 	m_BlockAnimation;
	public Animation 	m_BlockTarget;
	public PathPoint	m_Test0, m_Test1, m_Test2, m_Test3;
	public Collider		m_FloorCollider;
	
	protected Vector3[] m_DropTestOffsetList = new Vector3[4];
	
	private static float m_Offset = 0.05f;
	/// <summary>
	/// Side directions in the order left (-x), bottom (-z), right (+x), top (+z); the same index is
	/// used by m_DropTestOffsetList, m_IsSideSafe and the follower slots, which sit at twice these
	/// offsets (3 units out).
	/// </summary>
	private static readonly Vector3[] s_Offsets =
	{
		new Vector3(-1.5f, 0.0f, 0.0f),					// Left
		new Vector3(0.0f, 0.0f, -1.5f),					// Bottom
		new Vector3(1.5f, 0.0f, 0.0f),					// Right
		new Vector3(0.0f, 0.0f, 1.5f),					// Top
	};
	/// <summary>
	/// Added to each follower's release target in FinishingMove so it lands slightly above the side
	/// point.
	/// </summary>
	private static readonly Vector3 m_FollowerFinishOffset = Vector3.up * 0.3f;
	
	private static readonly int s_FloorMask = InputManager.s_CollisionAllFloors;
	private static readonly int s_WallMask  = InputManager.s_CollisionWall | InputManager.s_CollisionWall2 | InputManager.s_CollisionInterObj;
	
	public override bool isMoving { get { return m_Movable; } }
	private bool m_DropFromCliff;
	private bool m_IsOnInterObj;
	private bool m_MoveFinished = true;
	private bool m_HitInFall;
	
	private Vector3 m_DroppingPos = Vector3.zero;

	private PressurePlate m_MyPlate;
	
	private float CircleAngleWidth;
	private float CircleRadius = 0.8f;

	private bool[] m_IsSideSafe = new bool[4];
	
	private FabricManagerExt m_AudioManager;

	private Vector3 m_RaycastOffset;
	private Vector3 m_currentBestDropOffset;
	private Animation m_Animation;
	private bool m_TargetShown = true;

	public void SetMoveToPos(Vector3 a_Pos)
	{
		m_MoveToPos = a_Pos;
		m_Push = true;
	}
	
	public float YOffset
	{
		get
		{
			return m_HalfWidth;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		m_Type = ObjectType.ToyBlock;
		m_State = STATES.Idle;
		// Computes the four ledge probes from the collider width, in the same
		// left/bottom/right/top order as s_Offsets; for a box 2 wide with zero tweak, halfWidth is
		// 1 and checkOffset is 1.15.
		m_Animation = m_BlockAnimation;
		m_BlockRing.SetActive(false);
		m_MoveToTarget = false;
		
		BoxCollider col = (BoxCollider)collider;
		m_Height = col.size.y;
		m_HalfWidth = col.size.x / 2f;

		float checkOffset = m_HalfWidth * (m_smashAreaScale + m_dropOffsetTweak);
		m_DropTestOffsetList[0].x = -checkOffset;
		m_DropTestOffsetList[0].y = 0f;
		m_DropTestOffsetList[0].z = 0f;
		m_DropTestOffsetList[2].x = checkOffset;
		m_DropTestOffsetList[2].y = 0f;
		m_DropTestOffsetList[2].z = 0f;
		m_DropTestOffsetList[1].x = 0f;
		m_DropTestOffsetList[1].y = 0f;
		m_DropTestOffsetList[1].z = -checkOffset;
		m_DropTestOffsetList[3].x = 0f;
		m_DropTestOffsetList[3].y = 0f;
		m_DropTestOffsetList[3].z = checkOffset;
		
		// The top floor collider starts off and is enabled in Start, once the block has been
		// placed and its floor worked out.
		m_FloorCollider.enabled = false;
		m_InteractionCollider.enabled = true;
		
		m_MoveFinished = true;

		m_RaycastOffset = Vector3.up * 0.5f - Vector3.up * m_HalfWidth;
		HideTarget();
	}
	
	protected override void Start()
	{
	    base.Start();

		m_AudioManager = FabricManagerExt.Instance;
		
		// Places the block so its bottom is m_Offset (0.05) above the pad height returned by
		// PadStartPosition.
		Vector3 newPos = new Vector3(m_Transform.position.x, PadStartPosition() + ((BoxCollider)collider).size.y / 2f + m_Offset, m_Transform.position.z);
		m_Transform.position = newPos;
		m_FloorCollider.enabled = true;
			
		// Casts down up to 16 units to find which floor the block rests on; any other layer, or no
		// hit, counts as the first floor.
		if(Physics.Raycast(m_Transform.position, Vector3.down, out m_RaycastHit, 16f,  s_FloorMask))
		{
			if(m_RaycastHit.collider.gameObject.layer == InputManager.s_FloorLayer)
			{
				m_CurrentFloor = InputManager.Floor.knFirst;
				m_OriginalFloorLayer = m_RaycastHit.collider.gameObject.layer;
			}
			else if(m_RaycastHit.collider.gameObject.layer == InputManager.s_Floor2Layer)
			{
				m_CurrentFloor = InputManager.Floor.knSecond;
				m_OriginalFloorLayer = m_RaycastHit.collider.gameObject.layer;
			}
			else if(m_RaycastHit.collider.gameObject.layer == InputManager.s_Floor3Layer)
			{
				m_CurrentFloor = InputManager.Floor.knThird;
				m_OriginalFloorLayer = m_RaycastHit.collider.gameObject.layer;
			}
			else
			{
				m_CurrentFloor = InputManager.Floor.knFirst;
				m_OriginalFloorLayer = InputManager.s_FloorLayer;
			}
		}
		else
		{
			m_CurrentFloor = InputManager.Floor.knFirst;
			m_OriginalFloorLayer = InputManager.s_FloorLayer;
		}
		
		SetFloorObjectLayer();
		
		m_Rigidbody.isKinematic = true;
	}
	
	/// <summary>
	/// While carried, the block first eases up into m_MoveToPos; steering starts only once that
	/// push ends. After a drop, the target marker keeps tracking while gravity pulls the block.
	/// </summary>
	protected void Update()
	{
		base.Update();
		
		if(m_Movable)
		{
			if(m_Push)
			{
				// Moves 10 * deltaTime of the remaining gap each frame, about a sixth at 60 fps.
				// It snaps once the squared distance is at most 0.75, which is within about 0.87
				// units.
				m_Transform.position = Vector3.Lerp(m_Transform.position, m_MoveToPos, 10f * Time.deltaTime);
				
				if((m_Transform.position - m_MoveToPos).sqrMagnitude <= 0.75f)
				{
					m_Transform.position = m_MoveToPos;
					m_Movable = m_Enabled;
					
					// m_Push stays set, so the block keeps re-snapping to m_MoveToPos, until at
					// least one follower reports Idle.
					if(IsAnyFollowerIdle())
					{
						m_Push = false;
					}
				}
			}
			else if(m_Usable)
			{
				UpdateStatus();
				UpdateMoving();
				UpdateTarget();
			}
		}
		else if(m_Rigidbody.useGravity)
		{
			UpdateTarget();
		}
	}
	
	/// <summary>
	/// Follows the trail only if it has points; m_LastTrackTransform keeps the previous track
	/// position before AdvanceOnTrack moves on.
	/// </summary>
	public override void UpdateMoving()
	{
		base.UpdateMoving();
		
		if(m_TrackManager.points.Count > 0)
		{
			m_LastTrackTransform = m_TrackTransform;
			AdvanceOnTrack();
		}
	}
	
	public override void AcceptRequiredFishs()
	{
		// Shows the toy-block tutorial the first time only, as gated by the progression flag.
		if(!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.ToyBlock))
		{
			HelpPopup.showTutorial(GUIConfig.HELP_INDEX.TOY_BLOCK_0, GameData.TutorialFlags.ToyBlock, 2, new int[] { 7, 8 });
		}

		m_DropFromCliff = false;

		IsConstrainedHorizontally = false;

		base.AcceptRequiredFishs();

		// Each follower i is parked at s_Offsets[i] * 2 around the block and has its collider
		// turned off while it carries.
		for(int i = 0; i < m_FishValue; ++i)
		{
			m_Followers[i].SetInterObj(this, s_Offsets[i] * 2f, Quaternion.identity, false);
			m_Followers[i].SetState(FishState.Interacting, false);
			m_Followers[i].m_Collider.enabled = false;
		}

		m_Usable = false;

		RefManager.Instance.m_Player.InteractWithToyBlock(this);
	}
	
	public override void FollowerArrived(Follower follower)
	{
		base.FollowerArrived(follower);

		// Steering in Update stays off until every required follower has arrived.
		if(m_QtyFishArrived >= m_FishValue)
		{
			m_Usable = true;
		}
	}
	
	private bool IsAnyFollowerIdle()
	{
		bool ret = false;
		for(int i = 0; i < m_Followers.Length; i++)
		{
			if(m_Followers[i].GetState() == FishState.Idle)
			{
				ret = true;
				break;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Lifts the block: leaving a pressure plate releases it, and the block is raised to
	/// (int)m_CurrentFloor * s_FloorHeight + m_Height through the push in Update.
	/// </summary>
	public override void BeginInteraction()
	{
		base.BeginInteraction();
		
		PlayBlockUpSfx();
		
		m_FloorCollider.enabled = false;
		
		m_Movable = true;
		
		for(int i = 0; i < m_FishValue; ++i)
		{
			m_Followers[i].BeginInteraction();
		}
		
		if(m_IsOnInterObj)
		{
			RemoveFromPlate();
			m_IsOnInterObj = false;
		}
		
		rigidbody.isKinematic = true;
		
		m_MoveToPos = m_Transform.position;
		m_MoveToPos.y = (int)m_CurrentFloor * InputManager.s_FloorHeight + m_Height;
		SetMoveToPos(m_MoveToPos);
		
		m_BlockRing.SetActive(true);
		
		InteractPopup.ChangeTextState(InteractionPopup.TextState.knNone, false);
	}
	
	public override bool InputStart()
	{
		// Only records when the press began; the press is always accepted.
		m_ClickTime = Time.time;
		return true;
	}

	public override void InputEnd()
	{
		base.InputEnd();
	}

	public override void OnRelease()
	{
	}
	
	/// <summary>
	/// Order matters here. FinishingMove must run before Disconnect, which nulls m_Followers.
	/// CheckLayersChange must see the current position before the block is nudged by
	/// m_currentBestDropOffset to fall over the ledge. With no floor change, the block drops in
	/// place and its top collider follows the floor rule used in SetFloorObjectLayer.
	/// </summary>
	public void DropItHere()
	{
		m_Rigidbody.useGravity = true;
		m_Rigidbody.isKinematic = false;
		IsConstrainedHorizontally = true;
		m_FloorObject.SetActive(false);
		RefManager.Instance.m_TrailManager.ClearTrack();
		
		FinishingMove();

		if(CheckLayersChange())
		{
			m_Transform.position += m_currentBestDropOffset;
		}
		else
		{
			m_Animation.Play(m_AnimLoop);

			if(m_CurrentFloor == InputManager.Floor.knThird)
			{
				m_FloorCollider.enabled = false;
			}
			else
			{
				m_FloorCollider.enabled = true;
			}
		}
		
		Disconnect();
		HideTarget();
		RefManager.Instance.m_Player.RemoveMe(this);
	}
	
	/// <summary>
	/// Keeps the block behind the end of the trail: it moves only while more than 3 units remain,
	/// or more than 1 once the mouse is up. Speed grows by m_Acceleration per frame up to
	/// m_RunSpeed, height is kept, and the step is clipped by ValidateMove.
	/// </summary>
	void AdvanceOnTrack()
	{
		float distance = trail.length();
		float remain = distance - m_TrackTransform.distance;
		
		if (remain > 3 || (!Input.GetMouseButton(0) && remain > 1))
		{
		
		
			m_Speed = Mathf.Min( m_Speed + m_Acceleration, m_RunSpeed );
			
			// make sure the agent doesn't move too far
			m_TrackTransform = m_TrackManager.move( m_TrackTransform, m_Speed * Time.deltaTime, 0.05f );
			
			Vector3 newPos = m_TrackManager.getPosition( m_TrackTransform );
			
			newPos.y = m_Transform.position.y;
			
			UpdatePosition(ValidateMove(newPos) - m_Transform.position);
			
		}
		else
		{
			m_Speed = 0;
			
			// When the block has caught up and the button is released, the finished trail is
			// cleared.
			if(!Input.GetMouseButton(0))
			{
				RefManager.Instance.m_TrailManager.ClearTrack();
			}
		}
	}
	
	/// <summary>
	/// Clips a horizontal move against obstacles with rigidbody sweeps. Each axis is halved while
	/// its sweep hits, and dropped once it is 0.1 or less. For example, a blocked x of 0.8 becomes
	/// 0.4, 0.2, then 0.1, which stops the loop and is zeroed. The combined x/z move is then halved
	/// the same way, limited by FindLimits, and the height is held.
	/// </summary>
	private Vector3 ValidateMove(Vector3 a_Pos)
	{
		Vector3 curPos = m_Transform.position;
		Vector3 wantedMove = a_Pos - curPos;
		Vector3 allowedMove = Vector3.zero;
		
		Vector3 xMove = wantedMove;
		xMove.z = 0;
		RaycastHit tempRaycastHit;
		while (rigidbody.SweepTest(xMove, out tempRaycastHit, xMove.magnitude) && Mathf.Abs(xMove.x) > 0.1f)
		{
			xMove.x *= 0.5f;
		}
		if (Mathf.Abs (xMove.x) <= 0.1f)
		{
			xMove.x = 0f;
		}
		
		Vector3 zMove = wantedMove;
		zMove.x = 0;
		while (rigidbody.SweepTest(zMove, out tempRaycastHit, zMove.magnitude) && Mathf.Abs(zMove.z) > 0.1f)
		{
			zMove.z *= 0.5f;
		}
		if (Mathf.Abs (zMove.z) <= 0.1f)
		{
			zMove.z = 0f;
		}
		
		allowedMove.x = xMove.x;
		allowedMove.z = zMove.z;
		while (rigidbody.SweepTest(allowedMove, out tempRaycastHit, allowedMove.magnitude) && allowedMove.magnitude > 0.1f)
		{
			allowedMove *= 0.5f;
		}

		curPos += allowedMove;
		curPos = InputManager.Instance.FindLimits(m_Transform.position, curPos);
		curPos.y = m_Transform.position.y;
		return curPos;
	}
	
	/// <summary>
	/// Seats the block 2 units above the plate and freezes it there, marking it as resting on an
	/// object so the next lift releases the plate.
	/// </summary>
	private void PlateActivation()
	{
		m_Rigidbody.isKinematic = true;
		m_Rigidbody.useGravity = false;
		m_Transform.position = m_MyPlate.m_Transform.position + Vector3.up * 2f;
		
		m_FloorCollider.enabled = false;
		
		m_IsOnInterObj = true;
		m_MyPlate.ActivateWithBlock();
	}
	
	private void RemoveFromPlate()
	{
		if(m_MyPlate != null)
		{
			m_MyPlate.DisableWithBlock();
			m_MyPlate = null;
		}
	}

	/// <summary>
	/// Finds a horizontal offset that pushes the block off a ledge, or zero if there is none. Pass
	/// one keeps each side probe whose sweep is clear or hits only a heavy object. The ray from 3
	/// units above that probe must also first hit a floor layer numbered below
	/// m_OriginalFloorLayer.
	/// </summary>
	private Vector3 GetBestDropOffset()
	{
		Vector3 bestOffset = Vector3.zero;
		List<Vector3> listOfCandidates = new List<Vector3>();
		for(int i=0; i<m_DropTestOffsetList.Length; ++i)
		{
			Vector3 offset = m_DropTestOffsetList[i];
			Vector3 checkPos = m_Transform.position + offset + Vector3.up * 3f;
			RaycastHit tempRaycast;
			if(!m_Rigidbody.SweepTest(offset, out tempRaycast,offset.magnitude) || tempRaycast.collider.gameObject.layer == InputManager.s_HeavyObjsLayer)
			{
				if(Physics.Raycast(checkPos, Vector3.down, out tempRaycast, 24f, s_FloorMask | s_WallMask))
				{
					GameObject hitObj = tempRaycast.collider.gameObject;
					int hitObjLayer = hitObj.layer;
					if(hitObjLayer == InputManager.s_FloorLayer || hitObjLayer == InputManager.s_Floor2Layer || hitObjLayer == InputManager.s_Floor3Layer)
					{
						if(hitObjLayer < m_OriginalFloorLayer)
						{
							listOfCandidates.Add (offset);
						}
					}	
				}
			}
		}
		//Double-checking for walls to make sure there is ground below us
		float maxDistance = 0f;
		Vector3 repulsionVector = Vector3.zero;
		for(int i=0; i<listOfCandidates.Count; ++i)
		{
			Vector3 offset = listOfCandidates[i];
			RaycastHit hit, hitFromBlock;
			int wallLayer = 0;
			
			// Pass two casts back toward the block from 3.25 units below each candidate. The
			// longest hit distance marks the ledge face furthest out, and the offset is set one
			// probe length beyond that hit point, flattened to y = 0.
			if(Physics.Raycast(m_Transform.position + offset + Vector3.down * m_wallCheckDistY, -offset, out hit, offset.magnitude * 2, s_FloorMask | s_WallMask))
			{
				if(m_Rigidbody.SweepTest(offset, out hitFromBlock, offset.magnitude))
				{
					wallLayer = hitFromBlock.collider.gameObject.layer;
				}
				
				if(wallLayer != InputManager.s_CollisionWall && wallLayer != InputManager.s_CollisionWall2 && hit.distance > maxDistance)
				{
					maxDistance = hit.distance;
					repulsionVector = -offset;
					bestOffset = hit.point + offset - m_Transform.position;
					bestOffset.y = 0f;
				}
			}
		}
		// Pass three moves the rigidbody to the chosen spot and sweeps down to just above the
		// floor below. Hitting any floor or wall on the way rejects the spot, and the original
		// position is always restored afterwards.
		if(bestOffset != Vector3.zero)
		{
			RaycastHit hit, floorHit;
			Physics.Raycast(m_Transform.position + bestOffset, Vector3.down, out floorHit, 16f, s_FloorMask);
			Vector3 originalPos = m_Rigidbody.position;
			m_Rigidbody.position += bestOffset;
			if(m_Rigidbody.SweepTest(Vector3.down,out hit, floorHit.distance - m_Height/2f))
			{
				int hitLayer = hit.collider.gameObject.layer;
				
				if((InputManager.s_CollisionAllFloors & (1 << hitLayer)) != 0 || (InputManager.s_CollisionAllWalls & (1 << hitLayer)) != 0)
				{
					bestOffset = Vector3.zero;
				}
			}
			m_Rigidbody.position = originalPos;
		}

		return bestOffset;
	}
	
	/// <summary>
	/// Refreshes the drop offset each carried frame and sets the popup text and marker. With no
	/// ledge, it shows release and clears the cliff flag. A robot or monkey under the drop point
	/// shows smash, and a plate or open ground shows drop; other heavy objects leave the popup as
	/// it was.
	/// </summary>
	private void UpdateStatus()
	{
		if(InteractPopup != null)
		{
			m_currentBestDropOffset = GetBestDropOffset();
			if(m_currentBestDropOffset == Vector3.zero)
			{
				InteractPopup.ChangeTextState(InteractionPopup.TextState.knRelease, false);
				ShowTarget(false);
				m_DropFromCliff = false;
				return; 
			}
			
			RaycastHit hit;
			if(Physics.Raycast(m_Transform.position + m_currentBestDropOffset, Vector3.down, out hit, 32f, InputManager.s_CollisionHeavyObj))
			{
				ToyRobot robot = hit.collider.gameObject.GetComponent<ToyRobot>();
				ToyMonkey monkey = hit.collider.gameObject.GetComponent<ToyMonkey>();
				PressurePlate plate = hit.collider.gameObject.transform.parent.GetComponent<PressurePlate>();
				if(robot != null)
				{
					InteractPopup.ChangeTextState(InteractionPopup.TextState.knSmash, false);
					ShowTarget(true);
				}
				else if(monkey != null)
				{
					InteractPopup.ChangeTextState(InteractionPopup.TextState.knSmash, false);
					ShowTarget(true);
				}
				else if(plate != null)
				{
					InteractPopup.ChangeTextState(InteractionPopup.TextState.knDrop, false);
					ShowTarget(true);				
				}
			}
			else
			{
				InteractPopup.ChangeTextState(InteractionPopup.TextState.knDrop, false);
				ShowTarget(true);
			}
		}
	}
	
	public override bool ShowRequiredFishs()
	{
		// Offers pickup only while the block rests kinematically and nothing lies within 1 unit
		// above it.
		return m_Rigidbody.isKinematic && !IsPinnedDown() && base.ShowRequiredFishs();
	}
	
	private bool IsPinnedDown()
	{
		RaycastHit hit;
		return m_Rigidbody.SweepTest(Vector3.up, out hit, 1f);
	}
	
	/// <summary>
	/// Decides whether the drop leaves the current floor. It sets m_DropFromCliff, and on a lower
	/// hit records that layer in m_OriginalFloorLayer and re-lays the top object. Over a heavy
	/// object, a second floor-only ray decides. The result picks DropItHere's branch, and the flag
	/// steers OnCollisionEnter.
	/// </summary>
	private bool CheckLayersChange()
	{
		RaycastHit hit;
		Vector3 finalDropPoint = m_Transform.position + m_currentBestDropOffset;
		m_DropFromCliff = false;
		if(Physics.Raycast(finalDropPoint, Vector3.down, out hit, 32f, s_FloorMask | InputManager.s_CollisionHeavyObj))
		{
			int hitLayer = hit.collider.gameObject.layer;
			if(hitLayer == InputManager.s_HeavyObjsLayer)
			{
				RaycastHit floorHit;
				if(Physics.Raycast(finalDropPoint, Vector3.down, out floorHit, 16f, s_FloorMask))
				{
					int floorHitLayer = floorHit.collider.gameObject.layer;
					if(floorHitLayer < m_OriginalFloorLayer)
					{
						m_DropFromCliff = true;
						m_OriginalFloorLayer = hitLayer;
						SetFloorObjectLayer();
					}
				}
			}
			else if(hitLayer < m_OriginalFloorLayer)
			{
				m_DropFromCliff = true;
				m_OriginalFloorLayer = hitLayer;
				SetFloorObjectLayer();
			}
		}

		return m_DropFromCliff;
	}
	
	/// <summary>
	/// Moves the block and every present follower by the same offset, turning each follower toward
	/// the travel direction at a rate of 10 * deltaTime.
	/// </summary>
	public void UpdatePosition(Vector3 ao_Offset)
	{
		m_Transform.position += ao_Offset;
		
		for(int i = 0; i < m_FishValue; i++)
		{
			if(m_Followers[i] != null)
			{
				m_Followers[i].m_Transform.position += ao_Offset;
				m_Followers[i].m_Transform.rotation = Quaternion.Slerp(m_Followers[i].m_Transform.rotation, ao_Offset != Vector3.zero ? Quaternion.LookRotation(ao_Offset) : Quaternion.identity, Time.deltaTime * 10f);
			}
		}
	}
	/// <summary>
	/// A side is safe when a ray cast m_Height - 0.2 below centre reaches it without hitting a wall
	/// or floor, and ground exists within 2 units below it.
	/// </summary>
	private bool CheckIfSafeToMove(Vector3 i_Position)
	{
		int wallAndFloorMask = InputManager.s_CollisionWall | InputManager.s_CollisionWall2 | InputManager.s_CollisionAllFloors;
		Vector3 directionToTarget = i_Position - m_Transform.position;
		Vector3 raycastOffset = Vector3.down * (m_Height - 0.2f);
		bool blocked = Physics.Raycast(m_Transform.position + raycastOffset, directionToTarget, directionToTarget.magnitude, wallAndFloorMask);
		bool hasGround = Physics.Raycast(i_Position + raycastOffset, Vector3.down, 2f, wallAndFloorMask);
		return !blocked && hasGround;
	}
	
	/// <summary>
	/// The DROP animation marks a valid drop spot, and RELEASE marks a plain release in place.
	/// </summary>
	private void ShowTarget(bool drop = false)
	{
		if(drop)
		{
			m_BlockTarget.Play(m_AnimTarget_Drop);
		}
		else
		{
			m_BlockTarget.Play(m_AnimTarget_Release);
		}
		
		m_TargetShown = true;
			
	}
	
	private void HideTarget()
	{
		// Plays OFF only when the marker is shown, so repeated hides do not replay it.
		if(m_TargetShown)
		{				
			m_BlockTarget.Play(m_AnimTarget_Off);
		}
		
		m_TargetShown = false;
	}
	
	private void UpdateTarget()
	{
		// Puts the marker 0.1 above the floor directly under the planned drop point.
		Physics.Raycast(m_Transform.position + m_currentBestDropOffset, Vector3.down, out m_RaycastHit, 16f, s_FloorMask);
		Vector3 targetPos = m_RaycastHit.point + Vector3.up * 0.1f;
		
		m_BlockTarget.transform.position = targetPos;
	}
	
	/// <summary>
	/// Steps upward through the sides, wrapping at m_FishValue, until one is safe. With m_FishValue
	/// 4, side 1 unsafe and side 2 safe, it returns 2. If no side is safe, it stops after
	/// m_FishValue steps, back at the side it started from.
	/// </summary>
	private int GetSafeSideClockwise(int i_Side)
	{
		int loopCount = 0;
		
		while(!m_IsSideSafe[i_Side])
		{
			++i_Side;
			
			if(i_Side >= m_FishValue)
			{
				i_Side = 0;
			}
			
			++loopCount;
			
			if(loopCount >= m_FishValue)
			{
				break;
			}
		}
		
		return i_Side;
	}

	/// <summary>
	/// Tests each follower's side once, then sends every follower to its own side or the next safe
	/// one, ending Idle.
	/// </summary>
	public void FinishingMove()
	{
		for(int i=0; i<m_FishValue; ++i)
		{
			m_IsSideSafe[i] = CheckIfSafeToMove(m_Transform.position + s_Offsets[i] * 2f);
		}
		
		for(int i=0; i<m_FishValue; ++i)
		{
			int safeSide = GetSafeSideClockwise(i);
			m_Followers[i].MoveTo(m_Followers[i].m_Transform.position + (s_Offsets[safeSide] * 2f + m_FollowerFinishOffset), Quaternion.identity, FishState.Idle, 10f);
		}
	}

	private void Disconnect()
	{
		m_BlockRing.SetActive(false);
		RefManager.Instance.m_Player.StopInteractWithToyBlock();
		InputManager.Instance.IsUnmodified = ! m_IsOnInterObj;
			
		// All followers get the same array instance, so once the loop finishes each one's crew
		// lists every follower.
		Follower[] newList = new Follower[m_FishValue];
		
		for(int i = 0; i < m_FishValue; ++i)
		{
			newList[i] = m_Followers[i];
			m_Followers[i].StopInteractingWithToyBlock();
			m_Followers[i].SetCrew(newList);
			m_Followers[i] = null;
		}
		
		m_Enabled = false;
		m_Movable = false;
		m_Push = false;
		m_MoveToTarget = false;
		
		// Hands the camera back after m_DropCameraDelay (1 second), leaving time to watch the
		// fall.
		Invoke("EndCameraTargeting", m_DropCameraDelay);
	}

	private void EndCameraTargeting()
	{
		// Skips the hand-back if the camera moved elsewhere or the block was picked up again
		// meanwhile.
		if(CameraManager.Instance.target == this && !m_Enabled)
		{
			CameraManager.Instance.target = RefManager.Instance.m_Player;
		}
	}
	
	/// <summary>
	/// Puts the block's top object on the next floor layer up, so whatever stands on it counts as
	/// one floor higher, and records the floor it rests on. The third floor has no layer above it,
	/// so the top collider is turned off.
	/// </summary>
	private void SetFloorObjectLayer()
	{
		if(m_FloorObject == null)
		{
			return;
		}
		
		m_FloorCollider.enabled = true;
		if(m_CurrentFloor == InputManager.Floor.knFirst)
		{
			m_FloorObject.layer = InputManager.s_Floor2Layer;
			m_OriginalFloorLayer = InputManager.s_FloorLayer;
		}
		else if(m_CurrentFloor == InputManager.Floor.knSecond)
		{
			m_FloorObject.layer = InputManager.s_Floor3Layer; 
			m_OriginalFloorLayer = InputManager.s_Floor2Layer;
		}
		else if(m_CurrentFloor == InputManager.Floor.knThird)
		{
			m_FloorObject.layer = InputManager.s_Floor3Layer;
			m_OriginalFloorLayer = InputManager.s_Floor3Layer;
			m_FloorCollider.enabled = false;
		}
		else
		{
			m_FloorObject.layer = InputManager.s_FloorLayer;
			m_OriginalFloorLayer = InputManager.s_FloorLayer;
		}
	}
	
	void OnCollisionEnter(Collision i_Collision)
	{
		m_HitInFall = false;
		
		bool hasCollided = false;
		foreach(ContactPoint contact in i_Collision.contacts)
		{
			GameObject hitObj = contact.otherCollider.gameObject;
			int hitLayer = hitObj.layer;
			// Lands on a first- or second-floor hit after a ledge drop, or on the recorded floor
			// layer otherwise. The landing freezes the block, re-shows its top and plays the
			// landing animation and sound.
			if((hitLayer == InputManager.s_FloorLayer || hitLayer == InputManager.s_Floor2Layer) && m_DropFromCliff || (m_OriginalFloorLayer == hitLayer && !m_DropFromCliff))
			{
				hasCollided = true;
								
				m_Rigidbody.isKinematic = true;
				m_Rigidbody.useGravity = false;
				m_FloorObject.SetActive(true);
				m_Animation.Play(m_AnimOut);
				PlayBlockDropSfx();
				
				if(m_DropFromCliff)
				{
					// The direction is not normalized, so the dot is at least 1 only when the
					// contact point is 1 unit or more below the centre, as on a floor under the
					// block. Only then does the landing re-derive the current floor.
					Vector3 direction = i_Collision.contacts[0].point - m_Transform.position;
					float dot = Vector3.Dot(Vector3.down, direction);
					if(dot >= 1f)
					{
						m_DropFromCliff = false;
						if(hitLayer == InputManager.s_FloorLayer) 			{ m_CurrentFloor = InputManager.Floor.knFirst; }
						else if(hitLayer == InputManager.s_Floor2Layer) 	{ m_CurrentFloor = InputManager.Floor.knSecond; }
						else if(hitLayer == InputManager.s_Floor3Layer) 	{ m_CurrentFloor = InputManager.Floor.knThird; }
						SetFloorObjectLayer();
					}					
				}
				
				if(m_CurrentFloor == InputManager.Floor.knThird)
				{
					m_FloorCollider.enabled = false;
				}
				else
				{
					m_FloorCollider.enabled = true;
				}
			}
			else if(hitLayer == InputManager.s_HeavyObjsLayer)
			{
				Transform parent = hitObj.transform.parent;
				
				if(parent != null)
				{
					hasCollided = true;
					
					// Falling onto a robot or monkey crushes it. Falling onto, or resting on, a
					// pressure plate seats the block on it and activates the plate.
					if(m_DropFromCliff)
					{
						GameObject hitParentObj = parent.gameObject;
						ToyRobot robot = hitParentObj.GetComponent<ToyRobot>();
						ToyMonkey monkey = hitParentObj.GetComponent<ToyMonkey>();
						if(robot != null)
						{
							robot.collider.enabled = false;
							robot.Crush();
							m_HitInFall = true;
						}
						else if(monkey != null)
						{
							monkey.collider.enabled = false;
							monkey.Crush();
							m_HitInFall = true;
						}
						else
						{
							m_MyPlate = hitParentObj.GetComponent<PressurePlate>();
							if(m_MyPlate != null)
							{
								PlateActivation();
								PlayBlockDropSfx();
								
								m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.io_gf_plate_active);
								
								m_Animation.Play(m_AnimOut);
							}
						}
					}
					else
					{
						m_MyPlate = hitObj.transform.parent.gameObject.GetComponent<PressurePlate>();
						if(m_MyPlate != null)
						{
							PlayBlockDropSfx();
							m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.io_gf_plate_active);
							PlateActivation();
							m_Animation.Play(m_AnimOut);
						}
					}
				}
			}
			
			// Only the first contact that matches a rule is handled.
			if(hasCollided)
			{
				break;
			}
		}
	}
	
	private Vector3 OrganizeFish(int i_Index)
	{
		if(i_Index == 0)
		{
			// Index 0 sits 1 unit straight below the block's centre.
			Vector3 lDefaultVector = new Vector3(m_Transform.position.x, m_Transform.position.y - 1f, m_Transform.position.z);
			return lDefaultVector;
		}
		
		Vector3 lVector;
		
		// Followers sit on a circle of radius CircleRadius at steps of CircleAngleWidth degrees.
		lVector.x = this.transform.position.x + CircleRadius * Mathf.Cos(CircleAngleWidth * i_Index * Mathf.Deg2Rad);
		lVector.y = m_Transform.position.y - 1f;
		lVector.z = this.transform.position.z + CircleRadius * Mathf.Sin(CircleAngleWidth * i_Index * Mathf.Deg2Rad);
		
		return lVector;
	}
	
	private void PlayBlockDropSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.mo_gf_drop);
	}
	
	private void PlayBlockUpSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.mo_gf_in);
	}
	
	private bool IsConstrainedHorizontally
	{
		get
		{
			// Reports true if either horizontal axis is frozen.
			return (m_Rigidbody.constraints & RigidbodyConstraints.FreezePositionX) != 0 || (m_Rigidbody.constraints & RigidbodyConstraints.FreezePositionZ) != 0;
		}
		set
		{
			if(value)
			{
				m_Rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
				m_Rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
			}
			else
			{
				m_Rigidbody.constraints ^= RigidbodyConstraints.FreezePositionX;
				m_Rigidbody.constraints ^= RigidbodyConstraints.FreezePositionZ;
			}
		}
	}
}
