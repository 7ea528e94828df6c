/*
 * Keeps a separate rigidbody collider awake and moves it to the player's position on every physics
 * step. It passes its collision and trigger callbacks on to the player taken from RefManager.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour {

	private Player m_Player;

	private Transform m_Transform;

	private Rigidbody mRigid;
	public Rigidbody Rigid{get { return mRigid; }}
	public GameObject mMasterObject;
	
	public void Awake () {
		mRigid			= rigidbody;
		
		m_Transform = transform;
	}
	
	public void Start()
	{
		m_Player = RefManager.Instance.m_Player;
	}
	
	public void FixedUpdate () {
		if (mRigid.IsSleeping ())
			mRigid.WakeUp ();
		
		// Only the position is copied; the rotation is left as it is.
		m_Transform.position = m_Player.m_Transform.position;
	}
	
	private void OnCollisionEnter(Collision i_Collision)
	{
		m_Player.OnCollisionEnter(i_Collision);
	}
	public void OnTriggerEnter(Collider i_Object)
	{
		m_Player.OnTriggerEnter(i_Object);
	}
	
	public void OnTriggerExit(Collider i_Object)
	{
		m_Player.OnTriggerExit(i_Object);
	}
}
