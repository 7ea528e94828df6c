// Stand-in for UnityEngine.Texture and UnityEngine.Texture2D: textures are art and are not here;
// Resources.Load gives a blank placeholder.
namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture { }
}
