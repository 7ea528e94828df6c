// Stand-in for the game's analytics plug-ins (an Adobe Mobile Services wrapper, ADMSManager, and
// AnalyticsTools): nothing is sent; what they are given is logged. ADMSManager keeps whether a
// touch is being tracked.
using UnityEngine;

public static class ADMSManager
{
	public static string ms_AppName = "game";

	static bool s_TrackingTouch;

	static ADMSManager()
	{
		EngineHost.ResetAll += delegate { s_TrackingTouch = false; };
	}

	public static void TrackAppState(string state) { Debug.Log("ADMS state: " + state); }

	public static void TrackEvent(int eventId, string vars) { Debug.Log("ADMS event " + eventId + ": " + vars); }

	public static bool IsTrackingTouch() { return s_TrackingTouch; }

	public static void StartTrackTouch(string vars)
	{
		s_TrackingTouch = true;
		Debug.Log("ADMS touch start: " + vars);
	}

	public static void UpdateTrackTouch() { }

	public static void EndTrackTouch()
	{
		s_TrackingTouch = false;
		Debug.Log("ADMS touch end");
	}
}

public static class AnalyticsTools
{
	public static void SendLevelStarted() { Debug.Log("Analytics: level started"); }

	public static void SendFirstDailyGame() { Debug.Log("Analytics: first daily game"); }

	public static void SendDailyGameReport(string marblesShot, string marblesCaught, string bonusEarned, string uniqueCaught, string dlcCaught)
	{
		Debug.Log("Analytics: daily game report: shot " + marblesShot + ", caught " + marblesCaught + ", bonus " + bonusEarned + ", unique " + uniqueCaught + ", DLC " + dlcCaught);
	}
}
