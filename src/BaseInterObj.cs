using UnityEngine;

/// <summary>
/// Base class for interactive objects.
/// When we touch them with the leader, asking for obj number of fish, and if you have it, activate them.
/// </summary>
public class BaseInterObj : TrackableObject 
{
	#region Variables
	/// <summary>
	/// Explicit values; keep them stable if anything stores or compares them as numbers.
	/// </summary>
	public enum ObjectType
	{
		Bubble			= 0,
		BubbleBlower	= 1,
		Car				= 2,
		HamsterTube		= 3,
		PressurePlate	= 4,
		ToyRobot		= 5,
		ToyBlock		= 6,
		Ladder			= 7,
		Bridge			= 8,
		PressureBridge	= 9,
		WalkieTalkie	= 10,
	}
	
	protected ObjectType m_Type;
	/// <summary>
	/// Number of fish need to activate the object.
	/// </summary>
	public int m_FishValue;
	/// <summary>
	/// Camera positon during the interaction with objectst. 
	/// </summary>
	public Transform m_CamPosWhenActivation;
	 /// <summary>
	 /// If is not active, the first interactiion colide wih player show the number of goldfish need to interact with the obj.
	 /// when the number of goldfis is correct, the object will be activate.
	 /// </summary>
	protected bool m_Enabled;
	/// <summary>
	/// The game will trigger the first interaction when the player is near of the obj.
	/// </summary>
	protected bool m_IsAutoActivated;
	protected bool m_isPlayerNear;
	
	protected bool m_VoidClick;
	// When the player is near
	protected bool m_IsSelected;
	
	protected int m_QtyFishArrived;
	protected GameObject m_SelectedGameObj;
	protected Collider m_InteractionCollider;
	private Vector3 m_ScaleUnSelected = Vector3.one;
	private Vector3 m_ScaleSelected = Vector3.one;
	protected InputManager.Floor m_FloorOnStart;
	
	protected Follower[] m_Followers;
	
	private const float kn_ScaleFactorSelected = 1.1f;
	private InteractionPopup m_InteractPopup;
	#endregion
	
	#region Properties
	public bool canInteract
	{
		// True once as many followers have arrived as the object needs; a zero m_FishValue makes
		// it always true.
		get { return m_QtyFishArrived >= m_FishValue; }
	}
	
	public bool IsAutoActivated
	{
		get { return m_IsAutoActivated; }
	}
	
	public bool IsPlayerNear()
	{
		return m_isPlayerNear;
	}
	
	public InputManager.Floor GetFloorOnStart { get { return m_FloorOnStart; } }
	#endregion
	
