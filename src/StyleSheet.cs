using DravatroExtensionMethods;
using UnityEngine;

/// <summary>
/// The look of a piece of UI made at run time (a panel, a badge): the camera that shows it. The
/// piece is kept on that camera's layer so that the camera draws it.
/// </summary>
public class StyleSheet : MonoBehaviour
{
	public Camera m_Camera;

	/// <summary>
	/// Gives i_Camera to this style sheet and every one below it, and applies it.
	/// </summary>
	public void SetCameraRecursivly(Camera i_Camera)
	{
		foreach (StyleSheet l_Style in GetComponentsInChildren<StyleSheet>(true))
		{
			l_Style.m_Camera = i_Camera;
			l_Style.Update();
		}
	}

	public void Update()
	{
		if (m_Camera != null && gameObject.layer != m_Camera.gameObject.layer)
		{
			gameObject.SetLayerRecursively(m_Camera.gameObject.layer);
		}
	}
}
