using UnityEngine;

/// <summary>
/// Sits on a renderer's object and passes its OnBecameVisible / OnBecameInvisible on to another
/// object (the player adds one to its mesh so its own handlers hear of its visibility).
/// </summary>
public class VisibilityNotifier : MonoBehaviour
{
	public GameObject m_ObjectToNotify;

	void OnBecameVisible()
	{
		if(m_ObjectToNotify != null)
		{
			m_ObjectToNotify.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnBecameInvisible()
	{
		if(m_ObjectToNotify != null)
		{
			m_ObjectToNotify.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
		}
	}
}
