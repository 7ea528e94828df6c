using System;
using UnityEngine;

/// <summary>
/// One fish swimming in the daily bonus bowl: its object (turned to face the bowl's motion) and
/// its animation (swim, idle, happy).
/// </summary>
[Serializable]
public class FishData
{
	public GameObject m_gameObject;
	public Animation m_animation;
}
