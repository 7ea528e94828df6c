// Stand-in for UnityEngine.Input, fed by the host between frames: one finger on the touch screen
// (SetTouch, ReleaseTouch), key presses (PressKey) and the accelerometer (SetAcceleration). Each
// frame (EngineHost.Step) reports them as Unity does on a device: a touch is Began on its first
// frame, then Moved when its position changed since the last frame or else Stationary, Ended on the
// frame after the release, and gone after that; mouse button 0 and mousePosition follow the finger.
// A pressed key is down (GetKeyDown) during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// What the host set.
		static bool s_FingerDown;
		static bool s_TapPending;
		static Vector2 s_FingerPosition;
		static readonly List<KeyCode> s_PressedKeys = new List<KeyCode>();
		static Vector3 s_Acceleration;
		// What this frame reports.
		static bool s_HasTouch;
		static Touch s_Touch;
		static Vector3 s_MousePosition;
		static readonly List<KeyCode> s_KeysDown = new List<KeyCode>();

		#region Host API
		/// <summary>Puts the finger down at the screen position (pixels from the bottom left), or moves it there.</summary>
		public static void SetTouch(Vector2 position)
		{
			s_FingerDown = true;
			s_TapPending = false;
			s_FingerPosition = position;
		}

		/// <summary>Lifts the finger.</summary>
		public static void ReleaseTouch()
		{
			// A finger put down and lifted between two frames still makes a touch.
			if (s_FingerDown && !(s_HasTouch && s_Touch.m_Phase != TouchPhase.Ended)) s_TapPending = true;
			s_FingerDown = false;
		}

		/// <summary>Presses and releases the key: down during the next frame.</summary>
		public static void PressKey(KeyCode key) { s_PressedKeys.Add(key); }

		public static void SetAcceleration(Vector3 acceleration) { s_Acceleration = acceleration; }
		#endregion

		public static int touchCount { get { return s_HasTouch ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (!s_HasTouch || index != 0) throw new System.ArgumentException("Index out of bounds.");
			return s_Touch;
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_HasTouch && s_Touch.m_Phase != TouchPhase.Ended;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_HasTouch && s_Touch.m_Phase == TouchPhase.Ended;
		}

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		public static Vector3 acceleration { get { return s_Acceleration; } }

		/// <summary>Works out what this frame reports from what the host set since the last one.</summary>
		internal static void BeginFrame()
		{
			bool active = s_HasTouch && s_Touch.m_Phase != TouchPhase.Ended;
			if (active)
			{
				Touch t = s_Touch;
				if (s_FingerDown)
				{
					t.m_Phase = s_FingerPosition == t.m_Position ? TouchPhase.Stationary : TouchPhase.Moved;
					t.m_Position = s_FingerPosition;
				}
				else t.m_Phase = TouchPhase.Ended;
				s_Touch = t;
			}
			else if (s_FingerDown || s_TapPending)
			{
				s_Touch = new Touch();
				s_Touch.m_Position = s_FingerPosition;
				s_Touch.m_Phase = TouchPhase.Began;
				s_HasTouch = true;
				s_TapPending = false;
			}
			else s_HasTouch = false;
			if (s_HasTouch) s_MousePosition = s_Touch.m_Position;

			s_KeysDown.Clear();
			s_KeysDown.AddRange(s_PressedKeys);
			s_PressedKeys.Clear();
		}

		internal static void ResetState()
		{
			s_FingerDown = s_TapPending = s_HasTouch = false;
			s_FingerPosition = Vector2.zero;
			s_Touch = new Touch();
			s_MousePosition = Vector3.zero;
			s_Acceleration = Vector3.zero;
			s_PressedKeys.Clear();
			s_KeysDown.Clear();
		}
	}
}
