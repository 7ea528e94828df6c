/*
 * Runs a bubble launch for the player and each following fish: it queues them as customers, blows
 * each one a pooled Bubble, and tracks the bubbles until they finish. AcceptRequiredFishs fills
 * the queue with the player first and then the followers, and enters CreateBubble. Loading
 * CreateBubble moves the helper followers to the alignment point and makes the customers stop
 * following. Once the arrived count reaches m_FishValue, customers launch one at a time: each
 * moves to the blower, waits a random delay and enters a bubble, and the next one is sent right
 * away. OnBubbleComplete recycles each finished bubble and unlocks InteractPopup when none remain
 * in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate void BubbleBlowerEvent(BubbleBlower sender, Bubble bubble);

public class BubbleBlower : BaseInterObj 
{
	public InputManager.Floor GetOutputFloor ()
	{
		return m_OutputFloor;
	}

	
	public enum STATES
	{
		Idle,
		CreateBubble,
	}

    static float m_Offset = 0;
    /// <summary>
    /// This is the far-off parking position for bubbles that have finished.
    /// </summary>
    public static Vector3 m_TempPosition = new Vector3(-1000, -1000, 1000);
    public PathPoint m_AlignmentPoint;
	public PathPoint m_BeginPoint;
	public PathPoint m_EndPoint;

    public InputManager.Floor m_OutputFloor;
    public GameObject m_TemporaryBubble;
	/// <summary>
	/// Holds the bubbles blown here that have not yet raised Complete; its count is blownBubbles.
	/// </summary>
	private List<Bubble> m_bubbles = new List<Bubble>();

	public event BubbleBlowerEvent BubbleComplete;

	protected FabricManagerExt m_AudioManager;

    /// <summary>
    /// These are the lateral offsets for the helpers, indexed by follower position and paired with
    /// the -60 and +60 degree turns in MoveHelperToPosition.
    /// </summary>
    private static readonly Vector3[] s_Offsets =
    {
      new Vector3(-1.0f, 0, 0.0f),
      new Vector3(1.0f, 0, 0.0f),
    };

    public override bool isMoving 
    { 
      get 
      { 
        // A blower always reports that it is not moving.
        return false;
      } 
    }

    protected override void OnDestroy ()
    {
      BubbleComplete = null;
      // The bubbles still travelling stop reporting here before the list goes.
      foreach (Bubble bubble in m_bubbles)
        bubble.Complete -= OnBubbleComplete;
      m_bubbles = null;
      base.OnDestroy ();
    }
	
	protected override void Awake ()
	{
		m_Type = ObjectType.BubbleBlower;
		
		base.Awake ();
	}
	
	protected override void Start ()
	{
		base.Start();
		
		m_StateMachine.SetState((int)STATES.Idle);

		m_AudioManager = FabricManagerExt.Instance;

        // We make sure the blowers all have the same offset from their container level.
        // This way, the fish approach consistently from their starting level above.
        Vector3 position = new Vector3 (
                              m_Transform.position.x,
                              PadStartPosition () + m_Offset,
                              m_Transform.position.z);
        m_Transform.position = position;
	}
	
	public override void GameStart ()
	{
		base.GameStart ();
	}
	
	protected override void Update ()
	{
		base.Update();
		
		m_StateMachine.OnUpdate();	
	}
	
	protected override void InitStateMachine()
	{
		base.InitStateMachine();
		
		m_StateMachine.AddState((int)STATES.Idle);
		m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_state_load, OnStateIdleLoad);
		m_StateMachine.AddCallback((int)STATES.Idle, StateMachine.callback_update, OnStateIdleUpdate);

		m_StateMachine.AddState((int)STATES.CreateBubble);
		m_StateMachine.AddCallback((int)STATES.CreateBubble, StateMachine.callback_state_load, OnStateCreateBubbleLoad);
		m_StateMachine.AddCallback((int)STATES.CreateBubble, StateMachine.callback_update, OnStateCreateBubbleUpdate);
	}
	
	public void OnStateIdleLoad ()
	{
	}

	public void OnStateIdleUpdate ()
	{
	}

	public void OnStateCreateBubbleLoad ()
	{
      // When bubbles are being blown, the fish follow it to the start position.
      MoveHelperToPosition ();
      foreach (var customer in m_Customers)
      {
        customer.StopFollowingLeader();
        // Customers are marked as bubble travellers as soon as they stop following their leader.
        customer.bInBubbleTravel = true;
      }
	}

    public override void FollowerArrived(Follower a_Fish)
    {
        base.FollowerArrived(a_Fish);

        // Launching starts only when the arrived count equals m_FishValue exactly.
        if (m_QtyFishArrived == m_FishValue)
        {
            LaunchNextCustomer ();
        }
    }

    IEnumerator DelayFirstLaunch ()
    {
      // Waits three seconds before starting the customer chain.
      yield return new WaitForSeconds (3);
      LaunchNextCustomer ();
    }

    public override void BeginInteraction()
    {
    }

    void MoveHelperToPosition ()
    {
      // When bubbles are being blown, the helper fish follow it to the start
      // position.
      for (int i = 0; i < m_Followers.Length; ++i)
      {
        Follower follower = m_Followers[i];
        // Faces each helper along the line from the alignment point to the blower, turned 60
        // degrees left for index 0 and right otherwise.
        Quaternion fishOrientation =
          Quaternion.LookRotation (m_Transform.position - m_AlignmentPoint.m_Transform.position)
          *
          Quaternion.AngleAxis (i == 0 ? -60 : 60, Vector3.up);
        follower.SetInterObj(this, m_AlignmentPoint.transform.localPosition + s_Offsets[i], fishOrientation, true);
        follower.SetState(FishState.Interacting);
      }
    }

    void LaunchNextCustomer ()
    {
      // Launch the next customer, or free helpers if there are no
      // more customers.
      if (m_Customers.Count > 0)
      {
        // Each call sends out one customer. LaunchCustomer calls back in here, so the queue drains
        // one customer per ready event.
        Fish customer = m_Customers.Dequeue ();
        customer.MoveToEnded += OnCustomerReady;
        customer.PrepareForBubbleTravel (this);
      }
      else
      {
        // Free helpers
        foreach (var follower in m_Followers)
        {
          // This is reached once the queue is empty: helpers get their physics and collisions back
          // and go idle.
          follower.m_Rigidbody.isKinematic = false;
          follower.m_Collider.enabled = true;
          follower.SetState(FishState.Idle);
        }
      }
    }

    /**
     * The customer has arrived at the blower, now we setup the bubble.
     */
    void OnCustomerReady (Fish customer)
    {
        // Unsubscribing first makes each customer trigger exactly one launch.
        customer.MoveToEnded -= OnCustomerReady;
        StartCoroutine (DelayCustomerLaunch (customer));
    }

    IEnumerator DelayCustomerLaunch (Fish customer)
    {
      // The float overload of Random.Range picks a delay between the two bounds, inclusive.
      yield return new WaitForSeconds (Random.Range (m_waitTimeMin, m_waitTimeMax));
      LaunchCustomer (customer);
    }

    /**
     * The customer is ready, let's blow him a bubble!
     */
    void LaunchCustomer (Fish customer)
    {
      foreach (var follower in m_Followers)
      {
        // Helpers stay kinematic while they play the throw clip, which then blends back to idle.
        follower.m_Rigidbody.isKinematic = true;
        follower.PlayAnim ("BubbleThrow_01_VO", true, true, 0.2f, 1);
        follower.PlayAnimQueued (Fish.AnimIdle01, true, 0.2f);
      }

      // Grab one of the bubbles from the pool and set it up.
      var bubble = RefManager.Instance.Bubbles [m_Customers.Count];
      bubble.m_GameObject.SetActive (true);

      m_bubbles.Add(bubble);
      bubble.Complete += OnBubbleComplete;
      
      customer.transform.LookAt(m_Transform);
      customer.JumpInBubble (bubble, m_BeginPoint.m_Transform.position);
      StartCoroutine (BlowBubble (bubble, mBubbleBlowDelay));
      // The next customer is sent off immediately, while this bubble's blow delay is still
      // running.
      LaunchNextCustomer ();
    }

    // Mimics the bubble blowing with a delay. Gives time for the
    // format of the bubble to start.
    IEnumerator BlowBubble (Bubble bubble, float delay)
    {
        yield return new WaitForSeconds(delay);

        bubble.Blow(m_BeginPoint, m_EndPoint);
        PlayBbTapSFX();

        // Input is switched back on after every blow.
        InputManager.Instance.InputEnable = true;
    }

    public float mBubbleBlowDelay = 0.6f;

	public void OnStateCreateBubbleUpdate ()
	{
		// CreateBubble lasts one update: its work happens on load, and then the blower returns to
		// Idle.
		m_StateMachine.SetState((int)STATES.Idle);
	}

	public override void Pause() 
	{
		base.Pause();
	}

	public override void Resume() 
	{
		base.Resume();
	}

    bool bIsBusy;

    int m_BubbleToInstanciate = 15;
    public float m_waitTimeMin = 0;
    public float m_waitTimeMax = 0.5f;
    public float m_customerSetupTime = 0.5f;
    public GameObject m_BubblePrefab;
    Queue<Fish> m_Customers = new Queue<Fish>();

    public override void AcceptRequiredFishs ()
    {
        // The tutorial popup is shown whenever the flag is not set, before the busy check.
        if (!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.BubbleBlower))
        {
            HelpPopup.showTutorial(GUIConfig.HELP_INDEX.BUBBLE_BLOWER,
                GameData.TutorialFlags.BubbleBlower);
        }

        if (!bIsBusy)
        {
            base.AcceptRequiredFishs();

            if (m_Enabled)
            {
                Player oGold = RefManager.Instance.m_Player;
                oGold.IsMotionEnabled = false;
                // The count is the followers plus the player. With two followers it is 3, so the
                // loop pops two followers.
                m_BubbleToInstanciate = GoldfishManager.Instance.GetFollowersCount() + 1;

                // We make sure that the customers queue is empty before filling it up.
                m_Customers.Clear();

                // The player is the first customer, then all followers should blow bubbles too.
                m_Customers.Enqueue(oGold);

                for(int i=0; i<m_BubbleToInstanciate-1;++i)
                {
                    m_Customers.Enqueue(GoldfishManager.Instance.PopFollower());
                }

                m_StateMachine.SetState((int)STATES.CreateBubble);
            }
        }
    }

    public void OnBubbleComplete(Bubble bubble)
    {
        bubble.Complete -= OnBubbleComplete;
        m_bubbles.Remove(bubble);

        bubble.m_GameObject.SetActive(false);
        bubble.m_Transform.position = m_TempPosition;

        if (BubbleComplete != null)
            BubbleComplete(this, bubble);

        // The popup lock is released only when no bubble from this blower is still in flight.
        if (blownBubbles <= 0)
        {
          InteractPopup.IsLocked = false;
        }
    }

    public int blownBubbles
    {
      get {
        return m_bubbles.Count;
      }
    }

	public int GetCustomersCount ()
	{
		return m_Customers.Count;
	}

	public int GetCustomersTotalCount ()
	{
		// This stays 15 until AcceptRequiredFishs sets it.
		return m_BubbleToInstanciate;
	}

    protected void PlayBbTapSFX()
	{
        m_AudioManager.PlaySFX_2D (FabricManagerExt.SoundEvent.bb_gf_tap, 0.0f);
    }
}
