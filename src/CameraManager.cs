using UnityEngine;

/// <summary>
/// The level's main camera: it keeps its rotation and looks at its target (the player, or the
/// object the player carries) from its zoom height, moving smoothly; it can follow another object
/// for a while (a ride, a car), be focused on a point, be recentred, and zoom in at the level's end.
/// It also runs the level's intro once the level is shown (UnlockScreen): the intro animations,
/// then the HUD and the level start.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public enum FollowObjType
	{
		/// <summary>Followed with the camera's own rotation and zoom.</summary>
		none,
		/// <summary>Followed from the follow offset and rotation (SetFollowObjOffset/Rotation).</summary>
		car,
	}

	#region Variables
	/// <summary>The camera of the effects shown over the level (hearts), if the level has one.</summary>
	public Camera m_FXCamera;
	/// <summary>How fast the camera catches up with where it should be (per second).</summary>
	public float m_MoveSpeed = 5f;
	/// <summary>At the level's end the camera comes down to this part of its height above the player.</summary>
	public float m_EndLevelZoomFactor = 0.5f;

	private TrackableObject m_Target;
	private Transform m_Transform;
	private Quaternion m_Rotation;
	/// <summary>The camera's height (world y) when it looks at its target.</summary>
	private float m_Zoom;

	private bool m_IsFocusing;
	private Vector3 m_Focus;

	private GameObject m_FollowObj;
	private FollowObjType m_FollowType;
	private Vector3 m_FollowOffset;
	private Quaternion m_FollowRotation;
	private float m_FollowZoom;

	private bool m_Snap;
	private bool m_IntroRequested;
	private bool m_IntroPlaying;
	private bool m_IntroDone;

	static CameraManager m_Instance;
	#endregion

	public static CameraManager Instance
	{
		get { return m_Instance; }
	}

	/// <summary>What the camera looks at when it follows nothing else.</summary>
	public TrackableObject target
	{
		get { return m_Target; }
		set
		{
			m_Target = value;
			m_IsFocusing = false;
		}
	}

	#region MonoBehaviour Methods
	void Awake()
	{
		m_Instance = this;
		m_Transform = transform;
		m_Rotation = m_Transform.rotation;
		m_FollowRotation = m_Rotation;
		m_Zoom = m_Transform.position.y;
		m_FollowZoom = m_Zoom;

		Messenger.AddListener(ApplicationConfig.MESSAGE.UnlockScreen.ToString(), OnUnlockScreen);
	}

	void Start()
	{
		if(m_Target == null && RefManager.Instance != null)
		{
			m_Target = RefManager.Instance.m_Player;
		}
	}

	void OnDestroy()
	{
		if(m_Instance == this)
		{
			m_Instance = null;
		}
		if(Messenger.eventTable.ContainsKey(ApplicationConfig.MESSAGE.UnlockScreen.ToString()))
		{
			Messenger.RemoveListener(ApplicationConfig.MESSAGE.UnlockScreen.ToString(), OnUnlockScreen);
		}
	}

	void LateUpdate()
	{
		if(m_IntroRequested)
		{
			m_IntroRequested = false;
			StartIntro();
		}

		if(m_IntroPlaying)
		{
			UpdateIntro();
			return;
		}

		Vector3 l_Position;
		Quaternion l_Rotation;
		if(!GetWantedPlacement(out l_Position, out l_Rotation))
		{
			return;
		}

		if(m_Snap)
		{
			m_Snap = false;
			m_Transform.position = l_Position;
			m_Transform.rotation = l_Rotation;
		}
		else
		{
			float l_Blend = Mathf.Clamp01(m_MoveSpeed * Time.deltaTime);
			m_Transform.position = Vector3.Lerp(m_Transform.position, l_Position, l_Blend);
			m_Transform.rotation = Quaternion.Slerp(m_Transform.rotation, l_Rotation, l_Blend);
		}
	}
	#endregion

	#region Placement
	/// <summary>Where the camera should be now; false when it has nothing to look at.</summary>
	private bool GetWantedPlacement(out Vector3 o_Position, out Quaternion o_Rotation)
	{
		o_Position = m_Transform.position;
		o_Rotation = m_Rotation;

		if(m_FollowObj != null)
		{
			if(m_FollowType == FollowObjType.car)
			{
				o_Position = m_FollowObj.transform.position + m_FollowOffset;
				o_Rotation = m_FollowRotation;
			}
			else
			{
				o_Position = LookFrom(m_FollowObj.transform.position, m_Zoom);
			}
			return true;
		}

		if(m_Target == null)
		{
			return false;
		}

		// A focus lasts until the target sets off again.
		if(m_IsFocusing && m_Target.IsMoving())
		{
			m_IsFocusing = false;
		}

		o_Position = LookFrom(m_IsFocusing ? m_Focus : m_Target.m_Transform.position, m_Zoom);
		return true;
	}

	/// <summary>The camera position, at the height i_Height, from which i_Point is at the screen's centre.</summary>
	private Vector3 LookFrom(Vector3 i_Point, float i_Height)
	{
		Vector3 l_Forward = m_Rotation * Vector3.forward;
		if(l_Forward.y > -0.01f)
		{
			return i_Point - l_Forward * Mathf.Abs(i_Height - i_Point.y);
		}
		return i_Point + l_Forward * ((i_Height - i_Point.y) / l_Forward.y);
	}

	/// <summary>The camera follows that object until StopFollowingObj.</summary>
	public void FollowObj(GameObject i_Object, FollowObjType i_Type)
	{
		m_FollowObj = i_Object;
		m_FollowType = i_Type;
		m_IsFocusing = false;
	}

	/// <summary>Back to the target; at once when i_Immediate, else smoothly.</summary>
	public void StopFollowingObj(bool i_Immediate)
	{
		m_FollowObj = null;
		m_Snap = i_Immediate;
	}

	public void SetFollowObjOffset(Vector3 i_Offset)
	{
		m_FollowOffset = i_Offset;
	}

	public void SetFollowObjRotation(Quaternion i_Rotation)
	{
		m_FollowRotation = i_Rotation;
	}

	public void SetFollowObjZoom(float i_Zoom)
	{
		m_FollowZoom = i_Zoom;
	}

	/// <summary>The camera's height: the follow zoom while it follows a car, its own otherwise.</summary>
	public float GetZoom()
	{
		return (m_FollowObj != null && m_FollowType == FollowObjType.car) ? m_FollowZoom : m_Zoom;
	}

	/// <summary>The camera moves to that height (smoothly).</summary>
	public void ZoomTo(float i_Zoom)
	{
		m_Zoom = i_Zoom;
	}

	/// <summary>The camera centres on that point until the target moves again.</summary>
	public void Focus(Vector3 i_Point)
	{
		m_Focus = i_Point;
		m_IsFocusing = true;
	}

	/// <summary>The camera is back on its target at once.</summary>
	public void CenterToTarget()
	{
		m_IsFocusing = false;
		m_Snap = true;
	}

	/// <summary>The end of the level: the camera comes down toward the player.</summary>
	public void AnimEndLevel()
	{
		m_FollowObj = null;
		m_IsFocusing = false;
		if(m_Target != null)
		{
			float l_TargetY = m_Target.m_Transform.position.y;
			m_Zoom = l_TargetY + (m_Zoom - l_TargetY) * m_EndLevelZoomFactor;
		}
	}
	#endregion

	#region Intro
	/// <summary>The level is shown: its intro starts at the end of the frame (once the level has started).</summary>
	void OnUnlockScreen()
	{
		m_IntroRequested = !m_IntroPlaying && !m_IntroDone;
	}

	/// <summary>
	/// The intro plays (the player's intro and the camera's move, which sets its length), or is
	/// skipped when the level is restarted.
	/// </summary>
	void StartIntro()
	{
		if(RefManager.Instance == null || LevelManager.Instance == null)
		{
			return;
		}

		if(ApplicationManager.Instance != null && ApplicationManager.Instance.m_restartLevel)
		{
			EndIntro();
			return;
		}

		m_IntroPlaying = true;
		RefManager.Instance.m_Player.AnimPlayIntro();
	}

	void UpdateIntro()
	{
		Animation l_CameraAnimation = animation;
		if(l_CameraAnimation != null && l_CameraAnimation.isPlaying)
		{
			return;
		}
		EndIntro();
	}

	/// <summary>The level starts: HUD shown, level started, the camera back on the player.</summary>
	void EndIntro()
	{
		m_IntroPlaying = false;
		m_IntroDone = true;
		m_Snap = true;

		LevelManager.Instance.m_introSequenceFinished = true;
		LevelManager.Instance.EnableHud(true);
		LevelManager.Instance.StartLevel();

		// On a restart the player's own Start has already planned Gilbert's perk.
		Player l_Player = RefManager.Instance.m_Player;
		if(l_Player.m_PlayerType == Player.PlayerType.Gilbert && !(ApplicationManager.Instance != null && ApplicationManager.Instance.m_restartLevel))
		{
			l_Player.Invoke("GilbertPerk", 1f);
		}
	}
	#endregion
}
