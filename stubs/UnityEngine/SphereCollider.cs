// Stand-in for UnityEngine.SphereCollider: a sphere (radius) centred on its object; the radius
// scales with the largest axis of the lossy scale, as in Unity.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		float WorldRadius { get { return Mathf.Abs(m_Radius) * MaxScale(-1); } }

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius;
				return new Bounds(transform.position, new Vector3(r, r, r) * 2f);
			}
		}

		internal override bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
		{
			return CastSphere(ray, transform.position, WorldRadius + inflate, out distance, out normal);
		}
	}
}
