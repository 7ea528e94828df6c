using UnityEngine;

/// <summary>
/// Shows one marble large with its text, both set through the statics before
/// PopupManager.ShowPopup(POPUP.MarbleZoomPopup): the marble's texture file name and the text.
/// </summary>
public class MarbleZoomPopup : AbstractPopup
{
	#region Statics
	public static string m_marbleID = string.Empty;
	public static string m_marbleText = string.Empty;
	#endregion

	#region DESIGNER CODE
	public CollectionMarbleScreenMiniPanel m_Marble;
	public SpriteText m_Text;
	#endregion DESIGNER CODE

	#region States
	protected override void StateIntroEnter()
	{
		m_Marble.m_StyleSheetMaster.SetCameraRecursivly(mCamera);
		m_Marble.SetInfos(m_marbleID);
		m_Text.Text = m_marbleText;

		base.StateIntroEnter();
	}
	#endregion
}
