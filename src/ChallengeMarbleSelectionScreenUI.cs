/*
 * Lists every pack as a scrolling panel showing its challenge-marble count, and opens
 * ChallengeMarbleScreen for the pack that is tapped. ShowScreen localizes the texts and starts a
 * coroutine that builds the panels one per frame, wiring each panel's tap to OpenPanelOnClick with
 * its index. Opening a pack stores it in ProgressionManager.CurrentPack, which
 * ChallengeMarbleScreenUI reads when it builds its grid. HideScreen empties the scroll list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeMarbleSelectionScreenUI : UIScreen {
	
	static private ChallengeMarbleSelectionScreenUI m_Instance;
	
	public SpriteText m_Title;
	public UIButton m_Button_Back;
	public UIScrollList m_ScrollList;
	public GameObject m_RefPanel;	
	
	private bool m_BackPressed = false;
	private int m_CurrentPack = 0;
	private List<SectionScreenPanel> m_SectionPanelList;
	
	protected override void OnDestroy() {
		m_Title = null;
		m_Button_Back = null;
		m_ScrollList = null;
		m_RefPanel = null;

		base.OnDestroy();
	}
	
	protected override void Awake() {
		if(m_Instance == null) {
			m_Instance = this;
		}
		
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();
		
		// Menu music is started only when it is not already playing, so returning to this screen
		// does not restart it.
		if(!FabricManagerExt.Instance.FindIfAtPlay(FabricManagerExt.SoundEvent.mus_gf_menu))
			FabricManagerExt.Instance.PlayMusic(FabricManagerExt.SoundEvent.mus_gf_menu, false);
	}
	
	public override void ShowScreen() {
		base.ShowScreen();
		ADMSManager.TrackAppState("marbles:challenge");
		this.m_Title.Text = LocalizationManager.Instance.GetString("id_Screen_ChallengeMarble_Title");
		this.m_Button_Back.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Back");
		
		InitList();
		m_BackPressed = false;
	}
	
	public override void HideScreen() {
		base.HideScreen();
		m_ScrollList.ClearList(true);
	}
	
	protected override void ChangeCameraOnLoad() {
		base.ChangeCameraOnLoad();
	}
	
	private void InitList()
	{
		m_SectionPanelList = new List<SectionScreenPanel>();
		
		StartCoroutine("InitDefaultListAsync");
	}
	
	private IEnumerator InitDefaultListAsync()
	{
		// Waits until UIManager.instance is set before building panels that register UIManager
		// actions.
		while(UIManager.instance == null)
		{
			yield return 0;
		}
		int length = ProgressionManager.Instance.SaveData.GetPacksCount(true);
		
		for(int i = 0; i < length; i++)
		{
			GameObject panel = Instantiate(m_RefPanel) as GameObject;
			SectionScreenPanel curPanel = panel.GetComponent<SectionScreenPanel>();
			curPanel.m_StyleSheetMaster.SetCameraRecursivly(mCamera);
			
			// One frame passes per panel, which spreads the instantiation over several frames.
			yield return 0;
			curPanel.SetAsSectionPanel(i);
			
			// Both terms require m_Unlocked, so a panel is unlocked exactly when its pack is,
			// whether or not it is DLC.
			curPanel.IsUnlock = (ProgressionManager.Instance.SaveData.m_packDataList[i].m_Unlocked && !ProgressionManager.Instance.SaveData.m_packDataList[i].m_IsDLC) 
				|| (ProgressionManager.Instance.SaveData.m_packDataList[i].m_Unlocked && ProgressionManager.Instance.SaveData.m_packDataList[i].m_IsDLC);
			
			curPanel.m_Title.Text = LocalizationManager.Instance.GetString(GameConfig.m_PACK_LIST[i].m_idLocPackName);
			// The total is the pack length times the marbles per level.
			curPanel.m_CounterText.Text = ProgressionManager.Instance.SaveData.m_packDataList[i].NbrOfMarblesCaught().ToString() + "/" + (GameConfig.m_PACK_LENGTH*GameConfig.m_MARBLE_BY_LEVEL).ToString();
			curPanel.m_Id = i.ToString();
			
			// The list index is passed as a string and parsed back in OpenPanelOnClick to pick the
			// panel from m_SectionPanelList, which is filled in the same order.
			UIManager.AddAction<ChallengeMarbleSelectionScreenUI>(curPanel.m_Button, gameObject, "OpenPanelOnClick", POINTER_INFO.INPUT_EVENT.TAP, i.ToString());
			
			m_SectionPanelList.Add(curPanel);
			m_ScrollList.AddItem(panel);
			
			// The first panel snaps into view immediately and is taken as the current pack.
			if (i == 0)
			{
				m_ScrollList.ScrollToItem(i, 0f);
				m_CurrentPack = i;
			}
		}
		yield return 0;
	}
	
	public void OpenPanelOnClick( string i_Id )
	{
		if(!m_BackPressed)
		{
			SectionScreenPanel curPanel = m_SectionPanelList[int.Parse(i_Id)];
			
			// Taps on locked packs do nothing, not even play a sound.
			if(curPanel.IsUnlock)
			{
				m_CurrentPack = int.Parse(curPanel.m_Id);;
				
				// Must be set before LoadScreen, because ChallengeMarbleScreenUI reads the current
				// pack when it is shown.
				ProgressionManager.Instance.CurrentPack = m_CurrentPack;
				
				ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":marbles:challenge:level" + (ProgressionManager.Instance.CurrentPack+1));	
				ADMSManager.TrackEvent(61, "pev1=" + ADMSManager.ms_AppName + ":marbles:challenge:level" + (ProgressionManager.Instance.CurrentPack+1));	
				ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ChallengeMarbleScreen);
				this.PlayButtonSfx();
			}
		}
	}
	
	public void Title_OnClick() {
		this.PlayButtonSfx();
	}
	
	/// <summary>
	/// Only the first press tracks and navigates; the back sound plays every time.
	/// </summary>
	public void Button_Back_OnClick() {
		if(!m_BackPressed) {
			ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":marbles:challenge:back");
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.CollectionScreen);
			
			m_BackPressed = true;
		}
		PlayBackButtonSfx();
	}
	
	public static ChallengeMarbleSelectionScreenUI Instance {
		get {
			return m_Instance;
		}
	}
	
	public int CurrentPack {
		get {
			return m_CurrentPack;
		}
	}
}
