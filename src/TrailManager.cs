/*
 * Turns a drag into a path for a tracked object. InputManager calls InputCallback with the drag
 * state. A new drag seeds the TrackManager and the trail renderer with the object's position.
 * Later calls push the last point toward the input, stopped short of walls, and fix a point
 * whenever the drag goes far enough or turns away from a wall. Update sets the trail's
 * fadeDistance from how far the object has moved along the path.
 */
using UnityEngine;

public class TrailManager : MonoBehaviour 
{
    #region Tunable

    /// <summary>
    /// Compared with a squared distance, so a point is fixed once the live point is more than about
    /// 1.73 units from the point before it.
    /// </summary>
    static readonly float s_TrailShapness = 3.0f;

    #endregion

    #region Variables

    private bool m_IsObjectSelected;
	private bool m_IsTracking;
	private bool m_LastFrameCollide;
	
	private Vector3 m_LastPosition;
	private Vector3 m_LastDotPos;
	
	public TrackableObject m_TrackedObject;
	
	private Transform m_Transform;
	
	private Ray m_Raycast;
	
	private TrackManager m_TrackManager;
	
	private SplineTrailRenderer m_Trail;
    
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		m_Transform = transform;
		m_TrackManager = TrackManager.Instance;
		m_Trail = GetComponent<SplineTrailRenderer>();
		
		m_IsTracking = false;

