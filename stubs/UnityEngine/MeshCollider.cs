// Stand-in for UnityEngine.MeshCollider. The mesh is art and is not here: the collider is the box
// that holds the mesh, which the view gives in local space ("center", "size"; a unit cube if not).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		// Set by the view.
		internal Vector3 center = Vector3.zero;
		internal Vector3 size = Vector3.one;

		public override Bounds bounds { get { return transform.BoxBounds(center, size); } }

		internal override bool Cast(Ray ray, float inflate, out float distance, out Vector3 normal)
		{
			return CastBox(ray, center, size, inflate, out distance, out normal);
		}
	}
}
