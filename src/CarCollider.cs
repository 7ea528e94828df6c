/*
 * Handles trigger contacts for a car's separate collider body. Inside a JumpRamp trigger it turns
 * the car's own collider off, and it refreshes the car's goal list when the car touches one of its
 * goals. While the car is Moving, it explodes toy robots and monkeys and hits breakable walls. A
 * toy explosion also applies a time scale and swaps the camera to a slow-motion offset and
 * rotation, which ResetInCarCameraOffset restores after a delay that each new hit restarts.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour 
{
    private Rigidbody mRigid;
    public Rigidbody Rigid{get { return mRigid; }}
    public GameObject mMasterObject;
	private Rigidbody mCarRigidbody;
	private Car mCar;

    /// <summary>
    /// m_OldRotation holds the camera rotation to restore, and m_InUse marks that the slow-motion
    /// view is currently applied.
    /// </summary>
    private Quaternion m_SlowmoRotation;
    private Quaternion m_OldRotation;
    private Vector3 m_CameraOffset = new Vector3(0, 15, -8);
    private bool m_InUse = false;
    
	public void Awake ()
    {
		mRigid			= rigidbody;
		mCarRigidbody	= transform.parent.GetComponent<Rigidbody>();
        mCar            = mMasterObject.GetComponent<Car>();
        m_InUse = false;
        m_SlowmoRotation = Quaternion.Euler(new Vector3(50f, 0f, 0));
    }
    
	public void FixedUpdate ()
    {
		// Woken on every physics step so the physics engine keeps simulating this body instead of
		// letting it sleep.
		if (mRigid.IsSleeping ())
        	mRigid.WakeUp ();
	}

	public void OnTriggerEnter (Collider i_Object)
    {
		GameObject lOtherObj = i_Object.gameObject;
        if (lOtherObj.layer == LayerMask.NameToLayer("HeavyObjs"))
        {
            if (lOtherObj.tag == "JumpRamp")
            {
                // The car's collider stays off until OnTriggerExit sees the same tag leave.
                mCar.collider.enabled = false;
            }
            else
            {
                RevCarGoal lGoal = lOtherObj.GetComponent<RevCarGoal>();
                if (lGoal != null && mCar.IsOneOfMyGoals(lGoal))
                {
                    mCar.UpdateGoalsList();
                }

                if(mCar.GetState == Car.CarState.Moving)
                {
                    ToyRobot robot = lOtherObj.GetComponent<ToyRobot>();
                    if(robot)
                        robot.Explode();

                    ToyMonkey monkey = lOtherObj.GetComponent<ToyMonkey>();
                    if(monkey)
                        monkey.Explode();

                    if(robot || monkey)
                    {
                        TimeScaleManager.Instance.ApplyTimeScale(.1f, 0.25f);
                        // Only the first hit of a run saves the camera rotation, so a second hit
                        // during slow motion does not save the slow-motion rotation as the one to
                        // restore.
                        if (!m_InUse)
                        {
                            m_InUse = true;
                            m_OldRotation = CameraManager.Instance.transform.rotation;
                            CameraManager.Instance.SetFollowObjOffset(m_CameraOffset);
                            CameraManager.Instance.SetFollowObjRotation(m_SlowmoRotation);
                        }
                        // Restarting the timer puts the reset 0.25 seconds after the latest hit,
                        // so hits at t and t+0.1 give one reset at t+0.35.
                        CancelInvoke("ResetInCarCameraOffset");
                        Invoke("ResetInCarCameraOffset", 0.25f);
                    }
                }
                
            }
		}
        else if (lOtherObj.layer == LayerMask.NameToLayer("BreakableWall"))
        {
            if (mCar.GetState == Car.CarState.Moving)
            {
                BreakableWall lBreakableWall = lOtherObj.GetComponent<BreakableWall>();
                if (lBreakableWall != null)
                {
                    lBreakableWall.Impact();
                }
            }
        }
	}

    public void OnTriggerExit(Collider i_Object)
    {
        if (i_Object.tag == "JumpRamp")
        {
            mCar.collider.enabled = true;
        }
    }

    private void ResetInCarCameraOffset()
    {
        m_InUse = false;
        // The offset is read back from the car, while the rotation is the one saved at the first
        // hit.
        CameraManager.Instance.SetFollowObjOffset(mCar.GetInCarCameraOffset());
        CameraManager.Instance.SetFollowObjRotation(m_OldRotation);
    }
}
