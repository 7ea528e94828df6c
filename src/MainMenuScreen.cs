/*
 * Runs the main menu. Public *_OnClick handlers bound to buttons call private Integration* checks,
 * which require an empty PopupManager camera-popup list and, for most buttons, no play flow
 * already under way; then they send an ADMSManager event and ask ApplicationManager to load a
 * screen or level. Each lifecycle override calls its Integration hook around the base UIScreen
 * work. Every ShowScreen resets the click flags and restarts a timer in Update, which arms the
 * back action after 1.5 seconds. AndroidBackButton then opens a quit confirmation whose answers
 * come back through ConfirmQuitYes or ConfirmQuitNo.
 */
using DravatroExtensionMethods;
using UnityEngine;

public class MainMenuScreen : UIScreen
{
    #region DESIGNER CODE
    public UIButton m_Button_Credits;
    public UIButton m_Button_Cheat;
    public UIButton m_Button_Shop;
    public UIButton m_AdButton;
    public SpriteText m_ProcessingTimeText;

    /// <summary>
    /// Set only when Play unlocks and launches the first pack, and cleared only in
    /// IntegrationShowScreen. While it is set, Help, Option, MarbleCollection, Credits and MiniGame
    /// do nothing beyond the click sound.
    /// </summary>
    bool m_ClickPlayButton = false;
    /// <summary>
    /// Set by Game, Help, Option and MarbleCollection clicks, even when the click is then refused.
    /// It blocks only the MiniGame button until the screen is shown again.
    /// </summary>
    bool m_ClickButtonScreen = false;
    #endregion DESIGNER CODE

    #region CODE GAMEPLAY

    public UIButton m_Button_Game;
    public UIButton m_Button_Help;
    public UIButton m_Button_Option;
    public UIButton m_Button_MarbleCollection;
    public PackedSprite m_Button_MiniGame_Container;
    public UIButton m_Button_MiniGame;
    public SpriteText m_NumVersion;

    /// <summary>
    /// Copied from m_PopupSwitchTo on each Update, so it trails the quit-request flag by at most
    /// one frame.
    /// </summary>
    bool m_PopupOpen = false;
    /// <summary>
    /// True from a back press until ConfirmQuitNo or ConfirmQuitYes clears it. ConfirmQuitYes quits
    /// only while this is true.
    /// </summary>
    bool m_PopupSwitchTo = false;
    bool m_EnableBack = false;
    /// <summary>
    /// Seconds counted toward arming the back action. ShowScreen resets it to 0, and arming sets it
    /// to -10.
    /// </summary>
    float m_Delai = 0;

    #endregion CODE GAMEPLAY

    #region GENERATED EVENT

    void IntegrationOnDestroy() { }

    void IntegrationAwake()
    {
        // Both labels start empty, before base.Awake runs.
        m_NumVersion.Text = string.Empty;
        m_ProcessingTimeText.Text = string.Empty;
    }


    void IntegrationStart() { }

    protected override void Update()
    {
        base.Update();

        // Handlers that set m_EnableBack false without touching m_Delai make the count resume from
        // -10. For example, a refused Play press after arming needs 11.5 seconds to re-arm,
        // against 1.5 seconds after a fresh ShowScreen.
        if (m_EnableBack == false)
        {
            m_Delai += UnityEngine.Time.deltaTime;

            if (m_Delai >= 1.5f)
            {
                m_EnableBack = true;
                m_Delai = -10;
            }
        }

        // AndroidBackButton tests both flags, so a second back press in the same frame as the
        // first is refused too.
        if (m_PopupSwitchTo != m_PopupOpen)
        {
            m_PopupOpen = m_PopupSwitchTo;
        }
    }

