/*
 * Keeps a screen-edge arrow pointing at an off-screen object, using a state machine with Disable,
 * Inactive and Active states registered in InitSM. Inactive waits until the level is running, the
 * watched renderer is out of view, the game is not paused, the input is not unmodified and the HUD
 * visual is off. Active then places the marker at a clamped screen position through the HUD camera
 * and turns it toward the target. Active returns to Inactive when the renderer becomes visible,
 * the input is unmodified or the game pauses. RendererToWatch, ObjectToFollow and MarkerType come
 * from the caller.
 */
using UnityEngine;

public class PerkMarker : AbstractGameObjectWithState
{
	public enum PerkMarkerState
	{
		Disable = 0,
		Inactive,
		Active
	}
	
	public enum PerkMarkerType
	{
		Glass = 0,
		Fish
	}
	
	//exposed
	public GameObject m_Visual;
	public GameObject m_Icon;
	public GameObject m_FishMarker;
	public GameObject m_GlassMarker;
	
	private Renderer m_RendererToWatch;
	private GameObject m_ObjectToFollow;
	/// <summary>
	/// Applied again every Active frame, after the marker's rotation has been set.
	/// </summary>
	private Vector3 m_IconFishOffset = new Vector3(0.05f, 0.1f, -0.1f);
	
	// For simulating a canvas
	private float m_HeightOffset = 75.0f;
	/// <summary>
	/// Awake rescales both offsets from 60 pixels on a 960x640 reference: on a 1280x720 screen that
	/// gives 1280*60/960 = 80 wide and 720*60/640 = 67.5 high.
	/// </summary>
	private float m_WidthtOffset = 75.0f;
	
	private Vector3 m_MarkerEulerAngle;
	private Vector3 m_MarkerScreenPos;
	/// <summary>
	/// Drawn once on each activation: 14 to 20 for fish markers and 7 to 13 for glass ones.
	/// </summary>
	private float m_MarkerScreenZ;
	private PerkMarkerType m_MarkerType;
	
	public Renderer RendererToWatch
	{
		set {m_RendererToWatch = value; }
	}
	
	public GameObject ObjectToFollow
	{
		set	{ m_ObjectToFollow = value; }
	}
	
	public PerkMarkerType MarkerType
	{
		set	{ m_MarkerType = value; }
	}
	#region monobehaviour functions
	protected override void Awake ()
    {
        base.Awake();
		
		m_HeightOffset = Screen.height * 60.0f / 640.0f;
		m_WidthtOffset = Screen.width * 60.0f / 960.0f;
	
		SetState((int)PerkMarkerState.Disable, true);
    }
	#endregion
	
	#region StateMachine Functions
	protected override void InitSM()
    {
        // Disable has no update callback, so nothing in this class leaves it once it is entered.
        AddState((int)PerkMarkerState.Disable, new Callback(EnterDisable), null, null, StateMachine.callback_update);
        AddState((int)PerkMarkerState.Inactive, new Callback(EnterInactive), new Callback(UpdateInactive), null, StateMachine.callback_update);
        AddState((int)PerkMarkerState.Active, new Callback(EnterActive), new Callback(UpdateActive), null, StateMachine.callback_update);
    }
	
	private void EnterDisable()
	{
		m_GameObject.SetActive(false);
	}
	
	public void OnAnimOUTEnd()
	{
		// Hides only the visual; the object stays active, so the Inactive update keeps checking.
		m_Visual.SetActive(false);
	}

	private void EnterInactive()
    {
		m_GameObject.SetActive(true);
		ActiveMarkerType();
		
		// An in animation that is still playing gives way to the out animation; otherwise the
		// visual is hidden at once.
		if(m_Animation.IsPlaying("PerkMarker_IN"))
		{
			m_Animation.Play("PerkMarker_OUT");
		}
		else
		{
			m_Visual.SetActive(false);
		}
    }
	
