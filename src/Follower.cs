/*
 * Drives a goldfish that can join the player's crew and follow it. An inherited state machine is
 * filled with callbacks in InitStateMachine and ticked from Update. While following, Move_Update
 * steers the fish toward m_WantedTargetPos. UpdateWantedTarget moves that point along the leader's
 * track to a set distance behind the leader and shifts it by a random offset rolled for the
 * current walk or run mode. Object interactions run in phases. SetInterObj picks the approach
 * point, Interact_Update moves there and calls FollowerArrived, and BeginInteraction sets flags so
 * UpdateInteractWith runs the per-object behaviour each frame. Other paths cover car entry and
 * exit tweens, vacuum capture and release, crew pickup on contact with the player collider, and a
 * random skin and accessory roll at Start.
 */
using System;
using UnityEngine;

/// <summary>
/// Most behaviour hangs off the inherited state machine, and the private fields below are grouped
/// by the subsystem that reads them: track following, object interaction, hamster tube travel, car
/// tween, vacuum capture and skin customization.
/// </summary>
public class Follower : Fish
{
    /// <summary>
    /// Selects which speed and offset set RefreshParams loads from GoldfishManager. None matches
    /// neither case there, so switching to it leaves the previous parameters in place.
    /// </summary>
    public enum MoveState
    {
        Walk,
        Run,

        None
    }

    /// <summary>
    /// Bundles a track position with a forward, right and position vector. Set copies m_Track
    /// through TrackTransform.Set and the three vectors by value.
    /// </summary>
    public struct Target
    {
        public void Reset()
        {
            m_Track.Reset();

            m_At = Vector3.zero;
            m_Right = Vector3.zero;
            m_Pos = Vector3.zero;
        }

        public void Set(Follower.Target i_Target)
        {
            m_Track.Set(i_Target.m_Track);

            m_At = i_Target.m_At;
            m_Right = i_Target.m_Right;
            m_Pos = i_Target.m_Pos;
        }

        private TrackTransform m_Track;

        private Vector3 m_At;
        private Vector3 m_Right;
        private Vector3 m_Pos;
    }

    //////////////////////////////////////////////////////////////////////////
    // Public variable

    public Animation m_AnimRoot;
    public Animation m_FxHeart;
    //////////////////////////////////////////////////////////////////////////
    // Private variable

    private GoldfishManager m_GoldfishManager;
    /// <summary>
    /// Scales the slow-down zone in Move_Update. Speed only reaches its full value once the squared
    /// distance to the target reaches m_SmoothFactor times 2, which is 10 with the default of 5.
    /// </summary>
    private float m_SmoothFactor = 5.0f;

    // Target system
    private Vector3 m_CurrentOffset = Vector3.zero;
    /// <summary>
    /// Random offset rolled by SetRunParams or SetWalkParams. In UpdateWantedTarget, x is applied
    /// along the track normal and z along the track tangent, while m_CurrentOffset eases toward
    /// this value each frame.
    /// </summary>
    private Vector3 m_WantedOffset = Vector3.zero;

    /// <summary>
    /// The follower's own position on the leader's track. ResetToLeaderTrackTransform copies it
    /// from the leader, and UpdateWantedTarget only advances it while it lags the allowed distance.
    /// </summary>
    private TrackTransform m_WantedTarget = new TrackTransform();

    /// <summary>
    /// Tangent of the track at m_WantedTarget, used with m_WantedTargetRight as the frame for the
    /// follower's offset.
    /// </summary>
    private Vector3 m_WantedTargetAt = Vector3.zero;
    /// <summary>
    /// Track normal at m_WantedTarget. Interact_Load also reuses it to hold the normalized
    /// direction from the fish to its interaction point.
    /// </summary>
    private Vector3 m_WantedTargetRight = Vector3.zero;
    /// <summary>
    /// World point the fish steers to. UpdateWantedTarget writes it while following, SetInterObj
    /// writes it for interactions, and OrganizeFish writes it at a hamster tube exit.
    /// </summary>
    private Vector3 m_WantedTargetPos = Vector3.zero;
    private Quaternion m_WantedTargetRotation = Quaternion.identity;
    /// <summary>
    /// When true, MoveToTargetPos reports arrival only after the rotation has also settled on
    /// m_WantedTargetRotation, not just the position.
    /// </summary>
    private bool m_MoveToAdjustRotation = true;
    /// <summary>
    /// Progress through the track while inside a hamster tube, advanced each frame by
    /// UpdateInteractWith.
    /// </summary>
    private TrackTransform m_TubeTrackTransform = new TrackTransform();
    /// <summary>
    /// Tube position from the previous frame. If the track move returns the same point again, no
    /// progress was made and the fish treats it as the tube's end.
    /// </summary>
    private Vector3 m_PointLastFrame = Vector3.zero;

    //Move state
    private MoveState m_MoveState;

    private float m_WantedSpeed;
    private float m_WantedRotationSpeed;
    /// <summary>
    /// The fish's slot among followers. It sets its place on the exit ring in OrganizeFish and how
    /// far the leader must travel before this fish enters a hamster tube.
    /// </summary>
    private int m_Index;

    /// <summary>
    /// Null whenever the fish is not following. Move_Update and the hamster tube code read it
    /// without a null check, so they need a leader.
    /// </summary>
    private Player m_Leader;

    /// <summary>
    /// Track distance the wanted target keeps behind the leader, filled from GoldfishManager by
    /// RefreshParams.
    /// </summary>
    private float m_WantedDistanceFromLeader;
    private bool m_IsFollowing;
    /// <summary>
    /// Set while the leader is closer than the wanted distance. On the first frame the leader is
    /// far enough again, the parameters are re-rolled and the target snaps back to the leader's
    /// track position.
    /// </summary>
    private bool m_ResetToLeaderTrackTransform;
    /// <summary>
    /// Approach phase of an interaction, with MoveToTargetPos running every frame.
    /// </summary>
    private bool m_InterObjMoveTo;
    /// <summary>
    /// Active phase, in which UpdateInteractWith runs every frame. BeginInteraction sets it for
    /// most object types.
    /// </summary>
    private bool m_InterObjInteractWith;
    /// <summary>
    /// Holds the fish idle after arrival until BeginInteraction clears it. While it is set,
    /// Interact_Update does nothing.
    /// </summary>
    private bool m_InterObjWait;
    /// <summary>
    /// False while the fish first turns toward the leader with zero velocity. True once it is close
    /// enough or the target lies ahead, after which it moves along its velocity direction.
    /// </summary>
    private bool m_IsLockOnTarget;
    private ToyBlock m_ToyBlock;
    /// <summary>
    /// Makes the ToyBlock MoveTo call in UpdateInteractWith happen once per interaction.
    /// BeginInteraction clears it again.
    /// </summary>
    private bool m_FinalPositionSet;
    [HideInInspector]
    public bool m_isFreeToInteract = true;
    [HideInInspector]
    public Follower[] m_Crew;

    //Special state param
    private bool m_UsedBlock;

    //Hamster param
    private bool m_AtHamsterDestination;
    private Vector3 m_InterObjOffset = Vector3.zero;
    private HamsterTube m_Tube;
    /// <summary>
    /// Copy of the tube's point positions, filled by InitHamsterPath.
    /// </summary>
    private Vector3[] m_TubePath;
    /// <summary>
    /// Hamster tube progress: -1 waits for the leader, 0 travels through the tube, and 1 is
    /// finished. Start and InitHamsterPath set it to -1.
    /// </summary>
    private int m_PathIndex;
    private Vector3 m_Tangent;
    private Vector3 m_Point;
    /// <summary>
    /// Vector from the current tube point to the last point in TrackManager's point list. Its
    /// squared length decides when the exit is near.
    /// </summary>
    private Vector3 m_SegmentToLastPoint;
    /// <summary>
    /// Pooled marker held only while the fish is Idle under a Swimmington player. SetState takes it
    /// from the pool and returns it.
    /// </summary>
    private PerkMarker m_Marker;
    /// <summary>
    /// Latched on the first pressure-bridge interaction frame and cleared in Interact_Unload.
    /// </summary>
    private bool m_SoundHasPlayed;

    //Customization
    [HideInInspector]
    public bool m_isOnPlate;

    /// <summary>
    /// Scale captured in Awake, before any car or vacuum shrinking, and restored when the fish
    /// leaves a car.
    /// </summary>
    private Vector3 m_DefaultScale;
    /// <summary>
    /// Every skin component found under the fish. After CustomSkin_ApplyCurrent, only the selected
    /// entry still has a live GameObject.
    /// </summary>
    private Follower_CustomSkin[] m_CustomSkins;
    private Follower_CustomAccessory[] m_CustomAccessory;
    /// <summary>
    /// Index into m_CustomSkins. SetState reads that skin's renderer for the perk marker.
    /// </summary>
    private int m_CustomSkin_Selected;
    /// <summary>
    /// Index into m_CustomAccessory, or -1 when the accessory roll fails.
    /// </summary>
    private int m_CustomAccessory_Selected;

