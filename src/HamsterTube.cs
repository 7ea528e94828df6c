/*
 * Runs an interactive tube that carries the player along a path of points. Start builds
 * m_AllPoints in order: m_Beginning, then the points of each linked tube part, then m_End. When
 * the player comes near, ShowRequiredFishs plays the tube animations and CheckPointsOrder reverses
 * the list if needed so that index 0 is the end nearest the player, then picks the output floor by
 * casting down from the far end. AcceptRequiredFishs binds every current follower to the tube and
 * hands the tube to the player's RideTube, which reads the path through GetPoint and
 * GetPointsCount.
 */
using UnityEngine;
using System;
using System.Collections;

public class HamsterTube : BaseInterObj
{
    public PathPoint m_Beginning;
    public PathPoint m_End;

    public InputManager.Floor m_StartingFloor;
    public InputManager.Floor m_EndingFloor;
    
    public bool m_CanReverse;

    [HideInInspector]
    public bool m_DontUseAgainRightNow;

    public float m_SpeedInTube = 10f;
	public float m_FollowerPopDelay = 1f;

    public HamsterTubePart m_StartingTube;
    [HideInInspector]
    public HamsterTubePart m_EndingTube;

	private ArrayList m_AllPoints;
	private InputManager.Floor m_OutputFloor;
	private bool m_Reverse;

    protected FabricManagerExt m_AudioManager;
	
	public override bool isMoving
	{
		get { return false; }
	}
	
	public InputManager.Floor GetOutputFloor()
	{
		return m_OutputFloor;
	}

    /// <summary>
    /// Static, so every tube shares it; the rollover sound plays only while it is false, and this
    /// class only ever sets it to true.
    /// </summary>
    public static bool m_Selected = false;
    
