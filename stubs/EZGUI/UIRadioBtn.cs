// Stand-in for the EZGUI plug-in's UIRadioBtn: a two-state control (state 0 shows "true", state 1
// "false") that toggles when tapped, before its method is invoked.

public class UIRadioBtn : AutoSpriteControlBase
{
	int m_State = 1;

	/// <summary>True while state 0 is shown.</summary>
	public bool Value { get { return m_State == 0; } }

	public void SetState(int index) { m_State = index; }

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && m_controlIsEnabled && gameObject.activeInHierarchy)
			SetState(Value ? 1 : 0);
		base.OnInput(ref ptr);
	}
}
