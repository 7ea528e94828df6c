// Stand-in for UnityEngine.KeyCode: the keys the host presses (Input.PressKey), at Unity's values.
// On an Android device the back key reads as Escape and the menu key as Menu.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Menu = 319
	}
}
