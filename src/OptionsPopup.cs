/*
 * Popup that turns music and sound effects on or off through OptionsManager. It keeps two radio
 * buttons in step: state 1 when the stored value is 0, and state 0 otherwise. Entering the intro
 * state moves any PausePopup content to the NOCAMERA layer. Back restores the POPUP layer and
 * drives the state machine to Out, whose enter handler destroys this popup's GameObject. Start
 * syncs the radio buttons and sends an app-state tracking event.
 */
using DravatroExtensionMethods;
using UnityEngine;

public class OptionsPopup : AbstractPopup
{
    #region DESIGNER CODE
    public UIRadioBtn m_MusicRadioBtn;
    public UIRadioBtn m_SFXRadioBtn;
    public UIButton m_Back;
    #endregion DESIGNER CODE
    #region GENERATED EVENT
    /// <summary>
    /// Unity OnDestroy
    /// </summary>
    void IntegrationOnDestroy()
    {
        // The radio buttons are released here, and m_Back afterwards in OnDestroy, before the base
        // teardown.
        m_MusicRadioBtn = null;
        m_SFXRadioBtn = null;
    }

    /// <summary>
    /// Unity Avake
    /// </summary>
    void IntegrationAwake()
    {
    }
    
    /// <summary>
    /// Unity Start
    /// </summary>
    void IntegrationStart()
    {
        // Sets the radio buttons to match the stored volumes before base.Start runs.
        SetCheckButton();
    }

    void IntegrationStateIntroEnter()
    {
        // The null check skips the layer change when no pause popup exists.
        if (PausePopup.Instance != null)
            PausePopup.Instance.mContent.gameObject.SetLayerRecursively((int)GUIConfig.GUI_LAYER.NOCAMERA);
    }

    void IntegrationStateOutEnter()
    {
    }

    private void SetCheckButton()
    {
        if (OptionsManager.Instance.MusicVolume == 0)
        {
            // A radio state of 1 means the channel is muted (value 0). Any other value, fractional
            // included, shows state 0.
            m_MusicRadioBtn.SetState(1);
        }
        else
        {
            m_MusicRadioBtn.SetState(0);
        }

        if (OptionsManager.Instance.SoundFX == 0)
        {
            m_SFXRadioBtn.SetState(1);
        }
        else
        {
            m_SFXRadioBtn.SetState(0);
        }
    }

    public void MusicRadioBtn_OnClick()
    {
        // The toggle does not restore a previous level. A value of 0 becomes 1, and any nonzero
        // value, such as 0.5, becomes 0.
        if (OptionsManager.Instance.MusicVolume == 0)
        {
            OptionsManager.Instance.MusicVolume = 1;
            m_MusicRadioBtn.SetState(0);
        }
        else
        {
            OptionsManager.Instance.MusicVolume = 0;
            m_MusicRadioBtn.SetState(1);
        }

    }
    public void SfxRadioBtn_OnClick()
    {
        if (OptionsManager.Instance.SoundFX == 0)
        {
            OptionsManager.Instance.SoundFX = 1;
            m_SFXRadioBtn.SetState(0);
        }
        else
        {
            OptionsManager.Instance.SoundFX = 0;
            m_SFXRadioBtn.SetState(1);
        }
    }
    /// <summary>
    /// Slider Music Volume
    /// </summary>
    bool IntegrationSliderMusicVolume_OnClick()
    {
        return true;
    }

    /// <summary>
    /// Slider Sfx Volume
    /// </summary>
    bool IntegrationSliderSfxVolume_OnClick()
    {
        return true;
    }

    /// <summary>
    /// Back
    /// </summary>
    bool IntegrationBack_OnClick()
    {
        // Undoes the NOCAMERA move made on intro, so the pause popup content is back on the POPUP
        // layer.
        if (PausePopup.Instance != null)
            PausePopup.Instance.mContent.gameObject.SetLayerRecursively((int)GUIConfig.GUI_LAYER.POPUP);

        // The Out state leads to StateOutEnter, which destroys this popup.
        m_ScreenStateMachine.SetState(ApplicationManager.ScreenStateMachine.STATE.Out, false);

        // Always false, so Back_OnClick never reopens OptionsPopup.
        return false;
    }
    #endregion GENERATED EVENT

    #region DERIVED UNITY EVENT
    /// <summary>
    /// Unity OnDestroy
    /// </summary>
    protected override void OnDestroy()
    {
        IntegrationOnDestroy();

        m_Back = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Unity Awake
    /// </summary>
    protected override void Awake()
    {
        IntegrationAwake();

        base.Awake();
    }

    /// <summary>
    /// Unity Start
    /// </summary>
    protected override void Start()
    {
        IntegrationStart();

        base.Start();

		// The app-state event is sent after base.Start.
		ADMSManager.TrackAppState("inappsettings");
    }

    protected override void StateIntroEnter()
    {
        IntegrationStateIntroEnter();
        base.StateIntroEnter();
    }

    protected override void StateOutEnter()
    {
        IntegrationStateOutEnter();

        base.StateOutEnter();

        // The GameObject is destroyed only after base.StateOutEnter has run.
        GameObject.Destroy(gameObject);
    }
    #endregion DERIVED UNITY EVENT

    #region GENERATED ON-CLICK EVENT
    public void SliderMusicVolume_OnClick()
    {
        IntegrationSliderMusicVolume_OnClick();
        PlayButtonSfx();
    }

    public void SliderSfxVolume_OnClick()
    {
        IntegrationSliderSfxVolume_OnClick();
        PlayButtonSfx();
    }

    public void Back_OnClick()
    {
        if (IntegrationBack_OnClick())
        {
            PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.OptionsPopup);
        }
        PlayButtonSfx();
    }
    #endregion GENERATED ON-CLICK EVENT
}
