using UnityEngine;

/// <summary>
/// The end of a level (its trigger is tagged "EndPoint"): when the player reaches it, the level is
/// won and its results recorded, the player swims to the end mark and the end-level popup comes
/// after m_EndLevelDelay.
/// </summary>
public class EndPoint : MonoBehaviour
{
	/// <summary>Where the player swims at the end (this object when unset).</summary>
	public Transform m_EndTarget;
	/// <summary>Seconds between the end reached and the end-level popup.</summary>
	public float m_EndLevelDelay = 2f;

	private bool m_IsLevelEnded;

	public bool IsLevelEnded
	{
		get { return m_IsLevelEnded; }
	}

	public void LevelEnd()
	{
		if(m_IsLevelEnded)
		{
			return;
		}
		m_IsLevelEnded = true;

		RefManager.Instance.m_TrailManager.ClearTrack();
		RefManager.Instance.m_Player.AskToMoveTo(m_EndTarget != null ? m_EndTarget.position : transform.position);

		LevelManager.Instance.Win();
		RecordResults();
		LevelManager.Instance.EndLevel(m_EndLevelDelay);
	}

	/// <summary>
	/// The level is done: its time, its goldfish and its star marbles are kept, the next level of
	/// the pack is unlocked and the progress saved.
	/// </summary>
	private void RecordResults()
	{
		ProgressionManager l_Progression = ProgressionManager.Instance;
		LevelData l_Level = l_Progression.GetCurrentLevel();
		if(l_Level == null)
		{
			return;
		}

		l_Level.SetLevelDone();
		l_Level.SetTimeDone(HUDGameScreen.Instance.LevelTime);
		l_Level.SetQtyFish(GoldfishManager.Instance.GetFollowersCount());

		bool[] l_Found = LevelManager.Instance.CollectableManager.SunglassesFound;
		for(int i = 0; l_Found != null && i < l_Found.Length; i++)
		{
			if(l_Found[i])
			{
				l_Level.SetFoundSunglasses(i);
			}
		}

		int l_Index = l_Progression.GetIndexOfLevel();
		PackData l_Pack = l_Progression.GetCurrentPack();
		if(l_Index + 1 < l_Pack.m_levelCount)
		{
			l_Pack.m_LevelData[l_Index + 1].UnlockLevel();
		}

		ProfileManager.Instance.SaveGame();
	}
}
