/*
 * One link in a tube chain; Awake reverses its points when ReverseWay is set.
 */
using UnityEngine;
using System;

public class HamsterTubePart : MonoBehaviour
{
    public HamsterTubePart m_NextTube;

    public PathPoint[] m_Points;
    public bool ReverseWay;

    [HideInInspector]
    public float m_RequiredSpeed = 0f;

	public void Awake()
	{
		if(ReverseWay)
			Array.Reverse(m_Points);
	}
}
