/*
 * A component with no behaviour: Start and Update are both empty.
 */
using UnityEngine;

public class Wall : MonoBehaviour 
{
	#region MonoBehaviour

	void Start () 
	{
	
	}
		
	void Update () 
	{
	
	}
	#endregion
}