    // Capture
    private bool bCatch;

    /// <summary>
    /// Timeline for the car tween: a wait, then a position lerp, with a scale lerp on its own start
    /// time and duration.
    /// </summary>
    private Car.MoveToCarParams m_MoveToCarParams;

    //Audio
    protected FabricManagerExt m_AudioManager;

    //////////////////////////////////////////////////////////////////////////
    // Vacuum

    private Transform mVacuumPosition;
    /// <summary>
    /// True from capture until releaseFromRobot. While set, ChangeMoveState does nothing and
    /// OnTriggerStay will not add the fish to the crew.
    /// </summary>
    private bool bIsVacuum;
    /// <summary>
    /// False during the pull toward the vacuum and true once the fish sits at the vacuum point and
    /// shrinks.
    /// </summary>
    private bool bInVacuum;
    /// <summary>
    /// Seconds spent in the current vacuum phase, reset to zero between the pull phase and the
    /// shrink phase.
    /// </summary>
    private float mTimeVacuumDone;
    /// <summary>
    /// Capture length given by GetCaptured. The shrink phase spans this value minus mTimeToVacuum.
    /// </summary>
    private float mTotalVacuumTime;
    private float mScaleFactor;
    private Vector3 mScaleVector = Vector3.zero;
    /// <summary>
    /// Length in seconds of the pull toward the vacuum point.
    /// </summary>
    private float mTimeToVacuum = 0.25f;
    /// <summary>
    /// Scale the fish reaches at the end of the shrink span.
    /// </summary>
    private float mMinimalVacuumedSize = 0.5f;

    /// <summary>
    /// Exposed through IsPooledObject and InUsePooledObject.
    /// </summary>
    private bool m_IsPooledObject;
    private bool m_InUsePooledObject;

    //Pour afficher les follower morts
    public GameObject mRefFX;

    public bool IsPooledObject
    {
        get
        {
            return this.m_IsPooledObject;
        }
        set
        {
            this.m_IsPooledObject = value;
        }
    }

    public bool InUsePooledObject
    {
        get
        {
            return this.m_InUsePooledObject;
        }
        set
        {
            this.m_InUsePooledObject = value;
        }
    }

    /// <summary>
    /// Index of the track point that starts the segment the wanted target is currently on.
    /// </summary>
    public int IndexOnSpline
    {
        get { return this.m_WantedTarget.firstPointIndex; }
    }

    //////////////////////////////////////////////////////////////////////////
    public void SetCrew(Follower[] i_Crew)
    {
        // The array is stored as given, and OnTriggerStay or BringFollower drop it after use.
        m_Crew = i_Crew;
    }

    public void ClearCrew()
    {
        m_Crew = null;
    }

    /// <summary>
    /// Stores the object and computes m_WantedTargetPos for the approach. For plates, bridges and
    /// ladders, a_Offset is already the world point. For the other types it is in the object's
    /// local axes. For example, offset (1,0,2) on an object at the origin with identity rotation
    /// gives (1,0,2). Hamster tubes measure from the tube's first point, and toy blocks drop the
    /// vertical offset. Neither of those two branches writes m_WantedTargetRotation, so the
    /// previous value stays.
    /// </summary>
    public void SetInterObj(BaseInterObj a_Obj, Vector3 a_Offset, Quaternion i_WantedRotation, bool i_Rotate)
    {
        BaseInterObj.ObjectType l_Type = a_Obj.GetObjectType;
        m_MoveToAdjustRotation = i_Rotate;
        if (l_Type == BaseInterObj.ObjectType.HamsterTube)
        {
            m_InterObj = a_Obj;
            m_InterObjOffset = a_Offset;
            m_WantedTargetPos = ((HamsterTube)a_Obj).GetPoint(0).m_Transform.position
                + m_InterObj.m_Transform.right * m_InterObjOffset.x
                + m_InterObj.m_Transform.up * m_InterObjOffset.y
                + m_InterObj.m_Transform.forward * m_InterObjOffset.z;
        }
        else if (l_Type == BaseInterObj.ObjectType.ToyBlock)
        {
            m_InterObj = a_Obj;
            m_InterObjOffset = a_Offset;
            m_WantedTargetPos = m_InterObj.m_Transform.position + m_InterObj.m_Transform.right * m_InterObjOffset.x + m_InterObj.m_Transform.forward * m_InterObjOffset.z;
            //Ajustement de la hauteur
            m_WantedTargetPos.y = m_Transform.position.y;
        }
        else if (l_Type == BaseInterObj.ObjectType.PressurePlate
            || l_Type == BaseInterObj.ObjectType.PressureBridge
            || l_Type == BaseInterObj.ObjectType.Ladder
            || l_Type == BaseInterObj.ObjectType.Bridge
            )
        {
            m_InterObj = a_Obj;
            m_WantedTargetPos = a_Offset;
            m_WantedTargetRotation = i_WantedRotation;
        }
        else
        {
            m_InterObj = a_Obj;
            m_InterObjOffset = a_Offset;
            m_WantedTargetPos = m_InterObj.m_Transform.position
                + m_InterObj.m_Transform.right * m_InterObjOffset.x
                + m_InterObj.m_Transform.up * m_InterObjOffset.y
                + m_InterObj.m_Transform.forward * m_InterObjOffset.z;
            m_WantedTargetRotation = i_WantedRotation;
        }
    }

    /// <summary>
    /// Snaps the position but eases the rotation by 10 × deltaTime per call. The Car interaction
    /// calls it every frame, so the fish rides along while turning gradually.
    /// </summary>
    public void SetToTargetPos()
    {
        m_Transform.position = m_WantedTargetPos;
        m_Transform.rotation = Quaternion.Lerp(m_Transform.rotation, m_WantedTargetRotation, Time.deltaTime * 10.0f);
    }

    //////////////////////////////////////////////////////////////////////////
    protected override void OnDestroy()
    {
        // The base runs first, then the state machine is destroyed and dropped, so no state
        // callback can run afterward.
        base.OnDestroy();

        m_StateMachine.Destroy();
        m_StateMachine = null;
    }

    //////////////////////////////////////////////////////////////////////////
    protected override void Awake()
    {
        base.Awake();

        // Every PlayAnim and CrossFade in this class goes through the root animation component.
        m_Animation = m_AnimRoot;

        m_IsFollowing = false;

        // Read before any car or vacuum scaling changes the local scale.
        m_DefaultScale = m_Transform.localScale;

        if (GoldfishManager.Instance != null)
        {
            m_GoldfishManager = GoldfishManager.Instance;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    protected override void Start()
    {
        base.Start();

        m_PathIndex = -1;

        // Assigned again here without the null check used in Awake.
        m_GoldfishManager = GoldfishManager.Instance;

        m_AudioManager = FabricManagerExt.Instance;

        // Each Start rolls a new skin and accessory and destroys the other candidates.
        CustomSkin_New();

        // A fish with no leader starts Idle. The force makes Idle load even if it is already the
        // current state.
        if (m_Leader == null)
        {
            SetState(FishState.Idle, true);
        }
    }

    public void Update()
    {
        // Runs the update callback of whichever state is current.
        m_StateMachine.OnUpdate();

        if (m_FxHeart.animation.isPlaying)
        {
            // While the heart effect plays, it copies the camera's pitch and keeps zero yaw and
            // roll.
            m_FxHeart.transform.rotation = Quaternion.Euler(RefManager.Instance.m_Camera.rotation.eulerAngles.x, 0, 0);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    protected override void InitStateMachine()
    {
        // Each FishState value is cast to int and used as the state id. Idle registers only a load
        // callback, so it does no work per frame.
        base.InitStateMachine();

        int l_State;

        l_State = (int)FishState.Idle;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, Idle_Load);

        l_State = (int)FishState.Move;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, Move_Load);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, Move_Update);

        l_State = (int)FishState.Vacuumed;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, InCaptureState_Load);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, CapturedState_Update);

