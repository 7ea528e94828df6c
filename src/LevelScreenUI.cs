/*
 * Lists the current pack's levels. ShowScreen fetches the pack from ProgressionManager, titles the
 * screen and builds one panel per level from m_RefPanel, and HideScreen empties the list. Each
 * panel's button is bound to OpenPanelOnClick with the level's list index as its text, and that
 * method parses the index back to look up m_PackData.m_LevelData.
 */
using UnityEngine;

/// <summary>
/// Lists the levels of the current pack with their challenge marbles; tapping an unlocked level
/// makes it the current level and opens the character screen.
/// </summary>
public class LevelScreenUI : UIScreen {
	
	public SpriteText m_Title;
	public UIButton m_Button_Back;
	public UIScrollList m_ScrollList;
	public GameObject m_RefPanel;
	
	/// <summary>
	/// Set by the first Back tap and cleared in ShowScreen; while it is set, level and Back taps
	/// load nothing, so no second screen load starts.
	/// </summary>
	private bool m_BackPressed = false;
	private PackData m_PackData;
	
	public override void ShowScreen() {
		base.ShowScreen();
		m_PackData = ProgressionManager.Instance.GetCurrentPack();
		m_Title.Text = LocalizationManager.Instance.GetString(GameConfig.m_PACK_LIST[ProgressionManager.Instance.CurrentPack].m_idLocPackName);
		m_Button_Back.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Back");
		
		InitList();
		m_BackPressed = false;
	}
	
	public override void HideScreen() {
		base.HideScreen();
		m_ScrollList.ClearList(true);
	}
	
	private void InitList()
	{
		for(int i = 0; i < m_PackData.m_levelCount; i++)
		{
			LevelData level = m_PackData.m_LevelData[i];
			GameObject panel = Instantiate(m_RefPanel) as GameObject;
			SectionScreenPanel curPanel = panel.GetComponent<SectionScreenPanel>();
			curPanel.m_StyleSheetMaster.SetCameraRecursivly(mCamera);
			curPanel.SetAsLevelPanel(i);
			curPanel.IsUnlock = level.IsLevelUnlocked();
			curPanel.m_Title.Text = LocalizationManager.Instance.GetString(GameConfig.m_PACK_LIST[ProgressionManager.Instance.CurrentPack].m_tabLevel[i].m_idLocLevelName);
			curPanel.m_CounterText.Text = level.MarblesCount() + "/" + GUIConfig.GUI_MARBLES_CHALLENGE_ON_ID.Length;
			
			// The argument is the loop index i, not the level's m_LevelNumber.
			UIManager.AddAction<LevelScreenUI>(curPanel.m_Button, gameObject, "OpenPanelOnClick", POINTER_INFO.INPUT_EVENT.TAP, i.ToString());
			m_ScrollList.AddItem(panel);
		}
	}
	
	public void OpenPanelOnClick( string i_Id )
	{
		int level = int.Parse(i_Id);
		if(!m_BackPressed && m_PackData.m_LevelData[level].IsLevelUnlocked())
		{
			// Stores the level's m_LevelNumber, not the list index the panel passed.
			ProgressionManager.Instance.CurrentLevel = m_PackData.m_LevelData[level].m_LevelNumber;
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CharacterScreen);
			this.PlayButtonSfx();
		}
	}
	
	public void Button_Back_OnClick() {
		if(!m_BackPressed) {
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.SectionScreen);
			m_BackPressed = true;
		}
		// The back sound plays even when the tap is ignored.
		PlayBackButtonSfx();
	}
}
