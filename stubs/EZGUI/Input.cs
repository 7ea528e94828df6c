// Stand-in for the EZGUI plug-in's input types: POINTER_INFO (the input event a control receives),
// the input delegate, the list item interface IUIListObject, and the scroll list's MoveEventType (a
// local addition to the plug-in).

/// <summary>The pointer input a control receives.</summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		PRESS,
		RELEASE,
		TAP
	}

	public INPUT_EVENT evt;
}

/// <summary>Called with each input event a control receives.</summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>A control that can be an item of a UIScrollList.</summary>
public interface IUIListObject
{
	/// <summary>The item's position in its list.</summary>
	int Index { get; set; }
}

/// <summary>Why a scroll list started moving.</summary>
public enum MoveEventType
{
	ScrollToItem,
	Drag
}
