/// <summary>
/// The daily award popup of the mini-game, shown after the how-to popup: its Next button closes
/// it and calls m_NextClick (the mini-game then starts its countdown).
/// </summary>
public class DailyAwardPopupPachinko : AbstractPopup
{
	public static Callback m_NextClick;

	#region GENERATED ON-CLICK EVENT
	public void Button_Next_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();

		if (m_NextClick != null)
		{
			m_NextClick();
		}
	}
	#endregion
}