    public override void Select(GameObject i_GameObjSelected)
    {
        if (!m_DontUseAgainRightNow)
        {
            base.Select(i_GameObjSelected);
            if (!m_Selected)
            {
                m_Selected = true;
                m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.ht_gf_rollover, 0f);
            }
        }
    }

	protected override void OnDestroy()
	{
		base.OnDestroy ();
	}
	
	protected override void Awake()
	{
		m_Type = ObjectType.HamsterTube;
		// Set before base.Awake so both values are already in place when the base runs;
		// m_FishValue is then zeroed, so the tube asks for no fish.
		m_IsAutoActivated = true;
		
		base.Awake ();
		
		m_AllPoints = new ArrayList ();
		m_FishValue = 0;
	}
	
	protected override void Start()
	{
		base.Start ();
		
		m_AllPoints.Add (m_Beginning);
		BuildPath (m_StartingTube);
		
		m_AllPoints.Add (m_End);


		// Default output floor, used until a downward raycast in CheckPointsOrder finds a floor.
		m_OutputFloor = m_EndingFloor;

        m_AudioManager = FabricManagerExt.Instance;

        StopAnim();
	}

    /// <summary>
    /// Appends the part's points in order, then recurses into m_NextTube. The chain must end in a
    /// part whose m_NextTube is null, and that part becomes m_EndingTube. For example, a 3-point
    /// part linked to a 2-point part gives Beginning, 3 points, 2 points and End: 7 entries.
    /// </summary>
    private void BuildPath(HamsterTubePart i_Part)
    {
        int lPointsCount = i_Part.m_Points.Length;

        Animation lAnim = i_Part.animation;
        if (lAnim != null)
        {
            lAnim.Stop();
        }

        for (int i = 0; i < lPointsCount; i++)
        {
            m_AllPoints.Add(i_Part.m_Points[i]);
        }

        if (i_Part.m_NextTube != null)
        {
            BuildPath(i_Part.m_NextTube);
        }
        else
        {
            m_EndingTube = i_Part;
        }
    }

    private void CheckPointsOrder()
    {
        Vector3 lPlayerPosition = RefManager.Instance.m_Player.m_Transform.position;
        // Compares squared distances from the player to both ends. If the last point is nearer,
        // the list is reversed and m_Reverse toggles, so a second call with the player in the same
        // place changes nothing.
        if (Vector3.SqrMagnitude(lPlayerPosition-((PathPoint)m_AllPoints[0]).m_Transform.position) >
            Vector3.SqrMagnitude(lPlayerPosition-((PathPoint)m_AllPoints[m_AllPoints.Count - 1]).m_Transform.position))
        {
            m_Reverse = !m_Reverse;
            m_AllPoints.Reverse();
        }
        RaycastHit lHit;
        // m_Beginning and m_End keep their places when the list is reversed, so when reversed the
        // exit is below m_Beginning. If the raycast hits nothing, m_OutputFloor keeps its previous
        // value.
        if (m_Reverse)
        {
            if (Physics.Raycast(m_Beginning.m_Transform.position, Vector3.down, out lHit, float.PositiveInfinity, InputManager.s_CollisionAllFloors))
            {
                m_OutputFloor = InputManager.CastLayerToFloor(lHit.collider.gameObject.layer);
            }
        }
        else if (Physics.Raycast(m_End.m_Transform.position, Vector3.down, out lHit, float.PositiveInfinity, InputManager.s_CollisionAllFloors))
        {
            m_OutputFloor = InputManager.CastLayerToFloor(lHit.collider.gameObject.layer);
        }
    }
	
    public int GetPointsCount()
    {
	    return m_AllPoints.Count;	
    }
	
    public PathPoint GetPoint(int _id)
    {
        // Only the upper bound is checked; an index at or past the count returns null.
        if (_id < GetPointsCount ())
	        return (PathPoint)m_AllPoints [_id];
        
        return null;
    }

    public override bool ShowRequiredFishs()
    {
        // isMoving is always false here, so only m_Enabled decides.
        if (!m_Enabled && !isMoving)
        {
            StartAnim();

            m_isPlayerNear = true;
            m_QtyFishArrived = 0;
            
            CheckPointsOrder();
            
            return true;
        }

        return false;
    }

    public override void HideRequiredFishs()
    {
        base.HideRequiredFishs();

        StopAnim();
    }

    public override void AcceptRequiredFishs()
    {
        if (m_DontUseAgainRightNow)
            return;

        m_isPlayerNear = false;

        UnSelect();
        
        CheckPointsOrder();
        
        InteractPopup.Enable(false, null);
        
        // The array is replaced only when it is too small, so it may be longer than the current
        // follower count.
        if (m_Followers == null || m_Followers.Length < GoldfishManager.Instance.GetFollowersCount())
        {
            m_Followers = new Follower[GoldfishManager.Instance.GetFollowersCount()];
        }
        
        for (int i = 0; i < GoldfishManager.Instance.GetFollowersCount(); i++)
        {
            m_Followers[i] = GoldfishManager.Instance.GetFollower(i);
            // Each follower is given this tube with a zero position and identity rotation before
            // being put into the Interacting state.
            m_Followers[i].SetInterObj(this, Vector3.zero, Quaternion.identity, false);
            m_Followers[i].SetState(FishState.Interacting, false);
        }
        
        isActive = true;

        StopAnim();

        RefManager.Instance.m_Player.RideTube(this);
    }

    public override void BeginInteraction()
    {
        base.BeginInteraction();
    }

    public override void FollowerArrived(Follower a_Fish)
    {
        // Every arriving follower starts its interaction at once, without counting arrivals.
        a_Fish.BeginInteraction();
    }

    public void StartAnim()
    {
        EnableAnim(m_StartingTube, true);
    }

    public void StopAnim()
    {
        EnableAnim(m_StartingTube, false);
    }

    /// <summary>
    /// Recurses down the same m_NextTube chain as BuildPath, playing or stopping each part's
    /// animation when the part has one.
    /// </summary>
    private void EnableAnim(HamsterTubePart a_Tube, bool a_Enable)
    {
        Animation lAnim = a_Tube.animation;
        if (lAnim != null)
        {
            if (a_Enable)
            {
                lAnim.Play();
            }
            else
            {
                lAnim.Stop();
            }
        }

        if (a_Tube.m_NextTube != null)
        {
            EnableAnim(a_Tube.m_NextTube, a_Enable);
        }
    }

}
