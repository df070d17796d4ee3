// Stand-in for Unity: renderers, materials and particle systems; nothing is drawn, they keep the values the code sets.
using System.Collections.Generic;
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Material source)
		{
			name = source != null ? source.name : "";
			renderQueue = source != null ? source.renderQueue : 2000;
			if (source != null)
				m_Floats = new Dictionary<string, float>(source.m_Floats);
		}

		public int renderQueue { get; set; }

		Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}
	}

	public class Renderer : Component
	{
		Material m_Material;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get; set; }

		/// <summary>The renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (m_Material == null && sharedMaterial != null)
					m_Material = new Material(sharedMaterial);
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
	}

	public sealed class ParticleSystem : Component
	{
	}
}
