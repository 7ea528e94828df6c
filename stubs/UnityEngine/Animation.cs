// Stand-in for UnityEngine.Animation (the legacy animation component) and PlayMode.
// Its states are the clips the view gives ("clip", the default one, and "clips") or AddClip adds.
// Play, CrossFade (weights fading over the fade length), queued plays (started when every other
// state has stopped), Stop, Rewind; each frame after Update (EngineHost.Step) the playing states
// advance by Time.deltaTime: Once and Default ones stop at their end and rewind, Loop and
// ClampForever ones play on. The default clip plays when the component comes alive if
// playAutomatically. Nothing is drawn and animation events are not fired.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Animation : Behaviour
	{
		// Set by the view.
		internal AnimationClip[] clips = new AnimationClip[0];
		AnimationClip m_Clip;
		bool m_PlayAutomatically = true;
		WrapMode m_WrapMode;
		List<AnimationState> m_States;
		readonly List<Queued> m_Queue = new List<Queued>();

		class Queued
		{
			public AnimationState State;
			public float FadeLength;
		}

		/// <summary>The default clip, which Play() plays.</summary>
		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && m_States != null && this[value.name] == null) AddClip(value, value.name);
			}
		}

		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

		/// <summary>The wrap mode of the states that have none of their own.</summary>
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					foreach (AnimationClip c in clips)
						if (c != null) m_States.Add(new AnimationState(this, c, c.name));
					if (m_Clip != null && Find(m_States, m_Clip.name) == null) m_States.Add(new AnimationState(this, m_Clip, m_Clip.name));
				}
				return m_States;
			}
		}

		public AnimationState this[string name] { get { return Find(States, name); } }

		static AnimationState Find(List<AnimationState> states, string name)
		{
			foreach (AnimationState s in states)
				if (s.name == name) return s;
			return null;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if (old != null) States.Remove(old);
			States.Add(new AnimationState(this, clip, newName));
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.m_Enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.m_Enabled;
		}

		public bool Play() { return m_Clip != null && Play(m_Clip.name, PlayMode.StopSameLayer); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>Plays the state at full weight, stopping the others of its layer (or all); a state already playing is not rewound.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = Get(animation);
			if (state == null) return false;
			DropQueued(state, mode);
			PlayState(state, 0f, mode);
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }

		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

		/// <summary>Fades the state in and the others of its layer (or all) out over fadeLength seconds.</summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState state = Get(animation);
			if (state == null) return;
			DropQueued(state, mode);
			PlayState(state, fadeLength, mode);
		}

		void PlayState(AnimationState state, float fadeLength, PlayMode mode)
		{
			foreach (AnimationState s in States)
			{
				if (s == state || !s.m_Enabled || (mode == PlayMode.StopSameLayer && s.layer != state.layer)) continue;
				if (fadeLength <= 0f) s.Stop();
				else
				{
					s.m_FadeTarget = 0f;
					s.m_FadeSpeed = Mathf.Max(s.m_Weight, 1e-3f) / fadeLength;
				}
			}
			if (!state.m_Enabled) state.m_Weight = fadeLength > 0f ? 0f : 1f;
			if (fadeLength <= 0f) state.m_Weight = 1f;
			state.m_Enabled = true;
			state.m_FadeTarget = 1f;
			state.m_FadeSpeed = fadeLength > 0f ? 1f / fadeLength : 0f;
		}

		/// <summary>A play that stops the layer (or all) drops what was queued there.</summary>
		void DropQueued(AnimationState state, PlayMode mode)
		{
			m_Queue.RemoveAll(q => mode == PlayMode.StopAll || q.State.layer == state.layer);
		}

		public AnimationState PlayQueued(string animation) { return Enqueue(animation, 0f); }

		public AnimationState CrossFadeQueued(string animation) { return Enqueue(animation, 0.3f); }

		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return Enqueue(animation, fadeLength); }

		/// <summary>Queues the state to start, stopping the others of its layer, once every other state has stopped.</summary>
		AnimationState Enqueue(string animation, float fadeLength)
		{
			AnimationState state = Get(animation);
			if (state == null) return null;
			Queued q = new Queued();
			q.State = state;
			q.FadeLength = fadeLength;
			m_Queue.Add(q);
			return state;
		}

		void Start(Queued q)
		{
			if (!q.State.m_Enabled) q.State.m_Time = 0f;
			PlayState(q.State, q.FadeLength, PlayMode.StopSameLayer);
		}

		public void Stop()
		{
			foreach (AnimationState s in States) s.Stop();
			m_Queue.Clear();
		}

		public void Rewind()
		{
			foreach (AnimationState s in States) s.m_Time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.m_Time = 0f;
		}

		AnimationState Get(string name)
		{
			AnimationState state = this[name];
			if (state == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return state;
		}

		/// <summary>Called when the component may have come alive (its object activated, or it enabled).</summary>
		internal void OnEnabled()
		{
			if (m_Enabled && m_PlayAutomatically && m_Clip != null) Play();
		}

		/// <summary>One frame of every live Animation: the states advance, then a queued play starts when nothing else plays.</summary>
		internal static void UpdateAll(float deltaTime)
		{
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					Animation a = c as Animation;
					if (a == null || !a.m_Enabled || a.m_Destroyed) continue;
					foreach (AnimationState s in a.States.ToArray()) s.Advance(deltaTime);
					if (a.m_Queue.Count > 0 && !a.isPlaying)
					{
						Queued next = a.m_Queue[0];
						a.m_Queue.RemoveAt(0);
						a.Start(next);
					}
				}
			}
		}
	}
}
