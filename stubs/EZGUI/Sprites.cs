// Stand-in for the EZGUI plug-in's sprite components: SpriteText (a text mesh, its Text) and
// PackedSprite (a sprite, used only as a component). Nothing is drawn.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	[SerializeField]
	string m_Text = "";

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value; }
	}
}

public class PackedSprite : MonoBehaviour
{
}
