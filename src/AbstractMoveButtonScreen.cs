using UnityEngine;

/// <summary>
/// Base of the screens, popups and transitions: the content that holds their controls and the
/// camera that shows them, both set in the view.
/// </summary>
public class AbstractMoveButtonScreen : MonoBehaviour
{
	#region DESIGNER CODE
	public Transform mContent;
	public Camera mCamera;
	#endregion DESIGNER CODE
}
