/*
 * Pushes the player back on contact: a hit from the Player layer clears the trail and bumps the
 * player away from this object.
 */
using UnityEngine;

public class Barrier : MonoBehaviour 
{
	#region Variables
	#region Transform
	private Transform m_Transform;
	#endregion
	
	#region Rigidbody
	private Rigidbody m_Rigidbody;
	
	
	#endregion
	
	#endregion
	
	#region Inherit Methods	
	// Use this for initialization
	void Start () 
	{
		m_Transform = transform;
		m_Rigidbody = rigidbody;
	}	
	
	void  OnCollisionEnter( Collision i_Object )
	{
		if( i_Object.gameObject.layer == LayerMask.NameToLayer("Player") )
		{
			
			RefManager.Instance.m_TrailManager.ClearTrack();
			// dir runs from the player to the barrier, so its negation points the bump away from
			// the barrier.
			Vector3 dir = m_Transform.position - RefManager.Instance.m_Player.m_Transform.position;
			RefManager.Instance.m_Player.BumpIntoRobot(-dir.normalized);				
		}	
	}
	
	#endregion
}
