using UnityEngine;

/// <summary>
/// A goal the rev-up car crosses (a trigger on the HeavyObjs layer, listed in Car.m_GoalsToReach):
/// reaching it can move the car's respawn point here and change its launch speed.
/// </summary>
public class RevCarGoal : MonoBehaviour
{
	/// <summary>When set, the car respawns at m_RespawnPoint once this goal is reached.</summary>
	public bool m_EnableRespawnPoint = true;
	public Transform m_RespawnPoint;
	/// <summary>The car's launch speed from then on; 0 keeps its own.</summary>
	public float m_Speed;
}
