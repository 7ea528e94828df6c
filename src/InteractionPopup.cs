/*
 * Shows a screen-space bubble beside the player or a toy block that tells whether the current
 * follower count covers an object's fish cost, and then runs the pay-then-act flow. Enable
 * attaches an object, and CheckToUpdateVisual chooses Confirmed or Denied by comparing
 * GoldfishManager's follower count with m_FishValue. Every change goes through SetState, which
 * runs ExitState on the old state and EnterState on the new one. A click while Confirmed enters
 * Clicked, which locks input and starts DecrementCount; when the count ends, a block moves to
 * InAction, where a second click drops it, and any other object moves to Inactive.
 */
using UnityEngine;
using System.Collections;

public class InteractionPopup : AbstractGameObject
{
	/// <summary>
	/// Inactive hides the popup, Confirmed and Denied show it before payment, Clicked lasts while
	/// the count runs down, and InAction follows payment for an object.
	/// </summary>
	public enum InteractionPopupState
    {
        Inactive = 0,
        Confirmed = 1,
        Denied,
		InAction,
		Clicked
    };
	
	/// <summary>
	/// Selects which label animation and localized string ChangeTextState applies; DropBlock puts
	/// it back to knNone.
	/// </summary>
	public enum TextState
	{
		knNone = 0,
		knRelease,
		knDrop,
		knSmash
	}
	
	/// <summary>
	/// These clips are played by name, so each must exist on the Animation component that plays it:
	/// this object's own, or m_TextPopup's for the smash clips.
	/// </summary>
	private const string m_PopupINAnim = "InGame_InteractivePopupIn";
	private const string m_PopupOUTAnim = "InGame_InteractivePopupOut";
	private const string m_TextInAnim = "Interactive_ToyBlock_IN";
	private const string m_TextOutAnim = "Interactive_ToyBlock_OUT";
	private const string m_SmashInAnim = "Interactive_ToyBlock_SMASH_IN";
	private const string m_SmashOutAnim = "Interactive_ToyBlock_SMASH_OUT";
	
	/// <summary>
	/// Cached in Awake and used only by the two bubble sound helpers.
	/// </summary>
	protected FabricManagerExt m_AudioManager;
	
	//exposed
	public GameObject m_CountPopup;
	public SpriteText m_CountText;
	public GameObject m_TextPopup;
	public SpriteText m_RegularText;
	public SpriteText[] m_SmashTexts;
	public GameObject m_Confirmed;
	public GameObject m_Denied;
	
	/// <summary>
	/// While this is set, Enable(true) returns early, so another object can take over only after
	/// entering Inactive clears it, which happens only when m_InAction is false.
	/// </summary>
	private BaseInterObj m_InterObj;
	private InteractionPopupState m_State;
	/// <summary>
	/// Set when a Confirmed toy block is clicked and cleared in DropBlock; while true,
	/// CheckToUpdateVisual does nothing, and entering Inactive neither plays the hide animation nor
	/// forgets m_InterObj.
	/// </summary>
	private bool m_InAction;
	private bool m_Islocked;
	
	private TextState m_TextState;
	private MeshRenderer m_RegularTextRenderer;
	
	// For simulating a canvas
	private float m_HeightOffset = 75.0f;
	/// <summary>
	/// Awake rescales both offsets from a 960x640 reference: on a 1920x1080 screen the width offset
	/// becomes 1920*75/960 = 150 and the height offset 1080*75/640 = 126.5625 pixels.
	/// </summary>
	private float m_WidthtOffset = 75.0f;
	
	/// <summary>
	/// Setting this also switches InputManager's input, so true turns off all input until something
	/// sets it back to false.
	/// </summary>
	public bool IsLocked
	{
		set
		{
			m_Islocked = value;
			InputManager.Instance.InputEnable = !m_Islocked;
		}
		get {return m_Islocked;}
	}
	
