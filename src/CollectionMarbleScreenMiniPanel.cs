using UnityEngine;

/// <summary>
/// A marble's picture on the challenge board (and in the zoom popup).
/// </summary>
public class CollectionMarbleScreenMiniPanel : MonoBehaviour
{
	#region DESIGNER CODE
	public StyleSheet m_StyleSheetMaster;
	public Renderer m_Renderer;
	#endregion DESIGNER CODE

	/// <summary>
	/// Shows the marble texture i_TextureFileName (GUIConfig's marble file names).
	/// </summary>
	public void SetInfos(string i_TextureFileName)
	{
		m_Renderer.material.mainTexture = Resources.Load(GUIConfig.m_MARBLES_DYNAMIC_PATH + i_TextureFileName) as Texture;
	}
}
