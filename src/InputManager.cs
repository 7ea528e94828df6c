using UnityEngine;

/// <summary>
/// The touch screen of a level, and the level's floors and physics layers. Each frame it turns the
/// first touch into a point on the current floor (through the main camera) and hands it to the
/// trail (the callback TrailManager sets), or to the interactive object pressed (InputStart,
/// UpdatePress, OnRelease, InputEnd); a touch on the HUD goes to the interaction popup or the
/// player marker. A global manager, kept across loads; its floor and touch state restart with each
/// level.
/// </summary>
public class InputManager : MonoBehaviour
{
	#region Types
	public delegate bool InputCallback(bool i_Tracking, Vector3 i_WorldPos, float i_VerticalOffset = 0.5f);

	/// <summary>The floors of a level, from the ground up (their number times s_FloorHeight is their height).</summary>
	public enum Floor
	{
		knNone = -1,
		knFirst = 0,
		knSecond = 1,
		knThird = 2,
	}

	public enum InputMode
	{
		/// <summary>No touch.</summary>
		knNone,
		/// <summary>The finger draws the player's path.</summary>
		knPlayerMove,
		/// <summary>The finger draws the path of the object the player carries.</summary>
		knObjectMove,
		/// <summary>The finger presses an interactive object, which takes the press.</summary>
		knObjectPress,
	}
	#endregion

	#region Layers
	// The project's physics layers (LayerMask.NameToLayer gives the same numbers for their names).
	public static readonly int s_FloorLayer				= 12;	// "Floor"
	public static readonly int s_Floor2Layer			= 13;	// "Floor2"
	public static readonly int s_Floor3Layer			= 14;	// "Floor3"
	public static readonly int s_WallLayer				= 15;	// "Wall"
	public static readonly int s_Wall2Layer				= 16;	// "Wall2"
	public static readonly int s_InterObjsLayer			= 17;	// "InterObjs"
	public static readonly int s_HeavyObjsLayer			= 18;	// "HeavyObjs"
	public static readonly int s_BreakableWallLayer		= 21;	// "BreakableWall"
	public static readonly int s_FollowerLayer			= 23;	// "Follower"
	public static readonly int s_PlayerColliderLayer	= 22;	// "Player"

	public static readonly int s_CollisionFloor			= 1 << s_FloorLayer;
	public static readonly int s_CollisionFloor2		= 1 << s_Floor2Layer;
	public static readonly int s_CollisionFloor3		= 1 << s_Floor3Layer;
	public static readonly int s_CollisionAllFloors		= s_CollisionFloor | s_CollisionFloor2 | s_CollisionFloor3;
	public static readonly int s_CollisionWall			= 1 << s_WallLayer;
	public static readonly int s_CollisionWall2			= 1 << s_Wall2Layer;
	public static readonly int s_CollisionBreakableWall	= 1 << s_BreakableWallLayer;
	public static readonly int s_CollisionAllWalls		= s_CollisionWall | s_CollisionWall2 | s_CollisionBreakableWall;
	public static readonly int s_CollisionInterObj		= 1 << s_InterObjsLayer;
	public static readonly int s_CollisionHeavyObj		= 1 << s_HeavyObjsLayer;
	/// <summary>What stands under a fish: the floors and the objects it can land on.</summary>
	public static readonly int m_CollisionMask			= s_CollisionAllFloors | s_CollisionInterObj | s_CollisionHeavyObj;

	/// <summary>The height between two floors.</summary>
	public static readonly float s_FloorHeight = 2f;
	#endregion

	#region Variables
	/// <summary>The walls that stop the drawn path.</summary>
	[HideInInspector]
	public int m_WallCollision = s_CollisionWall | s_CollisionWall2;
	/// <summary>The current floor's layer mask.</summary>
	[HideInInspector]
	public int m_FloorCollision = s_CollisionFloor;

	/// <summary>Steps of FindLimits along the wanted move.</summary>
	private const float kn_LimitStep = 0.25f;

	private static InputManager m_Instance;

	private InputCallback m_Callback;
	private bool m_InputEnable = true;
	private bool m_IsUnmodified = true;
	private Floor m_Floor = Floor.knFirst;
	private float m_FloorHeight;
	private InputMode m_Mode = InputMode.knNone;

	// The touch in progress
	private bool m_IsPressing;
	private bool m_WaitRelease;
	private bool m_PressOnHUD;
	private bool m_Tracking;
	private bool m_ObjHoldsPress;
	private BaseInterObj m_PressedObj;
	/// <summary>The object under the touch where it began (the trigger the player stands in).</summary>
	private BaseInterObj m_StartObj;
	private TrackableObject m_TrackedObject;
	private Vector3 m_FirstPos;
	private Vector3 m_CurrentPos;
	#endregion

