// Stand-in for UnityEngine.Screen: the size the host sets (SetResolution; 1280x720 until then) and
// the orientation the game sets.
namespace UnityEngine
{
	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public static class Screen
	{
		static int s_Width = 1280;
		static int s_Height = 720;
		static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static ScreenOrientation orientation { get { return s_Orientation; } set { s_Orientation = value; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}

		internal static void ResetState()
		{
			s_Width = 1280;
			s_Height = 720;
			s_Orientation = ScreenOrientation.LandscapeLeft;
		}
	}
}
