/*
 * Runs a ladder through the states Inactive, Building and Ready. When it is active, accepting fish
 * first enters Building, which places each required follower at one of m_Positions.
 * BeginInteraction then forces Ready, which sends the player climbing from the current end to the
 * other end. UpdateReady then launches one follower every 0.1 seconds along a randomised parallel
 * line. ChangeLadderFloor switches the input floor to the destination, using the direction chosen
 * when Ready was entered.
 */
using UnityEngine;

public class Ladder : BaseInterObj
{
	public GameObject m_Marker;
    public GameObject m_Lower;
	public GameObject m_Upper;
	public InputManager.Floor m_LowerFloor;
	public GameObject[] m_Positions;

    /// <summary>
    /// Starts as Inactive, so Awake has to force SetState for EnterState to run at all.
    /// </summary>
    private Ladder.LadderState m_State = LadderState.Inactive;
    private Animation m_FxAnimations = null;
    private InputManager.Floor m_UpperFloor;
    private bool m_MoveUp;
    private bool m_MoveDone;
    private int m_MoveIndex;
    private float m_MoveTimer;
    protected FabricManagerExt m_AudioManager;
	
    public enum LadderState
    {
        Inactive,
        Building,
        Ready,
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

    protected override void Awake()
    {
        m_Type = BaseInterObj.ObjectType.Ladder;

        // FxAnimations
        Transform lTransformFX = transform.FindChild("_FXs");
        if (lTransformFX != null)
        {
            m_FxAnimations = lTransformFX.GetComponent<Animation>();
        }

        base.Awake();

        SetState(LadderState.Inactive, true);
    }

	protected override void Start()
	{
        base.Start ();

        // The ladder sits on the layer of its lower floor.
        gameObject.layer = InputManager.Instance.GetLayerForFloor(m_LowerFloor);
        m_AudioManager = FabricManagerExt.Instance;

		// The upper floor comes from the lower floor: knSecond gives knThird, and any other lower
		// floor gives knSecond.
		m_UpperFloor = InputManager.Floor.knSecond;
		if (m_LowerFloor == InputManager.Floor.knSecond)
			m_UpperFloor = InputManager.Floor.knThird;
        PlayFXAnimation("FX_Ladder_ON");
    }

    public override void GameStart()
    {
        base.GameStart();
    }

    protected override void Update()
    {
        base.Update();
        UpdateState();

    }

    private void PlayFXAnimation(string i_Anim)
    {
        if (m_FxAnimations == null)
            return;

        m_FxAnimations.Play(i_Anim);
    }

	public override bool isMoving
	{
		get { return false; }
	}

    public override bool UpdatePress(Vector3 a_FirstPos, Vector3 a_CurrentPos)
    {
        return (base.UpdatePress(a_FirstPos, a_CurrentPos));
    }

    /// <summary>
    /// Once the ladder is Ready, a release marks it active, so the next AcceptRequiredFishs runs
    /// BeginInteraction again for a climb in the other direction.
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();

        if (m_State == LadderState.Ready)
            isActive = true;
    }

    public override void AcceptRequiredFishs()
    {
        base.AcceptRequiredFishs();

        // Whether the ladder is active is decided here, after base.AcceptRequiredFishs has run.
        if (isActive)
        {
            if (m_State == LadderState.Ready) // if ladder is ready, inverse the activation (go up or down)
            {
                BeginInteraction();
            }
            else
            {
                SetState(LadderState.Building, false);
            }
        }
    }

    public override void BeginInteraction()
    {
        base.BeginInteraction();

        // m_Followers must hold at least m_FishValue entries here.
        for (int i = 0; i < m_FishValue; ++i)
        {
            m_Followers[i].BeginInteraction();
        }
        // Forced, so a ladder that is already Ready re-enters Ready, resets its move counters and
        // picks its direction again.
        SetState(LadderState.Ready, true);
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

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(m_Lower.transform.position, 0.25f);
        Gizmos.DrawWireSphere(m_Upper.transform.position, 0.25f);
    }

    /// <summary>
    /// Hides the marker, plays the build sound and the OFF effect, then turns off the collider of
    /// each of the first m_FishValue followers and sends it to the position with the same index, so
    /// m_Positions needs at least m_FishValue entries.
    /// </summary>
    private void EnterBuilding()
    {
        m_Marker.gameObject.SetActive(false);
        PlayLadderSFX();
        PlayFXAnimation("FX_Ladder_OFF");

        for (int i = 0; i < m_FishValue; ++i)
        {
            m_Followers[i].m_Collider.enabled = false;
            m_Followers[i].SetInterObj(this, m_Positions[i].transform.position, m_Positions[i].transform.rotation, true);
            m_Followers[i].SetState(FishState.Interacting, false);
        }
    }