		// Assign to the input manager.
		InputManager.Instance.SetInputCallback(new InputManager.InputCallback(this.InputCallback));
        m_LastPosition = new Vector3();
        m_Raycast = new Ray();
	}
	
	// Update is called once per frame
	void Update() 
	{
		if(m_Trail.length() > 0)
		{
			if(m_Trail.fadeDistance >= 0.2f)
			{
				// Trail length minus distance travelled: a length of 10 with 4 travelled gives 6.
				m_Trail.fadeDistance = m_Trail.length() - m_TrackedObject.m_TrackTransform.distance;
				
				if(m_Trail.fadeDistance < 0.2f)
				{
					// Snapping to 0 also fails the check above, so later frames leave fadeDistance
					// alone until it reaches 0.2 or more again.
					m_Trail.fadeDistance = 0;	
				}
        	}
        }
    }
	
	public bool SetTracking 
    {
        set 
		{
            m_IsTracking = value;
        }
    }
	
	public void ClearTrack()
	{
		m_TrackManager.clear();
		m_Trail.clear();
		
		m_TrackedObject.m_TrackTransform = new TrackTransform();
	} 
	
	bool InputCallback(bool ab_Tracking, Vector3 ao_WorldPosition, float verticalOffset = 0.5f) 
    {   
		if(ab_Tracking) 
		{
			if(!m_IsTracking) 
			{    
				m_TrackManager.clear();
				if(m_TrackedObject == null)
				{
					Debug.LogWarning("(TrailManager) m_TrackedObject is null!");
					return false;
				}
				m_TrackedObject.m_TrackTransform = new TrackTransform();
				m_Trail.clear();
				
				m_LastPosition.x = m_TrackedObject.m_Transform.position.x;
				m_LastPosition.y = m_TrackedObject.m_Transform.position.y;
				m_LastPosition.z = m_TrackedObject.m_Transform.position.z;

				transform.position = m_LastPosition;
				m_Transform.position = m_LastPosition;
				
				// Three copies let the code below always read points at Count-2 and Count-3. The
				// last entry is the live point, moved on each call.
				m_TrackManager.points.Add(m_LastPosition);
				m_TrackManager.points.Add(m_LastPosition);
				m_TrackManager.points.Add(m_LastPosition);
				
				m_Trail.points.Add(m_LastPosition);
				m_Trail.points.Add(m_LastPosition);
				m_Trail.points.Add(m_LastPosition);
				
				m_IsObjectSelected = true;
				
				m_LastDotPos = m_LastPosition;
			} 
			else
			{	
				if(!m_Trail.m_TrailFull) 
				{					
                    Vector3 l_WantedPos = new Vector3();
                    Vector3 l_LimitPos = new Vector3();
				
					l_WantedPos = ao_WorldPosition;
					l_WantedPos.y += verticalOffset;
					
					if(InputManager.Instance.GetFloor() == InputManager.Floor.knFirst) // levels on firstfloor
					{
						// On the first floor, walls come from the sphere cast alone; other floors
						// go through InputManager.FindLimits first.
						l_LimitPos = FindLimitOnFirstFloor(m_LastPosition, l_WantedPos);
					} 
					else 
					{
						l_LimitPos = InputManager.Instance.FindLimits(m_LastPosition, l_WantedPos);	
						l_LimitPos = FindLimitOnFirstFloor(m_LastPosition, l_LimitPos);	
					}
			
					int l_Size = m_TrackManager.points.Count;
					int l_TrailSize = m_Trail.points.Count;					
					if ( (l_Size > 0) && (l_TrailSize > 0) ) 
					{
						Vector3 l_DiffVector = l_LimitPos - m_TrackManager.points[l_Size-2];
						
						bool l_NewFrameCollide = false;
						bool l_IsPointAdded = false;
						bool l_IsHitWall = (l_WantedPos != l_LimitPos);
						
						if(m_LastFrameCollide)
						{
							Vector3 l_MaskWantedPosDiff = l_LimitPos - m_LastPosition;
							float l_MaskWantedPosDiffMag = l_MaskWantedPosDiff.sqrMagnitude;
							
							// After a blocked frame, a corner is tried once the input is free or
							// has moved more than 1 squared unit away, and more than 0.1.
							if(l_IsHitWall == false || l_MaskWantedPosDiffMag > 1.0f)
							{
								if(l_MaskWantedPosDiffMag > 0.1f)
								{
									Vector3 l_MainDiffVector = m_LastDotPos - m_TrackManager.points[l_Size - 3];
									Vector3 l_MaskWantedPos = l_WantedPos - m_LastPosition;
									float l_Dot = Vector3.Dot(l_MainDiffVector.normalized, l_MaskWantedPos.normalized);
									
									// A dot above -0.5 means the drag turns less than 120 degrees
									// from the segment ending at the last fixed point. In that
									// case the last position becomes a corner and this frame
									// counts as unblocked.
									if(l_Dot > -0.5f)
									{
										m_TrackManager.points.Add(m_LastPosition);
										m_Trail.points.Add(m_LastPosition);
										m_LastDotPos = m_LastPosition;
										
										l_IsPointAdded = true;
										l_IsHitWall = false;
									}
								}
							}
						}
						
						if(!l_IsPointAdded)
						{
							m_LastPosition = l_LimitPos;
						
							// Otherwise the live point moves to the limit in both lists, which are
							// kept in step.
							m_TrackManager.points[l_Size-1] = m_LastPosition;
							m_Trail.points[l_TrailSize-1] = m_LastPosition;
								
							// Measured from the second-to-last point: going from (0,0,0) to
							// (2,0,0) gives 4 > 3, so a copy is appended and becomes the next live
							// point.
							if(Vector3.SqrMagnitude(l_DiffVector) > s_TrailShapness)
							{
								m_LastDotPos = m_LastPosition;
								
								m_TrackManager.points.Add(m_LastPosition);
								m_Trail.points.Add(m_LastPosition);
							}
						}
						
						m_LastFrameCollide = l_IsHitWall;
					}
				}
			}
		}
		else
		{
			m_IsObjectSelected = false;
		}
		
		// Stored last so the next call knows whether it continues a drag. The early false return
		// skips this, so a null tracked object retries the start on the next call.
		m_IsTracking = ab_Tracking;

		return true;
	}
	
	Vector3 FindLimitOnFirstFloor(Vector3 a_Position, Vector3 a_WantedPos) 
    {
		Vector3 l_LimitPos = a_WantedPos;	
		
		RaycastHit l_Hit;
		
		// find out the path
		Vector3 l_Direction = a_WantedPos - m_LastPosition;
		float l_Distance = l_Direction.magnitude; 
		
		m_Raycast.origin = a_Position;
		m_Raycast.direction = l_Direction;
		
		int l_Layer = (InputManager.Instance.m_WallCollision | InputManager.s_CollisionBreakableWall);
		
		// A sphere of radius 0.5 is cast over the move plus 0.5 against the wall and
		// breakable-wall layers. On a hit, the point stops one normal length off the surface.
		if(Physics.SphereCast(m_Raycast, 0.5f, out l_Hit, l_Distance + 0.5f, l_Layer))
		{	
			l_LimitPos = l_Hit.point; 
			l_LimitPos += l_Hit.normal; 
		}
		
		return l_LimitPos;
	}
	
	void FindEdge(Vector3 a_Pos1, Vector3 a_Pos2)
	{
		RaycastHit l_Hit;
		
		Vector3 l_Direction = a_Pos2 - a_Pos1;

		float l_Distance = l_Direction.magnitude;
		
		m_Raycast.origin = a_Pos1;
		m_Raycast.direction = l_Direction;
		
		if(Physics.Raycast(m_Raycast, out l_Hit, l_Distance, InputManager.Instance.m_FloorCollision))
		{
		}
	}
}