	#region Inherit Methods
	public virtual void Select(GameObject i_GameObjSelected)
	{
		m_IsSelected = true;
		m_SelectedGameObj = i_GameObjSelected;
		m_SelectedGameObj.transform.localScale = m_ScaleSelected;
		
		// Assumes an interaction collider was found in Awake; otherwise this throws.
		m_InteractionCollider.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	public virtual void UnSelect()
	{
		m_IsSelected = false;
		// Clears a static selection flag on HamsterTube for every object type.
		HamsterTube.m_Selected = false;
		m_SelectedGameObj.transform.localScale = m_ScaleUnSelected;
		m_InteractionCollider.transform.localScale = Vector3.one;
	}
	
	public bool IsSelected
	{
		get { return m_IsSelected; }
	}
	
	public bool isActive
	{
		get { return m_Enabled; }
		set { m_Enabled = value; }
	}
	
	public virtual bool isMoving
	{
		get { return true; }
	}
	
	public ObjectType GetObjectType
	{
		get { return m_Type; }
	}
	
	public Collider GetInteractionCollider
	{
		get{ return m_InteractionCollider; }
	}
	
	protected InteractionPopup InteractPopup
	{
		get
		{
			// Resolved lazily because the HUD may not exist when this object wakes.
			if(m_InteractPopup == null) m_InteractPopup = HUDGameScreen.Instance.m_InteractivePopup;
			return m_InteractPopup;
		}
	}
	#endregion
			
	#region MonoBehaviour Methods
	
	protected virtual void Awake()
	{
		base.Awake();
		
		m_SelectedGameObj = gameObject;
		// Selected scale is 10% larger than the scale captured at Awake, e.g. 2 becomes 2.2.
		m_ScaleSelected = m_Transform.localScale * kn_ScaleFactorSelected;
		m_ScaleUnSelected = m_Transform.localScale;
		Collider[] l_ColliderList = m_GameObject.GetComponentsInChildren<Collider>();
		foreach(Collider l_Collider in l_ColliderList)
		{
			// The first child collider on layer 20 is taken as the interaction collider; if none
			// exists it stays null.
			if(l_Collider.gameObject.layer == 20)
			{
				m_InteractionCollider = l_Collider;
				break;
			}
		}
	}
	
	protected virtual void Start()
	{
		base.Start();
	}
	
	protected virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion
	/// <summary>
	/// When the player start the level, if the object is in the floor marked as interactive.
	/// We activate the inptu to the object.
	/// </summary>
	public virtual void GameStart()
	{
	}
	
	public virtual void Pause()
	{
	}
	
	public virtual void Resume()
	{		
	}
	
	public virtual bool UpdatePress( Vector3 a_FirstPos, Vector3 a_CurrentPos )
	{		
		if(m_VoidClick)
			return false;
		
		// Pressing works only after fish were accepted and all of them have arrived.
		return m_Enabled && canInteract;
	}
		
	public virtual void OnRelease()
	{
		if(m_VoidClick)
			return;
		
		m_Enabled = false;
	}
	
	/// <summary>
	/// Get the position of the object, and protect the object if you spown it above the floor.
	/// </summary>
	/// <returns>
	/// The start position.
	/// </returns>
	protected virtual float PadStartPosition()
	{
		RaycastHit l_HitInfo;
		
		// Casts from 2 units above the pivot down 16 units, so floors up to 14 units below the
		// pivot are found.
		Vector3 l_Position = new Vector3( m_Transform.position.x, m_Transform.position.y + 2.0f, m_Transform.position.z);
		// Raycast only against the floors
		if ( Physics.Raycast(l_Position, Vector3.down, out l_HitInfo, 16.0f, InputManager.s_CollisionAllFloors) )
		{
			m_FloorOnStart = InputManager.CastLayerToFloor(l_HitInfo.collider.gameObject.layer);
			return l_HitInfo.point.y;
		}
		
		// With no floor hit, the current height is returned and m_FloorOnStart is left unchanged.
		return m_Transform.position.y;		
	}
	
	/// <summary>
	/// Called when the player is near, and we want to interact with the object.
	/// </summary>
	/// <returns>
	/// The required fishs.
	/// </returns>
	public virtual bool ShowRequiredFishs()
	{
		// Shows the popup for idle objects that do not move, or for a pressure plate that is
		// already enabled.
		if(!m_Enabled && !isMoving || ( m_Type == ObjectType.PressurePlate && m_Enabled ) )
		{
			Select(gameObject);
			m_isPlayerNear = true;
			
			// Arrival counting restarts each time the popup opens.
			m_QtyFishArrived = 0;
			InteractPopup.Enable(true, this);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Just hide the required fishs popup, when the player move away.
	/// </summary>
	public virtual void HideRequiredFishs()
	{
		m_isPlayerNear = false;
		m_VoidClick = false;
		// Unselect the instance
		UnSelect();
		InteractPopup.Enable(false, null);
	}
	
	/// <summary>
	/// Accept the required fishs, remove the fish to the leader, create an array for Followers, 
	/// starta the update, and show the Arrows for the fish to go.
	/// </summary>
	public virtual void AcceptRequiredFishs()
	{
	    if (m_CamPosWhenActivation != null)
	  	{
    		// Focus Camera
      		RefManager.Instance.m_Camera.GetComponent<CameraManager>().Focus( m_CamPosWhenActivation.position );
    	}

		m_isPlayerNear = false;	
		
		if(!m_Enabled)
		{
			UnSelect();
			
			// With too few followers nothing is spent and the object stays disabled.
			if(GoldfishManager.Instance.GetFollowersCount() >= m_FishValue)
			{
				if(m_Followers == null)
				{
					// The array is created once; a later m_FishValue change would not resize it.
					m_Followers = new Follower[m_FishValue];
				}
				
				for(int i = 0; i < m_FishValue; i++)
				{
					// Followers are taken from the tail of the group, so the newest fish are spent
					// first.
					m_Followers[i] = GoldfishManager.Instance.PopFollower();
				}
				m_Enabled = true;
				InteractPopup.Enable(false, null);
				LevelManager.Instance.AmontOfInteractions++;
			}
		}
	}
	
	public virtual void FollowerArrived(Follower a_Fish)
	{
		m_QtyFishArrived++;
		
		// Equality, not greater-or-equal, so the interaction starts exactly once per arrival
		// round.
		if(m_QtyFishArrived == m_FishValue)
		{
			for(int i = 0; i < m_FishValue; i++)
			{
				m_Followers[i].BeginInteraction();
			}
			
			BeginInteraction();
		}
	}
	
	public virtual void BeginInteraction()
	{
		if(GetObjectType!=BaseInterObj.ObjectType.PressurePlate)
		{
		InteractPopup.IsLocked = false;
	}
	}
	
	public virtual bool InputStart()
	{
		// Input is taken while the player is near or after fish have been accepted.
		return IsPlayerNear() || isActive;
	}
	
	public virtual void InputEnd()
	{	
		if(isActive) OnRelease();
	}	

	
}
