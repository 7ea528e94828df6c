/*
 * Raises Began or Ended with this GameObject when Begin or End is called, and does nothing if no
 * one has subscribed. OnDestroy drops both subscriber lists.
 */
using UnityEngine;

public class AnimationGeneralEvents : MonoBehaviour
{
	public event GameObjectEvent Began;
	public event GameObjectEvent Ended;

	private void OnDestroy()
	{
		Began = null;
		Ended = null;
	}

	public void Begin()
	{
		if (this.Began != null)
		{
			this.Began(base.gameObject);
		}
	}

	public void End()
	{
		if (this.Ended != null)
		{
			this.Ended(base.gameObject);
		}
	}
}
