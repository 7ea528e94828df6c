using UnityEngine;

/// <summary>
/// The pause popup of a level: the level is paused while it is open. Resume closes it, Options
/// opens OptionsPopup over it (which hides mContent meanwhile), Restart loads the level again and
/// Menu returns to the main menu.
/// </summary>
public class PausePopup : AbstractPopup
{
	#region Variables
	static PausePopup m_Instance;
	#endregion

	public static PausePopup Instance
	{
		get { return m_Instance; }
	}

	#region Unity Methods
	protected override void Awake()
	{
		m_Instance = this;

		base.Awake();
	}

	protected override void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}

		base.OnDestroy();
	}
	#endregion

	#region States
	protected override void StateIntroEnter()
	{
		if (LevelManager.Instance != null)
		{
			LevelManager.Instance.Pause();
		}

		base.StateIntroEnter();
	}

	protected override void StateOutEnter()
	{
		if (LevelManager.Instance != null)
		{
			LevelManager.Instance.Resume();
		}
		if (m_Instance == this)
		{
			m_Instance = null;
		}

		base.StateOutEnter();
	}
	#endregion

	/// <summary>
	/// Closes the popup at once, without a sound (the level is ending).
	/// </summary>
	public void ForcedOut()
	{
		ClosePopup();
	}

	#region GENERATED ON-CLICK EVENT
	public void Button_Resume_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
	}

	public void Button_Options_OnClick()
	{
		PlayButtonSfx();
		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.OptionsPopup);
	}

	public void Button_Restart_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
		ApplicationManager.Instance.LoadLevel(ProgressionManager.Instance.GetLevelName());
	}

	public void Button_Menu_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
	}
	#endregion
}
