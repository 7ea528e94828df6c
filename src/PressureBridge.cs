/*
 * Runs a plate that lifts the player and followers between m_FloorStart and m_FloorEnd as a state
 * machine. From Inactive, an accept on the start floor with enough followers enters Activating,
 * which sends followers to random spots on the plate. Once every follower has arrived,
 * BeginInteraction forces Moving, and the plate slides over two seconds to the other floor's
 * height. At the end floor, Deactivating releases everyone and waits until they have walked off.
 * Moving then brings the plate back, and it settles in Inactive. m_CurrentFloor records which end
 * the plate is at, and the plate floor layer follows it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PressureBridge : BaseInterObj
{
    public enum PressureBridgeState
    {
        Inactive,
        Activating,
        Deactivating,
        Moving,
    }

    public SpriteText m_FishValueDisplay;
    public GameObject m_FishValueGameObj;

	public GameObject m_Plate;
	public GameObject m_PlateFloor;
    public GameObject m_Collider;
    public GameObject m_Select;
    
	public InputManager.Floor m_FloorStart;
	public InputManager.Floor m_FloorEnd;
    private InputManager.Floor m_CurrentFloor;
    
	private Vector3 m_PlateDefaultPos;
	private Vector3 m_PlateMoveFromPos;
	private Vector3 m_PlateMoveToPos;
	private float m_Timer = 0.0f;

    /// <summary>
    /// Time in seconds for one plate move.
    /// </summary>
    private float m_TransitionTotalTime = 2.0f;
    private GameObject m_GameObject;
    
    public Animation m_FxAnimations = null;

    private PressureBridgeState m_State = PressureBridgeState.Inactive;

    protected FabricManagerExt m_AudioManager;

    protected override void Awake()
    {
        m_Type = ObjectType.PressureBridge;

        base.Awake();

        m_GameObject = this.gameObject;
        m_IsAutoActivated = true;
	    // Select and UnSelect are overridden to do nothing, so calls through them leave this flag
	    // as set here.
	    m_IsSelected = true;

        m_CurrentFloor = m_FloorStart;
        // Forced so EnterInactive runs and turns on the collider and selection objects, even
        // though the state is already Inactive.
        SetState(PressureBridgeState.Inactive, true);
    }

    public override void Select(GameObject i_GameObjSelected)
    {
        // Don't do anything on select
    }

    public override void UnSelect()
    {
        // Don't do anything on unselect
    }
	
	protected override void Start()
    {
        base.Start();

        m_AudioManager = FabricManagerExt.Instance;

        OptionsManager.Instance.ResetVolume();
        m_PlateFloor.layer = InputManager.Instance.GetLayerForFloor(m_FloorStart);

		// The plate's local height comes from the start floor, while x and z are kept from its
		// placed position.
		float lPlateOffset = GetPlateOffset (m_FloorStart);
		
		// Saving initial position
		m_PlateDefaultPos = m_Plate.transform.localPosition;

		// Put plate on accurate floor
		m_Plate.transform.localPosition = new Vector3 (m_PlateDefaultPos.x, lPlateOffset, m_PlateDefaultPos.z);

		// Update pressure plate collision position (to allow abd trigerr forklift)
        if (m_FloorStart == InputManager.Floor.knFirst)
        {
			// The trigger and selection objects are raised 2 units per floor, with 4 used for any
			// floor other than the first or second.
			m_Collider.transform.localPosition = new Vector3(0f, 0f, 2.5f);
			m_Select.transform.localPosition = new Vector3(0f, 0f, 2.5f);
		}
        else if (m_FloorStart == InputManager.Floor.knSecond)
		{
			m_Collider.transform.localPosition = new Vector3(0f, 2f, 2.5f);
			m_Select.transform.localPosition = new Vector3(0f, 2f, 2.5f);
		}
        else
		{
			m_Collider.transform.localPosition = new Vector3(0f, 4f, 2.5f);
			m_Select.transform.localPosition = new Vector3(0f, 4f, 2.5f);
		}
        // Display Requirement
        if (m_FishValueDisplay != null)
        {
            if (m_FishValue > 0)
            {
                m_FishValueDisplay.Text = m_FishValue.ToString();
            }
            else {
                // A zero or negative requirement shows a single space.
                m_FishValueDisplay.Text = " ";
            }
        }
        else
        {
            Debug.LogError("(PressureBridge) Missing SpriteText !", this);
        }
        // Fix GUI rotation
        if (m_FishValueGameObj != null)
        {
            m_FishValueGameObj.transform.forward = Vector3.forward;
        }
        
    }

    /// <summary>
    /// Maps a floor to a plate height: knSecond gives 2.1, knThird gives 4.1, and any other floor
    /// gives 0.1, so each floor step is 2 units.
    /// </summary>
    private float GetPlateOffset(InputManager.Floor i_Floor)
    {
        float lOffset = 0.1f;

        if (i_Floor == InputManager.Floor.knSecond)
            lOffset = 2.1f;
        else if (i_Floor == InputManager.Floor.knThird)
            lOffset = 4.1f;

        return lOffset;
    }

    protected override void Update()
    {
        base.Update();
        UpdateState();
    }

	public override bool isMoving
	{
		get { return false; }
	}

    public override bool UpdatePress(Vector3 a_FirstPos, Vector3 a_CurrentPos)
    {
        return (base.UpdatePress(a_FirstPos, a_CurrentPos));
    }

    public override void OnRelease()
    {
        base.OnRelease();
    }

    public override void AcceptRequiredFishs()
    {
        // The tutorial is shown while its flag is unset, whether or not the plate then activates.
        if (!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.Forklift))
        {
            HelpPopup.showTutorial(GUIConfig.HELP_INDEX.FORKLIFT, GameData.TutorialFlags.Forklift, -1, null);
        }

        // Activation needs all three: the plate is Inactive, the player is on the start floor, and
        // there are at least m_FishValue followers.
        if (m_State == PressureBridgeState.Inactive && m_FloorStart == InputManager.Instance.GetFloor()&& GoldfishManager.Instance.GetFollowersCount() >= m_FishValue)
        {
            isActive = true;
            SetState(PressureBridgeState.Activating, true);
        }
    }

    /// <summary>
    /// Once the count reaches the current follower count, the plate starts moving. The count is
    /// reset at the end of EnterActivating.
    /// </summary>
    public override void FollowerArrived(Follower a_Fish)
    {
        m_QtyFishArrived++;
        if (m_QtyFishArrived >= GoldfishManager.Instance.GetFollowersCount())
        {
            PlayArrivedAnim();
        }
    }

    private void PlayArrivedAnim()
    {
        // The coroutine is started by name. It runs BeginInteraction before its first yield, so
        // the interaction begins during this call.
        StartCoroutine("CheckForAnimArrivedEnd");
    }

    private System.Collections.IEnumerator CheckForAnimArrivedEnd()
    {
        BeginInteraction();

        yield return 0;
    }

    public override void BeginInteraction()
    {
        base.BeginInteraction();

        for (int i = 0; i < GoldfishManager.Instance.GetFollowersCount(); ++i)
        {
            GoldfishManager.Instance.GetFollower(i).BeginInteraction();
        }

        // Forced, so EnterMoving runs even if the state is already Moving.
        SetState(PressureBridgeState.Moving, true);
    }

    public override void HideRequiredFishs()
    {
        base.HideRequiredFishs();
    }

    public override void Pause()
    {
        base.Pause();
    }

    public override void Resume()
    {
        base.Resume();
    }

    private void EnterInactive()
    {
        m_Collider.SetActive(true);
        m_Select.SetActive(true);
    }

    /// <summary>
    /// Clears the trail and puts the player into Interacting. Each follower's collider is turned
    /// off and the follower is sent to a point 0.5 above the plate, shifted at random by up to 1.25
    /// in x and z. The trigger and selection objects are hidden so the plate cannot be triggered
    /// again while in use.
    /// </summary>
    private void EnterActivating()
    {
        PlayFXAnimation("Forklift_Activate_ON");

        RefManager.Instance.m_TrailManager.ClearTrack();

        RefManager.Instance.m_Player.SetState(FishState.Interacting, true);

        for (int i = 0; i < GoldfishManager.Instance.GetFollowersCount(); ++i)
        {
            Follower lFollower = GoldfishManager.Instance.GetFollower(i);
            lFollower.m_Collider.enabled = false;
            float lX = Random.Range(-1.25f, +1.25f);
            float lZ = Random.Range(-1.25f, +1.25f);
            Vector3 lDestination = m_Plate.transform.position + Vector3.right * lX + Vector3.up * 0.5f + Vector3.forward * lZ;
            lFollower.SetInterObj(this, lDestination, Quaternion.identity, false);
            lFollower.SetState(FishState.Interacting, false);
        }

        m_Collider.SetActive(false);
        m_Select.SetActive(false);

        // With no followers no arrival will ever come, so the move starts at once.
        if (GoldfishManager.Instance.GetFollowersCount() == 0)
        {
            BeginInteraction();
        }
        m_QtyFishArrived = 0;
    }

    /// <summary>
    /// Puts the player back to Idle, turns follower colliders back on, has each follower follow the
    /// player with its own index, and detaches the plate from the player.
    /// </summary>
    private void EnterDeactivating()
    {
        RefManager.Instance.m_Player.SetState(FishState.Idle, true);

        for (int i = 0; i < GoldfishManager.Instance.GetFollowersCount(); ++i)
        {
            Follower lFollower = GoldfishManager.Instance.GetFollower(i);
            lFollower.m_Collider.enabled = true;
            lFollower.FollowLeader(RefManager.Instance.m_Player, i);
        }

        RefManager.Instance.m_Player.RemoveMe(this);
    }

    private void UpdateDeactivating()
    {
        bool lAllOutOfRange = true;
        for (int i = 0; i < GoldfishManager.Instance.GetFollowersCount(); ++i)
        {
            Follower lFollower = GoldfishManager.Instance.GetFollower(i);
            float lDistSqr = (lFollower.m_Transform.position - m_Plate.transform.position).sqrMagnitude;
            // A squared distance of 12 is about 3.46 units. A follower 3 units away gives 9, which
            // keeps the plate waiting.
            if (lDistSqr < 12)
            {
                lAllOutOfRange = false;
                break;
            }
        }

        float lDistPlayerSqr = (RefManager.Instance.m_Player.m_Transform.position - m_Plate.transform.position).sqrMagnitude;
        // With no followers, the player alone decides: the plate goes back once the player's
        // squared distance exceeds 12.
        if (GoldfishManager.Instance.GetFollowersCount() == 0)
        {
            lAllOutOfRange = lDistPlayerSqr > 12;
        }

        // Selection comes back once the player is more than 2 units away, which is 4 when squared.
        if(lDistPlayerSqr > 4)
        {
            m_Select.SetActive(true);
        }

        if (lAllOutOfRange)
        {
            PlayFXAnimation("Forklift_Activate_OFF");

            m_Select.SetActive(true);
            // Not forced; the state changes because the plate is in Deactivating.
            SetState(PressureBridgeState.Moving, false);
        }
    }

    /// <summary>
    /// Sets up a move from the plate's current local position to the height of the other floor. For
    /// example, with start knFirst and end knThird, the first move goes from 0.1 up to 4.1.
    /// </summary>
    private void EnterMoving()
    {
        m_Timer = 0.0f;
        m_PlateMoveFromPos = m_Plate.transform.localPosition;
        float lPlateOffset = 0.0f;
        if (m_CurrentFloor == m_FloorStart)
        {
            lPlateOffset = GetPlateOffset(m_FloorEnd);
        }
        else
        {
            lPlateOffset = GetPlateOffset(m_FloorStart);
        }
        m_PlateMoveToPos = new Vector3(m_PlateDefaultPos.x, lPlateOffset, m_PlateDefaultPos.z);

        PlayForkliftInSfx();
        PlayForkliftSoundSfx();
    }

    private void UpdateMoving()
    {
        m_Timer += Time.deltaTime;
        // The alpha is clamped to 0 through 1. In the example above, one second in gives an alpha
        // of 0.5 and a height of 2.1.
        float lAlpha = Mathf.Clamp01(m_Timer / m_TransitionTotalTime);
        m_Plate.transform.localPosition = Vector3.Lerp(m_PlateMoveFromPos, m_PlateMoveToPos, lAlpha);
        if (lAlpha >= 1.0f)
        {
            // The current floor toggles between the two ends, and the plate floor layer follows
            // it.
            m_CurrentFloor = m_CurrentFloor == m_FloorStart ? m_FloorEnd : m_FloorStart;
            m_PlateFloor.layer = InputManager.Instance.GetLayerForFloor(m_CurrentFloor);
            if (m_CurrentFloor == m_FloorStart)
            {
                // we just moved to the starting floor
                SetState(PressureBridgeState.Inactive);
            }
            else
            {
                // we just moved to the ending floor
                InputManager.Instance.SetFloor(m_FloorEnd);
                // Arriving at the end floor moves the input floor there and starts Deactivating;
                // arriving back at the start floor ends in Inactive.
                SetState(PressureBridgeState.Deactivating);
            }
            // The loop sound started in EnterMoving stops when the plate arrives.
            StopForkliftSoundSfx();
            PlayForkliftOutSfx();
        }
    }

    private void PlayFXAnimation(string i_Anim)
    {
        if (m_FxAnimations == null)
            return;

        m_FxAnimations.Play(i_Anim);
    }

    public PressureBridgeState GetState
    {
        get { return m_State; }
    }

    private void UpdateState()
    {
        switch (m_State)
        {
            case PressureBridgeState.Deactivating: UpdateDeactivating(); break;
            case PressureBridgeState.Moving: UpdateMoving(); break;
        }
    }

    private void EnterState()
    {
        switch (m_State)
        {
            case PressureBridgeState.Activating: EnterActivating(); break;
            case PressureBridgeState.Deactivating: EnterDeactivating(); break;
            case PressureBridgeState.Moving: EnterMoving(); break;
            case PressureBridgeState.Inactive: EnterInactive(); break;
        }
    }

    private void ExitState()
    {
        switch (m_State)
        {
            case PressureBridgeState.Deactivating: break;
            case PressureBridgeState.Moving: break;
            case PressureBridgeState.Activating: break;
            case PressureBridgeState.Inactive: break;
        }
    }

    /// <summary>
    /// Does nothing for the same state unless forced. Otherwise it runs ExitState for the old
    /// state, stores the new one, then runs EnterState for it.
    /// </summary>
    public void SetState(PressureBridgeState i_State, bool i_Force = false)
    {
        if (m_State == i_State && !i_Force)
        {
            return;
        }

        ExitState();
        m_State = i_State;
        EnterState();
    }

    protected void PlayForkliftInSfx()
    {
        // Plays at this object's position as a 3D sound.
        m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.io_gf_forklift_in, m_GameObject, 0f);
    }

    protected void PlayForkliftOutSfx()
    {
        m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.io_gf_forklift_out, m_GameObject, 0f);
    }

    protected void PlayForkliftSoundSfx()
    {
        m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.io_gf_forklift_loop, m_GameObject, 0f);
    }

    protected void StopForkliftSoundSfx()
    {
        m_AudioManager.StopSFX_3D(FabricManagerExt.SoundEvent.io_gf_forklift_loop, m_GameObject);
    }

}
