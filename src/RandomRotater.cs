/*
 * Gives the object a one-time random rotation when it wakes, turning it about the chosen local
 * axis by an angle between the minimum and maximum in degrees, and an unmatched axis value keeps
 * the X axis.
 */
using UnityEngine;

public class RandomRotater : MonoBehaviour {
	
	public RotationAxis m_axis;
	
	public float m_rotationMin = -35.0f;
	public float m_rotationMax = 35.0f;
	
	protected void Awake() {
		
		//Get axis Rotation
		Vector3 axis = Vector3.right;
		switch (m_axis)
		{
		case RotationAxis.X :
			axis = Vector3.right;
			break;
		case RotationAxis.Y :
			axis = Vector3.up;
			break;
		case RotationAxis.Z :
			axis = Vector3.forward;
			break;
			
		}
		
		transform.Rotate(axis , UnityEngine.Random.Range(m_rotationMin, m_rotationMax));
	}
}
