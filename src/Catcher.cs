/*
 * Moves a rigidbody catcher along x toward a clamped target, using a spring force plus friction.
 * It also turns and animates its fish by their distance from that target, and handles marbles
 * entering its trigger. Awake converts the inspector bounds to world x, so the target setter only
 * clamps correctly after Awake has run. Each FixedUpdate applies the forces; AlignFish then
 * refreshes m_alignVector, which UpdateFishAnimation reads. A caught marble raises MarbleCaught,
 * cheers a random fish, and plays a bowl clip, a sound and a pooled effect chosen by reward type;
 * a coroutine releases the effect after the clip's length.
 */
using System.Collections;
using UnityEngine;

public class Catcher : MonoBehaviour
{
	/// <summary>
	/// Rotating 180 degrees about y turns a fish's right axis toward −x.
	/// </summary>
	private const float m_fishYRotationLeft = 180f;

	private const float m_fishYRotationRight = 0f;

	/// <summary>
	/// Set in the inspector as offsets from the start x, and Awake adds that x. For example, a
	/// start x of 2 with offsets −3 and 3 gives world bounds of −1 to 5.
	/// </summary>
	public float m_xMin;

	public float m_xMax;

	/// <summary>
	/// The force is (target − x) × this, so being 2 units off gives a force of 12 at the default 6.
	/// </summary>
	public float m_followForce = 6f;

	/// <summary>
	/// Adds −velocity × this each step, so a speed of 3 meets a force of 6 at the default 2.
	/// </summary>
	public float m_friction = 2f;

	public float m_fishFlipThreshold = 3f;

	public float m_fishFlipTime = 0.4f;

	public float m_fishSwimAnimThreshold = 2f;

	public int m_marbleLayer;

	public string m_bowlFXPrefabName = "FX_DailyBonus_Collect";

	public GameObject m_bowl;

	public FishData[] m_fish;

	public Animation m_bowlFX;

	private float m_target;

	private Vector3 m_velocity;

	private bool m_followTarget = true;

	private Vector3 m_alignVector = Vector3.zero;

	private Hashtable m_fishRotationTweenHash;

	public float target
	{
		get
		{
			return m_target;
		}
		// Clamps against the world bounds, so it must run after Awake. With bounds of −1 to 5,
		// setting 7 stores 5.
		set
		{
			m_target = Mathf.Clamp(value, m_xMin, m_xMax);
		}
	}

	public bool followTarget
	{
		get
		{
			return m_followTarget;
		}
		set
		{
			m_followTarget = value;
		}
	}

	public bool isOutOfBounds
	{
		get
		{
			return base.transform.position.x < m_xMin || base.transform.position.x > m_xMax;
		}
	}

