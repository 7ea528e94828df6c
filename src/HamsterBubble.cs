/*
 * Drives a bubble effect. Enable and Disable play its in and out clips. SetPosition follows a
 * point plus m_Offset and starts the loop clip only when no clip is playing.
 */
using UnityEngine;

public class HamsterBubble : MonoBehaviour 
{
	public Vector3 m_Offset;

	private bool m_Enabled = false;
	private Transform m_Transform;
	private Animation m_Animation;

	//	Early initialization for other scripts
	void Awake () 
	{
		m_Enabled = false;
		m_Transform = transform;
		
		m_Animation = GetComponentInChildren<Animation>();

		// Parked far below the scene until it is first positioned.
		m_Transform.position = new Vector3(0, -100, 0);
	}
	
	public void SetPosition(Vector3 a_Pos) 
	{
		m_Transform.position = a_Pos + m_Offset;
		if(!m_Animation.isPlaying)
		{
			m_Animation.Play("FX_HamsterTunnelBubbleLoop");	
		}
	}
	
	public void SetRotation(Quaternion a_Rotation) 
	{
		// Lets rotation be set before Awake has cached the transform.
		if(m_Transform == null)
		{
			m_Transform = transform;
		}
		m_Transform.rotation = a_Rotation;
	}
	
	public void Enable()
	{
		m_Enabled = true;
		m_Animation.Play("FX_HamsterTunnelBubbleIn");
	}
	
	public void Disable()
	{
		m_Enabled = false;
		m_Animation.Play("FX_HamsterTunnelBubbleOut");
	}
}
