// Stand-in for UnityEngine.AudioListener: a component that can be switched on and off; no sound.
namespace UnityEngine
{
	public class AudioListener : Behaviour { }
}
