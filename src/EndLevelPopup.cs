/// <summary>
/// The popup at the end of a won level: the next level (or the end of the pack), the same level
/// again, or the pack list. Each closes the popup first.
/// </summary>
public class EndLevelPopup : AbstractPopup
{
	#region GENERATED ON-CLICK EVENT
	public void Button_Next_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
		ProgressionManager.Instance.Next();
	}

	public void Button_Retry_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
		ProgressionManager.Instance.Retry();
	}

	public void Button_Menu_OnClick()
	{
		PlayButtonSfx();
		ClosePopup();
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.SectionScreen);
	}
	#endregion
}
