/*
 * Base screen transition that finds its Content child and camera when it wakes, leaves
 * TransitionIN/OUT empty for subclasses, broadcasts ChangeScreen when the in phase ends, then
 * broadcasts UnlockScreen and destroys itself when the out phase ends.
 */
using UnityEngine;

public class AbstractTransition  :AbstractMoveButtonScreen{
	#region UNITY MONOBEHAVIOUR METHODS
	
	public AbstractTransition ()
	{}

	[ContextMenu("Update")]
	protected virtual void Awake ()
	{
		// Only fills references left unset, so references assigned beforehand are kept.
		if (mContent == null)
		{
			mContent = transform.FindChild("Content");
		}

		if (mCamera == null)
		{
			mCamera = transform.FindChild("Camera/Camera").GetComponent<Camera>();
		}
	}
	#endregion

	public virtual void StopTransition()
	{
		Destroy (gameObject);
	}

	public virtual void TransitionOUT(float i_Time)
	{	
	}
	
	public virtual void TransitionIN(float i_Time)
	{
	}
	
	protected virtual void SendMessageInEnd()
	{
		Messenger.Broadcast(ApplicationConfig.MESSAGE.ChangeScreen.ToString());
	}

	protected virtual void SendMessageOutEnd()
	{
		Messenger.Broadcast(ApplicationConfig.MESSAGE.UnlockScreen.ToString());
		StopTransition();
	}
}
