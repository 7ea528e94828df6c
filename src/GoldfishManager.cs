/*
 * Keeps the single list of goldfish following the player and the stock of bonus goldfish the
 * player can summon. Start reads the saved stock, capped at MAX_QTY_GOLDFISH for this level, and
 * the HUD counts are updated when the list or the stock changes. Fish join through AddGoldfish,
 * which gives each one its list index as its place behind the leader. RemoveGoldfish renumbers the
 * fish after a removed one, and PopFollower hands the last one to interactive objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoldfishManager : AbstractGameObject
{	
	#region Variables
	/// <summary>
	/// List order is each follower's index behind the leader, as passed to FollowLeader and
	/// ReaffectIndex.
	/// </summary>
	private List<Follower> m_Followers = new List<Follower>();
	public float m_FollowerRotationSpeed = 10.0f;
	public float m_MinDistanceFromLeader = 2f;

	//Walk Goldfish
	[HideInInspector] public float m_WalkAtDistanceFromLeader = 4f;
	[HideInInspector] public float m_WalkSpeed = 8f;
	[HideInInspector] public Vector3 m_WalkOffsetMin = Vector3.zero;
	[HideInInspector] public Vector3 m_WalkOffsetMax = Vector3.one;
	// Run Goldfish
	public float m_RunSpeed = 10f;
	public Vector3 m_RunOffsetMin = Vector3.zero;
	public Vector3 m_RunOffsetMax = Vector3.one;
	// bonus goldfish
	private int m_BonusGoldfishAmount = 0;
	/// <summary>
	/// Ceiling for m_BonusGoldfishAmount enforced by AddBonusGoldfish; the cap applied in Start is
	/// the lower MAX_QTY_GOLDFISH.
	/// </summary>
	public static int s_BonusGoldfishTotal = 25;	
	/// <summary>
	/// Static, so Start overwrites it for every instance; it holds the saved stock taken at level
	/// start (uncapped, as GetBonusGoldfishUsed compares it with the save).
	/// </summary>
	private static int m_BonusGoldfishAtStart = 10;
	private static int MAX_QTY_GOLDFISH = 10;	
	private Player m_Player;
	// SFX
	private FabricManagerExt.SoundEvent[] m_JoinVO;
	// Lost Goldfish
	private int m_LostGoldfishs = 0;
	#endregion	
	
	#region Properties
	public int BonusGoldfishAmout { get { return m_BonusGoldfishAmount; } }
	public int LostGoldfishs { get { return m_LostGoldfishs; } set { m_LostGoldfishs = value; } }
	public int GetBonusGoldfishUsed()
	{
		// Saved stock at level start minus saved stock now: starting at 14 and spawning 3 gives 14
		// - 11 = 3, and each AddBonusGoldfish lowers the result by one.
		return GoldfishManager.m_BonusGoldfishAtStart - System.Convert.ToInt32(ProgressionManager.Instance.SaveData.m_QtyGoldfish);			
	}
	#endregion
	
	#region Singleton
	private static GoldfishManager m_Instance;
	public static GoldfishManager Instance { get { return m_Instance; } }	
	#endregion
	
	#region Audio
	protected FabricManagerExt	m_AudioManager;
	#endregion
	
	#region Methods

	#region MonoBehaviour Methods
	protected override void OnDestroy()
	{
		// Only the registered instance clears the static reference, so a destroyed duplicate
		// cannot unset it.
		if (m_Instance == this)
		{
			base.OnDestroy();
			m_Instance = null;
		}
	}
			
	protected override void Awake()
	{		
		base.Awake();
		// The first instance registers itself; any later one destroys its own component.
		if ( m_Instance == null )
		{
			m_Instance = this;
			
			m_Followers.Clear();
		}
		else
		if ( m_Instance != this )
			Destroy(this);
	}
	
	// Use this for initialization
	protected override void Start () 
	{
		// The HUD may not exist yet, so the extra count is sent from a coroutine that waits for
		// it.
		StartCoroutine("WaitTheHud");
		
		m_AudioManager = FabricManagerExt.Instance;
		
		if( ProgressionManager.Instance.SaveData != null ){
			// A save of 14 gives an amount of 10 for this level, while m_BonusGoldfishAtStart
			// keeps 14.
			m_BonusGoldfishAmount = (ProgressionManager.Instance.SaveData.m_QtyGoldfish > (ulong)MAX_QTY_GOLDFISH) ? MAX_QTY_GOLDFISH : (int)ProgressionManager.Instance.SaveData.m_QtyGoldfish;
			m_BonusGoldfishAtStart = System.Convert.ToInt32(ProgressionManager.Instance.SaveData.m_QtyGoldfish);
		}
		else
			m_BonusGoldfishAmount = m_BonusGoldfishAtStart = MAX_QTY_GOLDFISH;
		
		m_Player = RefManager.Instance.m_Player;		
	}
	#endregion
	
	#region Routines	
	private IEnumerator WaitTheHud() 
	{
		while ( HUDGameScreen.Instance == null )
		{
			yield return 0;
		}
		
		if( HUDGameScreen.Instance != null ){
			HUDGameScreen.Instance.CurrentExtraCount = m_BonusGoldfishAmount;
		}
	}
	#endregion
	
	#region Inherit Methods
	
	private void UpdateScore()
	{		
		if ( HUDGameScreen.Instance != null )
		{
			HUDGameScreen.Instance.CurrentFishCount = m_Followers.Count;
		}		
	}
	
	public void AddBonusGoldfish()
	{		
		// Once the amount reaches s_BonusGoldfishTotal (25), further calls change nothing.
		if( m_BonusGoldfishAmount + 1 <= s_BonusGoldfishTotal ){
			m_BonusGoldfishAmount ++;
			HUDGameScreen.Instance.CurrentExtraCount = m_BonusGoldfishAmount;
			// The saved stock gets it too, as SpawnBonusGoldfish takes each one from it.
			if( ProgressionManager.Instance.SaveData != null )
				ProgressionManager.Instance.SaveData.m_QtyGoldfish ++;
		}
	}

	public void SpawnGoldfish(float i_Side) //Spawm next to the player
	{
		Follower follower = RefManager.Instance.GetBonusGoldFish();
		
		if(follower == null) return;
		
		// The offset is in world axes: 1.5 to the side given by the sign of i_Side and 1.5 towards
		// negative z, whichever way the player faces.
		Vector3 spawnOffset = new Vector3(1.5f * i_Side, 0.0f, -1.5f);
		Transform playerTransform = m_Player.m_Transform;

		follower.m_Transform.position = playerTransform.position + spawnOffset;
		follower.gameObject.SetActive(true);
		follower.m_Transform.LookAt(playerTransform);
		
		// Unlike SpawnBonusGoldfish, this fish joins the followers right away.
		AddGoldfish(follower.gameObject);
		follower.m_FxHeart.Play("FX_FollowerHeart");
	}

	public void SpawnBonusGoldfish()
	{		
		// With cheats on, the stock is neither checked nor reduced.
		if(!ProgressionManager.s_CheatEnabled && m_BonusGoldfishAmount <= 0)
			return;

		Follower follower = RefManager.Instance.GetBonusGoldFish();
		
		if(follower != null)
		{
			if(!ProgressionManager.s_CheatEnabled){
				HUDGameScreen.Instance.CurrentExtraCount =--m_BonusGoldfishAmount;			
				if( ProgressionManager.Instance.SaveData != null )
					ProgressionManager.Instance.SaveData.m_QtyGoldfish --;				
			}
			float xSpawnOffset = UnityEngine.Random.Range(0.75f, 1.0f);
			float zSpawnOffset = UnityEngine.Random.Range (0.75f, 1.0f);
			// x and z share one sign, so for x 0.8, z 0.9 and side -1 the offset becomes (-0.8,
			// 0.5, -0.9) after the upward lift.
			float side = (UnityEngine.Random.Range (0f, 100f) > 50f) ? 1.0f : -1.0f;
			Vector3 offsetVector = new Vector3(xSpawnOffset, 0, zSpawnOffset);
			offsetVector*=side;
			offsetVector+=Vector3.up*0.5f;
			
			follower.m_Transform.position = m_Player.m_Transform.position + offsetVector;
			
			// The fish is only activated here; it is not added to m_Followers.
			follower.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Add a new follower to the leader
	/// </summary>
	/// <param name="i_Fish">
	/// The key for the follower
	/// </param>
	public bool AddGoldfish( GameObject i_Fish )
	{
		bool l_AlreadyFollower = false;
		int instanceId = i_Fish.GetInstanceID();
		
		// Duplicates are found by instance ID; a fish that is already following makes the method
		// return false.
		foreach(Follower follower in m_Followers)
		{
			if( follower.gameObject.GetInstanceID() == instanceId )
			{
				l_AlreadyFollower = true;
				break;
			}
		}
		
		if(!l_AlreadyFollower)
		{
			Follower newFollower = i_Fish.GetComponent<Follower>();
			
			if(newFollower == null)
			{
				Debug.LogError("Object is tagged as Follower but doesn't have a Follower script component");
				return false;
			}
			
			// Before Start sets m_Player, the fish is not added, yet the method still returns
			// true.
			if(m_Player != null)
			{
				m_Followers.Add(newFollower);
				
				newFollower.FollowLeader(m_Player, m_Followers.Count - 1);
				
				// Play goldfish SFX
				PlayCollectSfx(newFollower);
				UpdateScore();
			}
		}
		
		return !l_AlreadyFollower;
	}
	
	public Follower GetFollower(int i_Index)
	{
		// Indices at or past the count return null.
		if(i_Index >= GetFollowersCount())
			return null;
		else
			return m_Followers[i_Index];
	}
					
	public int GetLatestFollowerIndexOnSpline()
	{
		// An empty list returns int.MaxValue.
		int l_Index = int.MaxValue;
		
		foreach( Follower follower in m_Followers )
		{
			if(follower.IndexOnSpline < l_Index)
				l_Index = follower.IndexOnSpline;
		}
		
		return l_Index;
	}

	public int GetFollowersCount()
	{
		return m_Followers.Count;
	}
	
	/// <summary>
	/// Remove a follower
	/// </summary>
	/// <param name="i_Follower">
	/// Follower to be removed.
	/// </param>
	public void RemoveGoldfish( Follower i_Follower )
	{
		bool l_Found = false;
		// Remove the goldfish we hit, and reassign the index of all the ones after it in the list
		for(int i = 0; i < m_Followers.Count; i++)
		{
			if(l_Found)
			{
				m_Followers[i].ReaffectIndex(i);
			}
			else if(m_Followers[i] == i_Follower)
			{
				l_Found = true;
				m_Followers.Remove(i_Follower);
				i--;
			}
		}
		
		UpdateScore();

	}
	
	public Follower PopFollower()
	{
		int l_LastIndex = m_Followers.Count;
		if(l_LastIndex > 0)
		{
			// Taking the last follower leaves every remaining index valid, so no ReaffectIndex is
			// needed.
			Follower result = m_Followers[--l_LastIndex];
			
			m_Followers.RemoveAt(l_LastIndex);
			
			UpdateScore();
			
			return result;
		}
		
		return null;
	}
	
	protected void PlayCollectSfx(Follower follower)
	{		
		m_AudioManager.PlaySFX_2D( FabricManagerExt.SoundEvent.sfx_gf_collect,  0.0f );
		
		// The join voice line is skipped while one is still playing, so collecting several fish at
		// once does not overlap it.
		if( !FabricManagerExt.Instance.FindIfAtPlay(FabricManagerExt.SoundEvent.vo_gf_join) )
		{
			m_AudioManager.PlaySFX_3D( FabricManagerExt.SoundEvent.vo_gf_join, follower.gameObject, 0.0f );
		}
	}
	
	#endregion	
	#endregion
}
