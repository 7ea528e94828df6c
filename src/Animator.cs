/*
 * Moves this object in a straight line to a destination over a set time, then snaps it there and
 * runs an optional callback. DoLinearMove records the start and destination and starts a coroutine
 * that, each frame, lerps the position and then advances the elapsed fraction.
 */
using UnityEngine;
using System.Collections;

public class Animator : MonoBehaviour {
	private bool isRunning;
	private float m_time;
	private float m_runningTime;
	private float m_percentage;
	private Vector3[] m_Position; // start, end, current

	private Transform m_transform;
	private Callback m_callback;

	void Awake(){
		m_transform = transform;
	}

	public void DoLinearMove(Vector3 i_dest, float i_time){
		DoLinearMove(i_dest, i_time, null);
	}
	public void DoLinearMove(Vector3 i_dest, float i_time, Callback i_Callback){
		if(isRunning)	{
			// Snapping and firing the old callback first makes the new move start from the old
			// destination; cleared first, so a callback that starts another move isn't finished
			// again.
			isRunning = false;
			LinearMoveComplete();
			StopCoroutine("ExecuteUpdate");
		}

		m_percentage = 0;
		m_time = i_time;
		m_runningTime = 0;
		m_Position = new Vector3[3];
		m_Position[1] = i_dest;
		m_Position[0] = m_transform.position;
		m_callback = i_Callback;
		isRunning = true;
		StartCoroutine("ExecuteUpdate");
	}

	IEnumerator ExecuteUpdate(){
		// Each pass lerps with the previous frame's fraction. With i_time 2 and 0.5s frames it
		// moves at 0, 0.25, 0.5 and 0.75, then reaches 1 and exits.
		while(m_percentage < 1){
			yield return 0;
			LinearMoveObject();
			UpdatePercent();
		}
		isRunning = false;
		LinearMoveComplete();
	}

	void UpdatePercent(){
		m_runningTime += Time.deltaTime;
		// An i_time of 0 gives infinity, so the loop ends after one frame.
		m_percentage = m_runningTime / m_time;
	}
        
	void LinearMoveComplete(){
		// The snap covers the last step, because the loop never lerps at fraction 1.
		m_transform.position = m_Position[1];
		if (m_callback != null) m_callback();
	}

	public void LinearMoveObject() {
		m_Position[2].x = linear(m_Position[0].x, m_Position[1].x, m_percentage);
		m_Position[2].y = linear(m_Position[0].y, m_Position[1].y, m_percentage);
		m_Position[2].z = linear(m_Position[0].z, m_Position[1].z, m_percentage);
		m_transform.position = m_Position[2];
	}

	private float linear(float start, float end, float value){
		return Mathf.Lerp(start, end, value);
	}
}
