// TEMPORARY: declarations of engine types that the core refers to, until their real files exist.
namespace UnityEngine
{
	public class Rigidbody : Component { }
	public class Collider : Component { }
	public class Renderer : Component { }
	public class Animation : Behaviour { }
	public class Camera : Behaviour { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
}