    public Ladder.LadderState GetState
    {
        get { return m_State; }
    }

    /// <summary>
    /// Only Ready does per-frame work.
    /// </summary>
    private void UpdateState()
    {
        switch (m_State)
        {
            case LadderState.Building: break;
            case LadderState.Ready: UpdateReady(); break;
            case LadderState.Inactive: break;
        }
    }

    private void EnterState()
    {
        switch (m_State)
        {
            case LadderState.Building: EnterBuilding(); break;
            // The first follower leaves 0.1 seconds after entry. The direction is up when the
            // input floor equals the lower floor, and down otherwise.
            case LadderState.Ready:
                {
                    m_IsAutoActivated = true;
                    m_MoveDone = false;
                    m_MoveIndex = 0;
                    m_MoveTimer = 0.1f;
                    if (InputManager.Instance.GetFloor() == m_LowerFloor)
                    {
                        m_MoveUp = true;
                        RefManager.Instance.m_Player.ClimbLadder(m_Lower.transform.position, m_Upper.transform.position);
                    }
                    else
                    {
                        m_MoveUp = false;
                        RefManager.Instance.m_Player.ClimbLadder(m_Upper.transform.position, m_Lower.transform.position);
                    }
                }
                break;
            case LadderState.Inactive: break;
        }
    }

    private void ExitState()
    {
        switch (m_State)
        {
            case LadderState.Building: break;
            case LadderState.Ready: break;
            case LadderState.Inactive: break;
        }
    }

    public void SetState(Ladder.LadderState i_State, bool i_Force = false)
    {
        if (m_State == i_State && !i_Force)
        {
            return;
        }

        ExitState();
        m_State = i_State;
        EnterState();
    }

    /// <summary>
    /// Each time the timer runs out it is reset to 0.1 and one more follower is launched. With 3
    /// followers, launches come at about 0.1, 0.2 and 0.3 seconds, and after the third m_MoveIndex
    /// is 3, so moving is done. Each follower gets a random side shift of up to 1.5 and a random
    /// forward push from 0 to 1.5.
    /// </summary>
    private void UpdateReady()
    {
        if (m_MoveDone == false && m_MoveTimer > 0.0f)
        {
            m_MoveTimer -= Time.deltaTime;
            if (m_MoveTimer <= 0.0f)
            {
                m_MoveTimer = 0.1f;
                float lSide = Random.Range(-1.5f, +1.5f);
                float lOffset = Random.Range(0.0f, 1.5f);
                Vector3 lStartingPos;
                Vector3 lDestinationPos;
                if (m_MoveUp)
                {
                    lStartingPos = m_Lower.transform.position + m_Lower.transform.right * lSide;
                    // Forward is flattened to the horizontal plane so the push on arrival does not
                    // change height. The start end's right vector is used at both ends, so the
                    // shift stays on one parallel line.
                    Vector3 lDirNorm = m_Lower.transform.forward; lDirNorm.y = 0.0f; lDirNorm.Normalize();
                    lDestinationPos = m_Upper.transform.position + m_Lower.transform.right * lSide + lDirNorm * lOffset;
                }
                else
                {
                    lStartingPos = m_Upper.transform.position + m_Upper.transform.right * lSide;
                    // Going down, the push points against the upper end's forward.
                    Vector3 lDirNorm = -m_Upper.transform.forward; lDirNorm.y = 0.0f; lDirNorm.Normalize();
                    lDestinationPos = m_Lower.transform.position + m_Upper.transform.right * lSide + lDirNorm * lOffset;
                }
                Follower lFollower = GoldfishManager.Instance.GetFollower(m_MoveIndex);
                // With no followers, GetFollower(0) may return null; the null check skips it and
                // the next line marks moving as done.
                if (lFollower != null)
                    lFollower.ClimbLadder(lStartingPos, lDestinationPos);
                m_MoveIndex++;
                m_MoveDone = m_MoveIndex >= GoldfishManager.Instance.GetFollowersCount();
            }
        }
    }

	/// <summary>
	/// Sets the input floor to the upper floor on the way up and to the lower floor on the way
	/// down, from m_MoveUp.
	/// </summary>
	public void ChangeLadderFloor()
	{
        if (m_MoveUp)
            ChangeFloorTo(m_UpperFloor);
        else
            ChangeFloorTo(m_LowerFloor);
	}

    private void ChangeFloorTo(InputManager.Floor i_Floor)
    {
        InputManager.Instance.SetFloor(i_Floor);
    }

    protected void PlayLadderSFX()
    {
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.imo_gf_form02, 0f);
    }

}
