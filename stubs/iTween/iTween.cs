// Stand-in for the iTween plug-in: MoveTo and RotateTo tween a GameObject's position or rotation
// over frames with easing, through an iTween component added to it (updated by the engine loop),
// then send oncomplete; Count and Stop count and remove the tweens running on an object.
// Arguments come in a Hashtable as iTween takes them: keys in any case, numbers of any type.
//   MoveTo:   position (Vector3), x, y, z, islocal
//   RotateTo: rotation (Vector3, Euler angles), x, y, z, islocal
//   both:     time (seconds, default 1), delay, easetype (EaseType or its name),
//             oncomplete (method name), oncompletetarget (GameObject, default the tweened one),
//             oncompleteparams (argument)
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic
	}

	enum TweenType { Move, Rotate }

	#region Variables
	TweenType m_Type;
	Hashtable m_Args;
	bool m_IsLocal;
	float m_Time, m_Delay, m_Elapsed;
	EaseType m_EaseType;
	bool m_Running;
	Vector3 m_From, m_To;
	#endregion

	#region Static API
	/// <summary>Moves the object to "position" (or to "x", "y", "z") over "time".</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, TweenType.Move, args); }

	/// <summary>Rotates the object to the Euler angles "rotation" (or "x", "y", "z") over "time".</summary>
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, TweenType.Rotate, args); }

	/// <summary>The number of tweens running on the object.</summary>
	public static int Count(GameObject target) { return target.GetComponents<iTween>().Length; }

	/// <summary>Stops and removes every tween running on the object.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) DestroyImmediate(tween);
	}

	static void Launch(GameObject target, TweenType type, Hashtable args)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args) clean[((string)e.Key).ToLowerInvariant()] = e.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.m_Type = type;
		tween.m_Args = clean;
		tween.m_IsLocal = clean.ContainsKey("islocal") && (bool)clean["islocal"];
		tween.m_Time = clean.ContainsKey("time") ? Convert.ToSingle(clean["time"]) : 1f;
		tween.m_Delay = clean.ContainsKey("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		object ease = clean["easetype"];
		tween.m_EaseType = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : ease != null ? (EaseType)ease : EaseType.linear;
	}
	#endregion

	#region Tween
	Vector3 Current
	{
		get
		{
			if (m_Type == TweenType.Move) return m_IsLocal ? transform.localPosition : transform.position;
			return m_IsLocal ? transform.localEulerAngles : transform.eulerAngles;
		}
		set
		{
			if (m_Type == TweenType.Move)
			{
				if (m_IsLocal) transform.localPosition = value;
				else transform.position = value;
			}
			else if (m_IsLocal) transform.localRotation = Quaternion.Euler(value);
			else transform.rotation = Quaternion.Euler(value);
		}
	}

	/// <summary>Reads where the tween starts and where it goes, once its delay is over.</summary>
	void Begin()
	{
		m_Running = true;
		m_From = Current;
		m_To = m_From;
		object whole = m_Args[m_Type == TweenType.Move ? "position" : "rotation"];
		if (whole != null) m_To = (Vector3)whole;
		if (m_Args.ContainsKey("x")) m_To.x = Convert.ToSingle(m_Args["x"]);
		if (m_Args.ContainsKey("y")) m_To.y = Convert.ToSingle(m_Args["y"]);
		if (m_Args.ContainsKey("z")) m_To.z = Convert.ToSingle(m_Args["z"]);
		if (m_Type == TweenType.Rotate)
		{
			// Each angle turns the short way round.
			m_To.x = m_From.x + Mathf.DeltaAngle(m_From.x, m_To.x);
			m_To.y = m_From.y + Mathf.DeltaAngle(m_From.y, m_To.y);
			m_To.z = m_From.z + Mathf.DeltaAngle(m_From.z, m_To.z);
		}
	}

	void Update()
	{
		if (!m_Running)
		{
			m_Delay -= Time.deltaTime;
			if (m_Delay > 0f) return;
			Begin();
		}
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Time)
		{
			float t = Ease(m_EaseType, m_Elapsed / m_Time);
			Current = m_From + (m_To - m_From) * t;
			return;
		}
		Current = m_To;
		DestroyImmediate(this);
		object method = m_Args["oncomplete"];
		if (method == null) return;
		GameObject receiver = m_Args["oncompletetarget"] as GameObject ?? gameObject;
		receiver.SendMessage((string)method, m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The eased fraction of the way at fraction t of the time.</summary>
	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
			case EaseType.easeInOutCubic:
				if (t < 0.5f) return 4f * t * t * t;
				t -= 1f;
				return 4f * t * t * t + 1f;
			default: return t;
		}
	}
	#endregion
}