        l_State = (int)FishState.Interacting;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, Interact_Load);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, Interact_Update);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_unload, Interact_Unload);

        l_State = (int)FishState.MoveToCar;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, MoveToCar_Load);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, MoveToCar_Update);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_unload, MoveToCar_Unload);

        l_State = (int)FishState.MoveToLadder;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, MoveToLadder_Load);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, MoveToLadder_Update);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_unload, MoveToLadder_Unload);

        l_State = (int)FishState.MoveTo;
        m_StateMachine.AddState(l_State);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_load, MoveTo_Load);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_update, MoveTo_Update);
        m_StateMachine.AddCallback(l_State, StateMachine.callback_state_unload, MoveTo_Unload);
    }

    //////////////////////////////////////////////////////////////////////////
    private void Idle_Load()
    {
        // At the end point every fish plays Idle01 at once. Elsewhere, each fish waits a random 0
        // to 1 second so the group does not animate in sync.
        if (RefManager.Instance.IsEndPointReached())
        {
            PlayAnim(AnimIdle01, true, true, 0.2f);
        }
        else
        {
            float l_Delay = UnityEngine.Random.Range(0.0f, 1.0f);
            // Invoke finds the method by its string name, so renaming PlayAnimIdleDelayed silently
            // stops the delayed idle.
            Invoke("PlayAnimIdleDelayed", l_Delay);
        }
        Land(true);
        if (m_UsedBlock)
        {
            m_UsedBlock = false;
        }
    }

    private void PlayAnimIdleDelayed()
    {
        // Does nothing if the fish left Idle during the random delay.
        if (GetState() == FishState.Idle)
        {
            // Range on ints excludes the upper bound, so values run from 0 to 99. 51 to 99 picks
            // Idle01 (49 values) and 0 to 50 picks Idle02 (51 values).
            int l_Rand = UnityEngine.Random.Range(0, 100);
            string l_AnimName = l_Rand > 50 ? AnimIdle01 : AnimIdle02;
            PlayAnim(l_AnimName, true, true, 0.2f);
        }
    }


    //////////////////////////////////////////////////////////////////////////
    private void Move_Load()
    {
        // The offset is snapped rather than eased on entry. Clearing the lock makes the fish first
        // turn toward the leader before it moves.
        Land(false);
        m_CurrentOffset = m_WantedOffset;
        m_ResetToLeaderTrackTransform = false;
        m_IsLockOnTarget = false;
    }

    //////////////////////////////////////////////////////////////////////////
    private void Move_Update()
    {
        float l_MinDist = 2.0f;
        // Furthest track distance the wanted target may reach. It goes negative when the leader is
        // closer than the wanted distance.
        float l_Dist = m_Leader.m_TrackTransform.distance - m_WantedDistanceFromLeader;
        Vector3 l_ToTarget = m_WantedTargetPos - m_Transform.position;
        Vector3 l_ToTargetN = l_ToTarget.normalized;
        float l_ToTargetSqrMag = l_ToTarget.sqrMagnitude;
        // The squared distance is compared with 2, so the close radius is about 1.41 units.
        bool l_InDist = (l_ToTargetSqrMag <= l_MinDist);

        if (l_Dist >= 0.0f)
        {
            if (m_ResetToLeaderTrackTransform)
            {
                RefreshParams();

                m_ResetToLeaderTrackTransform = false;

                ResetToLeaderTrackTransform();
            }

            // Advances the target along the track and rebuilds m_WantedTargetPos with the offset.
            UpdateWantedTarget(l_Dist);
        }
        else
        {
            m_ResetToLeaderTrackTransform = true;
            // Clearing the tube reference brings back the lateral offset in UpdateWantedTarget
            // once following resumes.
            m_Tube = null;
        }

        Vector3 l_VelN;
        // Before locking, the fish turns toward the leader and its velocity is held at zero
        // further down. It locks when close, or when the target lies ahead along the leader's
        // forward, meaning a dot product of 0 or more.
        if (!m_IsLockOnTarget)
        {
            if (l_InDist)
            {
                m_IsLockOnTarget = true;
            }
            else
            {
                m_IsLockOnTarget = Vector3.Dot(l_ToTargetN, m_Leader.m_Transform.forward) >= 0.0f ? true : false;
            }

            Vector3 l_Forward = (m_Leader.m_Transform.position - m_Transform.position).normalized;
            l_VelN = Vector3.Slerp(m_Transform.forward, l_Forward, m_WantedRotationSpeed * Time.deltaTime);
            m_Transform.forward = l_VelN;
        }
        else
        {
            // When locked, the heading slerps from the current velocity direction toward the
            // target, so velocity turns smoothly instead of jumping.
            l_VelN = Vector3.Slerp(m_Rigidbody.velocity.normalized, l_ToTargetN, m_WantedRotationSpeed * Time.deltaTime);
            if (l_InDist)
            {
                // Inside the close radius the fish slowly turns to face the leader on the
                // horizontal plane instead of facing its movement.
                Vector3 l_Forward = m_Leader.m_Transform.position - m_Transform.position;
                l_Forward.y = 0.0f;
                l_Forward.Normalize();

                m_Transform.forward = Vector3.Slerp(m_Transform.forward, l_Forward, 1.25f * Time.deltaTime);
            }
            else
            {
                m_Transform.forward = l_VelN;
            }
        }

        float l_Speed = m_WantedSpeed;
        {
            // Speed scales down near the target. With a squared distance of 5 and a factor of 5, t
            // = 5 / 10 = 0.5, so the fish moves at half speed. Full speed starts at a squared
            // distance of 10.
            float l_t = Mathf.Clamp01(l_ToTargetSqrMag / (m_SmoothFactor * l_MinDist));

            l_Speed *= l_t;
        }

        // A kinematic body is left alone here.
        if (!m_Rigidbody.isKinematic)
        {
            if (m_IsLockOnTarget)
            {
                m_Rigidbody.velocity = l_VelN * l_Speed;
            }
            else
            {
                m_Rigidbody.velocity = Vector3.zero;
            }
        }

        float l_AnimSpeed = m_Rigidbody.velocity.sqrMagnitude;

        // A squared speed above 4 means faster than 2 units per second, which selects the swim
        // animation. Otherwise the fish plays Idle01.
        if (l_AnimSpeed > 4.0f)
        {
            m_Animation.CrossFade(AnimSwim, 0.2f);
        }
        else
        {
            m_Animation.CrossFade(AnimIdle01, 0.2f);
        }
    }

    // Car
    public void MoveToCar(Car i_Car, bool i_Enter, Vector3 i_WantedPos)
    {
        // Both directions wait 0.4 s, then move for 0.6 s. Entering shrinks to 0.25 scale,
        // starting at 0.48 s and lasting 0.1 s. Exiting places the fish on the car, faces it the
        // car's way and grows back to m_DefaultScale over the first 0.15 s. The forced SetState
        // lets this start even from another MoveToCar.
        m_MoveToCarParams.m_StartPos = this.m_Transform.position;
        m_MoveToCarParams.m_ScaleFrom = this.m_Transform.localScale;
        m_MoveToCarParams.m_EnterTheCar = i_Enter;
        m_MoveToCarParams.m_Timer = 0.0f;
        m_MoveToCarParams.m_IsMoveDone = false;
        m_MoveToCarParams.m_IsWaitDone = false;
        m_MoveToCarParams.m_MoveTime = 0.6f;

        if (!m_MoveToCarParams.m_EnterTheCar)
        {
            // A fish that went into a car was deactivated, so it must be active again before its
            // state machine can tween it out.
            m_GameObject.SetActive(true);
        }

        if (i_Enter)
        {
            m_MoveToCarParams.m_StartPos = this.m_Transform.position;

            m_MoveToCarParams.m_EndPos = i_WantedPos;
            m_MoveToCarParams.m_ScaleTo = Vector3.one * 0.25f;

            m_MoveToCarParams.m_WaitTime = 0.4f;
            m_MoveToCarParams.m_ScaleStartTime = m_MoveToCarParams.m_MoveTime * 0.8f;
            m_MoveToCarParams.m_ScaleDuration = m_MoveToCarParams.m_MoveTime - 0.5f;
        }
        else
        {
            m_Transform.position = i_Car.m_Transform.position;
            m_Transform.forward = i_Car.m_Transform.forward;

            m_MoveToCarParams.m_WaitTime = 0.4f;
            m_MoveToCarParams.m_StartPos = this.m_Transform.position;
            m_MoveToCarParams.m_EndPos = i_WantedPos;
            m_MoveToCarParams.m_ScaleTo = m_DefaultScale;
            m_MoveToCarParams.m_ScaleStartTime = 0.0f;
            m_MoveToCarParams.m_ScaleDuration = m_MoveToCarParams.m_MoveTime * 0.25f;
        }

        SetState(FishState.MoveToCar, true);
    }

    private void MoveToCar_Load()
    {
        PlayAnim("GetInCar_01_VO", true, true, 0.2f);
        // The collider stays off for the whole tween. MoveToCar_Unload turns it back on.
        collider.enabled = false;
    }

    private void MoveToCar_Update()
    {
        m_MoveToCarParams.m_Timer += Time.deltaTime;

        if (!m_MoveToCarParams.m_IsWaitDone)
        {
            // The timer restarts at zero so the move phase measures its own 0.6 s.
            if (m_MoveToCarParams.m_Timer >= m_MoveToCarParams.m_WaitTime)
            {
                m_MoveToCarParams.m_Timer = 0.0f;
                m_MoveToCarParams.m_IsWaitDone = true;
            }
        }
        else if (!m_MoveToCarParams.m_IsMoveDone)
        {
            if (m_MoveToCarParams.m_Timer < m_MoveToCarParams.m_MoveTime)
            {
                float l_Factor;

                l_Factor = Mathf.Clamp01(m_MoveToCarParams.m_Timer / m_MoveToCarParams.m_MoveTime);
                m_Transform.position = Vector3.Lerp(m_MoveToCarParams.m_StartPos, m_MoveToCarParams.m_EndPos, l_Factor);

                // Scale progress has its own start. When entering, a timer of 0.5 gives (0.5 −
                // 0.48) / 0.1 = 0.2.
                l_Factor = Mathf.Clamp01((m_MoveToCarParams.m_Timer - m_MoveToCarParams.m_ScaleStartTime)
                    / m_MoveToCarParams.m_ScaleDuration);
                m_Transform.localScale = Vector3.Lerp(m_MoveToCarParams.m_ScaleFrom, m_MoveToCarParams.m_ScaleTo, l_Factor);
            }
            else
            {
                // Snaps to the final scale and position so frame timing leaves no gap. The fish is
                // then hidden if it entered the car, and Idle is forced because SetState refuses
                // to leave MoveToCar otherwise.
                m_MoveToCarParams.m_IsMoveDone = true;

                m_Transform.localScale = m_MoveToCarParams.m_ScaleTo;
                m_Transform.position = m_MoveToCarParams.m_EndPos;

                this.m_GameObject.SetActive(!m_MoveToCarParams.m_EnterTheCar);
                SetState(FishState.Idle, true);
            }
        }
    }

    private void MoveToCar_Unload()
    {
        collider.enabled = true;
    }

    //////////////////////////////////////////////////////////////////////////
    public void MoveTo( Vector3 i_Position, Quaternion i_LookAt, FishState i_EndState = FishState.Idle, float i_Speed = 10.0f )
    {
        // Stores the destination in inherited MoveTo fields and starts in the ReachingPoint phase.
        // The state change is forced, and both velocities are zeroed so the move starts from rest.
        m_MoveToPosition = i_Position;
        m_MoveToLookAt = i_LookAt;
        m_MoveToEndState = i_EndState;
        m_MoveToSpeed = i_Speed;
        m_MoveToState = eMoveToState.ReachingPoint;

        SetState( Fish.FishState.MoveTo, true );
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.angularVelocity = Vector3.zero;
    }

    private void MoveTo_Load()
    {
        Land( false );
        PlayAnim(AnimSwim, true, true, 0.2f);

        // The collider stays off while the fish is steered directly to the point.
        m_Collider.enabled = false;
    }
    public bool IsVacuumed
    {
        get
        {
            return bIsVacuum;
        }
    }
    //////////////////////////////////////////////////////////////////////////
    public void InCaptureState_Load()
    {
        // Starts the capture with the pull phase and removes the fish from GoldfishManager.
        // Setting bIsVacuum blocks move-state changes and crew pickup until releaseFromRobot
        // clears it.
        bIsVacuum = true;
        bInVacuum = false;
        mTimeVacuumDone = 0;
        PlayAnim("Vacuumed_01", true, true, 0.2f);
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.sfx_gf_captured, 0f);

        PlayCapturedVO();
        // The body is made non-kinematic and stopped, so only CapturedState_Update sets its
        // position from here on.
        m_Rigidbody.isKinematic = false;
        m_Rigidbody.velocity = Vector3.zero;

        GoldfishManager.Instance.RemoveGoldfish(this);
        m_shadow.SetActive(false);

        //Pour afficher les follower morts
        mRefFX.SetActive(false);

        PlayFxHeart("FX_FollowerLose");
    }

    public void CapturedState_Update()
    {
        // Two phases: first a pull toward mVacuumPosition over mTimeToVacuum, then the fish sits
        // on that point and shrinks.
        if (bInVacuum)
        {
            if (mVacuumPosition != null)
            {
                m_Transform.position = mVacuumPosition.position;

                mTimeVacuumDone += Time.deltaTime;

                // Maps elapsed shrink time to scale. With a total of 2 s and a pull of 0.25 s the
                // span is 1.75 s. At 0.875 s the raw value is 0.5, and 0.5 × 0.5 + 0.5 gives 0.75.
                mScaleFactor = 1.0f - mTimeVacuumDone / (mTotalVacuumTime - mTimeToVacuum);
                mScaleFactor = mScaleFactor * (1 - mMinimalVacuumedSize) + mMinimalVacuumedSize;
                mScaleVector.x = mScaleFactor;
                mScaleVector.y = mScaleFactor;
                mScaleVector.z = mScaleFactor;
                m_Transform.localScale = mScaleVector;
            }
            else
            {
                // If the vacuum transform is gone, the fish is simply deactivated.
                gameObject.SetActive(false);
            }
        }
        else
        {
            mTimeVacuumDone += Time.deltaTime;
            // Each frame covers the fraction elapsed / mTimeToVacuum of the remaining gap. That
            // fraction grows with time and reaches the whole gap at 0.25 s.
            m_Transform.position = m_Transform.position - (m_Transform.position - mVacuumPosition.position) * (mTimeVacuumDone / mTimeToVacuum);

            if (mTimeVacuumDone > mTimeToVacuum)
            {
                mTimeVacuumDone = 0;
                bInVacuum = true;
            }
        }
    }

    /// <summary>
    /// Supplies the point and length that CapturedState_Update reads. The pull phase uses
    /// mVacuumPosition directly, so this must be called before the Vacuumed state updates.
    /// </summary>
    public void GetCaptured(Transform oVacuum, float mVacuumTime)
    {
        mVacuumPosition = oVacuum;
        mTotalVacuumTime = mVacuumTime;
    }

    //////////////////////////////////////////////////////////////////////////
    private void Interact_Load()
    {
        // Does nothing unless the fish is free to interact. Otherwise it starts the approach phase
        // at run speed with the collider off.
        if ( m_isFreeToInteract )
        {
            m_MoveState = MoveState.Run;
            RefreshParams();
            m_InterObjMoveTo = true;
            m_InterObjInteractWith = false;
            m_InterObjWait = false;
            m_Collider.enabled = false;
            m_WantedTargetRight = m_WantedTargetPos - m_Transform.position;
            m_WantedTargetRight.Normalize();
        }
    }

    //////////////////////////////////////////////////////////////////////////
    private void Interact_Update()
    {
        if (m_InterObjMoveTo)
        {
            // MoveToTargetPos returns true only on arrival. The fish then waits and reports to the
            // object, which can go on to call BeginInteraction.
            if (MoveToTargetPos())
            {
                m_Collider.enabled = false;
                m_InterObjMoveTo = false;
                m_InterObjWait = true;

                if (m_InterObj != null)
                {
                    m_InterObj.FollowerArrived(this);
                    if (m_InterObj != null && m_InterObj.GetObjectType == BaseInterObj.ObjectType.ToyBlock)
                    {
                        // Toy block arrivals stop the body so it stays where it arrived while
                        // waiting.
                        m_Rigidbody.velocity = Vector3.zero;
                        m_Rigidbody.angularVelocity = Vector3.zero;
                    }
                }
            }
        }
        else if (!m_InterObjWait)
        {
            // Runs only once BeginInteraction has cleared the wait flag and set the interact flag.
            if (m_InterObjInteractWith)
            {
                UpdateInteractWith();
            }
        }
    }

    private void UpdateInteractWithPressureBridge()
    {
        // Holds the fish 0.5 units above the bridge plate as the plate moves, keeping its
        // horizontal position.
        float l_YValue
            = ((PressureBridge)m_InterObj).m_Plate.transform.position.y + 0.5f;

        m_Transform.position = new Vector3(m_Transform.position.x, l_YValue, m_Transform.position.z);
    }

    //////////////////////////////////////////////////////////////////////////
    private void UpdateInteractWith()
    {
        // Called every frame of the active phase. Bubble, BubbleBlower and ToyRobot have no
        // per-frame work here.
        switch (m_InterObj.GetObjectType)
        {
            case BaseInterObj.ObjectType.ToyBlock:
                {
                    // Plays the lift voice on every frame of a toy block interaction.
                    PlayLiftVO();
                    if (!m_FinalPositionSet)
                    {
                        Vector3 l_BlockOffset = new Vector3(0f, m_ToyBlock.YOffset, 0f);
                        // Aims at the point YOffset below the block, once per interaction. MoveTo
                        // forces the MoveTo state, so the fish leaves Interacting.
                        MoveTo(m_ToyBlock.m_Transform.position - l_BlockOffset, Quaternion.identity);
                        m_FinalPositionSet = true;
                    }
                    if (!m_ToyBlock.isMoving)
                    {
                        MoveToTargetPos();
                    }
                    else
                    {
                        m_Rigidbody.velocity = Vector3.zero;
                        m_Rigidbody.angularVelocity = Vector3.zero;
                    }
                }
                break;
            case BaseInterObj.ObjectType.Car:
                {
                    // Rebuilds the target from the car's current transform every frame, so the
                    // fish moves with the car.
                    SetInterObj(m_InterObj, m_InterObjOffset, m_InterObj.transform.rotation, true);
                    SetToTargetPos();
                }
                break;
            case BaseInterObj.ObjectType.PressureBridge:
                {
                    UpdateInteractWithPressureBridge();
                    if (!m_SoundHasPlayed)
                    {
                        m_SoundHasPlayed = true;
                    }
                }
                break;
            case BaseInterObj.ObjectType.Bubble:
                {
                }
                break;
            case BaseInterObj.ObjectType.BubbleBlower:
                {
                }
                break;
            case BaseInterObj.ObjectType.HamsterTube:
                {
                    if (m_PathIndex == -1)
                    {
                        // Waits until the leader's track distance passes this fish's index, so
                        // fish enter the tube one after another. Index 3 enters once the leader is
                        // past distance 3.
                        if ( m_Leader.m_TrackTransform.distance > m_Index )
                        {
                            m_PathIndex = 0;
                            m_AtHamsterDestination = false;
                            m_TubeTrackTransform.Reset();
                        }
                    }
                    else if (m_PathIndex == 0)
                    {
                        if (!m_AtHamsterDestination)
                        {
                            // Moves along the track at the tube's speed times the leader's tube
                            // speed factor, with the same 0.05 argument UpdateWantedTarget passes.
                            m_TubeTrackTransform = m_TrackManager.move(m_TubeTrackTransform, m_Tube.m_SpeedInTube * Time.deltaTime * m_Leader.m_HamsterTubeSpeedFactor, 0.05f);
                            m_Point = m_TrackManager.getPosition(m_TubeTrackTransform);
                            m_Tangent = m_TrackManager.getTangent(m_TubeTrackTransform);

                            m_SegmentToLastPoint = m_Point - m_TrackManager.points[m_TrackManager.points.Count - 1];
                        }

                        float l_SegmentMag = m_SegmentToLastPoint.sqrMagnitude;

                        // The end counts as reached when already latched, when the point did not
                        // change since the last frame, or when within about 1.22 units (1.5
                        // squared) of the last track point.
                        if (m_AtHamsterDestination
                            || (m_Point == m_PointLastFrame)
                            || (l_SegmentMag < 1.5f))
                        {
                            m_AtHamsterDestination = true;
                            // The exit spot is the fish's slot on a ring around the leader, one
                            // unit above it.
                            m_WantedTargetPos = OrganizeFish(m_Leader.m_Transform.position, m_Index);
                            if (MoveToTargetPos())
                            {
                                PlayHtOutSFX();
                                // Index 1 stops all further tube processing. FollowLeader then
                                // puts the fish back in Move.
                                m_PathIndex = 1;
                                FollowLeader(m_Leader, m_Index);
                                m_Collider.enabled = true;
                            }
                        }
                        else
                        {
                            // Inside the tube the fish rides the track directly, facing along the
                            // tangent, without physics.
                            m_Transform.forward = m_Tangent;
                            m_Transform.position = m_Point;
                        }

                        m_PointLastFrame = m_Point;
                    }
                }
                break;
            case BaseInterObj.ObjectType.PressurePlate:
                {
                    // Stays on the plate until the current animation finishes, then returns to
                    // Idle.
                    if (m_Animation.isPlaying)
                    {
                        return;
                    }
                    else
                    {
                        SetState(Fish.FishState.Idle, false);
                    }
                }
                break;
            case BaseInterObj.ObjectType.ToyRobot:
                {
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    private void Interact_Unload()
    {
        m_SoundHasPlayed = false;

        // The object reference is kept while the fish sits on a pressure plate, so the plate link
        // survives leaving Interacting.
        if ( false == m_isOnPlate )
        {
            m_InterObj = null;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public bool MoveToTargetPos()
    {
        // The thresholds are squared. A tube arrival means within about 0.71 units, and any other
        // object within 0.1.
        float l_MinDistance = m_InterObj.GetObjectType == BaseInterObj.ObjectType.HamsterTube ? 0.5f : 0.01f;

        float l_Distance = (m_WantedTargetPos - m_Transform.position).sqrMagnitude;
        if (l_Distance > l_MinDistance)
        {
            Vector3 l_Dir = (m_WantedTargetPos - m_Transform.position).normalized;
            // Beyond 1 unit the fish turns gradually. Closer in, it faces the target at once so it
            // does not circle around it.
            if (l_Distance > 1.0f)
            {
                m_Transform.forward = Vector3.Slerp(m_Transform.forward, l_Dir, m_WantedRotationSpeed * Time.deltaTime);
            }
            else
            {
                m_Transform.forward = l_Dir;
            }

            float l_Speed = m_WantedSpeed;
            if (l_Distance < 4.0f)
            {
                // Slows down within 2 units, never below 1. A squared distance of 1 gives 1 / 4, a
                // quarter of full speed.
                float l_t = Mathf.Clamp01(l_Distance / 4.0f);

                l_Speed *= l_t;
                l_Speed = Mathf.Max(l_Speed, 1.0f);
            }
            if (!m_Rigidbody.isKinematic)
            {
                m_Rigidbody.velocity = m_Transform.forward * l_Speed;
            }
            else
            {
                // A kinematic body gets no velocity. Kinematic is turned off unless the leader's
                // current interaction is a ToyBlock or BubbleBlower.
                BaseInterObj.ObjectType l_LeaderInterObjType = m_Leader.InteractWithObj.GetObjectType;
                if (l_LeaderInterObjType != BaseInterObj.ObjectType.ToyBlock
                    && l_LeaderInterObjType != BaseInterObj.ObjectType.BubbleBlower)
                {
                    m_Rigidbody.isKinematic = false;
                }
            }
        }
        else
        {
            // On arrival the position snaps exactly and motion stops.
            m_Transform.position = m_WantedTargetPos;
            if (!m_Rigidbody.isKinematic)
            {
                m_Rigidbody.velocity = Vector3.zero;
                m_Rigidbody.angularVelocity = Vector3.zero;
            }

            if (m_MoveToAdjustRotation)
            {
                m_Transform.rotation = Quaternion.Lerp(m_Transform.rotation, m_WantedTargetRotation, Time.deltaTime * 5.0f);
                // The absolute dot counts q and −q as the same rotation. At 0.99 or more, the
                // rotation snaps and arrival is reported.
                if (Mathf.Abs(Quaternion.Dot(m_Transform.rotation, m_WantedTargetRotation)) >= 0.99f)
                {
                    m_Transform.rotation = m_WantedTargetRotation;
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Brings a captured fish back at 0.85 scale with only its yaw kept. It is placed 1.25 units
    /// above the given point and scattered on x and z by Range(-25, 25) / 10, which is −2.5 to 2.4
    /// because the int upper bound is excluded. The fish is left without a leader, the capture
    /// flags are cleared, and it goes Idle.
    /// </summary>
    public void releaseFromRobot(Vector3 oPosition)
    {
        this.gameObject.SetActive(true);
        mScaleVector.x = 0.85f;
        mScaleVector.y = 0.85f;
        mScaleVector.z = 0.85f;
        m_Transform.localScale = mScaleVector;

        m_Transform.localEulerAngles = new Vector3(0, m_Transform.localEulerAngles.y, 0);

        Vector3 l_Pos = oPosition;
        l_Pos.x += UnityEngine.Random.Range(-25, 25) / 10f;
        l_Pos.z += UnityEngine.Random.Range(-25, 25) / 10f;
        l_Pos.y += 1.25f;

        m_Transform.position = l_Pos;
        m_Leader = null;
        bCatch = false;

        bIsVacuum = false;
        bInVacuum = false;
        mTimeVacuumDone = 0;

        SetState(FishState.Idle, false);

        m_shadow.SetActive(true);
    }

    //////////////////////////////////////////////////////////////////////////
    public void BeginInteraction()
    {
        // Switches from waiting to the object's behaviour. Toy block, car, pressure bridge and
        // pressure plate enter the per-frame phase. Ladder and bridge stay in waiting with the
        // ladder animation. The hamster tube copies its path.
        switch (m_InterObj.GetObjectType)
        {
            case BaseInterObj.ObjectType.ToyBlock:
                {
                    m_FinalPositionSet = false;
                    m_InterObjInteractWith = true;
                    m_InterObjMoveTo = false;
                    m_InterObjWait = false;
                    this.collider.enabled = false;
                    m_ToyBlock = (ToyBlock)m_InterObj;
                }
                break;
            case BaseInterObj.ObjectType.Car:
                {
                    PlayAnim(AnimIdle01, true, true, 0.2f);
                    m_InterObjInteractWith = true;
                    m_InterObjMoveTo = false;
                    m_InterObjWait = false;
                }
                break;
            case BaseInterObj.ObjectType.PressureBridge:
                {
                    PlayAnim(AnimIdle01, true, true, 0.2f);
                    m_Collider.enabled = false;
                    m_InterObjInteractWith = true;
                    m_InterObjMoveTo = false;
                    m_InterObjWait = false;
                }
                break;
            case BaseInterObj.ObjectType.Ladder:
            case BaseInterObj.ObjectType.Bridge:
                {
                    Land(true);
                    m_Collider.enabled = false;
                    PlayAnim("Ladder_01", true, true, 0.2f);
                    m_InterObjInteractWith = false;
                    m_InterObjMoveTo = false;
                    m_InterObjWait = true;
                }
                break;
            case BaseInterObj.ObjectType.Bubble:
                {
                }
                break;
            case BaseInterObj.ObjectType.BubbleBlower:
                {
                }
                break;
            case BaseInterObj.ObjectType.HamsterTube:
                {
                    InitHamsterPath();
                    PlayHtInSFX();
                }
                break;
            case BaseInterObj.ObjectType.PressurePlate:
                {
                    // A full plate turns the fish away. It goes Idle if the plate was filled from
                    // a fall and back to Move otherwise.
                    if (((PressurePlate)m_InterObj).TotalFish >= m_InterObj.m_FishValue)
                    {
                        if (((PressurePlate)m_InterObj).m_FromSpaceState)
                        {
                            SetState(FishState.Idle, false);
                        }
                        else
                        {
                            SetState(FishState.Move, false);
                        }
                    }
                    else
                    {
                        PressurePlate pressurePlate = ((PressurePlate)m_InterObj);
                        pressurePlate.TotalFish++;
                        pressurePlate.AddMe(this);
                        m_Collider.enabled = false;
                        // The fish that brings the count to the plate's value triggers the wall
                        // check.
                        if (pressurePlate.TotalFish >= pressurePlate.m_FishValue)
                        {
                            pressurePlate.CheckWallStatut();
                        }
                        m_isOnPlate = true;
                        // Kinematic keeps the fish in place on the plate.
                        m_Rigidbody.isKinematic = true;
                        m_InterObjInteractWith = true;
                        m_InterObjMoveTo = false;
                        m_InterObjWait = false;
                    }
                }
                break;
            case BaseInterObj.ObjectType.ToyRobot:
                {
                }
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void PlayRandomPlateAnim()
    {
        string l_Anim;
        // Range on ints gives 1 to 3, so each of the three plate animations has an equal chance.
        int l_Index = UnityEngine.Random.Range(1, 4);
        switch (l_Index)
        {
            case 1:
                l_Anim = "PressurePlate_01_VO";
                break;
            case 2:
                l_Anim = "PressurePlate_02_VO";
                break;
            case 3:
                l_Anim = "PressurePlate_03_VO";
                break;
            default:
                l_Anim = "PressurePlate_01_VO";
                break;
        }

        m_Animation.Play(l_Anim);
    }

    //////////////////////////////////////////////////////////////////////////
    private void ResetCleanTrackTransform()
    {
        m_WantedTarget.Reset();
    }

    //////////////////////////////////////////////////////////////////////////
    private void ResetToLeaderTrackTransform()
    {
        // The target restarts at the leader's own track position. It then holds there until the
        // leader is far enough ahead, because UpdateWantedTarget only advances it when it lags
        // behind.
        m_WantedTarget.Set(m_Leader.m_TrackTransform);
        m_WantedTargetPos = m_Leader.m_Transform.position;
        m_WantedTargetAt = m_Leader.m_Transform.forward;
        m_WantedTargetRight = m_Leader.m_Transform.right;
    }

    //////////////////////////////////////////////////////////////////////////
    private void UpdateWantedTarget(float i_TargetDistance)
    {
        // Advances only while behind the allowed distance. With the leader at 10 and a wanted
        // distance of 3 the limit is 7, so a target at 6 moves on and one at 7.2 holds.
        if (m_WantedTarget.distance < i_TargetDistance)
        {
            m_WantedTarget = TrackManager.Instance.move(m_WantedTarget, m_WantedSpeed * Time.deltaTime, 0.05f);
            m_WantedTargetAt = TrackManager.Instance.getTangent(m_WantedTarget);
            m_WantedTargetRight = TrackManager.Instance.getNormal(m_WantedTarget);
        }

        // Eases the offset by 10 × deltaTime per frame, so a re-roll shifts the fish smoothly
        // instead of teleporting it.
        m_CurrentOffset = Vector3.Lerp(m_CurrentOffset, m_WantedOffset, 10.0f * Time.deltaTime);

        Vector3 l_WantedOffset;
        if (m_Tube != null)
        {
            // Inside a hamster tube the offset is dropped so the fish stays on the track line.
            l_WantedOffset = Vector3.zero;
        }
        else
        {
            // Only x and z of the offset are used, along the normal and the tangent. The y value
            // rolled in the params has no effect here.
            l_WantedOffset = m_CurrentOffset.x * m_WantedTargetRight + m_CurrentOffset.z * m_WantedTargetAt;
        }

        m_WantedTargetPos = TrackManager.Instance.getPosition(m_WantedTarget) + l_WantedOffset;
    }

    //////////////////////////////////////////////////////////////////////////
    public void OnDrawGizmos()
    {
        if (!m_IsFollowing)
        {
            return;
        }

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(m_WantedTargetPos, 0.25f);
    }

    //////////////////////////////////////////////////////////////////////////
    public override void FollowLeader(Player i_Leader, int i_Index)
    {
        // The base call always runs. The rest is skipped while bCatch is set. Forcing Run re-rolls
        // the offset even if the fish is already running, and the target is reset onto the leader
        // before Move starts.
        base.FollowLeader(i_Leader, i_Index);

        if (!bCatch)
        {
            m_InterObj = null;
            m_IsFollowing = true;
            m_Index = i_Index;
            m_Leader = i_Leader;
            Land(false);
            ChangeMoveState(MoveState.Run, true);
            ResetToLeaderTrackTransform();

            SetState(FishState.Move, false);
        }
    }

    public override void StopFollowingLeader()
    {
        base.StopFollowingLeader();

        m_IsFollowing = false;
        m_Leader = null;

        // Idle loads only if the fish is not already Idle and not in MoveToCar, since the call is
        // not forced.
        SetState(FishState.Idle, false);
    }

    //////////////////////////////////////////////////////////////////////////
    public void ReaffectIndex(int i_Index)
    {
        // Changes the ring slot and tube entry order without restarting the follow.
        m_Index = i_Index;
    }

    //////////////////////////////////////////////////////////////////////////
    private void SetRunParams()
    {
        // Distance and rotation speed are shared with walk, and only the speed and offset ranges
        // differ. Calling this also undoes the 100 rotation speed set on wall hits.
        m_WantedDistanceFromLeader = m_GoldfishManager.m_MinDistanceFromLeader;
        m_WantedRotationSpeed = m_GoldfishManager.m_FollowerRotationSpeed;
        m_WantedSpeed = m_GoldfishManager.m_RunSpeed;

        float l_x = UnityEngine.Random.Range(m_GoldfishManager.m_RunOffsetMin.x, m_GoldfishManager.m_RunOffsetMax.x);
        float l_y = UnityEngine.Random.Range(m_GoldfishManager.m_RunOffsetMin.y, m_GoldfishManager.m_RunOffsetMax.y);
        float l_z = UnityEngine.Random.Range(m_GoldfishManager.m_RunOffsetMin.z, m_GoldfishManager.m_RunOffsetMax.z);

        // min(z, −z) is −|z|, so the offset always sits behind the target. A roll of 1.5 becomes
        // −1.5.
        l_z = Mathf.Min(l_z, -l_z);

        m_WantedOffset = new Vector3(l_x, l_y, l_z);
    }

    //////////////////////////////////////////////////////////////////////////
    private void SetWalkParams()
    {
        m_WantedDistanceFromLeader = m_GoldfishManager.m_MinDistanceFromLeader;
        m_WantedRotationSpeed = m_GoldfishManager.m_FollowerRotationSpeed;
        m_WantedSpeed = m_GoldfishManager.m_WalkSpeed;

        float l_x = UnityEngine.Random.Range(m_GoldfishManager.m_WalkOffsetMin.x, m_GoldfishManager.m_WalkOffsetMax.x);
        float l_y = UnityEngine.Random.Range(m_GoldfishManager.m_WalkOffsetMin.y, m_GoldfishManager.m_WalkOffsetMax.y);
        float l_z = UnityEngine.Random.Range(m_GoldfishManager.m_WalkOffsetMin.z, m_GoldfishManager.m_WalkOffsetMax.z);

        l_z = Mathf.Min(l_z, -l_z);

        m_WantedOffset = new Vector3(l_x, l_y, l_z);
    }

    //////////////////////////////////////////////////////////////////////////
    private void CheckForMoveStateChange(float i_FollowerToTargetSqrDist)
    {
        // Approximates the squared distance to the leader as the squared distance to the target
        // plus the squared track gap. It switches to Walk at or below the walk distance squared,
        // and back to Run only 4 beyond that. For a walk distance of 3 that means walk at 9 or
        // less and run above 13.
        float l_TargetToLeaderDist = m_Leader.m_TrackTransform.distance - m_WantedTarget.distance;
        l_TargetToLeaderDist *= l_TargetToLeaderDist;
        float l_FollowerToLeaderDist = i_FollowerToTargetSqrDist + l_TargetToLeaderDist;
        float l_WalkDistance = m_GoldfishManager.m_WalkAtDistanceFromLeader * m_GoldfishManager.m_WalkAtDistanceFromLeader;

        if (m_MoveState == MoveState.Walk)
        {
            if (l_FollowerToLeaderDist > l_WalkDistance + 2.0f * 2.0f)
            {
                ChangeMoveState(MoveState.Run);
            }
        }
        else
        {
            if (l_FollowerToLeaderDist <= l_WalkDistance)
            {
                ChangeMoveState(MoveState.Walk);
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public void ChangeMoveState(MoveState i_MoveState, bool i_Force = false)
    {
        // Ignored while vacuumed. Re-selecting the same mode is skipped unless forced, and forcing
        // re-rolls the offset.
        if (!bIsVacuum)
        {
            if ((m_MoveState == i_MoveState) && (!i_Force))
            {
                return;
            }

            m_MoveState = i_MoveState;
            RefreshParams();
        }
    }

    //////////////////////////////////////////////////////////////////////////
    private void RefreshParams()
    {
        switch (m_MoveState)
        {
            case MoveState.Walk:
                SetWalkParams();
                break;
            case MoveState.Run:
                SetRunParams();
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public override bool SetState(FishState i_State, bool i_Force = false)
    {
        // Unforced calls cannot leave MoveToCar or re-enter the current state.
        if ((GetState() == FishState.MoveToCar) && (!i_Force))
        {
            return false;
        }

        if ((GetState() == i_State) && (!i_Force))
        {
            return false;
        }

        // A Swimmington player gets a perk marker on an Idle fish. It watches the selected skin's
        // renderer and starts Inactive.
        if ((m_Marker == null) && (i_State == FishState.Idle) && (RefManager.Instance.m_Player.m_PlayerType == Player.PlayerType.Swimmington))
        {
            MeshRenderer l_Renderer = m_CustomSkins[m_CustomSkin_Selected].gameObject.GetComponentInChildren<MeshRenderer>();
            if (l_Renderer != null)
            {
                m_Marker = RefManager.Instance.PopPerkMarker();

                m_Marker.RendererToWatch = l_Renderer;
                m_Marker.ObjectToFollow = gameObject;
                m_Marker.MarkerType = PerkMarker.PerkMarkerType.Fish;

                m_Marker.SetState((int)PerkMarker.PerkMarkerState.Inactive, false);
            }
        }
        else if ((m_Marker != null))
        {
            // A fish that already holds a marker returns it to the pool on its next accepted state
            // change, even one into Idle.
            m_Marker.SetState((int)PerkMarker.PerkMarkerState.Disable, false);
            RefManager.Instance.PushPerkMarker(m_Marker);
            m_Marker = null;
        }

        m_StateMachine.SetState((int)i_State, i_Force);
        return true;
    }

    //////////////////////////////////////////////////////////////////////////
    public BaseInterObj GetCurrentInterObj()
    {
        return m_InterObj;
    }

    public override void OnCollisionEnter(Collision i_Collision)
    {
        base.OnCollisionEnter(i_Collision);

        if ((i_Collision.gameObject.layer == InputManager.s_WallLayer)
            || (i_Collision.gameObject.layer == InputManager.s_Wall2Layer))
        {
            // Touching either wall layer makes the fish turn at 100 until RefreshParams restores
            // the configured value.
            m_WantedRotationSpeed = 100.0f;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    private void OnTriggerEnter(Collider i_Object)
    {
        CheckFallingOnPlate(i_Object);
    }

    //////////////////////////////////////////////////////////////////////////
    private void OnTriggerStay(Collider i_Object)
    {
        FishState l_FishState = GetState();
        FishState l_LeaderFishState;
        if (m_Leader != null)
        {
            l_LeaderFishState = m_Leader.GetState();
        }
        else
        {
            l_LeaderFishState = RefManager.Instance.m_Player.GetState();
        }

        // Pickup happens only while the fish is not moving, interacting or vacuumed and not in
        // bubble travel, it touches the player collider layer, and the leader, or the player when
        // there is none, is not interacting.
        if ((l_FishState != FishState.Move) &&
            (l_FishState != FishState.MoveToCar) &&
            (l_FishState != FishState.MoveTo) &&
            (l_FishState != FishState.Interacting) &&
            (i_Object.gameObject.layer == InputManager.s_PlayerColliderLayer) &&
            (l_LeaderFishState != FishState.Interacting) &&
            (!bIsVacuum) 
            && (!bInBubbleTravel))
        {
            // A falling fish joins only if no heavy object lies within 4 units below it.
            if (l_FishState != FishState.Fall ||
                !Physics.Raycast(m_Transform.position, Vector3.down, 4f, InputManager.s_CollisionHeavyObj))
            {
                bool l_Result = m_GoldfishManager.AddGoldfish(m_GameObject);
                if (l_Result)
                {
                    // The heart effect plays only when GoldfishManager accepts the fish. The crew
                    // is brought in either way.
                    PlayFxHeart("FX_FollowerHeart");
                }

                if (m_Crew != null)
                {
                    for (int l_CrewIterator = 0; l_CrewIterator < m_Crew.Length; ++l_CrewIterator)
                    {
                        m_Crew[l_CrewIterator].BringFollower();
                    }
                    ClearCrew();
                }
            }
        }

        // Runs on every stay frame, whether or not pickup happened.
        CheckFallingOnPlate(i_Object);
    }

    private void CheckFallingOnPlate(Collider i_Object)
    {
        // Triggers on the Collider layer carry the interaction object on their parent transform.
        if (i_Object.gameObject.layer == LayerMask.NameToLayer("Collider"))
        {
            m_isFreeToInteract = true;
            // One gf claims the plate in this case
            BaseInterObj l_InterObj = i_Object.transform.parent.GetComponent<BaseInterObj>();
            if (l_InterObj != null)
            {
                // Only a falling fish claims a plate. It marks the plate as filled from a fall,
                // takes a slot through DispatchFishs when one is free, turns by a random 0 to 179
                // degrees and goes Idle.
                if (l_InterObj.GetObjectType == BaseInterObj.ObjectType.PressurePlate && GetState() == FishState.Fall)
                {
                    PressurePlate l_Plate = (PressurePlate)l_InterObj;

                    l_Plate.m_FromSpaceState = true;
                    if (l_Plate.TotalFish < l_Plate.m_FishValue)
                    {
                        m_InterObj = l_InterObj;
                        l_Plate.DispatchFishs(this, l_Plate.TotalFish);
                    }
                    m_Transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 180), 0));
                    SetState(FishState.Idle, false);
                }
            }
        }
    }

    private void PlayFxHeart(string i_Anim)
    {
        // Does nothing without a heart effect or an FX camera.
        if (m_FxHeart == null || CameraManager.Instance.m_FXCamera == null)
        {
            return;
        }

        m_FxHeart.gameObject.SetActive(true);

        // Projects the fish to screen space, then back out from the FX camera at depth 1, so the
        // effect sits over the fish in the overlay.
        Vector3 l_ScreenPos = UnityEngine.Camera.main.WorldToScreenPoint(m_Transform.position);
		Vector3 l_SreenPosFXCam = new Vector3(l_ScreenPos.x, l_ScreenPos.y, 1f);

		Transform l_FxHeartTransform = m_FxHeart.transform;
		l_FxHeartTransform.position = CameraManager.Instance.m_FXCamera.ScreenToWorldPoint( l_SreenPosFXCam );

		// Parented to the FX camera at 0.1 scale, so the effect follows the camera rather than the
		// fish.
		l_FxHeartTransform.parent = CameraManager.Instance.m_FXCamera.transform;
		l_FxHeartTransform.localScale = Vector3.one * 0.1f;
		m_FxHeart.Play( i_Anim );
    }

    public void BringFollower()
    {
        // Crew members join through the same GoldfishManager call as a direct pickup. This
        // member's own crew is cleared only when it is accepted.
        bool l_Result = m_GoldfishManager.AddGoldfish(m_GameObject);

        if (l_Result)
        {
            PlayFxHeart("FX_FollowerHeart");
            ClearCrew();
        }
    }

    //////////////////////////////////////////////////////////////////////////
    private void OnTriggerExit(Collider i_Object)
    {
        if (i_Object.gameObject.layer == LayerMask.NameToLayer( "InterObjs" ) )
        {
            // Leaving an InterObjs trigger makes the fish available for interaction again.
            m_isFreeToInteract = true;
        }

        if (i_Object.gameObject.layer == LayerMask.NameToLayer("Collider"))
        {
            BaseInterObj l_InterObj = i_Object.transform.parent.GetComponent<BaseInterObj>();
            if (l_InterObj != null && l_InterObj.GetObjectType == BaseInterObj.ObjectType.PressurePlate)
            {
                PressurePlate l_Plate = (PressurePlate)l_InterObj;
                if (l_Plate.TotalFish == l_Plate.m_FishValue)
                {
                    if (l_Plate.IsEngaged(this))
                    {
                    }
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public override void PrepareForBubbleTravel(BubbleBlower i_Blower)
    {
        // Lines the fish up on the blower's alignment point, facing from that point toward the
        // blower. The interact flags are set after MoveTo.
        m_InterObj = i_Blower;
        Quaternion l_LookRotation = Quaternion.LookRotation(i_Blower.m_Transform.position - i_Blower.m_AlignmentPoint.m_Transform.position);
        MoveTo(i_Blower.m_AlignmentPoint.m_Transform.position, l_LookRotation, FishState.Idle, 10.0f);

        m_InterObjInteractWith = true;
        m_InterObjMoveTo = false;
        m_InterObjWait = false;
    }

    //////////////////////////////////////////////////////////////////////////
    private void InitHamsterPath()
    {
        // Copies the tube's point positions and waits at index −1 for the leader. The
        // previous-point marker is reset so the first frame is not mistaken for the tube's end.
        m_Tube = (HamsterTube)m_InterObj;
        m_TubePath = new Vector3[m_Tube.GetPointsCount()];
        m_PathIndex = -1;
        for (int l_Index = 0; l_Index < m_Tube.GetPointsCount(); ++l_Index)
        {
            m_TubePath[l_Index] = m_Tube.GetPoint(l_Index).m_Transform.position;
        }
        m_InterObjInteractWith = true;
        m_InterObjMoveTo = false;
        m_InterObjWait = false;

        m_PointLastFrame = Vector3.zero;
    }

    //////////////////////////////////////////////////////////////////////////
    public void ThrowToyBlock()
    {
        PlayAnim("AnimThrowBlock", true, true, 0.2f);
    }

    //////////////////////////////////////////////////////////////////////////
    public void StopInteractingWithToyBlock()
    {
        // Marks the path as finished and records block use, which the next Idle_Load clears.
        m_PathIndex = 1;
        m_UsedBlock = true;
    }

    //////////////////////////////////////////////////////////////////////////
    private Vector3 OrganizeFish(Vector3 l_Base, int i_Index)
    {
        Vector3 l_WantedPos;
        // The radius is count / 2π, so the ring's circumference equals the follower count and
        // neighbours sit about 1 unit apart. With 6 followers the radius is about 0.955 and the
        // steps are 60°, so index 1 lands at about (+0.477, +1, +0.827) from the base.
        float l_Radius = (GoldfishManager.Instance.GetFollowersCount() * 1.0f) / (2.0f * Mathf.PI);
        float l_PointsAngle = 360.0f / GoldfishManager.Instance.GetFollowersCount();
        l_WantedPos.x = l_Base.x + l_Radius * Mathf.Cos(l_PointsAngle * i_Index * Mathf.Deg2Rad);
        l_WantedPos.y = l_Base.y + 1.0f;
        l_WantedPos.z = l_Base.z + l_Radius * Mathf.Sin(l_PointsAngle * i_Index * Mathf.Deg2Rad);

        return l_WantedPos;
    }

    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////
    #region Customization
    private void CustomSkin_ApplyCurrent()
    {
        // Destroying the unselected skins is permanent, so a later call cannot switch back to
        // them.
        for (int l_Index = 0; l_Index < m_CustomSkins.Length; ++l_Index)
        {
            if (l_Index == m_CustomSkin_Selected)
            {
                m_CustomSkins[l_Index].gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.Object.Destroy(m_CustomSkins[l_Index].gameObject);
            }
        }

        // The chosen accessory (if any) is shown and the others are removed.
        for (int l_Index = 0; l_Index < m_CustomAccessory.Length; ++l_Index)
        {
            if (l_Index == m_CustomAccessory_Selected)
            {
                m_CustomAccessory[l_Index].gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.Object.Destroy(m_CustomAccessory[l_Index].gameObject);
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    private void CustomSkin_New()
    {
        // Selection starts at index 0. The preferred branch steps forward until it reaches a skin
        // flagged bPreferedSkin, clamped to the last skin, so with no flagged skin the last one is
        // chosen. The other branch picks any skin uniformly.
        m_CustomSkin_Selected = 0;
        m_CustomAccessory_Selected = 0;
        m_CustomSkins = GetComponentsInChildren<Follower_CustomSkin>();
        m_CustomAccessory = GetComponentsInChildren<Follower_CustomAccessory>();

        if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.6f) // 40 percent chance to be prefered
        {
            for (int l_Index = 0; l_Index < m_CustomSkins.Length; ++l_Index)
            {
                if (m_CustomSkins[l_Index].bPreferedSkin)
                {
                    break;
                }
                else
                {
                    ++m_CustomSkin_Selected;
                    m_CustomSkin_Selected = Mathf.Min(m_CustomSkin_Selected, m_CustomSkins.Length - 1);
                }
            }
        }
        else
        {
            m_CustomSkin_Selected = UnityEngine.Random.Range(0, m_CustomSkins.Length);
        }

        if (UnityEngine.Random.Range(0, 6) == 0) // 1/6 chance for an accessory to spawn
        {
            // Range on ints excludes the upper bound, so the index runs from 0 to Length − 1.
            m_CustomAccessory_Selected = UnityEngine.Random.Range(0, m_CustomAccessory.Length);
        }
        else
        {
            m_CustomAccessory_Selected = -1;
        }

        CustomSkin_ApplyCurrent();
    }
    #endregion

    protected void PlayHtInSFX()
    {
        // 2D sound for entering a hamster tube, played with zero delay.
        m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.ht_gf_in, 0.0f );
    }

    protected void PlayHtOutSFX()
    {
        // 2D sound for leaving a hamster tube, played when the fish reaches its exit spot.
        m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.ht_gf_out, 0.0f );
    }

    protected void PlayCapturedVO()
    {
        // 3D capture voice attached to this fish's GameObject.
        m_AudioManager.PlaySFX_3D( FabricManagerExt.SoundEvent.vo_gf_captured, gameObject, 0.0f );
    }

    protected void PlayLiftVO()
    {
        // 3D lift voice attached to this fish. It is called on every frame of a toy block
        // interaction.
        m_AudioManager.PlaySFX_3D( FabricManagerExt.SoundEvent.vo_gf_lift, gameObject, 0.0f );
    }
}
