/*
 * A bridge that the player builds by spending goldfish, moving through the Inactive, Building and
 * Ready states. Awake forces Inactive, which turns the collider off. AcceptRequiredFishs lets the
 * base class take the fish, then enters Building, which hides the marker, plays the effect and
 * parks each taken follower at its matching entry of m_Positions. Once every follower has arrived,
 * the base FollowerArrived calls BeginInteraction, which forces Ready and turns the collider back
 * on.
 */
using UnityEngine;

#region Audio
#endregion

public class Bridge : BaseInterObj
{	
	public enum BridgeState
	{
		Inactive = 0,
		Building = 1,
		Ready = 2,
	}
	
	protected FabricManagerExt m_AudioManager;
		
	public GameObject m_Marker; // Position marker
	public InputManager.Floor m_Floor;
	public GameObject[] m_Positions;
	private BridgeState m_State;
	
	private Animation m_FxAnimations;
	
	#region Inherit Methods
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Awake()
	{
		m_Type = ObjectType.Bridge;
		
		//---
		// We are using this to activate the animator attached with the marker.
		Transform l_FxObjects = base.transform.FindChild("_FXs");
		if(l_FxObjects != null)
		{
			m_FxAnimations = l_FxObjects.GetComponent<Animation>();
		}
		//---
		
		base.Awake();
		// Forced because m_State already defaults to Inactive; without it SetState would return
		// early and EnterState would never disable the collider.
		SetState(BridgeState.Inactive, true);
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		
		// Assign layer
		gameObject.layer = InputManager.Instance.GetLayerForFloor(m_Floor);
		
		m_AudioManager = FabricManagerExt.Instance;
		
		PlayFXAnimation("FX_Ladder_ON");
	}
	
	public override void GameStart()
	{
		base.GameStart();
		
	}

	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		
		UpdateState();
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Animate the marker to enable our of disable it.
	/// </summary>
	/// <param name="i_Anim">
	/// The animation name: DISABLE = "FX_Ladder_OFF"- ENABLE = "FX_Ladder_ON"
	/// </param>
	private void PlayFXAnimation(string i_Anim)
	{
		if(m_FxAnimations == null)
			return;
	
		m_FxAnimations.Play(i_Anim);
	}
	
	public override bool isMoving
	{
		// With isMoving false, the base ShowRequiredFishs shows the popup whenever the bridge is
		// not yet enabled.
		get { return false; }
	}
	
	public override bool UpdatePress( Vector3 a_FirstPos, Vector3 a_CurrentPos )
	{		
		return base.UpdatePress( a_FirstPos, a_CurrentPos );
	}
	
	public override void OnRelease()
	{
		base.OnRelease();
		
		// The base call clears the enabled flag; a finished bridge sets it back so that it stays
		// active.
		if(m_State == BridgeState.Ready)
		{
			isActive = true;
		}
	}
	
	public override bool ShowRequiredFishs()
	{
		if(!ProgressionManager.Instance.TestTutorialFlag(GameData.TutorialFlags.InteractiveObject))
		{
			HelpPopup.showTutorial(GUIConfig.HELP_INDEX.INTERACTIONS, GameData.TutorialFlags.InteractiveObject, 1);
		}
	
		return base.ShowRequiredFishs();
	}
	
	public override void AcceptRequiredFishs()
	{	
		base.AcceptRequiredFishs();
	
		// The Ready check keeps a finished bridge from re-entering Building, which would move its
		// followers again.
		if(isActive && m_State != BridgeState.Ready)
			SetState(BridgeState.Building);
	}
	
	public override void BeginInteraction()
	{	
		base.BeginInteraction();
		for(int i = 0; i < m_FishValue; i++)
		{
			m_Followers[i].BeginInteraction();
		}
		SetState(BridgeState.Ready, true);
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
	
	private void EnterBuilding()
	{	
		m_Marker.gameObject.SetActive(false);
		
		PlayBridgeSFX();
		
		PlayFXAnimation("FX_Ladder_OFF");
		
		// Follower i is placed at m_Positions[i], so m_Positions needs at least m_FishValue
		// entries.
		for(int i = 0; i < m_FishValue; i++)
		{
			m_Followers[i].m_Collider.enabled = false;
			m_Followers[i].SetInterObj(this, m_Positions[i].transform.position, m_Positions[i].transform.rotation, true);
			m_Followers[i].SetState(FishState.Interacting);
		}
	}
	
	public BridgeState GetState { get { return m_State; } }
	
	private void UpdateState()
	{
		switch (m_State)
		{
			case BridgeState.Inactive:
			{
			}
			break;
			
			case BridgeState.Building:
			{
			}
			break;
			
			case BridgeState.Ready:
			{
			}
			break;
		}
	}
	
	private void EnterState()
	{
		switch (m_State)
		{
			case BridgeState.Inactive:
			{
				collider.enabled = false;
			}
			break;
			
			case BridgeState.Building:
			{
				EnterBuilding();
			}
			break;
			
			case BridgeState.Ready:
			{
				m_IsAutoActivated = true;
				collider.enabled = true;
			}
			break;
		}
	}
	
	private void ExitState()
	{
		switch (m_State)
		{
			case BridgeState.Inactive:
			{
			}
			break;
			
			case BridgeState.Building:
			{
			}
			break;
			
			case BridgeState.Ready:
			{
			}
			break;
		}
	}
	
	/// <summary>
	/// Runs ExitState for the old state, then EnterState for the new one; a repeated state is
	/// skipped unless i_Force is set, so SetState(Ready) while already Ready does nothing.
	/// </summary>
	public void SetState(BridgeState i_State, bool i_Force = false)
	{
		if(m_State == i_State && !i_Force)
			return;
		
		ExitState();
		m_State = i_State;
		EnterState();
	}
	#endregion
		
	#region Audio
	protected void PlayBridgeSFX()
	{
		// Played as a 2D sound, so it is not positioned at the bridge.
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.imo_gf_form01, 0.0f);
	}
	#endregion
}
