// Stand-in for UnityEngine.Touch and UnityEngine.TouchPhase: one finger on the touch screen, as
// Input reports it for a frame.
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		internal Vector2 m_Position;
		internal TouchPhase m_Phase;

		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } }
	}
}
