using UnityEngine;

/// <summary>
/// The mini-game's pause popup: the game's time stands still while it is open. Resume closes it;
/// Menu saves the progress (the day counts as played once the countdown has ended) and returns to
/// the main menu through DailyBonusGame's Quit.
/// </summary>
public class PausePopupPachinko : AbstractPopup
{
	private float m_TimeScaleBeforePause = 1f;

	#region States
	protected override void StateIntroEnter()
	{
		m_TimeScaleBeforePause = Time.timeScale;
		Time.timeScale = 0f;

		base.StateIntroEnter();
	}

	protected override void StateOutEnter()
	{
		Time.timeScale = m_TimeScaleBeforePause;

		base.StateOutEnter();
	}
	#endregion

	#region GENERATED ON-CLICK EVENT
	public void Button_Resume_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
	}

	public void Button_Menu_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();

		ProfileManager.Instance.SaveGame();
		DailyBonusGame.instance.SendMessage("Quit");
	}
	#endregion
}
