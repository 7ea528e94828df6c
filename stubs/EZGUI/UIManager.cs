// Stand-in for the EZGUI plug-in's UIManager: the scene's UI manager (instance, uiCameras), the
// project's own additions to it (AddAction, CleanActions) and, for the host and the tests, Tap and
// Drag: the touch screen's tap on a control (among those a camera shows), and drag across a scroll
// list, found by name.
using System;
using UnityEngine;

[Serializable]
public class EZCameraSettings
{
	public Camera camera;
}

public class UIManager : MonoBehaviour
{
	#region Variables
	static UIManager s_Instance;

	public EZCameraSettings[] uiCameras = new EZCameraSettings[] { new EZCameraSettings() };
	#endregion

	/// <summary>The UIManager of the scene, or null while there is none.</summary>
	public static UIManager instance
	{
		get
		{
			if (s_Instance == null) s_Instance = (UIManager)FindObjectOfType(typeof(UIManager));
			return s_Instance;
		}
	}

	#region Actions
	/// <summary>
	/// When evt reaches the control, calls target.GetComponent&lt;T&gt;()'s method methodName with
	/// argument. CleanActions removes it.
	/// </summary>
	public static void AddAction<T>(UIButton control, GameObject target, string methodName, POINTER_INFO.INPUT_EVENT evt, string argument) where T : MonoBehaviour
	{
		EZInputDelegate action = delegate(ref POINTER_INFO ptr)
		{
			if (ptr.evt != evt || target == null) return;
			T script = target.GetComponent<T>();
			if (script != null) EngineHost.Call(script, methodName, argument, true);
		};
		control.m_Actions.Add(action);
		control.AddInputDelegate(action);
	}

	/// <summary>Removes every action AddAction put on the control.</summary>
	public static void CleanActions(UIButton control)
	{
		foreach (EZInputDelegate action in control.m_Actions) control.RemoveInputDelegate(action);
		control.m_Actions.Clear();
	}
	#endregion

	#region Host
	/// <summary>
	/// Taps the control named controlName: the first enabled control on an active GameObject of that
	/// name, on a layer a camera shows (in its culling mask), gets PRESS, RELEASE and TAP. False when
	/// there is none.
	/// </summary>
	public static bool Tap(string controlName)
	{
		foreach (AutoSpriteControlBase control in FindObjectsOfType<AutoSpriteControlBase>())
		{
			if (control.name != controlName || !control.isActiveAndEnabled || !control.controlIsEnabled) continue;
			if (!Camera.All().Exists(c => (c.cullingMask & (1 << control.gameObject.layer)) != 0)) continue;
			foreach (POINTER_INFO.INPUT_EVENT evt in new[] { POINTER_INFO.INPUT_EVENT.PRESS, POINTER_INFO.INPUT_EVENT.RELEASE, POINTER_INFO.INPUT_EVENT.TAP })
			{
				POINTER_INFO ptr = new POINTER_INFO();
				ptr.evt = evt;
				control.OnInput(ref ptr);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Drags the finger across the scroll list named listName by distance items' widths (positive:
	/// leftward, bringing the later items to the centre) and releases it: the first enabled list on
	/// an active GameObject of that name follows over the next frames, then snaps to the nearest
	/// item. False when there is none.
	/// </summary>
	public static bool Drag(string listName, float distance)
	{
		foreach (UIScrollList list in FindObjectsOfType<UIScrollList>())
		{
			if (list.name != listName || !list.isActiveAndEnabled) continue;
			list.Drag(distance);
			return true;
		}
		return false;
	}
	#endregion
}
