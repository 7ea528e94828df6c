// Stand-in for the EZGUI plug-in's control base (AutoSpriteControlBase): the label text, the
// enabled flag, the input delegates and the method a control invokes by name on a script
// (scriptWithMethodToInvoke.methodToInvoke, when whenToInvoke occurs, after delay seconds).
using System;
using UnityEngine;

public class AutoSpriteControlBase : MonoBehaviour
{
	#region Variables
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;

	[SerializeField]
	protected string m_Text = "";
	[SerializeField]
	protected bool m_controlIsEnabled = true;
	[NonSerialized]
	EZInputDelegate m_InputDelegate;
	#endregion

	public virtual string Text
	{
		get { return m_Text; }
		set { m_Text = value; }
	}

	/// <summary>A control that is not enabled takes no input.</summary>
	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public void AddInputDelegate(EZInputDelegate del) { m_InputDelegate += del; }
	public void RemoveInputDelegate(EZInputDelegate del) { m_InputDelegate -= del; }

	/// <summary>
	/// Takes one input event (a press, a release, a tap): the input delegates get it, then the
	/// method to invoke is invoked on its script when the event is whenToInvoke. An enabled control
	/// on an active object only.
	/// </summary>
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled || !gameObject.activeInHierarchy) return;
		if (m_InputDelegate != null) m_InputDelegate(ref ptr);
		if (ptr.evt == whenToInvoke && scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
	}
}
