// Stand-in for the Unity engine: shaders (only a name: nothing is compiled) and materials (a
// shader, a colour and a main texture).
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private Shader() {}

		/// <summary>
		/// A shader of that name; every shader can be had, since none is ever run.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		internal Renderer instanceOwner;

		private Material() {}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		/// <summary>
		/// Only "_MainTex" is used.
		/// </summary>
		public void SetTexture(string propertyName, Texture texture)
		{
			mainTexture = texture;
		}

		public bool SetPass(int pass)
		{
			return true;
		}
	}
}