	private void UpdateInactive()
    {
		// wait to be not visible while the level runs and the player is idle
		if(LevelManager.Instance.m_IsLevelStarted && !m_RendererToWatch.isVisible && !LevelManager.Instance.IsPaused && !InputManager.Instance.IsUnmodified && !HUDGameScreen.Instance.IsHUDVisualEnable)
    	{
			SetState((int)PerkMarkerState.Active, false);
		}
    }

	private void EnterActive()
    {
		if(m_MarkerType == PerkMarkerType.Fish)
		{
			m_MarkerScreenZ = UnityEngine.Random.Range(14.0f, 20.0f);
		}
		else
		{
			m_MarkerScreenZ = UnityEngine.Random.Range(7.0f, 13.0f);
		}
		
		m_GameObject.SetActive(true);
		m_Visual.SetActive(true);
		ActiveMarkerType();
		m_Animation.Play("PerkMarker_IN");
    }

	private void UpdateActive()
    {
		// wait to be visible or player interacting
		if(m_RendererToWatch.isVisible || InputManager.Instance.IsUnmodified || LevelManager.Instance.IsPaused)
    	{
			SetState((int)PerkMarkerState.Inactive, false);
			return;
		}
		
		if(m_ObjectToFollow == null)
		{
			Debug.LogError("PerkMarker has no object to follow.");
			return;
		}
		
		// get target position
		Vector3 targetPos = m_ObjectToFollow.transform.position;
		
		Vector3 posInScreen = Camera.main.transform.InverseTransformPoint(targetPos);
		// A target behind the camera is mirrored in front of it by flipping its local z, so it
		// projects on the correct side: local (2, 0, -5) becomes (2, 0, 5), which lands right of
		// centre.
		if(posInScreen.z < 0)
		{
			posInScreen.z = -posInScreen.z;
			targetPos = Camera.main.transform.TransformPoint(posInScreen);
		}
				
		// clamp target position
		Vector3 screenPos = Camera.main.WorldToScreenPoint(targetPos);
		// Clamping keeps the marker inside the margins: with a width offset of 80 on a 1280
		// screen, an x of -300 becomes 80 and an x of 1500 becomes 1200.
		float clampedPositionX = Mathf.Clamp(screenPos.x, m_WidthtOffset, Screen.width - m_WidthtOffset);
		float clampedPositionY = Mathf.Clamp(screenPos.y, m_HeightOffset, Screen.height - m_HeightOffset);
		
		//current marker position
		m_MarkerScreenPos.x = clampedPositionX;
		m_MarkerScreenPos.y = clampedPositionY;
		m_MarkerScreenPos.z = m_MarkerScreenZ;
		m_Transform.position = HUDGameScreen.Instance.mCamera.ScreenToWorldPoint(m_MarkerScreenPos);
		
		// calculate angle rotation
		Vector3 markerToTarget = screenPos - m_MarkerScreenPos;
		Vector3 markerToTargetDir = markerToTarget.normalized;
		// The angle is measured from screen right and made negative when the direction points up,
		// so a target straight above at equal depth gives -90 degrees.
		float angle = Vector3.Angle(Vector3.right, markerToTargetDir);
		if (Vector3.Dot (Vector3.up, markerToTargetDir) > 0) {
	    	angle = -angle;
		}
		
		// apply rotation
		m_MarkerEulerAngle.x = angle;
		m_MarkerEulerAngle.y = 90.0f;
		m_MarkerEulerAngle.z = 0.0f;
		m_Transform.eulerAngles = m_MarkerEulerAngle;
		
		 // rotate arrow independently - no just reset it
		m_Icon.transform.up = Vector3.up;
		m_Icon.transform.localPosition = m_IconFishOffset;
    }
	
	private void ActiveMarkerType()
	{
		if(m_MarkerType == PerkMarkerType.Fish)
		{
			m_FishMarker.SetActive(true);
			m_GlassMarker.SetActive(false);
			m_Visual.transform.localScale = Vector3.one;
		}
		else
		{
			m_GlassMarker.SetActive(true);
			m_FishMarker.SetActive(false);
			// Glass markers are drawn 1.25 times larger; fish markers keep unit scale.
			m_Visual.transform.localScale = Vector3.one * 1.25f;
		}
	}
	#endregion
}
