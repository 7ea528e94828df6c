// Stand-in for UnityEngine.Collider: the base of the colliders (box, sphere, capsule, mesh, wheel).
// A collider is a shape on its GameObject's layer, placed by the transform (position, rotation,
// lossy scale); Physics casts rays against the shape and finds overlaps of the world bounds.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		/// <summary>The Rigidbody on this GameObject or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		/// <summary>The world-space box that holds the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!Cast(ray, 0f, out distance, out normal) || distance > maxDistance) return false;
			hitInfo = Physics.Hit(this, ray, 0f, distance, normal);
			return true;
		}

		/// <summary>Takes part in queries and contacts: enabled, on a live, active object.</summary>
		internal bool IsLive { get { return m_Enabled && !m_Destroyed && gameObject.InScene && gameObject.activeInHierarchy; } }

		/// <summary>
		/// Where the ray enters the shape grown by inflate (a sphere of that radius swept along the
		/// ray): distance along the ray and the surface normal there. No hit when the ray starts inside.
		/// </summary>
		internal virtual bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		/// <summary>Ray against a box (center, size) in the transform's local space.</summary>
		internal bool CastBox(Ray ray, Vector3 center, Vector3 size, float inflate, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Quaternion inverse = Quaternion.Inverse(t.rotation);
			Vector3 o = inverse * (ray.origin - t.position);
			Vector3 d = inverse * ray.direction;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float s = Mathf.Abs(scale[i]);
				if (s < 1e-6f) return false;
				float o1 = o[i] / scale[i], d1 = d[i] / scale[i];
				float half = Mathf.Abs(size[i]) * 0.5f + inflate / s;
				float lo = center[i] - half, hi = center[i] + half;
				if (Mathf.Abs(d1) < 1e-9f)
				{
					if (o1 < lo || o1 > hi) return false;
					continue;
				}
				float t1 = (lo - o1) / d1, t2 = (hi - o1) / d1;
				if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
				if (t1 > enter) { enter = t1; axis = i; }
				if (t2 < exit) exit = t2;
			}
			if (axis < 0 || enter > exit || enter < 0f) return false;
			Vector3 local = Vector3.zero;
			local[axis] = (d[axis] / scale[axis] > 0f ? -1f : 1f) / scale[axis];
			distance = enter;
			normal = (t.rotation * local).normalized;
			return true;
		}

		/// <summary>Ray against a sphere in world space.</summary>
		internal static bool CastSphere(Ray ray, Vector3 center, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 w = ray.origin - center;
			float b = Vector3.Dot(w, ray.direction);
			float c = w.sqrMagnitude - radius * radius;
			if (c < 0f || b > 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			distance = -b - Mathf.Sqrt(disc);
			normal = (ray.GetPoint(distance) - center).normalized;
			return true;
		}

		/// <summary>The largest of the lossy scale's axes, as Unity scales a radius.</summary>
		internal float MaxScale(int skipAxis)
		{
			Vector3 s = transform.lossyScale;
			float m = 0f;
			for (int i = 0; i < 3; i++)
				if (i != skipAxis) m = Mathf.Max(m, Mathf.Abs(s[i]));
			return m;
		}
	}
}
