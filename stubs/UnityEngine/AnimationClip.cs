// Stand-in for UnityEngine.AnimationClip and UnityEngine.WrapMode. Clips are art and are not here:
// a clip is a name, a length in seconds and a wrap mode, given by a view (an Animation's "clip" and
// "clips": {"name": "Idle", "length": 1.5, "wrapMode": "Loop"}) or made by the scene.
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		WrapMode m_WrapMode;

		/// <summary>Seconds. Settable here (read-only in Unity, where the curves give it) so that a scene or a test can make a clip.</summary>
		public float length { get; set; }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
	}
}
