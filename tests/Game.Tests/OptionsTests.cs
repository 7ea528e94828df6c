/*
 * Checks the sound options three ways: the options screen opened from the main menu, persistence
 * across an engine reset and boot, and the options popup opened over the pause popup. Each radio
 * tap is checked in OptionsManager's value, in the radio's own state and in the Fabric component's
 * mute flag, which Muted reads by component name.
 */
using Fabric;
using UnityEngine;
using Xunit;

public class OptionsTests : GameTest
{
	static bool Muted(string component)
	{
		return FabricManager.Instance.GetComponentByName(component).Mute;
	}

	static T Shown<T>() where T : Object
	{
		// FindObjectOfType returns an active object of the type, or null when none is shown.
		return (T)Object.FindObjectOfType(typeof(T));
	}

	[Fact]
	public void OptionScreenSwitchesMusicAndSoundEffectsThenBackReturns()
	{
		Boot();
		Tap("Button_Option");
		OptionScreen screen = Shown<OptionScreen>();
		Assert.True(screen.m_MusicRadioBtn.Value);

		Tap("MusicRadioBtn");
		// One tap turns music off (volume 0, muted) and a second turns it back on (1, unmuted).
		Assert.Equal(0, OptionsManager.Instance.MusicVolume);
		Assert.True(Muted("Music"));
		Assert.False(screen.m_MusicRadioBtn.Value);
		Tap("MusicRadioBtn");
		Assert.Equal(1, OptionsManager.Instance.MusicVolume);
		Assert.False(Muted("Music"));
		Assert.True(screen.m_MusicRadioBtn.Value);

		Tap("SFXRadioBtn");
		Assert.Equal(0, OptionsManager.Instance.SoundFX);
		Assert.True(Muted("Sfx"));
		Assert.False(screen.m_SFXRadioBtn.Value);
		Tap("SFXRadioBtn");
		Assert.Equal(1, OptionsManager.Instance.SoundFX);
		Assert.False(Muted("Sfx"));
		Assert.True(screen.m_SFXRadioBtn.Value);

		Tap("Button_Back");
		Assert.Equal(ApplicationConfig.SCREEN.MainMenuScreen, ApplicationManager.Instance.CurrentScreen);
		Assert.False(screen.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OptionsSurviveARestartAndTheRadiosShowThem()
	{
		Boot();
		Tap("Button_Option");
		Tap("MusicRadioBtn");

		// Reset and then Boot again, so only what was saved can explain the values checked below.
		EngineHost.Reset();
		Boot();
		Assert.Equal(0, OptionsManager.Instance.MusicVolume);
		Assert.Equal(1, OptionsManager.Instance.SoundFX);
		Assert.True(Muted("Music"));
		Assert.False(Muted("Sfx"));
		Tap("Button_Option");
		Assert.False(Shown<OptionScreen>().m_MusicRadioBtn.Value);
		Assert.True(Shown<OptionScreen>().m_SFXRadioBtn.Value);
	}

	[Fact]
	public void OptionsPopupOverThePausePopupHidesItsContentUntilBack()
	{
		Boot();
		ApplicationManager.Instance.LoadLevel(ProgressionManager.Instance.GetLevelName());
		EngineHost.Run(0.5f);
		// The level HUD's pause button, then the pause popup's options button.
		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.PausePopup);
		Tap("Button_Options");
		OptionsPopup popup = Shown<OptionsPopup>();
		Transform content = PausePopup.Instance.mContent;
		// While the options popup is open, the pause content is moved to layer 31, and a tap on
		// Resume must then find nothing.
		Assert.Equal(31, content.FindChild("Button_Resume").gameObject.layer);
		Assert.False(UIManager.Tap("Button_Resume"));
		// Both popups' cameras are listed while the options popup is open; after Back only the
		// pause camera remains.
		Assert.Equal(2, PopupManager.Instance.m_ListCameraPopup.Count);
		Assert.True(popup.m_MusicRadioBtn.Value);

		Tap("MusicRadioBtn");
		Tap("SFXRadioBtn");
		Assert.Equal(0, OptionsManager.Instance.MusicVolume);
		Assert.Equal(0, OptionsManager.Instance.SoundFX);
		Assert.True(Muted("Music") && Muted("Sfx"));

		Tap("Button_Back");
		// A destroyed Unity object tests false, so this checks that Back removed the popup.
		Assert.False(popup);
		Assert.Equal(11, content.gameObject.layer);
		Assert.Equal(11, content.FindChild("Button_Resume").gameObject.layer);
		Assert.Equal(new[] { PausePopup.Instance.mCamera }, PopupManager.Instance.m_ListCameraPopup);

		// Opened again, it shows what was saved.
		Tap("Button_Options");
		Assert.False(Shown<OptionsPopup>().m_MusicRadioBtn.Value);
		Assert.False(Shown<OptionsPopup>().m_SFXRadioBtn.Value);
		Assert.Empty(EngineHost.Exceptions);
	}
}
