/*
 * Moves a bubble that carries a fish in a straight line from its begin point to its end point. It
 * bursts the bubble on arrival, or when it is released over a level floor. Blow places and aims
 * the bubble, then BeginToMove stores the rider and the trip length and enters Move; Update drives
 * the state machine only while m_Update is set. Move steps toward the end point each frame and
 * blinks the material faster as the trip nears its end. Pop drops the rider and plays the burst
 * clip, and once the clip stops it raises Complete and returns to Idle, which halts the per-frame
 * updates.
 */
using UnityEngine;

public delegate void BubbleEvent(Bubble source);

public class Bubble : BaseInterObj
{
		public enum STATES
		{
				Idle = 0,
				Move = 1,
				Pop = 2
		}

		public PathPoint m_BeginPoint;
  public PathPoint m_EndPoint;
  public Animation m_Animation;
  public Fish rider { get { return m_Rider; } }
  public event BubbleEvent Complete;
		protected FabricManagerExt m_AudioManager;

    bool bIsShown = true;
    /// <summary>
    /// These are the trip fractions above which blinking starts (0.5) and speeds up (0.8), followed
    /// by the blink period in seconds for each band.
    /// </summary>
    float mPercentBlinkSlow = 0.5f;
    float mPercentBlinkFast = 0.8f;
    float mBlinkSlowRate = 0.3f;
    float mBlinkFastRate = 0.1f;
    Color mColorShow = new Color(1f, 1f, 1f, 1);
    Color mColorHidden = new Color(1f, 1f, 1f, 0.3f);

    /// <summary>
    /// This is the distance moved since BeginToMove and the straight-line distance to the end point
    /// measured at that moment; their ratio is mPercentFly.
    /// </summary>
    float mTravelledDistance;
    float mTripDistance;
    Fish m_Rider;
    float mPercentFly;
    /// <summary>
    /// This flag gates every state-machine update in Update. BeginToMove sets it, and entering Idle
    /// clears it.
    /// </summary>
    bool m_Update;

    int mBlinkState;
    Material oRefMateria;
    public Transform mRefVisual;
    public Transform mRefShadow;
    Ray m_Raycast;
    RaycastHit oHit;
    Vector3 oShadowPos;
    Vector3 movingDirection;

    private bool autoPop;

    protected override void OnDestroy ()
    {
        // Drops every Complete subscriber before the base teardown runs.
        Complete = null;
        base.OnDestroy ();
    }

  protected override void Awake ()
  {
    m_Type = BaseInterObj.ObjectType.Bubble;
    
    base.Awake ();
    // Renderer.material gives this renderer its own material instance, so the blink colour changes
    // touch only this bubble.
    oRefMateria = mRefVisual.GetComponentInChildren<MeshRenderer> ().material;
  }
  
  protected override void Start ()
  {
    base.Start();
    
    // The bubble starts idle and inactive, and nothing ticks until BeginToMove sets m_Update.
    m_StateMachine.SetState((int)STATES.Idle);
    isActive = false;

    m_AudioManager = FabricManagerExt.Instance;
  }

  public override void GameStart ()
  {
    base.GameStart ();
  }
  
  protected override void Update ()
  {
    base.Update();

    if (m_Update)
    {
      m_StateMachine.OnUpdate ();
      ShowLifeState ();

      ShadowFollower ();
    }
  }

  void ShadowFollower ()
  {
    // Casts straight down up to 40 units from the bubble. If nothing is hit, the shadow keeps its
    // last position.
    m_Raycast.origin = m_Transform.position;
    m_Raycast.direction = Vector3.down;

    if (Physics.Raycast (m_Raycast, out oHit, 40, InputManager.m_CollisionMask))
    {
        oShadowPos = oHit.point;
        // Lifts the shadow 0.1 above the hit point so it sits just over the surface.
        oShadowPos.y += 0.1f;
        mRefShadow.position = oShadowPos;
    }
  }

