// Stand-in for UnityEngine.Camera: Camera.main (the first enabled camera on an active object tagged
// MainCamera) and a real perspective or orthographic projection from the camera's transform (it
// looks down its forward axis) onto the whole Screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_FieldOfView = 60f;
		bool m_Orthographic;
		float m_OrthographicSize = 5f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		float m_Depth;
		int m_CullingMask = -1;

		public static Camera main
		{
			get
			{
				foreach (Camera c in All())
					if (c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>The enabled cameras of active objects, in creation order.</summary>
		internal static List<Camera> All()
		{
			List<Camera> list = new List<Camera>();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					Camera cam = c as Camera;
					if (cam != null && cam.enabled && !cam.m_Destroyed) list.Add(cam);
				}
			}
			return list;
		}

		/// <summary>Vertical field of view, in degrees.</summary>
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		/// <summary>Half the view's height in world units, when orthographic.</summary>
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

		/// <summary>Width over height of the pixel rect.</summary>
		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		/// <summary>Half the view's width and height at one unit in front of the camera (perspective) or at any depth (orthographic).</summary>
		Vector2 HalfExtents()
		{
			float halfHeight = m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		/// <summary>A point in the camera's space (x right, y up, z forward) to the viewport (z: the depth).</summary>
		internal Vector3 CameraToViewport(Vector3 p)
		{
			Vector2 half = HalfExtents();
			float w = m_Orthographic ? 1f : p.z;
			return new Vector3(0.5f + 0.5f * p.x / (w * half.x), 0.5f + 0.5f * p.y / (w * half.y), p.z);
		}

		Vector3 ViewportToCamera(Vector3 v)
		{
			Vector2 half = HalfExtents();
			float w = m_Orthographic ? 1f : v.z;
			return new Vector3((v.x - 0.5f) * 2f * half.x * w, (v.y - 0.5f) * 2f * half.y * w, v.z);
		}

		internal Vector3 WorldToCamera(Vector3 position)
		{
			return Quaternion.Inverse(transform.rotation) * (position - transform.position);
		}

		Vector3 CameraToWorld(Vector3 p) { return transform.position + transform.rotation * p; }

		Vector3 ViewportToScreen(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		Vector3 ScreenToViewport(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}

		/// <summary>Screen pixels (from the bottom left); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreen(CameraToViewport(WorldToCamera(position)));
		}

		/// <summary>The world point at the screen position, position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return CameraToWorld(ViewportToCamera(ScreenToViewport(position)));
		}

		/// <summary>The ray from the near plane through the screen position.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewport(position);
			Vector3 near = CameraToWorld(ViewportToCamera(new Vector3(v.x, v.y, m_NearClipPlane)));
			if (m_Orthographic) return new Ray(near, transform.forward);
			Vector3 far = CameraToWorld(ViewportToCamera(new Vector3(v.x, v.y, m_FarClipPlane)));
			return new Ray(near, far - near);
		}

		/// <summary>Can the camera see some of the box? Its corners against the six planes of the view.</summary>
		internal bool Sees(Bounds box)
		{
			Vector3[] corners = new Vector3[8];
			Vector3 lo = box.min, hi = box.max;
			for (int i = 0; i < 8; i++)
				corners[i] = WorldToCamera(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
			Vector2 half = HalfExtents();
			// Each plane as a test that holds for a point outside it.
			for (int plane = 0; plane < 6; plane++)
			{
				bool allOutside = true;
				foreach (Vector3 p in corners)
				{
					float w = m_Orthographic ? 1f : p.z;
					bool outside;
					switch (plane)
					{
						case 0: outside = p.z < m_NearClipPlane; break;
						case 1: outside = p.z > m_FarClipPlane; break;
						case 2: outside = p.x < -half.x * w; break;
						case 3: outside = p.x > half.x * w; break;
						case 4: outside = p.y < -half.y * w; break;
						default: outside = p.y > half.y * w; break;
					}
					if (!outside) { allOutside = false; break; }
				}
				if (allOutside) return false;
			}
			return true;
		}
	}
}