    void IntegrationShowScreen()
    {
        m_ClickButtonScreen = false;
        m_ClickPlayButton = false;

        // The cheat button is hidden and fully disabled unless ApplicationManager cheat mode is
        // on.
        if (ApplicationManager.Instance.m_CheatMode == false)
        {
            m_Button_Cheat.gameObject.SetActive(false);
            m_Button_Cheat.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            m_Button_Cheat.controlIsEnabled = false;
            m_Button_Cheat.enabled = false;
        }

        // The shop button is hidden and disabled on every show, whatever the cheat mode.
        m_Button_Shop.gameObject.SetActive(false);
        m_Button_Shop.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        m_Button_Shop.controlIsEnabled = false;
        m_Button_Shop.enabled = false;
    }

    void IntegrationHideScreen() { }

    void IntegrationUnlockScreen() { }

    bool IntegrationTitle_OnClick()
    {

        return true;
    }

    bool IntegrationButton_Game_OnClick()
    {
        // Does nothing while any camera popup is listed.
        if(PopupManager.Instance.m_ListCameraPopup.Count <= 0)
        {
            ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:play");
            m_EnableBack = false;
            m_ClickButtonScreen = true;

            // Unlock first pack
            if (ProgressionManager.Instance.SaveData.m_packDataList[0].IsPackUnlocked() == false)
            {
                // First play: pack 0 is still locked. The code marks the play flow, asks the
                // loading screen for the special intro video, unlocks pack 0 and loads its level
                // directly. Otherwise it opens SectionScreen.
                m_ClickPlayButton = true;

                LoadingScreen.s_VideoSpecialCase = true;
                LoadingScreen.s_VideoName = "intro07.mp4";

                ProgressionManager.Instance.SaveData.m_packDataList[0].m_Unlocked = true;
                ProgressionManager.Instance.CurrentPack = 0;
                ProgressionManager.Instance.CurrentLevel = 0;

                // CurrentPack and CurrentLevel were both just set to 0, so this resolves to
                // m_packDataList[0].m_LevelData[0].m_LevelName.
                ApplicationManager.Instance.LoadLevel(ProgressionManager.Instance.SaveData.m_packDataList[ProgressionManager.Instance.CurrentPack].m_LevelData[ProgressionManager.Instance.CurrentLevel].m_LevelName);
            }
            else
            {
                ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.SectionScreen);
            }
        }

