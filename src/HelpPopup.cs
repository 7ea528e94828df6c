using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial popup: showTutorial records the tutorial as seen and opens the popup on its pages,
/// which Next walks through before the popup closes.
/// </summary>
public class HelpPopup : AbstractPopup
{
	#region Statics
	static List<GUIConfig.HELP_INDEX> s_Pages = new List<GUIConfig.HELP_INDEX>();
	#endregion

	#region DESIGNER CODE
	public SpriteText m_Title;
	public SpriteText m_Description;
	public UIButton m_Button_Next;
	#endregion DESIGNER CODE

	private int m_CurrentPage = 0;

	/// <summary>
	/// Shows the tutorial i_Index and the i_PageCount - 1 pages after it (one page when not given),
	/// then the pages i_ExtraPages lists, and sets i_Flag so that it is not shown again.
	/// </summary>
	public static void showTutorial(GUIConfig.HELP_INDEX i_Index, GameData.TutorialFlags i_Flag, int i_PageCount = -1, int[] i_ExtraPages = null)
	{
		ProgressionManager.Instance.SetTutorialFlag(i_Flag);

		s_Pages.Clear();
		for (int i = 0; i < Mathf.Max(i_PageCount, 1); i++)
		{
			s_Pages.Add(i_Index + i);
		}
		if (i_ExtraPages != null)
		{
			foreach (int l_Page in i_ExtraPages)
			{
				s_Pages.Add((GUIConfig.HELP_INDEX)l_Page);
			}
		}

		PopupManager.Instance.ShowPopup(ApplicationConfig.POPUP.HelpPopup);
	}

	/// <summary>
	/// The page shown.
	/// </summary>
	GUIConfig.HELP_INDEX CurrentPage
	{
		get { return s_Pages[m_CurrentPage]; }
	}

	#region States
	protected override void StateIntroEnter()
	{
		m_CurrentPage = 0;
		ShowPage();

		base.StateIntroEnter();
	}
	#endregion

	void ShowPage()
	{
		m_Title.Text = LocalizationManager.Instance.GetString("id_HelpPopup_Title_" + CurrentPage.ToString());
		m_Description.Text = LocalizationManager.Instance.GetString("id_HelpPopup_Description_" + CurrentPage.ToString());
		m_Button_Next.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Next");
	}

	#region GENERATED ON-CLICK EVENT
	public void Button_Next_OnClick()
	{
		PlayButtonSfx();

		if (m_CurrentPage + 1 < s_Pages.Count)
		{
			m_CurrentPage++;
			ShowPage();
		}
		else
		{
			ClosePopup();
		}
	}
	#endregion
}
