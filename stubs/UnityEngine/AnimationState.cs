// Stand-in for UnityEngine.AnimationState and UnityEngine.AnimationBlendMode: one named clip of an
// Animation, with its play time, speed, wrap mode, weight and layer. Animation advances it.
namespace UnityEngine
{
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationState
	{
		internal Animation m_Animation;
		internal AnimationClip m_Clip;
		internal bool m_Enabled;
		internal float m_Time;
		// Weight the state fades to, and how fast (per second); a state faded to 0 stops.
		internal float m_FadeTarget = 1f;
		internal float m_FadeSpeed;
		string m_Name;
		float m_Speed = 1f;
		internal float m_Weight;
		int m_Layer;
		WrapMode m_WrapMode;
		AnimationBlendMode m_BlendMode;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_Animation = animation;
			m_Clip = clip;
			m_Name = name;
			m_WrapMode = clip.wrapMode;
		}

		// For Instantiate, which copies the states.
		AnimationState() { }

		public string name { get { return m_Name; } set { m_Name = value; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip.length; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float weight { get { return m_Weight; } set { m_Weight = value; m_FadeSpeed = 0f; } }
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public AnimationBlendMode blendMode { get { return m_BlendMode; } set { m_BlendMode = value; } }

		/// <summary>Playing. Disabling it pauses it where it is; enabling it plays it on, with no other state stopped.</summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>Seconds played; it goes on growing past the length for looping states, as in Unity.</summary>
		public float time { get { return m_Time; } set { m_Time = value; } }

		public float normalizedTime
		{
			get { return length > 0f ? m_Time / length : 0f; }
			set { m_Time = value * length; }
		}

		/// <summary>The wrap mode in force: the state's, else the Animation's, else Once.</summary>
		internal WrapMode EffectiveWrapMode
		{
			get
			{
				if (m_WrapMode != WrapMode.Default) return m_WrapMode;
				return m_Animation.wrapMode != WrapMode.Default ? m_Animation.wrapMode : WrapMode.Once;
			}
		}

		internal void Stop()
		{
			m_Enabled = false;
			m_Time = 0f;
			m_Weight = 0f;
			m_FadeSpeed = 0f;
		}

		/// <summary>One frame of play: time, fade, and the end of a state that doesn't loop or clamp.</summary>
		internal void Advance(float deltaTime)
		{
			if (!m_Enabled) return;
			m_Time += deltaTime * m_Speed;
			if (m_FadeSpeed > 0f)
			{
				m_Weight = Mathf.MoveTowards(m_Weight, m_FadeTarget, m_FadeSpeed * deltaTime);
				if (m_Weight == m_FadeTarget) m_FadeSpeed = 0f;
				if (m_Weight <= 0f && m_FadeTarget <= 0f) { Stop(); return; }
			}
			if (EffectiveWrapMode == WrapMode.Once && (m_Speed >= 0f ? m_Time >= length : m_Time <= 0f)) Stop();
		}
	}
}
