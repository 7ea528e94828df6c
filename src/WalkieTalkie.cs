/*
 * An interactable that plays a dialogue. Accepting the required fish while it is active calls
 * BeginInteraction, which starts m_Dialog, pauses the HUD clock and mutes game sound effects.
 * Update then polls DialogManager every frame; once it reports Inactive, the object is deactivated
 * and the pause and mute are undone. For the Gilbert player type the FX never starts and
 * ShowRequiredFishs returns false.
 */
using UnityEngine;

public class WalkieTalkie : BaseInterObj 
{
	public Dialog m_Dialog;
	private bool m_CheckForDialogEnd;
	
	public Animation m_FXAnimation;
		
	#region MonoBehaviour
	
	protected override void Awake()
	{
		m_Type = ObjectType.WalkieTalkie;
		base.Awake();
		m_CheckForDialogEnd = false;
	}
	
	protected override void Start()
	{
		base.Start();
		if (RefManager.Instance.m_Player.m_PlayerType != Player.PlayerType.Gilbert)
		{
			PlayFXAnimation("FX_WalkieTalkie_ON");
		}
	}
			
	public override bool isMoving{
		get{
			return false;
		}
	}
	
	protected override void Update () 
	{
        base.Update();
        // Polls the dialogue each frame; the clock and game sounds come back only when it is over
        // (Inactive again).
        if ( m_CheckForDialogEnd && DialogManager.Instance.GetState == DialogManager.DialogManagerState.Inactive )
		{
			isActive = false;
			m_CheckForDialogEnd = false;
            if (FabricManagerExt.Instance != null)
            {
                FabricManagerExt.Instance.m_SfxGame.Mute = false;
            }
			HUDGameScreen.Instance.IsClockPaused = false;
        }
	}
	
	#endregion
	
	#region FXs
	
	private void PlayFXAnimation(string i_Anim)
	{
		if( m_FXAnimation == null)
			return;
		
		m_FXAnimation.Play(i_Anim);
	}
	
	#endregion
	
	#region BaseInterObj
	
	public override bool ShowRequiredFishs()
	{
		if (RefManager.Instance.m_Player.m_PlayerType == Player.PlayerType.Gilbert)
		{
			return false;
		}
		
		bool l_Shown = base.ShowRequiredFishs();
		m_VoidClick = true;
		return l_Shown;
	}
	
	public override void AcceptRequiredFishs()
	{
		base.AcceptRequiredFishs();
		
		// Checked after the base call; Update clears isActive once the dialogue has ended.
		if (isActive)
		{
			BeginInteraction();
		}
	}
	
	public override void BeginInteraction()
	{
		base.BeginInteraction();
		PlayFXAnimation("FX_WalkieTalkie_OFF");
		PlayWalkieInSFX();
		DialogManager.Instance.StartDialog(m_Dialog, false);
		// Enables the polling in Update, which undoes the clock pause and mute set below.
		m_CheckForDialogEnd = true;
		
        HUDGameScreen.Instance.IsClockPaused = true;

        FabricManagerExt.Instance.m_SfxGame.Mute = true;
				
	}
	
	#endregion

    #region FABRIC
    protected void PlayWalkieSFX()
    {
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.ui_gf_walkie, 0.0f);
    }

    protected  void PlayWalkieInSFX()
    {
        FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.ui_gf_walkie_in, 0.0f);
    }
    #endregion
}
