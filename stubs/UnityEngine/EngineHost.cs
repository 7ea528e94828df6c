// Part of the plain stand-in of the Unity engine: the host-facing frame loop. The game never
// calls it; the host program and the tests do. Step(deltaTime) runs one frame in Unity's order
// (input, Start, FixedUpdate and physics, Update, Invoke and coroutines, animation, LateUpdate,
// visibility, deferred Destroy and level load); Pause(paused) sends the application to the
// background or back; Reset() ends everything between two runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static string s_LevelToLoad;
		static int s_DeferWake;

		/// <summary>Exceptions the game threw inside a message or coroutine (Unity logs and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Set when the game calls Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Repeat;
		}

		#region Host API
		/// <summary>Registers what the scene of that name holds; LoadLevel(name) runs it to build the scene.</summary>
		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		/// <summary>
		/// Builds objects as a scene holds them: their fields are all set before any Awake, then the
		/// active ones wake (Awake, OnEnable) in creation order.
		/// </summary>
		public static void BuildScene(Action build)
		{
			s_DeferWake++;
			try { build(); }
			finally { s_DeferWake--; }
			if (s_DeferWake > 0) return;
			foreach (GameObject go in LiveObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components.ToArray())
					{
						if (c is MonoBehaviour && !c.m_Destroyed && go.activeInHierarchy) Wake((MonoBehaviour)c);
						else if (c is Animation && !c.m_Destroyed && go.activeInHierarchy) ((Animation)c).OnEnabled();
					}
		}

		/// <summary>Runs one frame of deltaTime real seconds.</summary>
		public static void Step(float deltaTime)
		{
			Input.BeginFrame();
			Time.Advance(deltaTime);
			RunStarts();
			float target = Time.time;
			int steps = 0;
			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= target + 1e-6f && steps++ < 200)
			{
				Time.BeginFixed();
				foreach (MonoBehaviour mb in LiveBehaviours(true)) CallIfLive(mb, "FixedUpdate");
				Physics.Step();
				Time.EndFixed();
				RunStarts();
			}
			foreach (MonoBehaviour mb in LiveBehaviours(true)) CallIfLive(mb, "Update");
			RunInvokes();
			RunCoroutines();
			Animation.UpdateAll(Time.deltaTime);
			foreach (MonoBehaviour mb in LiveBehaviours(true)) CallIfLive(mb, "LateUpdate");
			Renderer.UpdateVisibility();
			RunDestroys();
			if (s_LevelToLoad != null) LoadLevelNow();
		}

		/// <summary>Runs frames of 1/fps seconds for the given real seconds.</summary>
		public static void Run(float seconds, float fps = 30f)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * fps));
			for (int i = 0; i < frames && !QuitRequested; i++) Step(1f / fps);
		}

		/// <summary>The device sends the application to the background (true) or back: OnApplicationPause, then OnApplicationFocus, to the live behaviours.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in LiveBehaviours(true)) CallIfLive(mb, "OnApplicationPause", paused);
			foreach (MonoBehaviour mb in LiveBehaviours(true)) CallIfLive(mb, "OnApplicationFocus", !paused);
		}

		/// <summary>Ends the run: every object destroyed (OnDisable, OnDestroy), time, input and the registered scenes cleared.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			// What the teardown itself created (a singleton asked for in an OnDestroy) goes too.
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Scenes.Clear();
			s_LevelToLoad = null;
			Exceptions.Clear();
			QuitRequested = false;
			Application.ResetState();
			Time.ResetState();
			PlayerPrefs.ResetState();
			Resources.ResetState();
			// Unity picks a different seed each time it starts, but here every run begins from
			// seed 1.
			Random.seed = 1;
			Input.ResetState();
			Screen.ResetState();
			Physics.ResetState();
			if (ResetAll != null) ResetAll();
		}

		/// <summary>Plug-in stand-ins clear their static state with the engine's.</summary>
		internal static event Action ResetAll;
		#endregion

		#region Objects
		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.InScene) yield return go;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (GameObject.Matches(c, type)) yield return c;
			}
		}

		/// <summary>The behaviours of the live scene, in creation order; only active and enabled ones when asked.</summary>
		internal static List<MonoBehaviour> LiveBehaviours(bool activeOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
			{
				if (activeOnly && !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_Destroyed && (!activeOnly || (mb.m_Enabled && mb.m_Started))) list.Add(mb);
				}
			}
			return list;
		}

		static void RunStarts()
		{
			for (int guard = 0; guard < 10; guard++)
			{
				List<MonoBehaviour> pending = new List<MonoBehaviour>();
				foreach (GameObject go in LiveObjects())
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.m_Components)
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.m_Destroyed && mb.m_Enabled && mb.m_Awoken && !mb.m_Started) pending.Add(mb);
					}
				}
				if (pending.Count == 0) return;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true;
					Call(mb, "Start", null, false);
				}
			}
		}

		/// <summary>Awake and OnEnable for what became active under go (or OnDisable for what became inactive).</summary>
		internal static void HierarchyActiveChanged(GameObject go, bool becameActive)
		{
			if (becameActive && s_DeferWake > 0) return;
			List<GameObject> subtree = new List<GameObject>();
			CollectActiveSubtree(go, subtree);
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					if (becameActive && c is Animation && !c.m_Destroyed && g.activeInHierarchy) ((Animation)c).OnEnabled();
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (becameActive)
					{
						if (!g.activeInHierarchy) break;
						Wake(mb);
					}
					else
					{
						if (mb.m_OnEnableCalled)
						{
							mb.m_OnEnableCalled = false;
							Call(mb, "OnDisable", null, false);
						}
						StopCoroutines(mb, null, null);
					}
				}
			}
		}

		static void CollectActiveSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.Children.ToArray())
				if (child.gameObject.m_ActiveSelf) CollectActiveSubtree(child.gameObject, list);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake", null, false);
			}
			if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable", null, false);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && s_DeferWake == 0 && c.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is Animation && b.m_Enabled && s_DeferWake == 0 && b.gameObject.InScene && b.gameObject.activeInHierarchy) ((Animation)b).OnEnabled();
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.gameObject.InScene || !mb.gameObject.activeInHierarchy || (mb.m_Enabled && s_DeferWake > 0)) return;
			if (mb.m_Enabled) Wake(mb);
			else if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable", null, false);
			}
		}

		internal static void ParentChanged(GameObject go, bool wasInScene, bool wasActive)
		{
			bool inScene = go.InScene;
			bool active = go.activeInHierarchy;
			if (wasInScene && inScene && wasActive != active) HierarchyActiveChanged(go, active);
			else if (!wasInScene && inScene && active) HierarchyActiveChanged(go, true);
		}

		/// <summary>Makes a built tree (a clone) part of the scene and wakes it.</summary>
		internal static void Attach(GameObject root)
		{
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.m_Detached = false;
			if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> entry in s_Destroys.ToArray())
			{
				if (entry.Value > Time.time + 1e-6f) continue;
				s_Destroys.Remove(entry);
				if (entry.Key) DestroyNow(entry.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> subtree = new List<GameObject>();
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) subtree.Add(t.gameObject);
				bool live = go.InScene;
				if (live)
				{
					foreach (GameObject g in subtree)
						foreach (Component c in g.m_Components.ToArray())
							if (c is MonoBehaviour && ((MonoBehaviour)c).m_OnEnableCalled)
							{
								((MonoBehaviour)c).m_OnEnableCalled = false;
								Call((MonoBehaviour)c, "OnDisable", null, false);
							}
					foreach (GameObject g in subtree)
						foreach (Component c in g.m_Components.ToArray())
							if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken && !c.m_Destroyed)
								Call((MonoBehaviour)c, "OnDestroy", null, false);
				}
				Transform parent = go.transform.parent;
				if (parent != null) parent.Children.Remove(go.transform);
				foreach (GameObject g in subtree)
				{
					foreach (Component c in g.m_Components)
					{
						c.m_Destroyed = true;
						if (c is MonoBehaviour) ForgetBehaviour((MonoBehaviour)c);
					}
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && comp.gameObject.InScene)
				{
					if (mb.m_OnEnableCalled)
					{
						mb.m_OnEnableCalled = false;
						Call(mb, "OnDisable", null, false);
					}
					if (mb.m_Awoken) Call(mb, "OnDestroy", null, false);
				}
				comp.m_Destroyed = true;
				comp.gameObject.m_Components.Remove(comp);
				if (mb != null) ForgetBehaviour(mb);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void ForgetBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb, null, null);
			CancelInvoke(mb, null);
		}
		#endregion

		#region Levels
		internal static void RequestLoad(string name) { s_LevelToLoad = name; }

		static void LoadLevelNow()
		{
			string name = s_LevelToLoad;
			s_LevelToLoad = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_KeepOnLoad && !go.m_Detached) DestroyNow(go);
			foreach (KeyValuePair<Object, float> entry in s_Destroys.ToArray())
				if (!entry.Key) s_Destroys.Remove(entry);
			Application.SetLoadedLevel(name);
			Action build;
			// An unregistered name still destroys the scene's objects here and then logs the level
			// as loaded. Unity instead logs an error for a level that is not in the build and
			// keeps the current scene.
			if (s_Scenes.TryGetValue(name, out build)) BuildScene(build);
			else Debug.Log("Scene " + name + " is not registered: the scene is empty");
			Debug.Log("Level loaded: " + name);
			foreach (MonoBehaviour mb in LiveBehaviours(false))
				if (mb.gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", Application.loadedLevel, false);
		}
		#endregion

		#region Messages
		static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> methods;
			if (!s_Methods.TryGetValue(type, out methods)) s_Methods[type] = methods = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (methods.TryGetValue(name, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length < found.GetParameters().Length))
						found = m;
				if (found != null) break;
			}
			methods[name] = found;
			return found;
		}

		/// <summary>A behaviour destroyed, disabled or deactivated earlier in the frame gets no more messages.</summary>
		static void CallIfLive(MonoBehaviour mb, string name, object arg = null)
		{
			if (!mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy) Call(mb, name, arg, arg != null);
		}

		/// <summary>Calls the message on the behaviour if it has it; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArgument)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { ConvertArg(arg, ps[0].ParameterType) };
			object result = Invoke(mb, m, args);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine, name);
			return true;
		}

		static object ConvertArg(object arg, Type type)
		{
			if (arg == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			return arg;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
				return null;
			}
		}

		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			return Invoke(mb, m, ps.Length == 0 ? null : new object[] { ConvertArg(arg, ps[0].ParameterType) }) as IEnumerator;
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_MethodName = methodName;
			co.m_Root = routine;
			co.m_Stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.m_Done = true;
				return co;
			}
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.m_Stack.Push(nested); continue; }
				// Any yielded value that is neither an IEnumerator nor a WaitForSeconds, null
				// included, resumes on the next frame after Update. Unity resumes
				// WaitForFixedUpdate after the physics step and WaitForEndOfFrame at the end of
				// the frame instead.
				co.m_Waiting = y;
				co.m_YieldFrame = Time.frameCount;
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null) co.m_ResumeTime = Time.time + wait.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		/// <summary>Resumes the coroutines whose wait is over (after Update): a frame, or the seconds of a WaitForSeconds.</summary>
		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) { s_Coroutines.Remove(co); continue; }
				if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				object w = co.m_Waiting;
				if (co.m_YieldFrame == Time.frameCount) continue;
				if (w is WaitForSeconds && Time.time + 1e-6f < co.m_ResumeTime) continue;
				co.m_Waiting = null;
				Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner != (object)owner) continue;
				if (methodName != null && co.m_MethodName != methodName) continue;
				if (routine != null && co.m_Root != routine) continue;
				Finish(co);
			}
		}
		#endregion

		#region Invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.Owner = owner;
			e.Method = method;
			e.Time = Time.time + time;
			e.Repeat = repeat;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(e => e.Owner == (object)owner && (method == null || e.Method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e) || e.Time > Time.time + 1e-6f) continue;
				if (!e.Owner) { s_Invokes.Remove(e); continue; }
				if (e.Repeat > 0f) e.Time += e.Repeat;
				else s_Invokes.Remove(e);
				if (FindMethod(e.Owner.GetType(), e.Method) == null)
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
				else
					Call(e.Owner, e.Method, null, false);
			}
		}
		#endregion
	}
}
