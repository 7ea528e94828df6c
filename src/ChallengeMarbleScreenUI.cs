/*
 * Shows the challenge marbles of the current pack as a grid of buttons, one row per challenge
 * kind: collectable, fish and time. ShowScreen sizes the button count, creates fresh lists and
 * calls GeneratePanelList. GeneratePanelList reads the current pack from ProgressionManager, fills
 * the title texts and gathers the buttons under the three row sprites. A coroutine then builds one
 * mini panel per button. Earned marbles get tap handlers that open MarbleZoomPopup, and recently
 * earned ones also get a badge. HideScreen strips the handlers and destroys the created objects,
 * so ShowScreen must run again before the lists can be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeMarbleScreenUI : UIScreen {
	public SpriteText m_Title;
	public SpriteText m_Subtitle;
	public UIButton m_Button_Back;
	public PackedSprite m_Line0;
	public PackedSprite m_Line1;
	public PackedSprite m_Line2;
	public GameObject m_RefTexture;
	/// <summary>
	/// Overwritten in ShowScreen with the number of challenge kinds times the pack length;
	/// HideScreen uses it as the count of panels whose actions it clears.
	/// </summary>
	[HideInInspector]
	public int m_NbrMaxOfButton = 24;
	public GameObject m_newBadgePrefab;
	
	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged.
	/// </summary>
	static private ChallengeMarbleScreenUI m_Instance;
	
	private bool m_BackPressed = false;
	private PackData m_PackData;
	private List<UIButton> m_PanelList;
	private List<CollectionMarbleScreenMiniPanel> m_MarbleTextureList;
	private List<GameObject> m_BadgeTextureList;
	
	/// <summary>
	/// Row being filled while CreateAsyncObject walks the panels in ascending order;
	/// GeneratePanelList resets it to 0 before each build.
	/// </summary>
	private int m_LineIndex = 0;
	private int m_LineLength = 0;	
	
	protected override void OnDestroy() {
		m_Title = null;
		m_Subtitle = null;
		m_Button_Back = null;
		m_Line0 = null;
		m_Line1 = null;
		m_Line2 = null;
		m_RefTexture = null;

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
	}
	
	protected override void Update() {
		base.Update();
	}
	
	private void GeneratePanelList() {
		m_PackData = ProgressionManager.Instance.GetCurrentPack();
		
		m_Title.Text = LocalizationManager.Instance.GetString("id_Screen_ChallengeMarble_Title");
		// The total is the pack's level count times the number of challenge kinds, so the subtitle
		// reads as marbles caught over all challenge marbles in the pack.
		m_Subtitle.Text = LocalizationManager.Instance.GetString(GameConfig.m_PACK_LIST[ProgressionManager.Instance.CurrentPack].m_idLocPackName) + " - "  + m_PackData.NbrOfMarblesCaught() + "/" + m_PackData.m_levelCount * GUIConfig.GUI_MARBLES_CHALLENGE_ON_ID.Length;
		
		
		// Rows are gathered in the order 0, 1, 2, so panel indices run row by row;
		// CreateAsyncObject and PanelOnClick both rely on this layout.
		foreach(Transform child in m_Line0.gameObject.transform)
		{
			m_PanelList.Add(child.GetComponent<UIButton>());
		}
		
		foreach(Transform child in m_Line1.gameObject.transform)
		{
			m_PanelList.Add(child.GetComponent<UIButton>());
		}
		
		foreach(Transform child in m_Line2.gameObject.transform)
		{
			m_PanelList.Add(child.GetComponent<UIButton>());
		}

		m_BadgeTextureList = new List<GameObject>();
		m_LineIndex = 0;
		
		InitAsyncList();
	}

	private void InitAsyncList()
	{
		StartCoroutine("AsyncList");
	}

	private IEnumerator AsyncList()
	{
		int i = 0;
		// All panels are built within a single frame; the yield only ends the coroutine
		// afterwards.
		for(i = 0; i < m_PanelList.Count; ++i)
		{		
			CreateAsyncObject(i);
		}
		
		yield return 0;
	}

	private void CreateAsyncObject(int panelIndex)
	{
		GameObject newTextureObject = Instantiate(m_RefTexture) as GameObject;
		
		CollectionMarbleScreenMiniPanel newTexture = newTextureObject.GetComponent<CollectionMarbleScreenMiniPanel>();
		newTexture.m_StyleSheetMaster.SetCameraRecursivly(mCamera);
		// Parented under the button so the mini panel follows it, then placed at a fixed local
		// offset.
		newTexture.transform.parent = m_PanelList[panelIndex].transform;
		newTexture.transform.localPosition = new Vector3(0,0.117f,-3);
		
		
		int levelIndex = panelIndex;
		// The row advances each time the index reaches a nonzero multiple of the pack length,
		// which only works because panels arrive in ascending order. Example with a pack length of
		// 8: panel 9 leaves m_LineIndex at 1 and gives level 9 - 8 = 1.
		if((levelIndex % (int)GameConfig.m_PACK_LENGTH == 0) && (levelIndex != 0))
		{
			m_LineIndex ++;
		}
		
		levelIndex -= m_LineIndex * (int)GameConfig.m_PACK_LENGTH;
		string texturePath = String.Empty;
		bool isAchieved = false;
		bool addNewBadge = false;

		// Each row maps to one challenge kind; the OFF texture is the default and is swapped for
		// the ON texture when that level's achievement is met.
		switch(m_LineIndex)
		{
			case 0:
			{
				texturePath = GUIConfig.CHALLENGE_COLLECTABLE_OFF.m_filename;
				if(m_PackData.m_LevelData[levelIndex].AchievementSunglasses())
				{
					texturePath = GUIConfig.CHALLENGE_COLLECTABLE_ON.m_filename;
					isAchieved = true;
				}
				addNewBadge = m_PackData.m_LevelData[levelIndex].IsCollectableNew();
			}
			break;
			case 1:
			{
				texturePath = GUIConfig.CHALLENGE_FISH_OFF.m_filename;
				if(m_PackData.m_LevelData[levelIndex].AchievementFish())
				{
					texturePath = GUIConfig.CHALLENGE_FISH_ON.m_filename;
					isAchieved = true;
				}
				addNewBadge = m_PackData.m_LevelData[levelIndex].IsFishNew();
			}
			break;
			case 2:
			{
				texturePath = GUIConfig.CHALLENGE_TIME_OFF.m_filename;
				if(m_PackData.m_LevelData[levelIndex].AchievementTimeChallenge())
				{
					texturePath = GUIConfig.CHALLENGE_TIME_ON.m_filename;
					isAchieved = true;
				}
				addNewBadge = m_PackData.m_LevelData[levelIndex].IsTimeNew();

			}
			break;
		}
		
		UIButton parentPanel = m_PanelList[panelIndex];
		// Only earned marbles react to input; both tap and release are routed to PanelOnClick,
		// with the panel index as its string argument.
		if(isAchieved)
		{
			UIManager.AddAction<ChallengeMarbleScreenUI>(parentPanel, gameObject, "PanelOnClick", POINTER_INFO.INPUT_EVENT.TAP, panelIndex.ToString());
			UIManager.AddAction<ChallengeMarbleScreenUI>(parentPanel, gameObject, "PanelOnClick", POINTER_INFO.INPUT_EVENT.RELEASE, panelIndex.ToString());

			// Append new badge for recent completed marbles
			if(addNewBadge)
			{
				attachNewBadge(parentPanel);
			}
		}
		
		newTexture.SetInfos(texturePath);
		
		// Tracked so that HideScreen can destroy the mini panels.
		m_MarbleTextureList.Add(newTexture);
	}

	/// <summary>
	/// The badge is parented to the panel, and its style sheet, if present, is pointed at this
	/// screen's camera and refreshed at once.
	/// </summary>
	private void attachNewBadge(UIButton panel)
	{
		GameObject newBadgeObject;
		newBadgeObject = Instantiate(m_newBadgePrefab) as GameObject;
		newBadgeObject.transform.parent = panel.transform;
		StyleSheet stylesheet = newBadgeObject.GetComponent<StyleSheet>();

		if(stylesheet != null)
		{
			stylesheet.SetCameraRecursivly(mCamera);
			stylesheet.Update();
		}
		// Keep track of the instantiated Go List
		m_BadgeTextureList.Add(newBadgeObject);
	}
	
	public override void ShowScreen() {
		base.ShowScreen();
		// Pack numbers are reported 1-based in tracking.
		ADMSManager.TrackAppState("marbles:challenge:level" + (ProgressionManager.Instance.CurrentPack+1));
		m_NbrMaxOfButton = GUIConfig.GUI_MARBLES_CHALLENGE_ON_ID.Length * (int)GameConfig.m_PACK_LENGTH;
			
		// New lists are created each time the screen opens, because HideScreen drops the panel
		// list.
		m_PanelList = new List<UIButton>();
		m_MarbleTextureList = new List<CollectionMarbleScreenMiniPanel>();
		GeneratePanelList();
		m_BackPressed = false;
	}
	
	public override void HideScreen() {
		if(m_PanelList != null)
		{
			int i = 0;
			// Clears exactly m_NbrMaxOfButton panels, so the gathered list is expected to hold at
			// least that many buttons.
			for(i = 0; i <  m_NbrMaxOfButton; ++i)
			{
				UIManager.CleanActions(m_PanelList[i]);
			}
			
			m_PanelList = null;
		}
		
		if(m_MarbleTextureList != null)
		{
			int i = 0;
			// This list is not nulled here; ShowScreen replaces it with a new one.
			for(i = 0; i < m_MarbleTextureList.Count; ++i)
			{		
				Destroy(m_MarbleTextureList[i].gameObject);
			}
		}
		
		// Destroy all the Fx badge object instantiated
		if(m_BadgeTextureList != null)
		{
			int i = 0;
			int length = m_BadgeTextureList.Count;
			for(i = 0; i < length; ++i)
			{		
				Destroy(m_BadgeTextureList[i]);
			}
			m_BadgeTextureList = null;
		}
		
		base.HideScreen();
	}
	
	private void HandleHandlePredicatematch(CollectionMarbleScreenMiniPanel obj)
	{
	}
	
	protected override void ChangeCameraOnLoad() {
		base.ChangeCameraOnLoad();
	}
	
	public void Button_Back_OnClick() {
		// The guard lets only the first press track and navigate, while the back sound plays on
		// every press. New-marble flags are cleared on leaving, before the selection screen loads.
		if(!m_BackPressed) {
			ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":marbles:challenge:level" + (ProgressionManager.Instance.CurrentPack+1) + ":back");	
			m_PackData.ClearAllNewMarble();
			ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ChallengeMarbleSelectionScreen);
			
			m_BackPressed = true;
		}
		PlayBackButtonSfx();
	}
	
	public void PanelOnClick(string panelIdString){
		// Ignored once back has been pressed, or while any popup camera is listed.
		if( !m_BackPressed && PopupManager.Instance.m_ListCameraPopup.Count <= 0 ) {
			int panelId = int.Parse(panelIdString);
			// Integer division gives the row, which is the challenge kind, and the remainder gives
			// the level within the pack. With a pack length of 8, panel 19 is kind 2 (time) and
			// level 3, labelled as level N-4 where N is the 1-based pack.
			int markerType = panelId / (int)GameConfig.m_PACK_LENGTH;
			int markerIdInType = panelId % (int)GameConfig.m_PACK_LENGTH;
			string markerTypeName = string.Empty;
			switch( markerType ) {
				case 0:	// sunglasses
					MarbleZoomPopup.m_marbleID = GUIConfig.CHALLENGE_COLLECTABLE_ON.m_filename;
					markerTypeName = "collectable";
					break;
				case 1:	// fish
					MarbleZoomPopup.m_marbleID = GUIConfig.CHALLENGE_FISH_ON.m_filename;
					markerTypeName = "fish";
					break;
				case 2:	// time
					MarbleZoomPopup.m_marbleID = GUIConfig.CHALLENGE_TIME_ON.m_filename;
					markerTypeName = "time";
					break;
			}
			// The popup's static fields are filled before ShowPopup is called.
			MarbleZoomPopup.m_marbleText = LocalizationManager.Instance.GetString( "id_Generic_Label_Level" ) + " " + (ProgressionManager.Instance.CurrentPack+1) + "-" + (markerIdInType+1);
			
			// Display popup for challenge marble info
			PopupManager.Instance.ShowPopup( ApplicationConfig.POPUP.MarbleZoomPopup );
		}
	}

	public static ChallengeMarbleScreenUI Instance {
		get {
			return m_Instance;
		}
	}
}
