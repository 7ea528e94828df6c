/// <summary>
/// The mini-game's results, shown after the last round: the marbles caught out of those shot and
/// the bonus goldfish earned, which it adds to the goldfish stock before the progress (the caught
/// marbles, the day played) is saved. Next returns to the main menu through DailyBonusGame's Quit.
/// </summary>
public class ResultPopupPachinko : AbstractPopup
{
	#region DESIGNER CODE
	public SpriteText m_CaughtText;
	public SpriteText m_BonusText;
	#endregion DESIGNER CODE

	#region States
	protected override void StateIntroEnter()
	{
		DailyBonusGame l_Game = DailyBonusGame.instance;
		m_CaughtText.Text = l_Game.totalCaughtMarbles + "/" + l_Game.TotalMarblesShot;
		m_BonusText.Text = "+" + l_Game.TotalBonusEarned;

		ProgressionManager.Instance.SaveData.m_QtyGoldfish += (ulong)l_Game.TotalBonusEarned;
		ProfileManager.Instance.SaveGame();

		base.StateIntroEnter();
	}
	#endregion

	#region GENERATED ON-CLICK EVENT
	public void Button_Next_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();

		DailyBonusGame.instance.SendMessage("Quit");
	}
	#endregion
}
