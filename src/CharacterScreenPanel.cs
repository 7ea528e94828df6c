using UnityEngine;

/// <summary>
/// A fish's panel in the character screen's list: its portrait, its name and a padlock when it is
/// locked. Its button is named after the fish's index so it can be told apart.
/// </summary>
public class CharacterScreenPanel : MonoBehaviour
{
	#region DESIGNER CODE
	public StyleSheet m_StyleSheetMaster;
	public UIButton m_Button;
	public SpriteText m_Name;
	public Renderer m_Portrait;
	public GameObject m_Lock;
	#endregion DESIGNER CODE

	public void SetInfos(int i_CharacterIndex, bool i_IsUnlocked)
	{
		m_Button.name = "Button_Character_" + i_CharacterIndex;
		m_Name.Text = LocalizationManager.Instance.GetString("id_CharacterScreen_Name_" + i_CharacterIndex);
		m_Portrait.material.mainTexture = Resources.Load(GUIConfig.m_CHARACTER_SCREEN_PATH + GUIConfig.m_FISH_PREFIX + i_CharacterIndex) as Texture;
		m_Lock.SetActive(!i_IsUnlocked);
	}
}
