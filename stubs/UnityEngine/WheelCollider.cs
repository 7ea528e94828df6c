// Stand-in for UnityEngine.WheelCollider: a wheel (center, radius) on a suspension. As in Unity it
// is not hit by rays and makes no contacts; it is grounded when a short ray down the suspension
// (radius plus suspensionDistance) from its center meets a collider that is not its own body's.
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
				if (!IsLive) return false;
				RaycastHit hit;
				Ray ray = new Ray(transform.TransformPoint(m_Center), -transform.up);
				return Physics.Cast(ray, 0f, WorldRadius + m_SuspensionDistance, Physics.DefaultRaycastLayers, attachedRigidbody, false, out hit, null);
			}
		}
	}
}
