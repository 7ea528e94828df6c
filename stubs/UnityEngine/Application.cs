// Stand-in for UnityEngine.Application: the save folder (GAME_DATA_PATH, else a folder under the
// system's temp folder), the platform, the network state the host sets, Quit and LoadLevel of the
// scenes the host registered (EngineHost.RegisterScene).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static string s_LoadedLevelName = "";
		static int s_LoadedLevel;

		/// <summary>The network state; the host or a test may change it.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "goldfish-game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }

		internal static void SetLoadedLevel(string name)
		{
			s_LoadedLevelName = name;
			s_LoadedLevel++;
		}

		internal static void ResetState()
		{
			s_LoadedLevelName = "";
			s_LoadedLevel = 0;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
