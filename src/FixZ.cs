/*
 * Each frame, overwrites this object's rotation with a constant one-degree negative roll about Z.
 */
using UnityEngine;

public class FixZ : MonoBehaviour {
	
	Transform m_Transform;

	void Awake () {
		m_Transform = transform;
	}

	void Update () {
		m_Transform.rotation = Quaternion.Euler (-Vector3.forward);
	}
}