  void ShowLifeState ()
  {
    // Each band shows the bubble for the first half of each period and fades it for the second
    // half. For example, at the fast period of 0.1 and Time.time 12.37, the remainder 0.07 exceeds
    // 0.05, so the bubble is drawn faded. At or below half the trip neither branch runs, and the
    // colour set on entering Move stays.
    if (mPercentFly > mPercentBlinkFast)
    {
        if (Time.time % mBlinkFastRate > mBlinkFastRate / 2)
        {
            oRefMateria.color = mColorHidden;
            bIsShown = false;
        }
        else
        {
            oRefMateria.color = mColorShow;
            bIsShown = true;
        }
    }
      else if (mPercentFly > mPercentBlinkSlow)
      {
          if (Time.time % mBlinkSlowRate > mBlinkSlowRate / 2)
          {
              oRefMateria.color = mColorHidden;
              bIsShown = false;
          }
          else
          {
              oRefMateria.color = mColorShow;
              bIsShown = true;
          }
      }
  }

  protected override void InitStateMachine()
  {
    base.InitStateMachine();
    
    // Each state registers a load handler and an update handler. The update handlers run only
    // while m_Update is set.
    m_StateMachine.AddState((int)STATES.Idle);
    m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_state_load, OnStateIdleLoad);
    m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_update, OnStateIdleUpdate);

    m_StateMachine.AddState((int)STATES.Move);
    m_StateMachine.AddCallback((int)STATES.Move, StateMachine.callback_state_load, OnStateMoveLoad);
    m_StateMachine.AddCallback((int)STATES.Move, StateMachine.callback_update, OnStateMoveUpdate);

    m_StateMachine.AddState((int)STATES.Pop);
    m_StateMachine.AddCallback((int)STATES.Pop, StateMachine.callback_state_load, OnStatePopLoad);
    m_StateMachine.AddCallback((int)STATES.Pop, StateMachine.callback_update, OnStatePopUpdate);
  }

  public void OnStateIdleLoad ()
  {
      // Stops Update from ticking the state machine, so an idle bubble does no per-frame work
      // until BeginToMove.
      m_Update = false;
  }

  public void OnStateIdleUpdate ()
  {
  }
  
  public void OnStateMoveLoad ()
  {
      oRefMateria.color = mColorShow;
  }

  public void OnStateMoveUpdate ()
  {
    // The direction is recomputed from the current position every frame, so each step aims
    // straight at the end point.
    movingDirection = (m_EndPoint.m_Transform.position - m_Transform.position);
    movingDirection.Normalize ();

    // For example, with m_Speed 5 and a 0.02 s frame the step is 0.1 units. On a 10-unit trip, 6
    // units travelled gives mPercentFly 0.6, which falls in the slow-blink band.
    float distance = (m_Speed * Time.deltaTime);
    Vector3 travel = movingDirection * distance;
    m_Transform.Translate (travel, Space.World);

    // Dividing the distance travelled by the initial straight-line distance gives the trip
    // fraction used for blinking.
    mTravelledDistance += distance;
    mPercentFly = mTravelledDistance / mTripDistance;

    //end
    if (Vector3.SqrMagnitude (m_EndPoint.m_Transform.position - m_Transform.position) <= travel.sqrMagnitude)
    {
      // Pop also clears a pending release, so it neither pops again below nor on the next trip.
      Pop ();
    }

    // A release made while not over a level floor is retried every Move frame until both floor
    // probes agree, and then the bubble pops where it is.
    if (autoPop && IsAboveLevelFloor ()) 
    {
      Pop ();
    }
  }

  public void OnStatePopLoad ()
  {
      // BubblePop is decremented for every pop, whichever fish rides the bubble, while
      // m_WaitHisMates is set only when the player is the rider.
      Player oRefGold = RefManager.Instance.m_Player;

      if (m_Rider == oRefGold)
        oRefGold.m_WaitHisMates = true;

      oRefGold.BubblePop--;

      m_Rider.JumpBubble ();
      mRefShadow.gameObject.SetActive (false);
      m_Animation.Play ("InGame_BubbleBurst");

      // Marks the bubble inactive and restores full colour, so a bubble that ends mid-blink is not
      // left faded.
      isActive = false;
      oRefMateria.color = mColorShow; 
  }
  
  public void OnStatePopUpdate ()
  {
    // Polls the burst clip each frame. Complete fires once the clip stops, and switching to Idle
    // ends the polling.
    if (!m_Animation["InGame_BubbleBurst"].enabled)
    {
      if (Complete != null)
        Complete (this);

      m_StateMachine.SetState ((int)STATES.Idle);
    }
  }
  
  public override void Pause() 
  {
    base.Pause();
  }
  
  public override void Resume() 
  {
    base.Resume();
  }

  public override void OnRelease ()
  {
    // base.OnRelease runs only when the bubble is already over a level floor. Otherwise autoPop
    // defers the pop to the Move update, which later calls Pop alone.
    if (IsAboveLevelFloor ())
    {
        base.OnRelease ();
        Pop ();
    }
    else
    {
        autoPop = true;
    }
  }

  void Pop ()
  {
    autoPop = false;
    m_StateMachine.SetState ((int)STATES.Pop);

    //play fabric
    PlayBbPopSFX ();
  }

  bool IsAboveLevelFloor()
  {
    // Two probes, placed 1.2 units ahead of and behind the bubble, each cast down up to 20 units
    // on all floor layers. The result is true only if both hit, the forward hit maps to a real
    // floor, and the rear hit maps to that same floor; any miss ends the loop with false. While
    // movingDirection is still zero, both probes start at the bubble's own position.
    bool result = true;
    RaycastHit hit;

    // Projects two rays, one ahead of the bubble, and one
    // behind the bubble
    Vector3[] directions = {
      movingDirection.normalized * 1.2f,
      -movingDirection.normalized * 1.2f
    };

    InputManager.Floor targetFloor = InputManager.Floor.knNone;
    for (int i=0; i<directions.Length; i++)
    {
      if (Physics.Raycast (
        transform.position + directions[i],
        Vector3.down,
        out hit,
        20.0f,
        InputManager.s_CollisionAllFloors))
      {
        InputManager.Floor floor = InputManager.CastLayerToFloor (hit.collider.gameObject.layer);
        
        if (i == 0)
        {
          if (floor != InputManager.Floor.knNone)
          {
            // The first ray sets the floor the other check must match.
            targetFloor = floor;
          }
          else
          {
            result = false;
            break;
          }
        }
        else if (floor != targetFloor)
        {
          result = false;
          break;
        }
      }
      else
      {
        result = false;
        break;
      }
    }

    return result;
  }

  public void BlinkInfo ()
  {

  }

  public void BeginToMove (Fish i_Rider)
  {
    m_Rider = i_Rider;
    isActive = true;
    m_Update = true;

    mTravelledDistance = 0;
    // The trip length is measured from wherever the bubble stands now, which Blow sets to the
    // begin point.
    mTripDistance = Vector3.Distance (m_Transform.position, m_EndPoint.m_Transform.position);

    m_StateMachine.SetState ((int)STATES.Move);
  }

  public Vector3 GetPosition ()
  {
    return transform.position;
  }

  public void Blow (PathPoint beginPoint, PathPoint endPoint)
  {
    // Plays the inflate clip, then crossfades into the idle loop once that clip ends.
    m_Animation.Play ("InGame_BubbleIn");
    m_Animation.CrossFadeQueued ("InGame_BubbleIdle");

    m_BeginPoint = beginPoint;
    m_EndPoint = endPoint;

    m_Transform.position = beginPoint.m_Transform.position;
    mRefShadow.gameObject.SetActive (true);
    Vector3 endPointPosition = m_EndPoint.m_Transform.position;
    // Flattening the target to the bubble's height makes LookAt turn the bubble only around the
    // vertical axis.
    endPointPosition.y = m_Transform.position.y;
    m_Transform.LookAt (endPointPosition);

    oRefMateria.color = mColorShow;
    // Places the shadow at once instead of waiting for the first Move update.
    ShadowFollower ();
  }

  protected void PlayBbPopSFX ()
	{
    m_AudioManager.PlaySFX_2D (FabricManagerExt.SoundEvent.bb_gf_pop, 0.0f);
  }
}
