/*
 * Caches the shared audio manager in Start and plays the action voice line as a 3D sound at this
 * object.
 */
using UnityEngine;


public class Follower_VO : MonoBehaviour {
	
	FabricManagerExt m_AudioManager;
	
	// Use this for initialization
	void Start() {
	
		m_AudioManager = FabricManagerExt.Instance;
	
	}
		
	protected void PlayActionVO() {
	
		m_AudioManager.PlaySFX_3D(FabricManagerExt.SoundEvent.vo_gf_action, gameObject, 0.0f);
		
	}

}
