/*
 * Keeps the screen in the landscape orientation that matches the device's tilt along the
 * accelerometer's x axis. Start picks a side once. Update flips it only after the tilt has pointed
 * the other way for m_FrameToUpdate consecutive frames, with m_Frame as the counter.
 */
using UnityEngine;

public class OrientationManager : MonoBehaviour {
    int m_Frame;
    int m_FrameToUpdate=15;
// Use this for initialization
	void Start () {
	   
       if(Input.acceleration.x > 0) {
            Screen.orientation = ScreenOrientation.LandscapeRight;
       } else {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
       }
    }
	
	// Update is called once per frame
	void Update () {
       if(Screen.orientation == ScreenOrientation.LandscapeLeft) {
            Vector3 acc = Input.acceleration;
            // The 0.2 dead zone plus the frame count stop a device held near flat from flickering
            // between sides. With the default 15, a tilt held for 14 frames and then relaxed
            // changes nothing, because the next calmer frame resets m_Frame to zero.
            if( acc.x > 0.2f ) {
               m_Frame++;
               if( m_Frame >= m_FrameToUpdate ) {
                 Screen.orientation = ScreenOrientation.LandscapeRight;
                 m_Frame = 0;
               }
            } else {
                m_Frame = 0;
            }
       } else {
            if(Input.acceleration.x < -0.2f) {
                m_Frame++;
                if( m_Frame >= m_FrameToUpdate ) {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    m_Frame = 0;
                }
            } else {
                m_Frame = 0;
            }
       }
            
	}

}
