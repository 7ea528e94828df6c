/*
 * When the tag's activate effect ends, plays ON if the player is idle and the button is not held,
 * or OFF while the player is moving.
 */
using UnityEngine;

public class PlayerTagAnimEvent : MonoBehaviour
{
	public void FXPlayerActivateEnd ()
	{
		Player player = RefManager.Instance.m_Player;
		player.m_IsFXPlayerTagActivateEnded = true;
		if(!Input.GetMouseButton(0) && !player.IsMoving())
		{
			player.LaunchPlayerTagAnim("FX_PlayerTag_ON");
		}
		else if(player.IsMoving())
		{
			player.LaunchPlayerTagAnim("FX_PlayerTag_OFF");
		}
	}
}
