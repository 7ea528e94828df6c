/*
 * Controls one marble's physics state, lifetime and look. It starts kinematic, and while in play
 * it counts down an idle lifetime, getting a random sideways push when it stays slow too long.
 * Hitting the waste-catcher layer kills it: it moves to the dead layer, fades or blinks out, and
 * then dispose resets it and raises Complete. Setting rewardId loads the marble's texture and
 * starts or stops the trail effect according to m_RewardType. tweenTo moves the marble with iTween
 * and raises TweenComplete when the move ends.
 */
using System;
using System.Collections;
using UnityEngine;

public enum MarbleRewardType {Normal, DLC, Unique, BonusFish0, BonusFish1, BonusFish3, BonusFish5};

public class Marble : MonoBehaviour {
	public MarbleRewardType m_RewardType	= MarbleRewardType.Normal;
	
	public float m_idleMaxVelocity 			= 1.0f;
	public float m_idleLifetime 			= 5.0f;
	public float m_bumpForce 				= 25.0f;
	
	public float m_lifetimeDeathDuration 	= 0.2f;
	
	public float m_lifetimeBlinkDuration 	= 0.1f;
	public float m_lifetimeBlinkAlphaHigh 	= 0.8f;
	public float m_lifetimeBlinkAlphaLow 	= 0.2f;
	
	public bool m_fadeDeath					= true;
	
	/// <summary>
	/// Layer number compared against collisions; contact with that layer kills the marble.
	/// </summary>
	public int m_wasteCatcherLayer;
	public int m_deadLayer;
	private int m_originalLayer;
	
	public Renderer m_MarbleRenderer;
	public GameObject m_FX;
	
	private ControlTween m_controlTween;
	private Hashtable m_tweenProperties;
	
	private bool m_isInPlay					= false;
	
	private float m_lifetime;
	
	private Color m_lifetimeBlinkColorHigh;
	private Color m_lifetimeBlinkColorLow;
	
	private MarbleInfo m_rewardId;
	
	public event MarbleEvent TweenComplete;
	public event MarbleEvent Complete;
	

	
	protected void Awake() {
		m_originalLayer = gameObject.layer;
		
		// Starts kinematic and without gravity.
		isStatic = true;
		
		m_controlTween = GetComponent<ControlTween>();
		
		// One table is reused by every tweenTo call; oncomplete is sent back to this object when a
		// tween ends.
		m_tweenProperties = new Hashtable();
		m_tweenProperties.Add("position", Vector3.zero);
		m_tweenProperties.Add("isLocal", true);
		m_tweenProperties.Add("time", 1);
		m_tweenProperties.Add("easetype", iTween.EaseType.linear);
		m_tweenProperties.Add("oncompletetarget", gameObject);
		m_tweenProperties.Add("oncomplete", "oncomplete");
		
		// Computed once here, so changing the alpha fields later has no effect.
		m_lifetimeBlinkColorHigh = new Color(1, 1, 1, m_lifetimeBlinkAlphaHigh);
		m_lifetimeBlinkColorLow = new Color(1, 1, 1, m_lifetimeBlinkAlphaLow);
	}
	
	protected void Update() {
		if(m_isInPlay) {
			depleteLifetime();
		}
		
	}
	
	protected void OnDestroy() {
		m_tweenProperties = null;
		TweenComplete = null;
		Complete = null;
	}
	
