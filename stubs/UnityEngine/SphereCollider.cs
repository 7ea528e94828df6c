// Stand-in for UnityEngine.SphereCollider: a sphere (center, radius) in the object's local space;
// the radius scales with the largest axis of the lossy scale, as in Unity.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		float WorldRadius { get { return Mathf.Abs(m_Radius) * MaxScale(-1); } }

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius;
				return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
			}
		}

		internal override bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
		{
			return CastSphere(ray, transform.TransformPoint(m_Center), WorldRadius + inflate, out distance, out normal);
		}
	}
}
