using UnityEngine;

/// <summary>
/// A message popup set up through its statics before PopupManager.ShowPopup(POPUP.ReusablePopup):
/// the title and description localisation ids, whether its picture shows, and where it was opened
/// from (for the analytics of its button). The picture and the origin go back to their defaults
/// when it closes.
/// </summary>
public class ReusablePopup : AbstractPopup
{
	#region Statics
	public static string m_TITLE_LOC_ID = string.Empty;
	public static string m_DESCRIPTION_LOC_ID = string.Empty;
	public static bool m_TextureNeeded = true;
	public static string s_ClickFrom = string.Empty;
	#endregion

	#region DESIGNER CODE
	public SpriteText m_Title;
	public SpriteText m_Description;
	public GameObject m_Texture;
	public UIButton m_Button_Ok;
	#endregion DESIGNER CODE

	#region States
	protected override void StateIntroEnter()
	{
		m_Title.Text = LocalizationManager.Instance.GetString(m_TITLE_LOC_ID);
		m_Description.Text = LocalizationManager.Instance.GetString(m_DESCRIPTION_LOC_ID);
		m_Button_Ok.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Ok");
		m_Texture.SetActive(m_TextureNeeded);

		base.StateIntroEnter();
	}

	protected override void StateOutEnter()
	{
		m_TextureNeeded = true;
		s_ClickFrom = string.Empty;

		base.StateOutEnter();
	}
	#endregion

	#region GENERATED ON-CLICK EVENT
	public void Button_Ok_OnClick()
	{
		if (!string.IsNullOrEmpty(s_ClickFrom))
		{
			ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":" + s_ClickFrom);
		}
		PlayButtonSfx();
		ClosePopup();
	}
	#endregion
}
