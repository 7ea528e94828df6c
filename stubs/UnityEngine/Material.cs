// Stand-in for UnityEngine.Material: a holder of the shader and the properties the game sets
// (color, main texture, named floats). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Shader m_Shader;
		Color m_Color = Color.white;
		Texture m_MainTexture;
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		// The renderer this material is the own copy of (Renderer.material).
		internal Renderer m_Owner;

		// For a material given inline by a view.
		Material() { }

		public Material(Shader shader)
		{
			m_Shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_Color = source.m_Color;
			m_MainTexture = source.m_MainTexture;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		/// <summary>The value set, else 0 (the shaders' own defaults are art).</summary>
		public float GetFloat(string propertyName)
		{
			float value;
			return m_Floats.TryGetValue(propertyName, out value) ? value : 0f;
		}
	}
}
