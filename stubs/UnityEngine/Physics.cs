// Stand-in for UnityEngine.Physics, plainly: rays, sphere casts and sphere overlaps against the
// enabled colliders of active objects on the layers of a mask (triggers included, as in Unity 4),
// and each fixed step (EngineHost.Step) the rigidbodies moved by their velocity and held up by their
// wheels, then the trigger and collision messages (enter, stay, exit) for colliders whose world bounds
// overlap. No other collision response: bodies pass through each other.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		internal const int DefaultRaycastLayers = ~(1 << 2);
		const int AllLayers = -1;

		static readonly Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
		static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

		class Contact
		{
			public Collider A, B;
			public bool Trigger;
		}

		public static Vector3 gravity { get { return s_Gravity; } }

		#region Queries
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray, 0f, distance, layerMask, null, true, out hitInfo, null);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> all = new List<RaycastHit>();
			RaycastHit hit;
			Cast(ray, 0f, distance, layerMask, null, true, out hit, all);
			return all.ToArray();
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray, radius, distance, layerMask, null, true, out hitInfo, null);
		}

		/// <summary>The colliders whose bounds reach into the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius)
					list.Add(c);
			return list.ToArray();
		}

		/// <summary>
		/// The nearest collider on the mask that a sphere of that radius (0: a ray) meets along the ray
		/// within maxDistance, skipping the colliders of ignoreBody; every hit goes into all if given.
		/// </summary>
		internal static bool Cast(Ray ray, float radius, float maxDistance, int layerMask, Rigidbody ignoreBody, bool hitTriggers, out RaycastHit hitInfo, List<RaycastHit> all)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			if (ray.direction == Vector3.zero) return false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (!hitTriggers && c.isTrigger)) continue;
				if (ignoreBody != null && c.attachedRigidbody == ignoreBody) continue;
				float distance;
				Vector3 normal;
				if (!c.Cast(ray, radius, out distance, out normal) || distance > maxDistance) continue;
				RaycastHit hit = Hit(c, ray, radius, distance, normal);
				if (all != null) all.Add(hit);
				if (!found || distance < hitInfo.m_Distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		internal static RaycastHit Hit(Collider c, Ray ray, float radius, float distance, Vector3 normal)
		{
			RaycastHit hit = new RaycastHit();
			hit.m_Collider = c;
			hit.m_Distance = distance;
			hit.m_Normal = normal;
			hit.m_Point = ray.GetPoint(distance) - normal * radius;
			return hit;
		}

		/// <summary>The colliders that take part: enabled, on live active objects; wheels only ground themselves.</summary>
		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Collider col = c as Collider;
					if (col != null && !(col is WheelCollider) && col.IsLive) list.Add(col);
				}
			}
			return list;
		}
		#endregion

		#region Fixed step
		/// <summary>One fixed step: the bodies move, their wheels hold them up, then the contact messages.</summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<WheelCollider> wheels = new List<WheelCollider>();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body != null) body.Integrate(dt);
				foreach (Component c in go.m_Components)
					if (c is WheelCollider && ((WheelCollider)c).IsLive) wheels.Add((WheelCollider)c);
			}
			foreach (WheelCollider wheel in wheels) wheel.HoldUp();
			UpdateContacts();
		}

		static void UpdateContacts()
		{
			List<Collider> colliders = LiveColliders();
			int n = colliders.Count;
			Bounds[] bounds = new Bounds[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				bounds[i] = colliders[i].bounds;
				bodies[i] = colliders[i].attachedRigidbody;
			}
			Dictionary<long, Contact> current = new Dictionary<long, Contact>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb) continue;
					bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
					// A collision needs a body that the physics moves; a trigger any body.
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					if (!bounds[i].Intersects(bounds[j])) continue;
					Contact contact = new Contact();
					contact.A = colliders[i];
					contact.B = colliders[j];
					contact.Trigger = trigger;
					current[Key(contact.A, contact.B)] = contact;
				}
			Dictionary<long, Contact> previous = s_Contacts;
			s_Contacts = current;
			foreach (KeyValuePair<long, Contact> pair in current)
			{
				Contact before;
				bool stay = previous.TryGetValue(pair.Key, out before) && before.Trigger == pair.Value.Trigger;
				if (!stay && before != null) Send(before, "Exit");
				Send(pair.Value, stay ? "Stay" : "Enter");
			}
			foreach (KeyValuePair<long, Contact> pair in previous)
				if (!current.ContainsKey(pair.Key)) Send(pair.Value, "Exit");
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { int swap = x; x = y; y = swap; }
			return ((long)x << 32) | (uint)y;
		}

		static void Send(Contact contact, string phase)
		{
			if (contact.Trigger)
			{
				SendTo(contact.A, "OnTrigger" + phase, contact.B);
				SendTo(contact.B, "OnTrigger" + phase, contact.A);
			}
			else
			{
				SendTo(contact.A, "OnCollision" + phase, MakeCollision(contact.A, contact.B));
				SendTo(contact.B, "OnCollision" + phase, MakeCollision(contact.B, contact.A));
			}
		}

		/// <summary>To the collider's GameObject, and to its body's when that is another one; not to a dead or inactive object.</summary>
		static void SendTo(Collider self, string message, object argument)
		{
			GameObject go = self.gameObject;
			if (!go.m_Destroyed && go.activeInHierarchy) go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// What self is told about other: one contact, its normal pointing from other to self, at the
		/// middle of the overlap and, along the normal, where self reaches deepest into other (a box
		/// resting on the ground touches it with its bottom face).
		/// </summary>
		static Collision MakeCollision(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			int axis = 0;
			for (int i = 1; i < 3; i++)
				if (hi[i] - lo[i] < hi[axis] - lo[axis]) axis = i;
			Vector3 normal = Vector3.zero;
			normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			ContactPoint contact = new ContactPoint();
			contact.m_Point = (lo + hi) * 0.5f;
			contact.m_Point[axis] = normal[axis] > 0f ? lo[axis] : hi[axis];
			contact.m_Normal = normal;
			contact.m_ThisCollider = self;
			contact.m_OtherCollider = other;
			Collision collision = new Collision();
			collision.m_Collider = other;
			collision.m_Contacts = new ContactPoint[] { contact };
			return collision;
		}
		#endregion

		internal static void ResetState()
		{
			s_Contacts.Clear();
		}
	}
}
