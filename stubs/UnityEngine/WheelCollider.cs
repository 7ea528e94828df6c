// Stand-in for UnityEngine.WheelCollider: a wheel (center, radius) on a suspension. As in Unity it
// is not hit by rays and makes no contacts; it is grounded when a short ray down the suspension
// (radius plus suspensionDistance) from its center meets a collider that is not its own body's, and
// on the ground it holds its moving body up: the wheel never sinks deeper than its radius.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;
		float m_SuspensionDistance = 0.3f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float suspensionDistance { get { return m_SuspensionDistance; } set { m_SuspensionDistance = value; } }
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }

		float WorldRadius { get { return Mathf.Abs(m_Radius) * MaxScale(-1); } }

		public override Bounds bounds
		{
			get
			{
				float r = WorldRadius;
				return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
			}
		}

		public bool isGrounded
		{
			get
			{
				RaycastHit hit;
				return IsLive && Ground(out hit);
			}
		}

		bool Ground(out RaycastHit hit)
		{
			Ray ray = new Ray(transform.TransformPoint(m_Center), -transform.up);
			return Physics.Cast(ray, 0f, WorldRadius + m_SuspensionDistance, Physics.DefaultRaycastLayers, attachedRigidbody, false, out hit, null);
		}

		/// <summary>
		/// After the bodies moved (Physics.Step): a wheel sunk into the ground lifts its body (moved by
		/// the physics) back to rest on it, and the body stops going down.
		/// </summary>
		internal void HoldUp()
		{
			Rigidbody body = attachedRigidbody;
			RaycastHit hit;
			if (body == null || body.isKinematic || !Ground(out hit) || hit.distance >= WorldRadius) return;
			Vector3 up = transform.up;
			body.position += up * (WorldRadius - hit.distance);
			float down = Vector3.Dot(body.velocity, up);
			if (down < 0f) body.velocity -= up * down;
		}
	}
}
