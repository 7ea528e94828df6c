// Stand-in for UnityEngine.Collision and UnityEngine.ContactPoint: what OnCollisionEnter/Stay/Exit
// receive about the other side (see Physics: one contact, where self reaches into the other side).
namespace UnityEngine
{
	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;

		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider.transform; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal Collider m_ThisCollider;
		internal Collider m_OtherCollider;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
	}
}
