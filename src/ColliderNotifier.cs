using UnityEngine;

/// <summary>
/// Sits on a trigger (as Coral's harmonica radius) and tells another object what stays in and
/// leaves it: ColliderNotification(ColliderNotifierData) is sent to m_ObjectToNotify.
/// </summary>
public class ColliderNotifier : MonoBehaviour
{
	public enum ColliderNotifierType
	{
		OnTriggerStay,
		OnTriggerExit,
	}

	public class ColliderNotifierData
	{
		public Collider m_Collider;
		public ColliderNotifierType m_Type;

		public ColliderNotifierData(Collider i_Collider, ColliderNotifierType i_Type)
		{
			m_Collider = i_Collider;
			m_Type = i_Type;
		}
	}

	public GameObject m_ObjectToNotify;

	void OnTriggerStay(Collider i_Other)
	{
		Notify(i_Other, ColliderNotifierType.OnTriggerStay);
	}

	void OnTriggerExit(Collider i_Other)
	{
		Notify(i_Other, ColliderNotifierType.OnTriggerExit);
	}

	private void Notify(Collider i_Other, ColliderNotifierType i_Type)
	{
		if(m_ObjectToNotify != null)
		{
			m_ObjectToNotify.SendMessage("ColliderNotification", new ColliderNotifierData(i_Other, i_Type), SendMessageOptions.DontRequireReceiver);
		}
	}
}