	#region monobehaviour functions
	private void OnEnable()
	{
		// Re-enabling an idle popup hides it again at once; any other state is re-entered by force
		// so its objects and animation come back.
		if(m_State == InteractionPopupState.Inactive)
		{
			m_GameObject.SetActive(false);
		}
		else
		{
			SetState(m_State, true);
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		m_AudioManager = FabricManagerExt.Instance;
		
		// The force is needed because m_State starts as Inactive, its default value, and an
		// unforced call would return early; the forced call runs EnterState, which plays the out
		// animation and schedules DeactivateDelayed.
		SetState(InteractionPopupState.Inactive, true);
		
		m_InAction = false;
		m_HeightOffset = Screen.height * 75.0f / 640.0f;
		m_WidthtOffset = Screen.width * 75.0f / 960.0f;
		
		m_RegularTextRenderer = m_RegularText.GetComponent<MeshRenderer>();
	}
	#endregion
	
	#region Custom Funcs
	// Update is called once per frame
	private void Update ()
	{
		if(m_State != InteractionPopupState.Inactive)
		{
			// A toy block anchors the bubble at the block; any other object, or none, anchors it
			// at the player.
			Vector3 anchorPos;
			
			// Use the popup on the side of the block if it is the block and not the player.
			if(m_InterObj != null && m_InterObj.GetObjectType == BaseInterObj.ObjectType.ToyBlock)
			{
				anchorPos = m_InterObj.m_Transform.position;
			}
			else
			{
				anchorPos = RefManager.Instance.m_Player.m_Transform.position;
			}
			
			// The anchor goes into the main camera's screen space, moves left by the width offset
			// and up by the height offset, and is then mapped back into the world through the HUD
			// camera.
			Vector3 anchorScreenPos = Camera.main.WorldToScreenPoint(anchorPos);
			anchorScreenPos = new Vector3(anchorScreenPos.x - m_WidthtOffset, anchorScreenPos.y + m_HeightOffset, anchorScreenPos.z);
			
			// Offsett based on different sizes of the screen
			Vector3 finalPos = HUDGameScreen.Instance.mCamera.ScreenToWorldPoint(anchorScreenPos);
			finalPos.z = 0.0f;
			m_Transform.position = finalPos;
			
			// This re-check each frame lets a change in follower count flip the bubble between
			// Confirmed and Denied while it is on screen.
			if(m_State != InteractionPopupState.Clicked && !m_RegularTextRenderer.enabled)
			{
				CheckToUpdateVisual();
			}
		}
	}
	
	/// <summary>
	/// Only Confirmed, InAction and Denied react to a click; in Clicked or Inactive it does
	/// nothing.
	/// </summary>
	public void Clicked()
	{
		switch(m_State)
		{
		case InteractionPopupState.Confirmed:
			
			PlayBubbleGoodSfx();

			if(m_InterObj != null)
            {
				// Check for block that can be dropped or pressure plate that can destroy the fish
				switch(m_InterObj.GetObjectType)
				{
				case BaseInterObj.ObjectType.ToyBlock:
					// m_InAction makes a second click on the same block ignored until DropBlock
					// clears it.
					if(!m_InAction)
					{
						SetState(InteractionPopupState.Clicked, false);
						m_InAction = true;
					}
					break;
				case BaseInterObj.ObjectType.PressurePlate:
					
					// An active plate is released and the popup closes at once, with nothing paid;
					// an inactive plate pays like any other object.
					if(m_InterObj.isActive)
					{
						((PressurePlate)m_InterObj).ReleaseAll();
						SetState(InteractionPopupState.Inactive, false);
					}
					else
					{
						SetState(InteractionPopupState.Clicked, false);
					}
					break;
				default:
					SetState(InteractionPopupState.Clicked, false);
					break;
				}
            }
            else
            {
                SetState(InteractionPopupState.Clicked, false);
            }
			break;
			
		case InteractionPopupState.InAction:
			// Check if the obj action can be performed
			if(m_InterObj != null)
			{
				switch(m_InterObj.GetObjectType)
				{
				case BaseInterObj.ObjectType.ToyBlock:
					// A block that is not usable ignores the click and the popup stays in
					// InAction.
					if(((ToyBlock)m_InterObj).m_Usable)
					{
						DropBlock();
					}
					break;
				}
			}
			
			break;
		case InteractionPopupState.Denied:
			
			// A Denied click only plays the error sound; the state does not change.
			PlayBubbleBadSfx();
			break;
		}
	}
	
	public void ChangeTextState(TextState i_State, bool i_Force = false)
	{
		// Do not make the animation reset unless it is a completly different state
		if(m_TextState != i_State || i_Force)
		{
			// Keeping the old state is needed because the animation played depends on which label
			// was shown before.
			TextState oldState = m_TextState;
			m_TextState = i_State;
			switch(i_State)
			{
			case TextState.knRelease:
				// Switching between Release and Drop changes only the string, while arriving from
				// Smash plays only the smash-out clip.
				if(oldState == TextState.knSmash)
				{
					m_TextPopup.animation.Play(m_SmashOutAnim);
				}
				else if(oldState == TextState.knDrop)
				{
					// DO NOTHING
				}
				else
				{
					m_TextPopup.animation.Play(m_SmashOutAnim);
					animation.Play(m_TextInAnim);
				}
				
				m_RegularText.Text = LocalizationManager.Instance.GetString("id_InteractionPopup_Release");
				break;
			case TextState.knDrop:
				if(oldState == TextState.knSmash)
				{
					m_TextPopup.animation.Play(m_SmashOutAnim);
				}
				else if(oldState == TextState.knRelease)
				{
					// DO NOTHING
				}
				else
				{
					animation.Play(m_TextInAnim);
				}
				
				m_RegularText.Text = LocalizationManager.Instance.GetString("id_InteractionPopup_Drop");;
				break;
			case TextState.knSmash:
				if(oldState == TextState.knNone)
				{
					animation.Play(m_TextInAnim);
					// The delay equals the length of the text-in clip, so the smash clip starts
					// only when the label has finished coming in.
					Invoke("PlaySmashInAnim", animation.GetClip(m_TextInAnim).length);
					m_RegularText.Text = LocalizationManager.Instance.GetString("id_InteractionPopup_Drop");
				}
				else
				{
					PlaySmashInAnim();
				}
				
				foreach(SpriteText text in m_SmashTexts)
				{
					text.Text = LocalizationManager.Instance.GetString("id_InteractionPopup_Smash");
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Called by name through Invoke, so renaming it would break the delayed call in
	/// ChangeTextState.
	/// </summary>
	private void PlaySmashInAnim()
	{
		m_TextPopup.animation.Play(m_SmashInAnim);
	}
	
	private void DropBlock()
	{
		if(m_InterObj != null && m_InterObj.GetObjectType == BaseInterObj.ObjectType.ToyBlock)
		{
			// Clearing the flag before SetState lets the Inactive entry play the hide animation
			// and forget the block; resetting the text to knNone makes the next Smash run the full
			// sequence.
			m_InAction = false;
			ToyBlock toy = (ToyBlock)m_InterObj;
			toy.DropItHere();
			
			m_TextState = TextState.knNone;
		}
		SetState(InteractionPopupState.Inactive, false);
	}
	
	/// <summary>
	/// Counts down from the number that UpdateVisual wrote, one step every 0.025 seconds: a cost of
	/// 8 shows 8 down to 1 over about 0.2 seconds. The text must hold an integer for int.Parse.
	/// Started by name from EnterState.
	/// </summary>
	private IEnumerator DecrementCount()
	{
		int total = int.Parse(m_CountText.Text);
		for(int i = total; i > 0; i--)
		{
			m_CountText.Text = i.ToString();
			yield return new WaitForSeconds(0.025f);
		}
		
		// The player receives the object before its fish cost is accepted and before the state
		// moves on.
		RefManager.Instance.m_Player.InteractWithObj = m_InterObj;
		
		if(m_InterObj != null)
		{
			m_InterObj.AcceptRequiredFishs();
		}
		
		if(m_InterObj != null && m_InterObj.GetObjectType == BaseInterObj.ObjectType.ToyBlock)
		{
			SetState(InteractionPopupState.InAction, false);
		}
		else // For pressure plate, do not physical activate the player - let him release it because it doesn't make sense
		{
			SetState(InteractionPopupState.Inactive, false);
		}
		
		yield return 0;
	}
	
	public void Enable(bool i_Enable, BaseInterObj i_InterObject = null)
	{
		// The checks run in order: a hidden HUD ignores all calls, and enabling is ignored during
		// Clicked or while an object is attached.
		if(!HUDGameScreen.Instance.IsHUDVisualEnable)
		{
			return;
		}
		
		// Ignore if the user is pressing on this component.
		if(m_State == InteractionPopupState.Clicked && i_Enable)
		{
			return;
		}
		
		// Found a problem with pressure plates.
		if(m_InterObj != null && i_Enable)
		{
			return;
		}
		
		// Locks state to turn on
		CancelInvoke("DeactivateDelayed");
		if(i_Enable && i_InterObject != null)
		{	
			m_InterObj = i_InterObject;
			CheckToUpdateVisual();
		}
		else
		{	
			SetState(InteractionPopupState.Inactive, true);
		}
	}
	
	/// <summary>
	/// Unlike CheckToUpdateVisual, it always re-enters the state by force, so the in animation and
	/// sound play again.
	/// </summary>
	public void UpdateVisual()
	{
		if(m_InterObj == null)
		{
			return;
		}
		
		bool requirementMet = (GoldfishManager.Instance.GetFollowersCount() >= m_InterObj.m_FishValue);
		
		UpdateVisual(requirementMet);
	}
	
	private void UpdateVisual(bool i_Confirmed)
	{
		if(i_Confirmed)
		{
			SetState(InteractionPopupState.Confirmed, true);
			HUDGameScreen.Instance.StopHighlightExtraButton();
		}
		else
		{
			SetState(InteractionPopupState.Denied, true);
			HUDGameScreen.Instance.HighlightExtraButton();
		}
		
		// The count badge appears only for a positive cost, but the number is always written,
		// since DecrementCount parses it.
		bool useCount = m_InterObj.m_FishValue > 0? true : false;
		m_CountPopup.SetActive(useCount);
		m_CountText.Text = m_InterObj.m_FishValue.ToString();
	}
	
	/// <summary>
	/// Skips a state it is already in so that Update does not replay the animation and sound each
	/// frame: with 3 followers and a cost of 5 it stays Denied, and at 5 followers (5 &gt;= 5) it
	/// switches to Confirmed.
	/// </summary>
	private void CheckToUpdateVisual()
	{
		if(m_InterObj == null || m_InAction)
		{
			return;
		}
		
		// Special check for pressure plates - happens only once
		if(m_InterObj.GetObjectType == BaseInterObj.ObjectType.PressurePlate && m_InterObj.isActive)
		{
			m_GameObject.SetActive(true);
			m_Confirmed.SetActive(true);
			m_Denied.SetActive(false);
			m_CountPopup.SetActive(false);
			ChangeTextState(TextState.knRelease, true);
			// Unforced, so a plate that is already Confirmed only gets the panels and text set
			// again.
			SetState(InteractionPopupState.Confirmed, false);
			return;
		}
		
		bool requirementMet = (GoldfishManager.Instance.GetFollowersCount() >= m_InterObj.m_FishValue);
		
		// If we already knew, return.
		// If we are denied AND requirement is not met, return.
		if((requirementMet && m_State == InteractionPopupState.Confirmed) || (!requirementMet && m_State == InteractionPopupState.Denied))
		{
			return;
		}
		
		UpdateVisual(requirementMet);
	}
	
	public InteractionPopupState GetState()
	{
		return m_State;
	}
	
	/// <summary>
	/// Confirmed and Denied show the bubble, tint the count green or red and play the in animation.
	/// Clicked turns off the collider on m_Confirmed until ExitState turns it back on. Inactive
	/// hides only when no action is pending, turning the object off 0.2 seconds after the out clip
	/// starts.
	/// </summary>
	private void EnterState()
    {
        switch(m_State)
        {
            case InteractionPopupState.Confirmed:
                m_GameObject.SetActive(true);
				m_Confirmed.SetActive(true);
                m_Denied.SetActive(false);
				
				PlayBubbleGoodSfx();
				
				m_CountText.gameObject.GetComponent<MeshRenderer>().material.color = Color.green;
				m_RegularText.Text = string.Empty;
                m_Animation.Play(m_PopupINAnim);
                break;
            case InteractionPopupState.Denied:
                m_GameObject.SetActive(true);
                m_Denied.SetActive(true);
				m_Confirmed.SetActive(false);
				m_RegularText.Text = string.Empty;
				m_CountText.gameObject.GetComponent<MeshRenderer>().material.color = Color.red;
                m_Animation.Play(m_PopupINAnim);
                break;
            case InteractionPopupState.Clicked:
				IsLocked = true;
				m_Confirmed.collider.enabled = false;
                StartCoroutine("DecrementCount");
                break;
			case InteractionPopupState.InAction:
				m_GameObject.SetActive(true);
                m_Confirmed.SetActive(true);
				m_Denied.SetActive(false);
			
				// Current logic is that you should not be able to interact with a block that is in action.
				// Blocks hide the popup while in action; any other object shows the release text.
				if(m_InterObj != null && m_InterObj.GetObjectType == BaseInterObj.ObjectType.ToyBlock)
				{
					m_CountPopup.SetActive(false);
					m_Animation.Play(m_PopupOUTAnim);
				}
				else
				{
					ChangeTextState(TextState.knRelease);
				}
				break;
			case InteractionPopupState.Inactive:
				
				if(!m_InAction)
				{
					if(m_InterObj != null && m_InterObj.GetObjectType == BaseInterObj.ObjectType.ToyBlock)
					{
						if(m_TextState == TextState.knSmash)
						{
							m_TextPopup.animation.Play(m_SmashOutAnim);
						}
						m_Animation.Play(m_TextOutAnim);
					}
					else
					{
						m_Animation.Play(m_PopupOUTAnim);
					}
					
					Invoke("DeactivateDelayed",0.2f);
					m_InterObj = null;
				}
				// Runs even while an action is pending, so the HUD button highlight never outlives
				// the popup.
				HUDGameScreen.Instance.StopHighlightExtraButton();
                break;
        }
    }
	
	private void ExitState()
    {
		// Runs before m_State changes, so it sees the state being left; only Clicked needs
		// cleanup.
		InteractionPopupState prevState = m_State;
		switch(prevState)
		{
		case InteractionPopupState.Clicked:
			m_Confirmed.collider.enabled = true;
			break;
		}
    }
	
	/// <summary>
	/// Forcing re-runs exit and entry for the same state, which is how visuals and animations are
	/// replayed.
	/// </summary>
	private void SetState(InteractionPopupState i_State, bool i_Force = false)
    {
        // Do not override coroutine
		if(m_State == i_State && !i_Force)
        {
            return; // no change
        }
		
		ExitState();
        m_State = i_State;
        EnterState();
    }
	
	/// <summary>
	/// Invoked and cancelled by name, so its name must match those strings.
	/// </summary>
	private void DeactivateDelayed()
	{
		m_GameObject.SetActive(false);
	}
	
	protected void PlayBubbleGoodSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BubbleGood, 0.0f);
	}
	
	protected void PlayBubbleBadSfx()
	{
		m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BubbleBad, 0.0f);
	}
	#endregion
}