	public static InputManager Instance
	{
		get { return m_Instance; }
	}

	#region MonoBehaviour Methods
	void Awake()
	{
		if(m_Instance != null && m_Instance != this)
		{
			Destroy(this);
			return;
		}
		m_Instance = this;
		SetFloor(Floor.knFirst);
	}

	void OnDestroy()
	{
		if(m_Instance == this)
		{
			m_Instance = null;
		}
	}

	/// <summary>Each level starts on its first floor with input on and a fresh touch state.</summary>
	void OnLevelWasLoaded(int i_Level)
	{
		ResetInput();
		m_Callback = null;
		m_InputEnable = true;
		m_IsUnmodified = true;
		SetFloor(Floor.knFirst);
	}

	void Update()
	{
		bool l_Pressed = false;
		Vector2 l_ScreenPos = Vector2.zero;
		if(Input.touchCount > 0)
		{
			Touch l_Touch = Input.GetTouch(0);
			l_Pressed = l_Touch.phase != TouchPhase.Ended && l_Touch.phase != TouchPhase.Canceled;
			l_ScreenPos = l_Touch.position;
		}

		if(!l_Pressed)
		{
			if(m_IsPressing)
			{
				EndPress();
			}
			m_WaitRelease = false;
			return;
		}

		// A touch is only taken in a level, with input on, from its start.
		if(!m_InputEnable || m_WaitRelease || RefManager.Instance == null || LevelManager.Instance == null || !LevelManager.Instance.m_IsLevelStarted || Camera.main == null)
		{
			if(m_IsPressing)
			{
				ResetInput();
			}
			m_WaitRelease = true;
			return;
		}

		if(!m_IsPressing)
		{
			BeginPress(l_ScreenPos);
		}
		else
		{
			ContinuePress(l_ScreenPos);
		}
	}
	#endregion

	#region Input
	public void SetInputCallback(InputCallback i_Callback)
	{
		m_Callback = i_Callback;
	}

	/// <summary>Turns the touch screen on or off; turning it off drops the touch in progress.</summary>
	public bool InputEnable
	{
		get { return m_InputEnable; }
		set
		{
			m_InputEnable = value;
			if(!m_InputEnable && m_IsPressing)
			{
				ResetInput();
			}
		}
	}

	/// <summary>
	/// True while nothing was drawn or pressed since the input was last reset (a new touch
	/// modifies it).
	/// </summary>
	public bool IsUnmodified
	{
		get { return m_IsUnmodified; }
		set { m_IsUnmodified = value; }
	}

	public InputMode GetInputMode()
	{
		return m_Mode;
	}

	/// <summary>
	/// Drops the touch in progress without releasing anything: the path stops being drawn, the
	/// pressed object is forgotten, and a finger still down is ignored until it lifts.
	/// </summary>
	public void ResetInput()
	{
		if(m_Tracking && m_Callback != null)
		{
			m_Callback(false, m_CurrentPos);
		}
		m_WaitRelease = m_IsPressing || Input.touchCount > 0;
		m_IsPressing = false;
		m_PressOnHUD = false;
		m_Tracking = false;
		m_ObjHoldsPress = false;
		m_PressedObj = null;
		m_Mode = InputMode.knNone;
		m_IsUnmodified = true;
	}

	private void BeginPress(Vector2 i_ScreenPos)
	{
		m_IsPressing = true;
		m_IsUnmodified = false;
		m_Tracking = false;
		m_ObjHoldsPress = false;
		m_PressedObj = null;
		m_Mode = InputMode.knNone;

		m_PressOnHUD = TouchHUD(i_ScreenPos);
		if(m_PressOnHUD)
		{
			return;
		}

		m_FirstPos = ScreenToFloor(i_ScreenPos);
		m_CurrentPos = m_FirstPos;

		BaseInterObj l_Obj = FindInterObj(i_ScreenPos);
		if(l_Obj != null && l_Obj.InputStart())
		{
			m_PressedObj = l_Obj;
		}
		m_StartObj = FindInterObj(i_ScreenPos, false);

		SetTrackedObject(FindTrackedObject());

		ContinuePress(i_ScreenPos);
	}

