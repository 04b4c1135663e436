// Stand-in for the Unity engine: fonts, text assets, GUI styles and text alignment. The project
// draws text itself from a bitmap font's BMFont description (a TextAsset), so a Font here is only
// an object to tell fonts apart.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public Font() {}

		public Font(string name)
		{
			this.name = name;
		}
	}

	public class TextAsset : Object
	{
		private string content = string.Empty;

		private TextAsset() {}

		/// <summary>
		/// A text asset holding text (the host makes the assets that Unity would load from files).
		/// </summary>
		public TextAsset(string text)
		{
			content = text ?? string.Empty;
		}

		public string text {
			get { return content; }
		}

		public override string ToString()
		{
			return content;
		}
	}

	/// <summary>
	/// Style of the immediate-mode GUI; the scripts only create one.
	/// </summary>
	public class GUIStyle
	{
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}
}
