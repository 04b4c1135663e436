// Stand-in for the Unity engine: shaders (only a name: nothing is compiled) and materials (a
// shader, a colour and named textures).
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
		private const string MainTexture = "_MainTex";

		private Shader materialShader;
		private Color materialColor = Color.white;
		// Parallel arrays of texture property names and their textures.
		private string[] textureNames = new string[0];
		private Texture[] textures = new Texture[0];
		// The renderer whose own copy this is (see Renderer.materials), or null.
		internal Renderer instanceOwner;

		private Material() {}

		/// <summary>
		/// A white material of that shader, with no texture and an empty name.
		/// </summary>
		public Material(Shader shader)
		{
			materialShader = shader;
		}

		/// <summary>
		/// A copy of source: same name, shader, colour and textures.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			materialShader = source.materialShader;
			materialColor = source.materialColor;
			textureNames = (string[])source.textureNames.Clone();
			textures = (Texture[])source.textures.Clone();
		}

		public Shader shader {
			get { return materialShader; }
			set { materialShader = value; }
		}

		/// <summary>
		/// The main colour, white unless set.
		/// </summary>
		public Color color {
			get { return materialColor; }
			set { materialColor = value; }
		}

		/// <summary>
		/// The "_MainTex" texture.
		/// </summary>
		public Texture mainTexture {
			get { return GetTexture(MainTexture); }
			set { SetTexture(MainTexture, value); }
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			int i = System.Array.IndexOf(textureNames, propertyName);
			if (i < 0) {
				i = textureNames.Length;
				System.Array.Resize(ref textureNames, i + 1);
				System.Array.Resize(ref textures, i + 1);
				textureNames[i] = propertyName;
			}
			textures[i] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			int i = System.Array.IndexOf(textureNames, propertyName);
			return i < 0 ? null : textures[i];
		}

		/// <summary>
		/// Readies the first pass for drawing; with nothing to draw on it always succeeds.
		/// </summary>
		public bool SetPass(int pass)
		{
			return true;
		}

		protected internal override void OnObjectDestroyed()
		{
			textureNames = new string[0];
			textures = new Texture[0];
		}
	}
}
