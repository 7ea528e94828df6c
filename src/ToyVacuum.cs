/*
 * A vacuum effect spawned under the robot's arm. InitVacuum, called once by the robot after it
 * spawns the object, sets the starting local position; FixedUpdate then moves it along local x for
 * mVacuumTimer seconds and destroys the object given to InitVacuum. VacuumTime exposes that
 * duration so the robot can hand the captured follower the same time.
 */
using UnityEngine;

public class ToyVacuum : MonoBehaviour {

    private Transform mRefTransform;
    private GameObject mRefGameObject;

    private float mVacuumTimerDone = 0;
    private float mVacuumLenght = 1;
    private float mVacuumWidth = 1;
    private float mVacuumHeight = 1;
    private float mVacuumTimer =  1;

    private Vector3 mVacuumPos = Vector3.zero;
    private Vector3 mVacuumRotation = Vector3.zero;

    private float mRotation = 8;
	
	
	public float VacuumTime
	{
		get{ return mVacuumTimer; }
	}

	
	//! Call by Robot
    public void InitVacuum (Transform mTr,GameObject mGo)
    {
		mVacuumTimerDone = 0;

        mRefTransform = mTr;
        mRefGameObject = mGo;

        
        int widthChoice = Random.Range(0, 5);

        switch (widthChoice)
        {
            case 0: mVacuumWidth = mVacuumLenght; break;
            case 1: mVacuumWidth = mVacuumLenght * -1; break;
            case 2: mVacuumWidth = mVacuumLenght * (1.0f / 2f); break;
            case 3: mVacuumWidth = mVacuumLenght * (-1.0f / 2f); break;
            case 4: mVacuumWidth = mVacuumLenght * (3.0f / 4f); break;
            default: mVacuumWidth = mVacuumLenght * (-3.0f / 4f); break;

        }
        int heightChoice = Random.Range(0, 5);

        switch (heightChoice)
        {
            case 0: mVacuumHeight = mVacuumLenght; break;
            case 1: mVacuumHeight = mVacuumLenght * -1; break;
            case 2: mVacuumHeight = mVacuumLenght * (1.0f / 2f); break;
            case 3: mVacuumHeight = mVacuumLenght * (-1.0f / 2f); break;
            case 4: mVacuumHeight = mVacuumLenght * (3.0f / 4f); break;
            default: mVacuumHeight = mVacuumLenght * (-3.0f / 4f); break;

        }

        // Both offsets end up zero, so FixedUpdate moves the vacuum only along x.
        mVacuumWidth = 0;
        mVacuumHeight = 0;

        mVacuumPos.x = mVacuumLenght * -1;
        mVacuumPos.z = mVacuumHeight;
        mVacuumPos.y = mVacuumWidth;

        mRefTransform.localPosition = mVacuumPos;



    }
	
	//! Fixe update
    public void FixedUpdate()
    {
        mVacuumTimerDone += Time.fixedDeltaTime;

        if (mVacuumTimerDone < mVacuumTimer)
        {
            // The factor (mVacuumTimer - elapsed) / mVacuumTimer falls from 1 to 0, and x becomes
            // factor * mVacuumLenght + 0.4, held at 0.4 once factor * mVacuumLenght drops below
            // 0.1. Example with both defaults at 1: at 0.5 s x is 0.9; at 0.95 s x is 0.4.
            mVacuumPos.y = ((mVacuumTimer - mVacuumTimerDone) / mVacuumTimer) * mVacuumWidth;
            mVacuumPos.z = ((mVacuumTimer - mVacuumTimerDone) / mVacuumTimer) * mVacuumHeight;
            mVacuumPos.x = ((mVacuumTimer - mVacuumTimerDone) / mVacuumTimer) * mVacuumLenght * -1;
            if (mVacuumPos.x > -0.1f)
            {
                mVacuumPos.x = 0;
            }
            mVacuumPos.x *= -1;
            mVacuumPos.x += 0.4f;
            mRefTransform.localPosition = mVacuumPos;
        }

        else
        {
            Destroy(mRefGameObject);
        }
    }
}
