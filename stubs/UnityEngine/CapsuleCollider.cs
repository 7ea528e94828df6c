// Stand-in for UnityEngine.CapsuleCollider: a capsule (center, radius, height) along the local Y
// axis (Unity's default direction) in the object's local space; the height scales with its axis and
// the radius with the largest of the two others, as in Unity.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;
		float m_Height = 2f;
		// The local axis of the capsule: Y.
		const int Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		/// <summary>The world segment between the centres of the two end spheres, and their radius.</summary>
		void Segment(out Vector3 a, out Vector3 b, out float radius)
		{
			Transform t = transform;
			Vector3 axis = Vector3.zero;
			axis[Direction] = 1f;
			radius = Mathf.Abs(m_Radius) * MaxScale(Direction);
			float half = Mathf.Max(0f, Mathf.Abs(m_Height * t.lossyScale[Direction]) * 0.5f - radius);
			Vector3 c = t.TransformPoint(m_Center);
			Vector3 up = (t.rotation * axis) * half;
			a = c - up;
			b = c + up;
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 a, b;
				float r;
				Segment(out a, out b, out r);
				Bounds box = new Bounds(a, new Vector3(r, r, r) * 2f);
				box.Encapsulate(new Bounds(b, new Vector3(r, r, r) * 2f));
				return box;
			}
		}

		internal override bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
		{
			Vector3 a, b;
			float r;
			Segment(out a, out b, out r);
			r += inflate;
			distance = float.PositiveInfinity;
			normal = Vector3.zero;
			Vector3 ab = b - a;
			float length = ab.magnitude;
			Vector3 axis = length > 1e-6f ? ab / length : Vector3.zero;
			Vector3 w = ray.origin - a;
			// Starting inside: no hit.
			float along = Mathf.Clamp(Vector3.Dot(w, axis), 0f, length);
			if ((ray.origin - (a + axis * along)).sqrMagnitude < r * r) return false;
			// The side of the cylinder.
			Vector3 dp = ray.direction - axis * Vector3.Dot(ray.direction, axis);
			Vector3 wp = w - axis * Vector3.Dot(w, axis);
			float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(wp, dp), qc = wp.sqrMagnitude - r * r;
			float disc = qb * qb - 4f * qa * qc;
			if (qa > 1e-9f && disc >= 0f)
			{
				float t = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
				float s = Vector3.Dot(w + ray.direction * t, axis);
				if (t >= 0f && s >= 0f && s <= length)
				{
					distance = t;
					normal = (wp + dp * t).normalized;
				}
			}
			// The two end spheres.
			float d;
			Vector3 n;
			if (CastSphere(ray, a, r, out d, out n) && d < distance) { distance = d; normal = n; }
			if (CastSphere(ray, b, r, out d, out n) && d < distance) { distance = d; normal = n; }
			return distance < float.PositiveInfinity;
		}
	}
}
