// Stand-in for Unity: sprites, textures and text meshes; missing art is blank, nothing is drawn.
namespace UnityEngine
{
	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }

		public int height { get; private set; }
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}
}
