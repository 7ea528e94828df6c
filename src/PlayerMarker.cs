/*
 * Keeps an arrow at the screen edge pointing toward the player, showing the portrait object that
 * matches the current player type. Enable switches between Active and Inactive, but only after the
 * level has started; in Active, Update moves the marker every frame. Clicked centres the camera
 * and turns the HUD visual back on, and the next Update returns to Inactive. SetState assigns the
 * new state before EnterState, so the OnEnable that EnterState's SetActive(true) triggers already
 * sees Active and selects the portrait before the first placement.
 */
using UnityEngine;

public class PlayerMarker : AbstractGameObject
{
	public enum PlayerMarkerState
    {
        Inactive = 0,
        Active,
		Clicked
    };
	
	private PlayerMarkerState m_State;
	
	// For simulating a canvas
	private float m_HeightOffset = 75.0f;
	/// <summary>
	/// Rescaled in Awake from 80 pixels on 960x640: a 1920x1080 screen gives 160 wide and
	/// 1080*80/640 = 135 high.
	/// </summary>
	private float m_WidthtOffset = 75.0f;
	
	//exposed
	private GameObject m_CurrentPlayer;
	public GameObject m_Finn;
	public GameObject m_Coral;
	public GameObject m_Gilbert;
	public GameObject m_Xtreme;
	public GameObject m_Swimmington;
	
	#region monobehaviour functions
	private void OnEnable()
	{
		if(m_State == PlayerMarkerState.Inactive)
		{
			m_GameObject.SetActive(false);
		}
		else if(m_State == PlayerMarkerState.Active)
		{
			ActiveCurrentPlayerType();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		m_HeightOffset = Screen.height * 80.0f / 640.0f;
		m_WidthtOffset = Screen.width * 80.0f / 960.0f;
		
		// Forced because m_State defaults to Inactive, so an unforced call would return early and
		// leave the object active.
		SetState(PlayerMarkerState.Inactive, true);
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if(m_State == PlayerMarkerState.Active)
		{
			UpdateMarkerPos();
		}
		else if(m_State == PlayerMarkerState.Clicked)
		{
			// Clicked lasts one frame: EnterState has already done its work, so the next Update
			// hides the marker.
			SetState(PlayerMarkerState.Inactive);
		}
	}
	#endregion
	
	#region Custom Funcs
	private void UpdateMarkerPos()
	{
		Vector3 playerPos = RefManager.Instance.m_Player.m_Transform.position;
		
		Vector3 posInScreen = Camera.main.transform.InverseTransformPoint(playerPos);
		// A player behind the camera is mirrored in front by flipping local z, so the arrow still
		// points to the correct side.
		if(posInScreen.z < 0)
		{
			posInScreen.z = -posInScreen.z;
			playerPos = Camera.main.transform.TransformPoint(posInScreen);
		}
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(playerPos);
		float clampedPosX = Mathf.Clamp(screenPos.x, m_WidthtOffset, Screen.width - m_WidthtOffset);
		float clampedPosY = Mathf.Clamp(screenPos.y, m_HeightOffset, Screen.height - m_HeightOffset);
		
		// The depth is fixed at 5 in front of the HUD camera, unlike the per-activation random
		// depth used by PerkMarker.
		Vector3 markerScreenPos = new Vector3(clampedPosX, clampedPosY, 5.0f);
		m_Transform.position = HUDGameScreen.Instance.mCamera.ScreenToWorldPoint(markerScreenPos);
		
		// calculate angle rotation
		Vector3 markerToPlayer = screenPos - markerScreenPos;
		// On the screen's plane: the depths differ and would swamp the direction.
		markerToPlayer.z = 0.0f;
		Vector3 markerToPlayerDir = markerToPlayer.normalized;
		float angle = Vector3.Angle(Vector3.right, markerToPlayerDir);
		if (Vector3.Dot (Vector3.up, markerToPlayerDir) > 0) {
	    	angle = -angle;
		}
		
		Vector3 markerEulerAngle = new Vector3(angle, 90.0f, 0.0f);
		m_Transform.eulerAngles = markerEulerAngle;
		
		 // rotate flapping independently - no just reset it
		m_CurrentPlayer.transform.up = Vector3.up;
	}
	
	public void Enable(bool i_Enable)
	{
		if(!LevelManager.Instance.m_IsLevelStarted)
		{
			return;
		}
		
		if(i_Enable)
		{
			SetState(PlayerMarkerState.Active);
		}
		else
		{
			SetState(PlayerMarkerState.Inactive);
		}
	}
	
	public void Clicked()
	{
		SetState(PlayerMarkerState.Clicked);
	}
	
	/// <summary>
	/// All five portraits are switched off first so that only the current type's one stays visible.
	/// </summary>
	private void ActiveCurrentPlayerType()
	{
		m_Finn.SetActive(false);
		m_Coral.SetActive(false);
		m_Gilbert.SetActive(false);
		m_Xtreme.SetActive(false);
		m_Swimmington.SetActive(false);
		
		switch(RefManager.Instance.m_Player.m_PlayerType)
		{
		case Player.PlayerType.Finn:
			m_CurrentPlayer = m_Finn;
			break;
		case Player.PlayerType.Coral:
			m_CurrentPlayer = m_Coral;
			break;
		case Player.PlayerType.Gilbert:
			m_CurrentPlayer = m_Gilbert;
			break;
		case Player.PlayerType.Xtreme:
			m_CurrentPlayer = m_Xtreme;
			break;
		case Player.PlayerType.Swimmington:
			m_CurrentPlayer = m_Swimmington;
			break;
		}
		
		m_CurrentPlayer.SetActive(true);
	}
	
	private void EnterState()
    {
		switch(m_State)
        {
            case PlayerMarkerState.Active:
                m_GameObject.SetActive(true);
				UpdateMarkerPos();
                break;
            case PlayerMarkerState.Clicked:
				// Centring the camera brings the player back into view, and the HUD visual is
				// turned back on.
				CameraManager.Instance.CenterToTarget();
				HUDGameScreen.Instance.EnableHUDVisual = true;
                break;
			case PlayerMarkerState.Inactive:
				m_GameObject.SetActive(false);
				break;
        }

    }
	
	private void ExitState()
    {
        
    }
	
	private void SetState(PlayerMarkerState i_State, bool i_Force = false)
    {
        if(m_State == i_State && !i_Force)
        {
            return; // no change
        }
		
		ExitState();
        m_State = i_State;
        EnterState();
    }
	#endregion
}