	private void ContinuePress(Vector2 i_ScreenPos)
	{
		if(m_PressOnHUD)
		{
			return;
		}

		m_CurrentPos = ScreenToFloor(i_ScreenPos);

		m_ObjHoldsPress = m_PressedObj && m_PressedObj.UpdatePress(m_FirstPos, m_CurrentPos);
		if(m_ObjHoldsPress && m_PressedObj != m_TrackedObject)
		{
			// The object takes the press (a car aimed, a bubble touched): no path is drawn.
			if(m_Tracking && m_Callback != null)
			{
				m_Callback(false, m_CurrentPos);
			}
			m_Tracking = false;
			m_Mode = InputMode.knObjectPress;
			return;
		}

		m_Mode = (m_TrackedObject is Player) ? InputMode.knPlayerMove : InputMode.knObjectMove;
		if(m_Mode == InputMode.knPlayerMove)
		{
			// A path drawn into an object that starts by itself (a hamster tube), not begun on it,
			// selects it: the player uses it on reaching it at the end of the path.
			BaseInterObj l_Over = FindInterObj(i_ScreenPos);
			if(l_Over != null && l_Over != m_StartObj && l_Over.IsAutoActivated && !l_Over.IsSelected)
			{
				l_Over.Select(l_Over.gameObject);
			}
		}
		if(m_Callback != null)
		{
			m_Tracking = m_Callback(true, m_CurrentPos);
		}
	}

	private void EndPress()
	{
		if(m_Tracking && m_Callback != null)
		{
			m_Callback(false, m_CurrentPos);
		}

		BaseInterObj l_Obj = m_PressedObj;
		bool l_Held = m_ObjHoldsPress;

		m_IsPressing = false;
		m_PressOnHUD = false;
		m_Tracking = false;
		m_ObjHoldsPress = false;
		m_PressedObj = null;
		m_Mode = InputMode.knNone;

		if(l_Obj)
		{
			if(l_Held)
			{
				l_Obj.OnRelease();
			}
			l_Obj.InputEnd();
		}
	}

	/// <summary>
	/// A touch on the HUD (through its camera) belongs to it: the interaction popup's buttons and
	/// the player marker are clicked; the HUD's own buttons answer through EZGUI.
	/// </summary>
	private bool TouchHUD(Vector2 i_ScreenPos)
	{
		HUDGameScreen l_Hud = HUDGameScreen.Instance;
		if(l_Hud == null || l_Hud.mCamera == null || !l_Hud.mCamera.gameObject.activeInHierarchy)
		{
			return false;
		}

		RaycastHit l_Hit;
		Ray l_Ray = l_Hud.mCamera.ScreenPointToRay(new Vector3(i_ScreenPos.x, i_ScreenPos.y, 0f));
		if(!Physics.Raycast(l_Ray, out l_Hit, float.PositiveInfinity, 1 << l_Hud.gameObject.layer))
		{
			return false;
		}

		for(Transform l_Current = l_Hit.collider.transform; l_Current != null; l_Current = l_Current.parent)
		{
			InteractionPopup l_Popup = l_Current.GetComponent<InteractionPopup>();
			if(l_Popup != null)
			{
				l_Popup.Clicked();
				break;
			}
			PlayerMarker l_Marker = l_Current.GetComponent<PlayerMarker>();
			if(l_Marker != null)
			{
				l_Marker.Clicked();
				break;
			}
		}
		return true;
	}

	/// <summary>
	/// The nearest interactive object under the touch (its body or its interaction collider); with
	/// i_PlayerFirst, a touch on the player (its input collider) goes to the player: only an
	/// object's body in front of it is found (the bubble it rides), not a trigger it stands in.
	/// </summary>
	private BaseInterObj FindInterObj(Vector2 i_ScreenPos, bool i_PlayerFirst = true)
	{
		Ray l_Ray = Camera.main.ScreenPointToRay(new Vector3(i_ScreenPos.x, i_ScreenPos.y, 0f));
		int l_Mask = s_CollisionInterObj | s_CollisionHeavyObj | (1 << (int)ObstTeamDefine.Trigger_Layers.KInteractive);
		BaseInterObj l_Nearest = null;
		float l_NearestDist = float.PositiveInfinity;
		Collider l_PlayerInput = RefManager.Instance.m_Player != null ? RefManager.Instance.m_Player.m_InputCollider : null;
		RaycastHit l_PlayerHit;
		if(i_PlayerFirst && l_PlayerInput != null && l_PlayerInput.enabled && l_PlayerInput.Raycast(l_Ray, out l_PlayerHit, float.PositiveInfinity))
		{
			l_NearestDist = l_PlayerHit.distance;
			l_Mask = s_CollisionInterObj | s_CollisionHeavyObj;
		}
		RaycastHit[] l_Hits = Physics.RaycastAll(l_Ray, float.PositiveInfinity, l_Mask);
		foreach(RaycastHit l_Hit in l_Hits)
		{
			if(l_Hit.distance >= l_NearestDist)
			{
				continue;
			}
			for(Transform l_Current = l_Hit.collider.transform; l_Current != null; l_Current = l_Current.parent)
			{
				BaseInterObj l_Obj = l_Current.GetComponent<BaseInterObj>();
				if(l_Obj != null)
				{
					l_Nearest = l_Obj;
					l_NearestDist = l_Hit.distance;
					break;
				}
			}
		}
		return l_Nearest;
	}

