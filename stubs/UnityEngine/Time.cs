// Stand-in for UnityEngine.Time: advanced by the host's frame step (EngineHost.Step).
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;
		static float s_Time, s_DeltaTime, s_FixedTime, s_RealTime;
		static float s_FixedDeltaTime = 0.02f;
		static int s_FrameCount;
		static bool s_InFixed;

		public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static float realtimeSinceStartup { get { return s_RealTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = Mathf.Max(0f, value); }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = Mathf.Max(0.0001f, value); }
		}

		internal static void Advance(float realDelta)
		{
			s_FrameCount++;
			s_RealTime += realDelta;
			s_DeltaTime = Mathf.Min(realDelta, maximumDeltaTime) * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void BeginFixed()
		{
			s_FixedTime += s_FixedDeltaTime;
			s_InFixed = true;
		}

		internal static void EndFixed() { s_InFixed = false; }

		internal static void ResetState()
		{
			s_TimeScale = 1f;
			s_Time = s_DeltaTime = s_FixedTime = s_RealTime = 0f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_InFixed = false;
			maximumDeltaTime = 0.3333333f;
		}
	}
}
