using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The marble collection: the story marbles and the unique marbles, each shown when caught, with a
/// new badge on the ones just caught, and how many of each are caught. The new marks are cleared
/// when the screen is left; a button opens the challenge marbles.
/// </summary>
public class CollectionScreenUI : UIScreen {
	
	public SpriteText m_Title;
	public SpriteText m_StoryCounter;
	public SpriteText m_UniqueCounter;
	public UIButton m_Button_Back;
	public Transform m_StoryLine;
	public Transform m_UniqueLine;
	public GameObject m_RefTexture;
	public GameObject m_newBadgePrefab;
	
	private List<CollectionMarbleScreenMiniPanel> m_MarbleTextureList;
	
	public override void ShowScreen() {
		base.ShowScreen();
		m_Title.Text = LocalizationManager.Instance.GetString("id_Screen_Collection_Title");
		m_Button_Back.Text = LocalizationManager.Instance.GetString("id_Generic_Button_Back");
		
		m_MarbleTextureList = new List<CollectionMarbleScreenMiniPanel>();
		AddMarbles(GUIConfig.GUI_MARBLES_STORY_ID, m_StoryLine, m_StoryCounter);
		AddMarbles(GUIConfig.GUI_MARBLES_UNIQUE_ID, m_UniqueLine, m_UniqueCounter);
	}
	
	public override void HideScreen() {
		// Destroying a marble also destroys its badge.
		foreach(CollectionMarbleScreenMiniPanel marble in m_MarbleTextureList)
		{
			Destroy(marble.gameObject);
		}
		ProgressionManager.Instance.SaveData.ClearNewMarble();
		
		base.HideScreen();
	}
	
	private void AddMarbles(MarbleInfo[] i_Marbles, Transform i_Line, SpriteText i_Counter)
	{
		GameData saveData = ProgressionManager.Instance.SaveData;
		foreach(MarbleInfo marble in i_Marbles)
		{
			int index = GUIConfig.GUI_MARBLES_ID.IndexOf(marble);
			CollectionMarbleScreenMiniPanel newTexture = (Instantiate(m_RefTexture) as GameObject).GetComponent<CollectionMarbleScreenMiniPanel>();
			newTexture.name = marble.m_filename;
			newTexture.transform.parent = i_Line;
			newTexture.m_StyleSheetMaster.SetCameraRecursivly(mCamera);
			newTexture.SetInfos(marble.m_filename);
			newTexture.m_Renderer.enabled = saveData.GetMarble(index);
			
			if(saveData.IsNewMarble(index))
			{
				GameObject newBadgeObject = Instantiate(m_newBadgePrefab) as GameObject;
				newBadgeObject.transform.parent = newTexture.transform;
				newBadgeObject.GetComponent<StyleSheet>().SetCameraRecursivly(mCamera);
			}
			m_MarbleTextureList.Add(newTexture);
		}
		i_Counter.Text = GUIConfig.GetCaughtMarblesCount(i_Marbles) + "/" + i_Marbles.Length;
	}
	
	public void Button_ChallengeMarble_OnClick() {
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.ChallengeMarbleSelectionScreen);
		this.PlayButtonSfx();
	}
	
	public void Button_Back_OnClick() {
		ApplicationManager.Instance.LoadScreen(ApplicationConfig.SCREEN.MainMenuScreen);
		PlayBackButtonSfx();
	}
}
