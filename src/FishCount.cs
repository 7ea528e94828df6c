/*
 * Shows a fish count by writing the given integer into m_SpriteText.
 */
using UnityEngine;

public class FishCount : MonoBehaviour
{
	public SpriteText m_SpriteText;

	void Start () 
	{
	
	}

    public void SetFishValue(int i_FishValue)
    {
        m_SpriteText.Text = i_FishValue.ToString();
    }

}