        // Always false. Button_Game_OnClick ignores the result anyway.
        return false;
    }

    bool IntegrationButton_Help_OnClick()
    {
        m_ClickButtonScreen = true;
        // The flag is set before the check. The wrapper loads HelpScreen only when no popup is
        // open and the play flow has not started.
        return PopupManager.Instance.m_ListCameraPopup.Count <= 0 && !m_ClickPlayButton;
    }

    bool IntegrationButton_Option_OnClick()
    {
        // Avoid switch between multiple jump while changing scene
        m_ClickButtonScreen = true;

        return PopupManager.Instance.m_ListCameraPopup.Count <= 0 && !m_ClickPlayButton; ;
    }

    bool IntegrationButton_MarbleCollection_OnClick()
    {
        // Avoid switch between multiple jump while changing scene
        m_ClickButtonScreen = true;

        // The same rule as Help and Option: a true result lets Button_MarbleCollection_OnClick
        // open CollectionScreen.
        return PopupManager.Instance.m_ListCameraPopup.Count <= 0 && !m_ClickPlayButton;
    }

    bool IntegrationButton_MiniGame_OnClick()
    {
        // Avoid switch between multiple jump while changing scene
        if (PopupManager.Instance.m_ListCameraPopup.Count <= 0 && m_ClickButtonScreen == false && m_ClickPlayButton == false)
        {
            // Set Default ButtonState
            m_Button_MiniGame.SetControlState(UIButton.CONTROL_STATE.NORMAL);

            // The daily bonus opens when the mini game has not yet been played and pack 0 is
            // unlocked, or whenever the static cheat flag is on. Example: a new player with pack 0
            // locked and no cheat gets the popup with the PlayLocked description.
            if ((ProgressionManager.Instance.SaveData.IsMiniGamePlayed() == false && ProgressionManager.Instance.SaveData.m_packDataList[0].IsPackUnlocked()) || ProgressionManager.s_CheatEnabled)
            {
                ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:dailybonus");

                // Daily Bonus
                ApplicationManager.Instance.LoadLevel("Level_DailyBonus");
            }
            else
            {
                // These static ReusablePopup settings are assigned before ShowPopup on both
                // branches.
                ReusablePopup.m_TITLE_LOC_ID = "id_MainMenuScreen_Button_MiniGame_0";
                ReusablePopup.m_TextureNeeded = false;

                if (ProgressionManager.Instance.SaveData.m_packDataList[0].IsPackUnlocked() == false)
                {
                    ReusablePopup.m_DESCRIPTION_LOC_ID = "id_Screen_MiniGame_0_PlayLocked_Description";
                    PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ReusablePopup);
                }
                else
                {
                    ReusablePopup.m_DESCRIPTION_LOC_ID = "id_Screen_MiniGame_0_Locked_Description";
                    PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ReusablePopup);
                }
            }
        }

        // Always false, so Button_MiniGame_OnClick never runs its MainMenuScreen reload branch.
        return false;
    }
    #endregion GENERATED EVENT
    #region UNITY EVENT
    /// <summary>
    /// Destroy this instance.
    /// </summary>
    protected override void OnDestroy()
    {
        IntegrationOnDestroy();

        // Only the gameplay-region references are cleared here, and only before base.OnDestroy.
        m_Button_Game = null;
        m_Button_Help = null;
        m_Button_Option = null;
        m_Button_MarbleCollection = null;
        m_Button_MiniGame_Container = null;
        m_Button_MiniGame = null;
        m_NumVersion = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Awake event.
    /// </summary>
    protected override void Awake()
    {
        // The integration hook runs before base.Awake, and the volume reset runs after it.
        IntegrationAwake();

        base.Awake();

        OptionsManager.Instance.ResetVolume();
    }

    /// <summary>
    /// Start event.
    /// </summary>
    protected override void Start()
    {
        IntegrationStart();

        base.Start();

        // Menu music starts only after base.Start has finished.
        PlayMenuMusic();
    }

    /// <summary>
    /// Shows the screen.
    /// </summary>
    public override void ShowScreen()
    {
        // The base show runs first, then tracking, then IntegrationShowScreen resets the flags and
        // the buttons. The back timer restarts last.
        base.ShowScreen();
        ADMSManager.TrackAppState("home");
        ADMSManager.TrackEvent(49, string.Empty);

        IntegrationShowScreen();

        m_Delai = 0;
        m_EnableBack = false;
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
        IntegrationUnlockScreen();
        base.ChangeCameraOnLoad();
    }

    #endregion UNITY EVENT

    #region GENERATED ON-CLICK EVENT
    public void Button_Cheat_OnClick()
    {
        ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:cheats");
        // The static cheat flag makes every later MiniGame click (when no popup is open and no
        // blocking click flag is set) load the daily bonus level.
        ProgressionManager.s_CheatEnabled = true;
        PlayButtonSfx();
    }

    public void Button_Shop_OnClick()
    {
        // Unlike the other buttons, Shop does not check for open popups or the play flow.
        m_EnableBack = false;
        ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:shop");
        ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ShopScreen);
        PlayButtonSfx();
    }

    public void Button_Credits_OnClick()
    {
        // Credits checks popups and the play flow but ignores m_ClickButtonScreen.
        if (PopupManager.Instance.m_ListCameraPopup.Count <= 0 && m_ClickPlayButton == false)
        {
            ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:directors");
            m_EnableBack = false;
            ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CreditScreen);
            PlayButtonSfx();
        }
    }

    public void Button_Ad_OnClick()
    {
        if (PopupManager.Instance.m_ListCameraPopup.Count <= 0)
        {
            ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:adnooze");
            ADMSManager.TrackAppState("adnooze");

            ReusablePopup.m_TITLE_LOC_ID = "id_Ad_Title";
            ReusablePopup.m_DESCRIPTION_LOC_ID = "id_Ad_Description";
            // Records where the popup was opened from, alongside the title and description IDs,
            // before ShowPopup.
            ReusablePopup.s_ClickFrom = "home:adnooze:check";
            PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.ReusablePopup);

            // Returns the ad button to NORMAL after the popup opens.
            m_AdButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
        }
    }

    public void Title_OnClick()
    {
        IntegrationTitle_OnClick();
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
    }

    public void Button_Game_OnClick()
    {
        // The click sound plays even when the integration check refuses the click.
        IntegrationButton_Game_OnClick();
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
    }

    public void Button_Help_OnClick()
    {
        // On success the target screen loads and the back action is disarmed until the timer runs
        // out again.
        if (IntegrationButton_Help_OnClick())
        {
            ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:themission");
            ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.HelpScreen);
            m_EnableBack = false;
        }
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
    }

    public void Button_Option_OnClick()
    {
        if (IntegrationButton_Option_OnClick())
        {
            ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":home:homesettings");
            ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.OptionScreen);
            m_EnableBack = false;
        }
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
    }

    public void Button_MarbleCollection_OnClick()
    {
        if (IntegrationButton_MarbleCollection_OnClick())
        {
            ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":marbles");
            ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CollectionScreen);
            m_EnableBack = false;
        }
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
    }
    public void Button_MiniGame_OnClick()
    {
        if (IntegrationButton_MiniGame_OnClick())
        {
            ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
            m_EnableBack = false;
        }
        m_AudioManager.PlaySFX_2D(FabricManagerExt.SoundEvent.BtnClic);
    }
    #endregion GENERATED ON-CLICK EVENT

    protected void PlayMenuMusic()
    {
        m_AudioManager.PlayMusic(FabricManagerExt.SoundEvent.mus_gf_menu);
    }

    protected void AndroidBackButton()
    {
        // Works only after the 1.5 second arming and while no quit request is pending. It sets
        // m_PopupSwitchTo before asking, so the confirm callbacks can tell this request came from
        // the back action.
        if (m_EnableBack && m_PopupOpen == false && m_PopupSwitchTo == false)
        {
            m_PopupSwitchTo = true;
            PlayButtonSfx();
            ButtonQuitOnTap();
        }
    }

    public void ButtonQuitOnTap()
    {
        // Both the listener method names and the delegates are passed, with an empty title and
        // empty button labels.
        PopupManager.AskConfirmation(new PopupManager.MessageConfirm { s_Title = string.Empty, s_Message = "Quit Game ?", s_TextBtnNo = string.Empty, s_TextBtnYes = string.Empty, s_MessageListenerConfirmYes = "ConfirmQuitYes", s_MessageListenerConfirmNo = "ConfirmQuitNo", s_CallBackYes = ConfirmQuitYes, s_CallBackNo = ConfirmQuitNo });
        PlayButtonSfx();
    }

    void ConfirmQuitYes()
    {
        PlayButtonSfx();

        // A confirmation opened through ButtonQuitOnTap alone leaves m_PopupSwitchTo false, so Yes
        // then only plays the sound.
        if (m_PopupSwitchTo == true)
        {
            m_EnableBack = false;
            // The game is saved before Application.Quit is called.
            ProfileManager.Instance.SaveGame();

            m_PopupSwitchTo = false;
            Application.Quit();
        }
    }

    void ConfirmQuitNo()
    {
        // Clearing the request lets the next Update reset m_PopupOpen. m_EnableBack stays true, so
        // the next back press asks again at once.
        if (m_PopupSwitchTo == true)
        {
            m_PopupSwitchTo = false;
        }

        PlayButtonSfx();
    }
}
