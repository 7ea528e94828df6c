// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: holders of the
// material, and the visibility Unity works out when it draws. The mesh is art and is not here:
// the renderer's bounds are a box in local space that the view may give ("center", "size"; a unit
// cube at the object's position, under its scale, if not). Once a frame after LateUpdate
// (EngineHost.Step) each renderer is visible when it is enabled on an active object and its
// bounds are in the view of an enabled camera whose culling mask holds its layer; a change sends
// OnBecameVisible or OnBecameInvisible to its GameObject.
namespace UnityEngine
{
	public class Renderer : Component
	{
		// Set by the view.
		internal Vector3 center = Vector3.zero;
		internal Vector3 size = Vector3.one;
		bool m_Enabled = true;
		// Not copied by Instantiate: a new renderer has not been seen yet.
		[System.NonSerialized] bool m_IsVisible;
		Material m_Material;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_IsVisible; } }
		public Bounds bounds { get { return transform.BoxBounds(center, size); } }

		/// <summary>This renderer's own copy of its material, made on first access as Unity does (a blank one if it had none).</summary>
		public Material material
		{
			get
			{
				if ((object)m_Material == null) m_Material = new Material(Shader.Find("Diffuse"));
				if (m_Material.m_Owner != this)
				{
					Material own = new Material(m_Material);
					own.name = m_Material.name + " (Instance)";
					own.m_Owner = this;
					m_Material = own;
				}
				return m_Material;
			}
		}

		/// <summary>Works out every renderer's visibility and tells the GameObjects whose renderer changed.</summary>
		internal static void UpdateVisibility()
		{
			System.Collections.Generic.List<Camera> cameras = Camera.All();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					Renderer r = c as Renderer;
					if (r == null || r.m_Destroyed) continue;
					bool visible = false;
					if (r.m_Enabled && go.activeInHierarchy)
					{
						Bounds b = r.bounds;
						foreach (Camera cam in cameras)
							if ((cam.cullingMask & (1 << go.layer)) != 0 && cam.Sees(b)) { visible = true; break; }
					}
					if (visible == r.m_IsVisible) continue;
					r.m_IsVisible = visible;
					if (go.activeInHierarchy) go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }
}
