/*
 * Acts as a scene-wide registry and object pool. Awake finds the player, trail, track, end point
 * and main camera, then creates pooled goldfish followers, perk markers, bubbles and one hamster
 * bubble under m_Pool. Other code reaches it through the static Instance, which is null until
 * Awake runs and is cleared when the registered object is destroyed. Perk markers are lent with
 * PopPerkMarker and returned with PushPerkMarker, goldfish are claimed by flagging them in use,
 * and bubbles are exposed as a fixed array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RefManager : MonoBehaviour {
    [HideInInspector]
    public Transform m_Camera;
   
    static RefManager m_Instance;
    [HideInInspector]
    public Player m_Player;
    [HideInInspector]
    public GameObject m_Pool;
    [HideInInspector]
    public GameObject m_EndPoint;
    [HideInInspector]
    public EndPoint m_EndTrigger;
    [HideInInspector]
    public TrailManager m_TrailManager;
    [HideInInspector]
    public TrackManager m_TrackManager;
    public GameObject m_BubblePrefab;  
    [HideInInspector]
    public CollectableManager m_CollectableManager;

    Follower[] m_PoolBonusGoldFish;              

    /// <summary>
    /// Number of perk markers created up front. Once these are handed out, PopPerkMarker has
    /// nothing more to give until markers are pushed back.
    /// </summary>
    private int m_PerkMarkerPoolCount=50;
    private List<PerkMarker> m_PerkMarkerPool = new List<PerkMarker>();

    HamsterBubble m_HamsterBubble;
    private int m_BubbleToInstanciate = 30;

    Bubble[] m_Bubbles;

    public static RefManager Instance {
        get{ return m_Instance; }
    }

    public Bubble[] Bubbles
    {
        get { return m_Bubbles; }
        set { m_Bubbles = value; }
    }
	
    void OnDestroy() {
		// Only the registered instance clears the static reference, so destroying a duplicate
		// leaves the live one reachable.
		if(m_Instance == this) {
			m_Instance = null;
		}
        m_PerkMarkerPool.Clear();
    }    
	// Use this for initialization 
	void Awake () {
		if(m_Instance == null) {
			m_Instance = this;		
		} else {
			Destroy( this.gameObject );
		}
        m_Player = GameObject.FindObjectOfType(typeof(Player)) as Player ;      
        m_TrailManager = GameObject.FindObjectOfType(typeof(TrailManager)) as TrailManager;
        m_TrackManager = GameObject.FindObjectOfType(typeof(TrackManager)) as TrackManager;
        m_EndTrigger = GameObject.FindObjectOfType(typeof(EndPoint)) as EndPoint;
        if( m_EndTrigger!=null) {
            m_EndPoint = m_EndTrigger.gameObject;
        } else {
            Debug.LogWarning("No Endpoint found!");
        }
        m_Camera = Camera.main.transform;

        //Pool
        if( m_Pool == null) {
            m_Pool = this.gameObject;
        }
        //-- m_MiniFish ----
        m_PoolBonusGoldFish = new Follower[GoldfishManager.s_BonusGoldfishTotal];
        UnityEngine.Object mini = Resources.Load("Character/FollowerFish") as GameObject;
        if ( mini != null) {
            for (int iFish = 0; iFish < GoldfishManager.s_BonusGoldfishTotal; iFish++) {
                GameObject miniFish = GameObject.Instantiate(mini) as GameObject;
                if ( miniFish != null) {
                    miniFish.transform.parent = m_Pool.transform;
                    m_PoolBonusGoldFish[iFish] = miniFish.GetComponent<Follower>();
                    // Marked as pooled and deactivated, so the fish waits hidden until
                    // GetBonusGoldFish claims it.
                    m_PoolBonusGoldFish[iFish].IsPooledObject = true;
                    m_PoolBonusGoldFish[iFish].m_GameObject.SetActive(false);
                }
            }
        }
        //-- m_MiniFish ----

        //-- m_PerkMarker ----
        UnityEngine.Object asset = Resources.Load("GUI/PerkMarker") as GameObject;
        if( asset!= null) {
            for(int i=0; i<m_PerkMarkerPoolCount; i++) {
                GameObject go = GameObject.Instantiate(asset) as GameObject;
                if( go != null ) {
                    go.transform.parent = m_Pool.transform;
                    m_PerkMarkerPool.Add(go.GetComponent<PerkMarker>());
                }
            }
        }
        //-- m_PerkMarker ----
        m_Bubbles = new Bubble[m_BubbleToInstanciate];
        for (int i=0; i<m_BubbleToInstanciate; i++)
        {
            GameObject go = GameObject.Instantiate(m_BubblePrefab) as GameObject;
            Bubble bubble = go.GetComponent<Bubble>();
            bubble.m_Transform.parent = m_Pool.transform;
            bubble.m_Transform.name = "Bubble_" + i;
            bubble.m_Transform.position = new Vector3(-1000, -1000, 1000);
            m_Bubbles[i] = bubble;
            go.SetActive(false);
        }


        UnityEngine.Object resHamsterBubble = Resources.Load("FX/HamsterBubble") as GameObject;
        if (resHamsterBubble != null)
        {
            GameObject bubble = GameObject.Instantiate(resHamsterBubble) as GameObject;
            bubble.transform.parent = m_Pool.transform;
            if (bubble != null)
            {
                m_HamsterBubble = bubble.GetComponent<HamsterBubble>();
                // Aligned once, to the camera rotation captured during Awake.
                m_HamsterBubble.SetRotation(m_Camera.transform.rotation);
            }
        }
    }

    public void PushPerkMarker(PerkMarker i_PerkMarker)
    {
        m_PerkMarkerPool.Add(i_PerkMarker);
    }
    public PerkMarker PopPerkMarker()
    {
        int total = m_PerkMarkerPool.Count;
        if(total > 0) {
            // Takes from the end of the list so the removal shifts no elements. For example, with
            // 50 markers, index 49 is returned and 49 remain.
            PerkMarker item = m_PerkMarkerPool[--total];
            m_PerkMarkerPool.RemoveAt(total);
            return item;
        } else {
            // An empty pool logs an error and returns null, so callers have to check the result.
            Debug.LogError("PerkMarker Pool is missing some objects.");
        }
        return null;                                                                                                
    }

    public bool IsEndPointReached()
    {
        // With no end trigger in the scene, the level is never reported as ended.
        if(m_EndTrigger != null) {        
            return m_EndTrigger.IsLevelEnded;
        }
        return false;
    }
    //-- m_MiniFish ----
    public Follower GetBonusGoldFish()
    {
        // Returns the first fish not flagged in use, or null when all are taken. This class never
        // clears the flag, so giving a fish back is left to other code.
        for ( int iFish = 0; iFish < GoldfishManager.s_BonusGoldfishTotal; iFish++) {
            if( !m_PoolBonusGoldFish[iFish].InUsePooledObject) {
                m_PoolBonusGoldFish[iFish].InUsePooledObject = true;
                return m_PoolBonusGoldFish[iFish];
            }
        }
        return null;
    }
    //-- m_MiniFish ----


    public HamsterBubble GetHamsterBubble(){
        return m_HamsterBubble;
    }


    public void FaceRefCamera(Transform i_Transform){
		i_Transform.LookAt(Instance.m_Camera);
		// This rotation copies the camera's own and overrides the LookAt result. The transform
		// ends up parallel to the camera rather than pointing at its position.
		i_Transform.rotation = Instance.m_Camera.rotation;
	}
}
