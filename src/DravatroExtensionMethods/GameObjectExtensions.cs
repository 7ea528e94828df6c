using UnityEngine;

namespace DravatroExtensionMethods
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Puts the object and all its descendants, active or not, on the layer (a camera that
		/// does not cull that layer stops drawing them).
		/// </summary>
		public static void SetLayerRecursively(this GameObject go, int layer)
		{
			go.layer = layer;
			foreach (Transform child in go.transform)
			{
				child.gameObject.SetLayerRecursively(layer);
			}
		}
	}
}
