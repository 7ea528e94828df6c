// Stand-in for UnityEngine.Touch and UnityEngine.TouchPhase: one finger on the touch screen, as
// Input reports it for a frame.
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		internal Vector2 m_Position;
		internal Vector2 m_DeltaPosition;
		internal TouchPhase m_Phase;
		internal int m_TapCount;

		// The host has one finger.
		public int fingerId { get { return 0; } }
		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_DeltaPosition; } }
		public TouchPhase phase { get { return m_Phase; } }
		public int tapCount { get { return m_TapCount; } }
	}
}
