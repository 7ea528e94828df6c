/*
 * Moves a spawned capture effect: it holds at the take point for 0.3 s, follows an arc in its
 * parent's local space for mVacuumTimer seconds, and then destroys itself. InitVacuum must run
 * before the first FixedUpdate, since the take point is read there.
 */
using UnityEngine;

public class ToyMonkeyGrab : MonoBehaviour
{
	private Transform mRefTransform;
	private GameObject mRefGameObject;
	private float mVacuumTimerDone;
	private float mVacuumLenght = 1.5f;
	private float mVacuumHeight = 1.25f;
	private float mVacuumTimer = 1;
	private float mVacuumTimerBeforeMove = 0.3f;
	private Transform mTakePoint;
	private Vector3 mVacuumPos = Vector3.zero;
	private float m_Percent;
	private ToyMonkey mMonkeyRef;
	private float mMaxHeightPercent = 0.65f;
	private float mRotation = 8;

	public float VacuumTime
	{
		get
		{
			return mVacuumTimer;
		}
	}

	public void InitVacuum(Transform mTr, GameObject mGo, Transform oFishTr, Transform oTakePoint, ToyMonkey oMonkeyRef)
	{
		mVacuumTimerDone = 0;
		mRefTransform = mTr;
		mRefGameObject = mGo;
		mTakePoint = oTakePoint;
		mMonkeyRef = oMonkeyRef;
		mRefTransform.position = mTakePoint.position;
	}

	public void FixedUpdate()
	{
		mVacuumTimerDone += Time.fixedDeltaTime;

		if (mVacuumTimerDone < mVacuumTimerBeforeMove) 
		{
			mRefTransform.position = mTakePoint.position;
		} 
		else if (mVacuumTimerDone < mVacuumTimer + mVacuumTimerBeforeMove) 
		{
			// How far along the arc, from 0 to 1 over mVacuumTimer.
			m_Percent = (mVacuumTimerDone - mVacuumTimerBeforeMove) / mVacuumTimer;
			// x rises from -1.5 toward 0.075. y climbs 3.5 times as fast until 65 % of the arc, is
			// held until 80 %, then drops 0.07 per physics step. Example: at percent 0.5, x is
			// -0.7125 and y is 0.9375.
			mVacuumPos.x = -(mVacuumLenght - mVacuumLenght * m_Percent * 1.05f);
			
			if (m_Percent < mMaxHeightPercent) 
			{
				mVacuumPos.y = -(mVacuumHeight - mVacuumHeight * m_Percent*3.5f);
			} 
			else if (m_Percent > (mMaxHeightPercent+0.15f)) 
			{
				mVacuumPos.y -= 0.07f;
			}
			
			mRefTransform.localPosition = mVacuumPos;
		} 
		else if (mVacuumTimerDone > mVacuumTimerBeforeMove) 
		{
			Destroy(mRefGameObject);
		}
	}
}
