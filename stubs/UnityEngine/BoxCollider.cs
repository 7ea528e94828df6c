// Stand-in for UnityEngine.BoxCollider: a box (center, size) in the object's local space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds { get { return transform.BoxBounds(m_Center, m_Size); } }

		internal override bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
		{
			return CastBox(ray, m_Center, m_Size, inflate, out distance, out normal);
		}
	}
}
