/// <summary>
/// How the mini-game is played, shown when it starts: its Next button closes it and tells the
/// mini-game (DailyBonusGame's OnHowToPopupComplete), which shows the daily award popup.
/// </summary>
public class HowToPopupPachinko : AbstractPopup
{
	#region GENERATED ON-CLICK EVENT
	public void Button_Next_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();

		DailyBonusGame.instance.SendMessage("OnHowToPopupComplete");
	}
	#endregion
}
