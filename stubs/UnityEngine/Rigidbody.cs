// Stand-in for UnityEngine.Rigidbody, plainly: each fixed step (Physics.Step) a body that is not
// kinematic nor asleep takes the forces added since the last step (as if its mass were 1) and
// gravity when it uses it, and moves by its velocity and spins by its angular velocity, less the
// frozen axes. There is no collision response; SweepTest sweeps the body's bounds against the other
// (solid) colliders.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		// Velocity change of the forces added since the last step.
		Vector3 m_PendingVelocity;
		bool m_IsKinematic;
		bool m_UseGravity = true;
		bool m_Sleeping;
		RigidbodyConstraints m_Constraints;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public bool IsSleeping() { return m_Sleeping; }
		public void Sleep() { m_Sleeping = true; }
		public void WakeUp() { m_Sleeping = false; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_IsKinematic) return;
			switch (mode)
			{
				case ForceMode.Force:
				case ForceMode.Acceleration: m_PendingVelocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: m_PendingVelocity += force; break;
			}
			m_Sleeping = false;
		}

		/// <summary>A push away from the explosion (its center lowered by upwardsModifier), fading to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 center = WorldCenter();
			Vector3 away = center - (explosionPosition - Vector3.up * upwardsModifier);
			float distance = (center - explosionPosition).magnitude;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			if (falloff <= 0f) return;
			AddForce(away.normalized * (explosionForce * falloff), mode);
		}

		/// <summary>
		/// Would the body, moved along direction by maxDistance, meet another collider before the end of
		/// the move (one it would only touch there is not met; triggers stop nothing)? The first met goes
		/// in hitInfo.
		/// </summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			Bounds own;
			if (!OwnBounds(out own) || direction == Vector3.zero) return false;
			Ray ray = new Ray(own.center, direction);
			bool found = false;
			foreach (Collider c in Physics.LiveColliders())
			{
				if ((Physics.DefaultRaycastLayers & (1 << c.gameObject.layer)) == 0 || c.isTrigger || c.attachedRigidbody == this) continue;
				Bounds grown = c.bounds;
				grown.extents += own.extents;
				float distance;
				if (!grown.IntersectRay(ray, out distance) || distance < 0f || distance >= maxDistance) continue;
				if (found && distance >= hitInfo.m_Distance) continue;
				hitInfo = Physics.Hit(c, ray, 0f, distance, -ray.direction);
				hitInfo.m_Point = c.bounds.ClosestPoint(ray.GetPoint(distance));
				found = true;
			}
			return found;
		}

		Vector3 WorldCenter()
		{
			Bounds own;
			return OwnBounds(out own) ? own.center : transform.position;
		}

		/// <summary>The bounds of the body's own live colliders (not triggers).</summary>
		bool OwnBounds(out Bounds own)
		{
			own = new Bounds();
			bool any = false;
			foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
			{
				if (!c.IsLive || c.isTrigger || c is WheelCollider || c.attachedRigidbody != this) continue;
				if (any) own.Encapsulate(c.bounds);
				else own = c.bounds;
				any = true;
			}
			return any;
		}

		internal void Integrate(float dt)
		{
			if (m_IsKinematic || m_Sleeping)
			{
				m_PendingVelocity = Vector3.zero;
				return;
			}
			m_Velocity += m_PendingVelocity;
			m_PendingVelocity = Vector3.zero;
			if (m_UseGravity) m_Velocity += Physics.gravity * dt;
			for (int i = 0; i < 3; i++)
			{
				if (((int)m_Constraints & (2 << i)) != 0) m_Velocity[i] = 0f;
				if (((int)m_Constraints & (16 << i)) != 0) m_AngularVelocity[i] = 0f;
			}
			Transform t = transform;
			t.position += m_Velocity * dt;
			float speed = m_AngularVelocity.magnitude;
			if (speed > 0f) t.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed) * t.rotation;
		}
	}
}
