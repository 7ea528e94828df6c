/*
 * Lets the player pick a character from a scroll list and then loads the level. ShowScreen starts
 * a coroutine that builds one panel per character, scrolls to the saved character and hooks the
 * scroll list's start and stop callbacks. While the list moves, Update calls PanelUpdate each
 * frame to show the centered character's name and description. When the list stops, the snapped
 * character is applied. A character becomes the player type only if it is unlocked, and PlayLevel
 * loads the level for the snapped panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterScreenUI : UIScreen {
	public SpriteText m_Title;
	public UIButton m_Button_Back;
	
	public SpriteText m_CharacterName;
	public SpriteText m_Description;
	
	public UIScrollList m_ScrollList;
	public GameObject m_RefPanel;
	public int m_NbrOfCharacter = 5;
	
	public float m_ScrollListSpeed = 0.5f;
	
	private int m_CurrentCharacterId;
	private List<Transform> m_PanelPosition;
	
	/// <summary>
	/// Non-null only while the scroll list is moving; Update invokes it each frame.
	/// </summary>
	private Callback m_PanelUpdate;
	
	protected override void OnDestroy() {
		
		m_Title = null;
		m_Button_Back = null;
		
		m_Description = null;
		
		m_ScrollList = null;
		m_RefPanel = null;

		base.OnDestroy();
	}
	
	
	protected override void Awake() {
		base.Awake();
		
		m_PanelUpdate = null;
	}
	
	protected override void Start() {
		base.Start();
		
		SetLanguages();
	}
	
	protected override void Update() {
		base.Update();
		
		if(m_PanelUpdate != null)
		{
			m_PanelUpdate();
		}
	}
	
	private void PanelUpdate()
	{
		ScrollListTapAction(m_ScrollList.IndexItemCenter.ToString());
	}
	
	public override void ShowScreen() {
		
		base.ShowScreen();
		ADMSManager.TrackAppState("play:selectcharacter");
				
		m_PanelPosition = new List<Transform>();
		InitList();
		
		// This is set after StartCoroutine returns, yet the coroutine's final ScrollToItem still
		// sees it whenever the coroutine builds any panel, because it yields before reaching that
		// call.
		m_CurrentCharacterId = (int)ProgressionManager.Instance.m_PlayerType;
		
		// Updates the labels at once, before the list has been built.
		ScrollListTapAction(m_CurrentCharacterId.ToString());
	}
	
	public override void HideScreen() {
		UnsetCallback();
		m_ScrollList.ClearList(true);
		base.HideScreen();
	}
	
	protected override void ChangeCameraOnLoad() {
		base.ChangeCameraOnLoad();
	}
	
	private void SetCallback()
	{
		m_ScrollList.m_OnStartedMoving = ScrollListStarted;
		m_ScrollList.m_OnStoppedMoving = ScrollListStopped;
	}
	
	private void UnsetCallback()
	{
		m_ScrollList.m_OnStartedMoving = null;
		m_ScrollList.m_OnStoppedMoving = null;
	}
	
	/// <summary>
	/// The parameters are unused; the method only switches on the per-frame label updates.
	/// </summary>
	public void ScrollListStarted( UIScrollList i_ScrollList = null, MoveEventType i_MoveEventType = default(MoveEventType) )
	{
		m_PanelUpdate = PanelUpdate;
	}
	
	public void ScrollListStopped( UIScrollList i_ScrollList = null )
	{
		m_PanelUpdate = null;
		// Applies the item the list settled on, which can differ from the last centered item.
		ScrollListTapAction(m_ScrollList.SnappedItem.Index.ToString());
	}
	
	private void InitList()
	{
		StartCoroutine("InitDefaultListAsync");
	}
	
	private IEnumerator InitDefaultListAsync()
	{
		while(UIManager.instance == null)
		{
			yield return 0;
		}
		
		for(int i = 0; i < m_NbrOfCharacter ; i++)
		{
			GameObject panelObject = Instantiate(m_RefPanel) as GameObject;
			CharacterScreenPanel curPanel = panelObject.GetComponent<CharacterScreenPanel>();
			curPanel.m_StyleSheetMaster.SetCameraRecursivly(mCamera);
			
			yield return 0;
			// The cast treats panel index i as the Player.PlayerType value for that character;
			// ScrollListTapAction and PlayLevel use the same mapping.
			curPanel.SetInfos(i, ProgressionManager.Instance.SaveData.IsFishUnlocked((Player.PlayerType)i));
			
			UIManager.AddAction<CharacterScreenUI>(curPanel.m_Button, gameObject, "ScrollListTap", POINTER_INFO.INPUT_EVENT.TAP, i.ToString());
			
			m_ScrollList.AddItem(panelObject);
			
			m_PanelPosition.Add(panelObject.transform);
			
			// The list starts at the first item immediately; after the loop it animates to the
			// current character at m_ScrollListSpeed.
			if (i == 0)
			{
				m_ScrollList.ScrollToItem(0, 0);
			}
		}
		
		m_ScrollList.ScrollToItem(m_CurrentCharacterId, m_ScrollListSpeed);
		
		// Callbacks are hooked one frame after the final scroll starts; UnsetCallback in
		// HideScreen removes them.
		yield return 0;
		SetCallback();
	}
	
	public void Button_Back_OnClick() {
		ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":play:selectcharacter:back");	
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.LevelScreen);
		this.PlayBackButtonSfx();
	}
	
	public void Button_Next_OnClick() {
		PlayLevel();
	}
	
	public void ScrollListTap(string i_Id)
	{
		this.PlayButtonSfx();
		ScrollListTapAction(i_Id);
		// A tap both selects and tries to start, and PlayLevel uses the list's snapped item rather
		// than the tapped id.
		PlayLevel();
	}
	
	private void ScrollListTapAction(string i_Id)
	{
		m_CurrentCharacterId = int.Parse(i_Id);
		
		// Keys are built from the id; for example, id 2 reads id_CharacterScreen_Name_2 and
		// id_CharacterScreen_Name_2_Description.
		m_CharacterName.Text = LocalizationManager.Instance.GetString("id_CharacterScreen_Name_"+m_CurrentCharacterId);
		m_Description.Text = LocalizationManager.Instance.GetString("id_CharacterScreen_Name_"+m_CurrentCharacterId+"_Description");
		// Locked characters still show their text but do not replace the current player type.
		if(ProgressionManager.Instance.SaveData.IsFishUnlocked((Player.PlayerType)m_CurrentCharacterId))
		{
			ProgressionManager.Instance.m_PlayerType = (Player.PlayerType)m_CurrentCharacterId;
		}	
	}
	
	private void PlayLevel()
	{
		// Nothing happens for a locked character, so no sound plays either.
		if(ProgressionManager.Instance.SaveData.IsFishUnlocked((Player.PlayerType)m_ScrollList.SnappedItem.Index))
		{
			ProgressionManager.Instance.m_PlayerType = (Player.PlayerType)m_ScrollList.SnappedItem.Index;
			
			ADMSManager.TrackEvent(40, "pev1=" + ADMSManager.ms_AppName + ":play:selectcharacter:" + ProgressionManager.Instance.m_PlayerType.ToString().ToLower());	
			ADMSManager.TrackEvent(63, "pev1=" + ADMSManager.ms_AppName + ":play:selectcharacter:" + ProgressionManager.Instance.m_PlayerType.ToString().ToLower());	
			ApplicationManager.Instance.LoadLevel(ProgressionManager.Instance.GetLevelName());
			this.PlayButtonSfx();
		}
	}
	
	private void SetLanguages()
	{
		m_Title.Text = LocalizationManager.Instance.GetString("id_CharacterScreen_Title");
		m_Button_Back.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Back");
	}
}