	protected void OnCollisionEnter(Collision collision) {
		// Work way around to make sure to play Pin Sound only it is not hitting a wast catcher : Bugs: 9757
		if(collision.gameObject.layer != m_wasteCatcherLayer)
			PlayPinSFX();

		
		if(collision.gameObject.layer == m_wasteCatcherLayer) {
			Kill();
		}
	}
	/// <summary>
	/// Any iTween already running on this object is stopped first, so a new call replaces the
	/// previous move.
	/// </summary>
	public void tweenTo(Vector3 targetPosition, bool isLocal = true, float time = 1.0f, iTween.EaseType easeType = iTween.EaseType.linear) {
		m_tweenProperties["position"] = targetPosition;
		m_tweenProperties["isLocal"] = isLocal;
		m_tweenProperties["time"] = time;
		m_tweenProperties["easetype"] = easeType;
		
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, m_tweenProperties);
	}
	
	public void resetLifetime() {
		m_lifetime = m_idleLifetime;
	}
	
	/// <summary>
	/// Restores the layer recorded in Awake and full opacity, and zeroes motion and rotation; it
	/// does not change isStatic or the lifetime.
	/// </summary>
	public void reset() {
		gameObject.layer = m_originalLayer;
		m_MarbleRenderer.material.color = Color.white;
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.Sleep();
		rigidbody.WakeUp();
		
		transform.eulerAngles = Vector3.zero;
	}
	
	/// <summary>
	/// The marble leaves play before Complete is raised, and m_FX is activated afterwards.
	/// </summary>
	public void dispose() {
		StopTrail();
		
		reset();
		
		isInPlay = false;
		
		if(Complete != null) {
			Complete(this);
		}
		
		m_FX.SetActive(true);
	}
	
	/// <summary>
	/// Example with the defaults: an in-play marble moving no faster than 1 for 5 seconds is bumped
	/// and gets 5 seconds again, while any faster frame refills the lifetime. After Kill the
	/// lifetime starts at 0.2 and the fade alpha is lifetime / 0.2, so 0.1 left gives alpha 0.5;
	/// dispose runs at 0.
	/// </summary>
	private void depleteLifetime() {
		// Depleting life.
		m_lifetime -= Time.deltaTime;
		
		// Check for depletion of marble.
		if(m_lifetime <= m_lifetimeDeathDuration) {
			// If marble is beyond lifetimeDeath, then it has been kicked off the game board, so we need to dispose of it.
			if(gameObject.layer == m_deadLayer) {
				if(m_fadeDeath) {
					// Fade Out
					m_MarbleRenderer.material.color = new Color(1, 1, 1, m_lifetime / m_lifetimeDeathDuration);
				} else {
					// Toggle Between High and Low
					bool isBlinkHigh = Time.time % m_lifetimeBlinkDuration > m_lifetimeBlinkDuration / 2.0f;
					
					// The high color shows once the time within the current blink period passes
					// its midpoint; with a 0.1 s period, that is from 0.05 to 0.1 of each period.
					m_MarbleRenderer.material.color = (isBlinkHigh) ? m_lifetimeBlinkColorHigh : m_lifetimeBlinkColorLow;
				}
				
				if(m_lifetime <= 0.0f) {
					dispose();
				}
			} else if(m_lifetime <= 0.0f) {
				// A live marble that runs out of lifetime is bumped instead of removed.
				bump();
			}
		} else if(rigidbody.velocity.magnitude > m_idleMaxVelocity) {
			resetLifetime();
		}
	}

	private void setView(){
		// Load the textures and set it to the marble
		string texturePath = GUIConfig.m_MARBLES_DYNAMIC_PATH + m_rewardId.m_filename;
		// Resources.Load returns null when nothing exists at that path, which leaves the material
		// without a texture.
		m_MarbleRenderer.material.mainTexture = Resources.Load(texturePath) as Texture;

		// m_RewardType is read here, so set it before assigning rewardId.
		if(m_RewardType == MarbleRewardType.DLC || m_RewardType == MarbleRewardType.Unique){
				PlayTrail(m_RewardType);
		}
		else
		{
			StopTrail();
		}
	}

	public bool isStatic {
		get {
			// True only when both flags match the static state that the setter produces.
			return rigidbody.isKinematic && !rigidbody.useGravity;
		}
		set {
			rigidbody.isKinematic = value;
			rigidbody.useGravity = !value;
		}
	}

	public bool isInPlay {
		get {
			return m_isInPlay;
		}
		set {
			m_isInPlay = value;
		}
	}
	
	public MarbleInfo rewardId {
		get {
			return m_rewardId;
		}
		set {
			// Assignment reloads the view immediately.
			m_rewardId = value;
			setView();
			
		}
	}
	
	private void bump() {
		// Random.Range over plus or minus m_bumpForce makes both the direction along x and the
		// strength random.
		rigidbody.AddForce(Vector3.left * UnityEngine.Random.Range(-m_bumpForce, m_bumpForce), ForceMode.Impulse);
		resetLifetime();
	}

	private void PlayTrail(MarbleRewardType marbleType){
		Animation fxAnimation = m_FX.animation;
		// Rewound so the clip starts from its beginning; reward types other than DLC and Unique
		// play nothing here.
		fxAnimation.Rewind();

		switch(marbleType){
			case MarbleRewardType.DLC:
				fxAnimation.Play("FX_DailyBonus_UniqueMarble_DLC");
			break;

			case MarbleRewardType.Unique:
				fxAnimation.Play("FX_DailyBonus_UniqueMarble_ON");
			break;
		}
	}

	private void StopTrail(){
		Animation fxAnimation = m_FX.animation;
		fxAnimation.Play("FX_DailyBonus_UniqueMarble_OFF");
	}
	
	private void Kill() {
		StopTrail();

		// Make sure marble is in correct layer.
		gameObject.layer = m_deadLayer;
		
		// Gravity is turned off, but the body stays dynamic.
		rigidbody.useGravity = false;
		
		// Starting the countdown at the death duration makes depleteLifetime begin the fade on the
		// next update while the marble is in play.
		m_lifetime = m_lifetimeDeathDuration;
	}
	
	public void oncomplete() {
		if(TweenComplete != null) {
			TweenComplete(this);
		}
	}
	
	
	/*** Sound Helpers Methods ***/
	protected void PlayPinSFX() {
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.pa_gf_random , 0);
	}
}
