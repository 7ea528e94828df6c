using UnityEngine;

/// <summary>
/// Sits on a child of a walking toy and turns the toy around when it bumps into something; the
/// parent's name decides whether it drives a ToyMonkey or a ToyRobot.
/// </summary>
public class HeavyObjCollisionDetector : MonoBehaviour
{
	// Robot collider used to always force it to shoot backward and not get blocked from collisions
	
	// ref
	private BaseInterObj m_MyToy;
	private GameObject m_LastHit;
	private bool m_LookForResetLastHit;
	private float m_ResetTimer;
	private float m_ResetDelay = 0.8f;
	private TypeToyRobot m_ToyType;
	
	
	
	// ------------------------------------------
	// MONOBEHAVIOUR FUNCTIONS
	// ------------------------------------------
	#region monobehaviour functions
	private void Awake()
	{
		// Relies on the parent's name: any parent whose name lacks "Monkey" is treated as a robot,
		// and a parent without the matching component leaves m_MyToy null.
		if(transform.parent.name.Contains("Monkey"))
		{
			m_ToyType = TypeToyRobot.Monkey;
			m_MyToy = transform.parent.GetComponent<ToyMonkey>();
		}
		else
		{
			m_ToyType = TypeToyRobot.Robot;
			m_MyToy = transform.parent.GetComponent<ToyRobot>();
		}
		
		// The timer starts full so the first remembered hit is forgotten after m_ResetDelay
		// seconds (0.8 s).
		m_ResetTimer = m_ResetDelay;
		m_LastHit = null;
	}

    private void Update()
    {		
		if(m_LookForResetLastHit)
		{
			m_ResetTimer -= Time.deltaTime;
			// Once the timer runs out, the same object may trigger another turn; this stops one
			// contact from flipping the toy back and forth.
			if(m_ResetTimer < 0.0f)
			{
				m_LookForResetLastHit = false;
				m_LastHit = null;
				m_ResetTimer = m_ResetDelay;
			}
		}
    }

	private void OnCollisionEnter(Collision i_Object)
	{
		GameObject goOther = i_Object.gameObject;
		Transform tfOther = i_Object.transform;
		
		// don't let the robot react to floors, walls or followers
		int layer = goOther.layer;
		if( layer != InputManager.s_FloorLayer && layer != InputManager.s_Floor2Layer && layer != InputManager.s_Floor3Layer &&  
			layer != InputManager.s_WallLayer && layer != InputManager.s_Wall2Layer && layer != InputManager.s_FollowerLayer)
		{
			BaseInterObj otherInterObj = goOther.GetComponent<BaseInterObj>();
			// Objects more than 1 unit above or below the toy are ignored unless they are toy
			// blocks, so stacked objects don't turn it.
			if (Mathf.Abs(m_MyToy.m_Transform.position.y - goOther.transform.position.y) > 1.0f && otherInterObj != null && otherInterObj.GetObjectType != BaseInterObj.ObjectType.ToyBlock)
			{
				return;
			}
            
			// Cancel the hit if the robot is dancing
			if(m_ToyType == TypeToyRobot.Monkey)
			{
				if(((ToyMonkey)m_MyToy).IsDancing)
				{
					return;
				}

				// Special case - the player bumps into the robot
				if(layer == InputManager.s_PlayerColliderLayer)
				{
					((ToyMonkey)m_MyToy).Bump(goOther);
				}
			}
			else
			{
				if(((ToyRobot)m_MyToy).IsDancing)
				{
					return;
				}

				if(layer == InputManager.s_PlayerColliderLayer)
				{
					((ToyRobot)m_MyToy).Bump(goOther);
				}
			}
			
			// Ignore objects facing the same way that are behind the robot
			Vector3 objForwardDir = tfOther.forward;
			objForwardDir.Normalize();
			
			Vector3 toyForwardDir = m_MyToy.m_Transform.forward;
			toyForwardDir.Normalize();
			
			// Skips the turn when the other object faces roughly the same way (cosine above 0.25,
			// within about 75 degrees) and the toy lies in front of it, meaning the object is
			// behind the toy.
			if(Vector3.Dot(objForwardDir, toyForwardDir) > 0.25f && Vector3.Dot(tfOther.TransformDirection(Vector3.forward), m_MyToy.m_Transform.position - tfOther.position) > 0.0f)
			{
				return;
			}
			
			// Avoid multiple collisions from the same material
			if(m_LastHit == goOther)
			{
				return;
			}
			else
			{
				// Remembering the hit and arming the timer must happen before the turn so repeated
				// contact events from the same object are dropped.
				m_LookForResetLastHit = true;
				m_LastHit = goOther;
			}
			
			
			// Make the robot turn around
			if(m_ToyType == TypeToyRobot.Monkey)
			{
				((ToyMonkey)m_MyToy).ForceTurn();
			}
			else
			{
				((ToyRobot)m_MyToy).ForceTurn();
			}
		}
	}
	#endregion
	
	
	private enum TypeToyRobot
	{
		Robot = 0,
		Monkey
	}
}
