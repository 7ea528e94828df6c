using UnityEngine;
using System.Collections;

public class BreakableWall : AbstractGameObject 
{
	#region Variables
	/// <summary>
	/// Holds every grandchild chunk so they can be toggled without walking the hierarchy again.
	/// </summary>
	private System.Collections.ArrayList m_Chunks;
	private bool m_HasExploded;
	private bool m_IsDying;
	public float m_FadeOutTime = 3.0f;
	private float m_Timer;
	#endregion
				
	#region Audio
	protected FabricManagerExt m_AudioManager;			//!< Audio manager, play all the sfx
	#endregion
	
	#region Inherit Methods
	// Awake is called when the script instance is being loaded.
	void Awake() 
	{			
		base.Awake();
		m_IsDying = false;
		m_HasExploded = false;
		m_Chunks = new System.Collections.ArrayList();
		
		// Lets store all their children in a list, that they can be faster accessed
		foreach(Transform stateObj in m_Transform)
		{
			foreach(Transform child in stateObj)
			{
				// Chunks stay frozen and non-colliding until Impact.
				child.rigidbody.isKinematic = true;
				child.rigidbody.useGravity = false;
				child.collider.enabled = false;
				m_Chunks.Add(child);
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		m_AudioManager = FabricManagerExt.Instance;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Wait to apply the force, so we can have time to turnoff the handler
		if(m_HasExploded)
		{
			// Second phase: after the fixed 3-second dying timer, the whole wall is deactivated.
			if(m_IsDying)
			{
				// Wait for a little to make them vanish, so we dont clutter them
				m_Timer -= Time.deltaTime;
				if(m_Timer <= 0.0f)
				{
					m_GameObject.SetActive(false);
				}
			}
			else
			{
				// Wait for a little to make them vanish, so we dont clutter them
				m_Timer -= Time.deltaTime;
				// First phase: chunks fly for m_FadeOutTime, then their colliders turn off so they
				// fall through before the wall vanishes.
				if(m_Timer <= 0.0f)
				{
					m_IsDying = true;
					m_Timer = 3.0f;
					
					foreach(Transform child in m_Chunks)
					{
						child.collider.enabled = false;
					}
				}
			}
		}
	}
	#endregion
	
	#region Methods
	public void Impact()
	{
		// Guarded so repeated hits do not replay the sound or reapply force.
		if(!m_HasExploded)
		{
			// Explosion origin sits 2 units below the pivot along the wall's up axis, pushing
			// chunks upward and outward.
			Vector3 l_ExplosionOrigin = m_Transform.position + m_Transform.up * -2.0f;
			
			PlayBwSmashSFX();
			
			// The intact wall collider is turned off so chunks and player pass through.
			m_Collider.enabled = false;
			m_Timer = m_FadeOutTime;
			m_HasExploded = true;
			
			foreach(Transform child in m_Chunks)
			{
				child.collider.enabled = true;
				child.rigidbody.isKinematic = false;
				child.rigidbody.useGravity = true;
				// Force 15 within radius 4 and upward modifier 1; every chunk is affected.
				child.rigidbody.AddExplosionForce(15.0f, l_ExplosionOrigin, 4.0f, 1.0f);
			}
		}
	}
	#endregion
	
	#region Audio
	protected void PlayBwSmashSFX()
	{
		m_AudioManager.PlaySFX_3D( FabricManagerExt.SoundEvent.bw_gf_smash, m_GameObject, 0.0f );
	}
	#endregion
}
