// Stand-in for the EZGUI plug-in's UIButton: a control with a shown state (CONTROL_STATE) that
// follows controlIsEnabled; UIListButton is the button that can be an item of a UIScrollList.
using System;
using System.Collections.Generic;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		DISABLED
	}

	CONTROL_STATE m_ControlState;
	// The input delegates UIManager.AddAction put on this button, for UIManager.CleanActions.
	[NonSerialized]
	internal List<EZInputDelegate> m_Actions = new List<EZInputDelegate>();

	public CONTROL_STATE controlState { get { return m_ControlState; } }

	public void SetControlState(CONTROL_STATE state) { m_ControlState = state; }

	public override bool controlIsEnabled
	{
		get { return base.controlIsEnabled; }
		set
		{
			base.controlIsEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
		}
	}
}

public class UIListButton : UIButton, IUIListObject
{
	int m_Index;

	public int Index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}
}
