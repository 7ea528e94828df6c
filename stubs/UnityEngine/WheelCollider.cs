// Stand-in for UnityEngine.WheelCollider: a wheel (radius, centred on its object) on a suspension.
// As in Unity it is not hit by rays and makes no contacts; it is grounded when a short ray down the
// suspension (radius plus Unity's default suspension distance) from its center meets a collider
// that is not its own body's, and on the ground it holds its moving body up: the wheel never sinks
// deeper than its radius.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		const float SuspensionDistance = 0.3f;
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
			Ray ray = new Ray(transform.position, -transform.up);
			return Physics.Cast(ray, 0f, WorldRadius + SuspensionDistance, Physics.DefaultRaycastLayers, attachedRigidbody, false, out hit, null);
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
