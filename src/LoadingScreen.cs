using System.Collections;
using UnityEngine;

/// <summary>
/// The transition shown while ApplicationManager loads a scene. Kept across the load, it plays the
/// video asked for through its statics (s_VideoSpecialCase, s_VideoName) once the scene is there,
/// then, after the scene's first frame (its objects started), goes out, which broadcasts
/// UnlockScreen (a level then leaves its intro state).
/// </summary>
public class LoadingScreen : AbstractTransition
{
	#region Statics
	public static bool s_VideoSpecialCase = false;
	public static string s_VideoName = string.Empty;
	#endregion

	void OnLevelWasLoaded(int i_Level)
	{
		if (s_VideoSpecialCase)
		{
			PlayVideo();
		}

		TransitionOUT(0f);
	}

	void PlayVideo()
	{
		Debug.Log("Video played: " + s_VideoName);

		s_VideoSpecialCase = false;
		s_VideoName = string.Empty;
	}

	public override void TransitionOUT(float i_Time)
	{
		StartCoroutine(TransitionOUTAsync(i_Time));
	}

	IEnumerator TransitionOUTAsync(float i_Time)
	{
		yield return null;
		yield return new WaitForSeconds(i_Time);

		SendMessageOutEnd();
	}
}