	public event MarbleEvent MarbleCaught;

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		// Draws only outside play mode, where the bounds are still offsets; adding the position to
		// the converted bounds would shift the line.
		if (Application.isPlaying)
		{
			return;
		}
		Gizmos.DrawLine(new Vector3(base.transform.position.x + m_xMin, base.transform.position.y, base.transform.position.z), new Vector3(base.transform.position.x + m_xMax, base.transform.position.y, base.transform.position.z));
	}

	private void Awake()
	{
		m_xMin += base.transform.position.x;
		m_xMax += base.transform.position.x;
		m_fishRotationTweenHash = new Hashtable();
		m_fishRotationTweenHash.Add("y", 0);
		m_fishRotationTweenHash.Add("time", m_fishFlipTime);
		m_fishRotationTweenHash.Add("easetype", iTween.EaseType.easeInOutCubic);
		for (int i = 0; i < m_fish.Length; i++)
		{
			OffsetAnimation(m_fish[i].m_animation["Idle_01"]);
		}
	}

	private void FixedUpdate()
	{
		// With following off, the spring still acts while the catcher is past a bound, pulling it
		// back toward the last target.
		if (followTarget || isOutOfBounds)
		{
			AccelerateTowardsTarget();
		}
		ApplyFriction();
		AlignFish();
		UpdateFishAnimation();
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
		m_fishRotationTweenHash = null;
		this.MarbleCaught = null;
	}

	private void AccelerateTowardsTarget()
	{
		Vector3 targetPos = new Vector3(m_target, base.transform.position.y, base.transform.position.z);
		Vector3 toTarget = targetPos - base.transform.position;
		base.rigidbody.AddForce(toTarget * m_followForce);
	}

	private void ApplyFriction()
	{
		base.rigidbody.AddForce(base.rigidbody.velocity * (-m_friction));
	}

	private void AlignFish()
	{
		// The target point shares the catcher's y and z, so this vector lies along x only and its
		// magnitude is the x distance.
		m_alignVector = new Vector3(m_target, base.transform.position.y, base.transform.position.z) - base.transform.position;
		for (int i = 0; i < m_fish.Length; i++)
		{
			GameObject fish = m_fish[i].m_gameObject;
			// Example: a fish facing +x with the target 4 units to the left gives a dot product of
			// −4, which is below −3, so it flips; at 2 units it doesn't. The count check keeps a
			// running flip from being restarted.
			if (iTween.Count(fish) == 0 && Vector3.Dot(fish.transform.right, m_alignVector) < -m_fishFlipThreshold)
			{
				m_fishRotationTweenHash["y"] = ((!(Vector3.Dot(m_alignVector, Vector3.right) > 0f)) ? m_fishYRotationLeft : m_fishYRotationRight);
				iTween.Stop(fish);
				iTween.RotateTo(fish, m_fishRotationTweenHash);
			}
		}
	}

	private void UpdateFishAnimation()
	{
		for (int i = 0; i < m_fish.Length; i++)
		{
			Animation fishAnimation = m_fish[i].m_animation;
			// A fish playing Happy_02 keeps it until that clip stops being enabled.
			if (fishAnimation["Happy_02"].enabled)
			{
				continue;
			}
			// With the default threshold of 2, a distance of 2.5 swims and a distance of 1.5
			// idles.
			if (m_alignVector.magnitude > m_fishSwimAnimThreshold)
			{
				AnimationState swimState = fishAnimation["Swim_01"];
				// Fades only when the clip is not already enabled, so it isn't restarted every
				// step.
				if (!swimState.enabled)
				{
					fishAnimation.CrossFade("Swim_01");
					OffsetAnimation(swimState);
				}
				continue;
			}
			AnimationState idleState = fishAnimation["Idle_01"];
			if (!idleState.enabled)
			{
				fishAnimation.CrossFade("Idle_01");
				OffsetAnimation(idleState);
			}
		}
	}

	private void OffsetAnimation(AnimationState state)
	{
		state.time = Random.Range(0f, state.length);
	}

	private void CatchMarble(Marble marble)
	{
		if (this.MarbleCaught != null)
		{
			this.MarbleCaught(marble);
		}
		// Integer Random.Range excludes the max, so this picks an index from 0 to Length − 1.
		m_fish[Random.Range(0, m_fish.Length)].m_animation.CrossFade("Happy_02");
		// Stays empty for BonusFish0 and any reward type not listed, so PlayBowlFX then does
		// nothing.
		string bowlFXName = string.Empty;
		switch (marble.m_RewardType)
		{
		case MarbleRewardType.BonusFish0:
			m_bowl.animation.Play("DailyBonus_Bowl_Bad");
			PlayCatch01SFX();
			break;
		case MarbleRewardType.BonusFish1:
			m_bowl.animation.Play("DailyBonus_Bowl_Good");
			bowlFXName = "FX_Collect_Fish_1";
			PlayBronzeSFX();
			break;
		case MarbleRewardType.BonusFish3:
			m_bowl.animation.Play("DailyBonus_Bowl_Good");
			bowlFXName = "FX_Collect_Fish_3";
			PlaySilverSFX();
			break;
		case MarbleRewardType.BonusFish5:
			m_bowl.animation.Play("DailyBonus_Bowl_Good");
			bowlFXName = "FX_Collect_Fish_5";
			PlayGoldSFX();
			break;
		case MarbleRewardType.DLC:
			m_bowl.animation.Play("DailyBonus_Bowl_Good");
			bowlFXName = "FX_Collect_FreeDLC";
			Debug.Log(" DLC marble caught !!!");
			break;
		case MarbleRewardType.Unique:
			m_bowl.animation.Play("DailyBonus_Bowl_Good");
			bowlFXName = "FX_Collect_Unique";
			PlayUniqueSFX();
			break;
		}
		PlayBowlFX(bowlFXName);
	}

	private void PlayBowlFX(string bowlFXName)
	{
		if (bowlFXName != string.Empty)
		{
			GameObject pooledFX = ObjectPooler.instance.acquireByName(m_bowlFXPrefabName);
			// Parented beside the catcher rather than under it, so the effect stays where the
			// catch happened.
			pooledFX.transform.parent = base.transform.parent;
			pooledFX.transform.position = base.transform.position;
			pooledFX.animation.Rewind();
			pooledFX.animation.Play(bowlFXName);
			m_bowlFX.Rewind();
			m_bowlFX.Play(bowlFXName);
			StartCoroutine(DelayClearBowlFX(pooledFX, pooledFX.animation[bowlFXName].length));
		}
	}

	private IEnumerator DelayClearBowlFX(GameObject bowlFX, float clearTime)
	{
		yield return new WaitForSeconds(clearTime);
		ClearBowlFX(bowlFX);
	}

	private void ClearBowlFX(GameObject bowlFXGameObject)
	{
		ObjectPooler.instance.releaseObject(bowlFXGameObject);
	}

	private void OnTriggerEnter(Collider otherCollider)
	{
		GameObject other = otherCollider.gameObject;
		if (other.layer == m_marbleLayer)
		{
			Marble marble = other.GetComponent<Marble>();
			if (marble != null)
			{
				CatchMarble(marble);
			}
		}
	}

	protected void PlayCatch01SFX()
	{
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.pa_gf_catch01);
	}

	protected void PlayBronzeSFX()
	{
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.pa_gf_bronze);
	}

	protected void PlaySilverSFX()
	{
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.pa_gf_silver);
	}

	protected void PlayGoldSFX()
	{
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.pa_gf_gold);
	}
	
	protected void PlayUniqueSFX()
	{
		FabricManagerExt.Instance.PlaySFX_2D(FabricManagerExt.SoundEvent.pa_gf_unique);
	}
}
