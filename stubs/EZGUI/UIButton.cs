// Stand-in for the EZGUI plug-in's UIButton: a control whose shown state (CONTROL_STATE) is drawing
// only, so nothing keeps it; UIListButton is the button that can be an item of a UIScrollList.
using System;
using System.Collections.Generic;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		DISABLED
	}

	// The input delegates UIManager.AddAction put on this button, for UIManager.CleanActions.
	[NonSerialized]
	internal List<EZInputDelegate> m_Actions = new List<EZInputDelegate>();

	public void SetControlState(CONTROL_STATE state) { }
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
