// Stand-in for Unity: renderers, materials and particle systems; nothing is drawn, they keep the values the code sets.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Material source)
		{
			name = source != null ? source.name : "";
			renderQueue = source != null ? source.renderQueue : 2000;
		}

		public int renderQueue { get; set; }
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