	/// <summary>
	/// The path is drawn for the player, or for the object it carries (a lifted toy block) while
	/// that object moves.
	/// </summary>
	private TrackableObject FindTrackedObject()
	{
		Player l_Player = RefManager.Instance.m_Player;
		if(l_Player != null && l_Player.GetState() == TrackableObject.FishState.Interacting)
		{
			BaseInterObj l_Obj = l_Player.InteractWithObj;
			if(l_Obj != null && l_Obj.isMoving && l_Obj.GetObjectType == BaseInterObj.ObjectType.ToyBlock)
			{
				return l_Obj;
			}
		}
		return l_Player;
	}

	private void SetTrackedObject(TrackableObject i_Tracked)
	{
		m_TrackedObject = i_Tracked;
		TrailManager l_Trail = RefManager.Instance.m_TrailManager;
		if(l_Trail != null && l_Trail.m_TrackedObject != i_Tracked)
		{
			l_Trail.m_TrackedObject = i_Tracked;
			if(CameraManager.Instance != null)
			{
				CameraManager.Instance.target = i_Tracked;
			}
		}
	}

	/// <summary>
	/// Where the touch points on the current floor; off that floor, where it meets the floor's
	/// height.
	/// </summary>
	private Vector3 ScreenToFloor(Vector2 i_ScreenPos)
	{
		Ray l_Ray = Camera.main.ScreenPointToRay(new Vector3(i_ScreenPos.x, i_ScreenPos.y, 0f));
		RaycastHit l_Hit;
		if(Physics.Raycast(l_Ray, out l_Hit, float.PositiveInfinity, m_FloorCollision))
		{
			m_FloorHeight = l_Hit.point.y;
			return l_Hit.point;
		}

		if(Mathf.Abs(l_Ray.direction.y) > 0.0001f)
		{
			float l_Dist = (m_FloorHeight - l_Ray.origin.y) / l_Ray.direction.y;
			if(l_Dist > 0f)
			{
				return l_Ray.origin + l_Ray.direction * l_Dist;
			}
		}
		return m_CurrentPos;
	}

	/// <summary>
	/// How far toward i_Wanted one can go from i_From while staying over the current floor: the
	/// last point with the floor under it (i_Wanted itself when the floor goes that far).
	/// </summary>
	public Vector3 FindLimits(Vector3 i_From, Vector3 i_Wanted)
	{
		Vector3 l_Move = i_Wanted - i_From;
		float l_Length = l_Move.magnitude;
		if(l_Length <= 0f)
		{
			return i_Wanted;
		}

		Vector3 l_Last = i_From;
		for(float l_Dist = kn_LimitStep; ; l_Dist += kn_LimitStep)
		{
			bool l_End = l_Dist >= l_Length;
			Vector3 l_Point = l_End ? i_Wanted : i_From + l_Move * (l_Dist / l_Length);
			if(!Physics.Raycast(l_Point + Vector3.up, Vector3.down, float.PositiveInfinity, m_FloorCollision))
			{
				return l_Last;
			}
			if(l_End)
			{
				return i_Wanted;
			}
			l_Last = l_Point;
		}
	}
	#endregion

	#region Floors
	public void SetFloor(Floor i_Floor)
	{
		m_Floor = i_Floor;
		m_FloorCollision = 1 << GetLayerForFloor(i_Floor);
		m_FloorHeight = (int)i_Floor * s_FloorHeight;
	}

	public Floor GetFloor()
	{
		return m_Floor;
	}

	public int GetLayerForFloor(Floor i_Floor)
	{
		switch(i_Floor)
		{
		case Floor.knSecond:
			return s_Floor2Layer;
		case Floor.knThird:
			return s_Floor3Layer;
		default:
			return s_FloorLayer;
		}
	}

	public Floor GetFloorForLayer(int i_Layer)
	{
		return CastLayerToFloor(i_Layer);
	}

	/// <summary>The floor a layer stands for; knNone for a layer that is not a floor.</summary>
	public static Floor CastLayerToFloor(int i_Layer)
	{
		if(i_Layer == s_FloorLayer)
		{
			return Floor.knFirst;
		}
		if(i_Layer == s_Floor2Layer)
		{
			return Floor.knSecond;
		}
		if(i_Layer == s_Floor3Layer)
		{
			return Floor.knThird;
		}
		return Floor.knNone;
	}
	#endregion
}
