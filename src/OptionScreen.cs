using UnityEngine;

/// <summary>
/// Settings screen. Radio state 1 means the channel is muted (value 0), and state 0 means it is on.
/// </summary>
public class OptionScreen : UIScreen
{

    #region DESIGNER CODE
    public UIRadioBtn m_MusicRadioBtn;
    public UIRadioBtn m_SFXRadioBtn;
    public SpriteText m_Title;
    public UISlider m_SliderMusicVolume;
    public UISlider m_SliderSfxVolume;
    public PackedSprite m_MusicIcon;
    public PackedSprite m_SFXIcon;
    public PackedSprite m_CalvetroLogo;
    public UIButton m_Button_Back;
    #endregion DESIGNER CODE
    #region GENERATED EVENT

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void IntegrationOnDestroy()
    {
    }

    /// <summary>
    /// Raises the awake event.
    /// </summary>
    void IntegrationAwake()
    {
    }

    /// <summary>
    /// Raises the start event.
    /// </summary>
    void IntegrationStart()
    {
        // The Back label is localized once in Start, not on each show.
        m_Button_Back.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Back");
    }
    /// <summary>
    /// Raises the on show screen event.
    /// </summary>
    void IntegrationShowScreen()
    {
    }

    /// <summary>
    /// Raises the on skip screen event.
    /// </summary>
    void IntegrationHideScreen()
    {
    }

    /// <summary>
    /// Resyncs both radio buttons with the stored values each time the camera moves to this screen,
    /// so changes made in OptionsPopup show up here.
    /// </summary>
    void IntegrationUnlockScreen()
    {
        if (OptionsManager.Instance.MusicVolume == 0)
        {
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

    /// <summary>
    /// Raises the title on click event.
    /// </summary>
    bool IntegrationTitle_OnClick()
    {
        return true;
    }

    /// <summary>
    /// Raises the slider music volume on click event.
    /// </summary>
    bool IntegrationSliderMusicVolume_OnClick()
    {
        return true;
    }

    /// <summary>
    /// Raises the slider sfx volume on click event.
    /// </summary>
    bool IntegrationSliderSfxVolume_OnClick()
    {
        return true;
    }
    /// <summary>
    /// Raises the music icon on click event.
    /// </summary>
    bool IntegrationMusicIcon_OnClick()
    {
        return true;
    }
    /// <summary>
    /// Raises the SF x_ icon on click event.
    /// </summary>
    bool IntegrationSFXIcon_OnClick()
    {
        return true;
    }
    /// <summary>
    /// Raises the calvetro logo on click event.
    /// </summary>
    bool IntegrationCalvetroLogo_OnClick()
    {
        return true;
    }
    /// <summary>
    /// Raises the button_ back_ on click event.
    /// </summary>
    bool IntegrationButton_Back_OnClick()
    {
        return true;
    }

    /// <summary>
    /// Toggles only between 0 and 1. Any nonzero volume becomes 0, and 0 becomes 1, so a partial
    /// level is not kept. SfxRadioBtn_OnClick follows the same rule.
    /// </summary>
    public void MusicRadioBtn_OnClick()
    {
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
    #endregion GENERATED EVENT
    #region UNITY EVENT
    /// <summary>
    /// Destroy this instance.
    /// </summary>
    protected override void OnDestroy()
    {
        IntegrationOnDestroy();

        m_Title = null;
        m_SliderMusicVolume = null;
        m_SliderSfxVolume = null;
        m_MusicIcon = null;
        m_SFXIcon = null;
        m_CalvetroLogo = null;
        m_Button_Back = null;

        base.OnDestroy();
    }
    /// <summary>
    /// Awake event.
    /// </summary>
    protected override void Awake()
    {
        IntegrationAwake();

        base.Awake();
    }

    /// <summary>
    /// Start event.
    /// </summary>
    protected override void Start()
    {
        IntegrationStart();

        base.Start();
    }

    /// <summary>
    /// Shows the screen.
    /// </summary>
    public override void ShowScreen()
    {
        IntegrationShowScreen();

        base.ShowScreen();
    }

    /// <summary>
    /// Hides the screen.
    /// </summary>
    public override void HideScreen()
    {
        IntegrationHideScreen();

        base.HideScreen();
    }

    protected override void ChangeCameraOnLoad()
    {
        base.ChangeCameraOnLoad();

        // The radio refresh runs after the base camera change, not before it.
        IntegrationUnlockScreen();
    }
    #endregion UNITY EVENT

    #region GENERATED ON-CLICK EVENT
    public void Title_OnClick()
    {
        IntegrationTitle_OnClick();
        PlayButtonSfx();
    }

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

    public void MusicIcon_OnClick()
    {
        IntegrationMusicIcon_OnClick();
        PlayButtonSfx();
    }
    public void SFXIcon_OnClick()
    {
        IntegrationSFXIcon_OnClick();
        PlayButtonSfx();
    }
    public void CalvetroLogo_OnClick()
    {
        IntegrationCalvetroLogo_OnClick();
        PlayButtonSfx();
    }
    /// <summary>
    /// Always returns to the previous screen. The click sound plays after the load request.
    /// </summary>
    public void Button_Back_OnClick()
    {
        if (IntegrationButton_Back_OnClick())
        {
            ApplicationManager.Instance.LoadPreviousScreen();
        }
        PlayButtonSfx();
    }
    #endregion GENERATED ON-CLICK EVENT
}
