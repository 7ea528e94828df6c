// Stand-in for UnityEngine.KeyCode: the keys the host presses (Input.PressKey), at Unity's values.
// On an Android device the back key reads as Escape.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}
}
