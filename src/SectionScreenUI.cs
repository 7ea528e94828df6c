/*
 * ShowScreen localises the title and back button, then rebuilds the scroll list with one panel per
 * pack. HideScreen clears that list, so each showing starts from freshly made panels. Each panel's
 * tap action passes its pack index as a string to OpenPanelOnClick. Once back is pressed,
 * m_BackPressed blocks pack taps and any second load of the main menu.
 */
using UnityEngine;

/// <summary>
/// Lists every level pack of the save with its levels done; tapping an unlocked pack makes it the
/// current pack and opens its level screen.
/// </summary>
public class SectionScreenUI : UIScreen {
	
	public SpriteText m_Title;
	public UIButton m_Button_Back;
	public UIScrollList m_ScrollList;
	public GameObject m_RefPanel;
	
	private bool m_BackPressed = false;
	
	public override void ShowScreen() {
		base.ShowScreen();
		m_Title.Text = LocalizationManager.Instance.GetString("id_Screen_Section_Title");
		m_Button_Back.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Back");
		
		InitList();
		// Reset after the list is built so that a later showing accepts taps again.
		m_BackPressed = false;
	}
	
	public override void HideScreen() {
		base.HideScreen();
		m_ScrollList.ClearList(true);
	}
	
	private void InitList()
	{
		// The same index i reads both the save's pack list and GameConfig.m_PACK_LIST, so both
		// lists must share one order.
		int length = ProgressionManager.Instance.SaveData.GetPacksCount(true);
		
		for(int i = 0; i < length; i++)
		{
			PackData pack = ProgressionManager.Instance.SaveData.m_packDataList[i];
			GameObject panel = Instantiate(m_RefPanel) as GameObject;
			SectionScreenPanel curPanel = panel.GetComponent<SectionScreenPanel>();
			curPanel.m_StyleSheetMaster.SetCameraRecursivly(mCamera);
			curPanel.SetAsSectionPanel(i);
			curPanel.IsUnlock = pack.IsPackUnlocked();
			curPanel.m_Title.Text = LocalizationManager.Instance.GetString(GameConfig.m_PACK_LIST[i].m_idLocPackName);
			
			int levelsDone = 0;
			foreach(LevelData level in pack.m_LevelData)
			{
				if(level.LevelDone())
					levelsDone++;
			}
			// For example, three of ten levels done shows "3/10".
			curPanel.m_CounterText.Text = levelsDone + "/" + pack.m_levelCount;
			
			UIManager.AddAction<SectionScreenUI>(curPanel.m_Button, gameObject, "OpenPanelOnClick", POINTER_INFO.INPUT_EVENT.TAP, i.ToString());
			m_ScrollList.AddItem(panel);
		}
	}
	
	public void OpenPanelOnClick( string i_Id )
	{
		// The id comes from i.ToString() in InitList, so it parses back to the pack index.
		int pack = int.Parse(i_Id);
		if(!m_BackPressed && ProgressionManager.Instance.SaveData.m_packDataList[pack].IsPackUnlocked())
		{
			ProgressionManager.Instance.CurrentPack = pack;
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.LevelScreen);
			this.PlayButtonSfx();
		}
	}
	
	public void Button_Back_OnClick() {
		if(!m_BackPressed) {
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
			m_BackPressed = true;
		}
		PlayBackButtonSfx();
	}
	
	protected void AndroidBackButton()
	{
		Button_Back_OnClick();
	}
}
