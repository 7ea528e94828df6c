using UnityEngine;

/// <summary>
/// A pack's panel in the section screen and the challenge marble selection, or a level's in the
/// level screen: its title, its counter and a padlock when it is locked. Its button is named after
/// the pack's or the level's index so it can be told apart.
/// </summary>
public class SectionScreenPanel : MonoBehaviour
{
	#region DESIGNER CODE
	public StyleSheet m_StyleSheetMaster;
	public UIButton m_Button;
	public SpriteText m_Title;
	public SpriteText m_CounterText;
	public GameObject m_Lock;
	#endregion DESIGNER CODE

	[HideInInspector]
	public string m_Id = string.Empty;

	private bool m_IsUnlock = false;

	public bool IsUnlock
	{
		get { return m_IsUnlock; }
		set
		{
			m_IsUnlock = value;
			m_Lock.SetActive(!m_IsUnlock);
		}
	}

	public void SetAsSectionPanel(int i_PackIndex)
	{
		m_Id = i_PackIndex.ToString();
		m_Button.name = "Button_Section_" + i_PackIndex;
	}

	public void SetAsLevelPanel(int i_LevelIndex)
	{
		m_Button.name = "Button_Level_" + i_LevelIndex;
	}
}
