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
		static readonly List<string> s_SortingLayerNames = new List<string> { "Default" };

		Material m_Material;
		int m_SortingLayerID;

		public bool enabled { get; set; } = true;

		/// <summary>Nothing is drawn: the box a blank unit square would fill, at the renderer's position and scale.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), 0f));
			}
		}

		public int sortingLayerID
		{
			get { return m_SortingLayerID; }
			set { m_SortingLayerID = value; }
		}

		/// <summary>A layer's name and its ID go together; a name not seen before is given the next ID.</summary>
		public string sortingLayerName
		{
			get { return m_SortingLayerID >= 0 && m_SortingLayerID < s_SortingLayerNames.Count ? s_SortingLayerNames[m_SortingLayerID] : ""; }
			set
			{
				int id = s_SortingLayerNames.IndexOf(value);
				if (id < 0)
				{
					id = s_SortingLayerNames.Count;
					s_SortingLayerNames.Add(value);
				}
				m_SortingLayerID = id;
			}
		}

		public int sortingOrder { get; set; }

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
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}

	/// <summary>Plays on awake as Unity's default does; no particles are simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;

		public bool isPlaying { get; private set; } = true;

		public bool isStopped
		{
			get { return !isPlaying; }
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Clear()
		{
		}

		public void Emit(int count)
		{
		}
	}
}
